using PeltaTro.Meditel.Enum;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.Meditel
{
    /// <summary>
    /// pour enregistré le token
    /// </summary>
    public class TokenRegister
    {
        /// <summary>
        /// l'id pour chaque token
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// etype de client
        /// </summary>
        public  string custom { get; set; }

        /// <summary>
        /// token
        /// </summary>
        public string token { get; set; }
    }
}
