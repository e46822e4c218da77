namespace AgendaLib.Helpers
{
    /// <summary>
    /// A page or window holding password boxes: it passes itself as the command parameter, since a
    /// PasswordBox's password cannot be bound.
    /// </summary>
    public interface IPasswordControl
    {
        string GetPassword();

        string GetConfirmPassword();

        /// <summary>True when the control collects a new password.</summary>
        bool IsChangingPassword();

        bool IsPasswordValidatorIsValid();
    }
}
