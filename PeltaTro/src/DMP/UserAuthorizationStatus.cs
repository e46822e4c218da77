namespace PeltaTro.DMP
{
    /// <summary>
    /// Valeurs d'enumération pour le statut d'autorisation d'accès à un DMP icanopée
    /// </summary>
    public enum UserAuthorizationStatus
    {
        /// <summary>
        /// No member is 0, so an uninitialized value matches no status.
        /// </summary>
        AuthorizationError = 1,
        AuthorizationExist = 2,
        AuthorizationExpired = 3,
        AuthorizationDenied = 4,
        NoAuthorization = 5
    }
}
