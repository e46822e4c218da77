using PeltaTro.Link;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.Sauron
{
    /// <summary>
    /// les posteInfo
    /// </summary>
    public class PosteInfo
    {
        /// <summary>
        /// l'id du poste dans la base
        /// </summary>
        [Key]
        public int id { get; set; }
        /// <summary>
        /// pour savoir si le poste est desactivé par le contributeur
        /// </summary>
        public bool IsActif { get; set; }
        /// <summary>
        /// le numero de licence qui appartiens au poste
        /// </summary>
        public int licenceNum { get; set; }

        /// <summary>
        /// le nom du poste
        /// </summary>
        public string nomPoste { get; set; }

        /// <summary>
        /// la versin de cyvelix en format string
        /// </summary>
        public string versionCyvelix { get; set; }

        /// <summary>
        /// la version de windows major xp , windows7, ...
        /// </summary>
        public int windowsVersionMajor { get; set; }

        /// <summary>
        /// la version mineur de windows
        /// </summary>
        public int windowsVersionMinor { get; set; }

        /// <summary>
        /// windows version x64
        /// </summary>
        public bool windowsVersionx64 { get; set; }

        /// <summary>
        /// is vidal installer bay cyvelix
        /// </summary>
        public bool vidalInstalledByCyvelix { get; set; }

        /// <summary>
        /// pour savoir si le ordinateur cliet est serveur aussi
        /// </summary>
        public bool isServeur { get; set; }

        /// <summary>
        /// version de installer du webApi service
        /// </summary>
        public string VersionWebApiService { get; set; }

        /// <summary>
        /// version de in stopper du sersive sms
        /// </summary>
        public string VersionSms { get; set; }

        /// <summary>
        /// version de installer du onlineServise
        /// </summary>
        public string VersionOnlineService { get; set; }

        /// <summary>
        /// version messsenger
        /// </summary>
        public string VersionMessenger { get; set; }

        /// <summary>
        /// version cyvelixRDv
        /// </summary>
        public string VersionCyvelixRdv { get; set; }

        /// <summary>
        /// firewall description
        /// </summary>
        public bool isPareFeu { get; set; }

        /// <summary>
        /// antivirus description 
        /// </summary>
        public string nameAntivirus { get; set; }
        
        /// <summary>
        /// windows update is activ
        /// </summary>
        public bool IsWindowsUpdateActiv { get; set; }

        /// <summary>
        /// Last time the informations have been updated
        /// </summary>
        public DateTime UpdatedAt { get; set; }
    }
}
