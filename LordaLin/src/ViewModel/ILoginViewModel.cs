/*
 * Contract for a login view model: credentials and position are bound in, SignInCommand is
 * exposed, and progress, error and SignInDone report the outcome.
 */
using System;
using System.Windows.Input;

namespace LordaLin.ViewModel
{
    public interface ILoginViewModel
    {
        // Contrat du viewmodel 

        string Login { get; set; }

        string Password { get; set; }

        int? PractitionerPosition { get; set; }

        bool LoginInProgress { get; }

        string LoginError { get; }

        ICommand SignInCommand { get; }

        event EventHandler SignInDone;
    }
}
