namespace LordaLin.Services
{
    /// <summary>
    /// Structure retournée par le serveur après une réponse de connexion
    /// </summary>
    public class LoginCallbackMessage
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }
}
