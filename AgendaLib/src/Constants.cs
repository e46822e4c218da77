namespace AgendaLib
{
    /// <summary>
    /// Addresses of the online agenda's sign-in and account services. The host (JCompoV3Manager)
    /// sets the three base addresses from the servers register; the endpoints are built on them
    /// when read.
    /// </summary>
    public static class Constants
    {
        /// <summary>Sign-in server (token and user info).</summary>
        public static string BASE_URI_AUTH;

        /// <summary>Customer space, which holds the accounts of a licence.</summary>
        public static string BASE_URI_MYCAB;

        /// <summary>The online agenda opened in the browser at the end of the wizard.</summary>
        public static string BASE_URI_AGENDA;

        /// <summary>Client the desktop signs in as.</summary>
        public const string ClientId = "cyvelix.desktop";
        public const string Scope = "openid profile offline_access";

        public static string TokenEndpoint => Combine(BASE_URI_AUTH, "connect/token");

        public static string UserInfoEndpoint => Combine(BASE_URI_AUTH, "connect/userinfo");

        public static string AccountEndpoint => Combine(BASE_URI_MYCAB, "api/Account");

        public static string AccountRegisterEndpoint => Combine(BASE_URI_MYCAB, "api/Account/Register");

        private static string Combine(string baseUri, string path)
        {
            return (baseUri ?? string.Empty).TrimEnd('/') + "/" + path;
        }
    }
}
