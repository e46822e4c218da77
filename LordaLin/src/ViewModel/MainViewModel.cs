/*
 * Empty main view model that holds no state, commands or behavior.
 */
using GalaSoft.MvvmLight;

namespace LordaLin.ViewModel
{
    /// <summary>
    /// MainViewModel.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        public MainViewModel()
        {

        }
    }
}
