using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace PeltaTro.Sms
{
    /// <summary>
    /// Classe représuénat les parametres d'authetification du compt SMS de l'utilisateur
    /// </summary>
    public class Authentication : Base
    {
        /// <summary>
        /// Identifiant de l'émetteur
        /// </summary>
        public long IdSender { get; set; }

        /// <summary>
        /// Identifiant SMS
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Mot de passe pour acceder au service SMS
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Solde de messages
        /// </summary>
        public int? Credit { get; set; }

        /// <summary>
        /// true si l'authentification sucessfuly
        /// </summary>
        public bool IsAuthenticate { get; set; }

        /// <summary>
        /// indique si l'authentification a echoué a cause d'probleme web
        /// </summary>
        public bool AuthenticationFailedWeb { get; set; }

        /// <summary>
        /// indique si l'authentification a echoué a cause du login ou mot de passe incorrecte
        /// </summary>
        public bool AuthenticationFailedBadLoginPwd { get; set; }
    }
}
