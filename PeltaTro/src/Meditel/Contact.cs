using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace PeltaTro.Meditel
{
    /// <summary>
    /// model de contact 
    /// pour Meditel
    /// </summary>
    [DataContract]
    public class Contact
    {
        /// <summary>
        /// lastname
        /// </summary>
        [DataMember]
        public string lastname { get; set; }

        /// <summary>
        /// firstname
        /// </summary>
        [DataMember]
        public string firstname { get; set; }

        /// <summary>
        /// email
        /// </summary>
        [DataMember]
        public string email { get; set; }

        /// <summary>
        /// mobile_phone
        /// </summary>
        [DataMember]
        public string mobile_phone { get; set; }

        /// <summary>
        /// home_phone
        /// </summary>
        [DataMember]
        public string home_phone { get; set; }

        /// <summary>
        /// work_phone
        /// </summary>
        [DataMember]
        public string work_phone { get; set; }

        /// <summary>
        /// birth_date
        /// </summary>
        [DataMember]
        public string birth_date { get; set; }

        /// <summary>
        /// l'id externe
        /// </summary>
        [DataMember,NotMapped]
        public int IdExterne { get; set; }

        /// <summary>
        /// A null lastname becomes a single space and a null firstname becomes empty. With both
        /// null the result is two spaces.
        /// </summary>
        public string FullName => string.Format("{0} {1}", lastname ?? " ", firstname ?? "");
    }


    /// <summary>
    /// le model de la reception le info de contact 
    /// </summary>
    public class ContactOutput : Contact
    {
        /// <summary>
        /// l'id de user
        /// </summary>
        [DataMember,Key]
        public int id { get; set; }

        /// <summary>
        /// si il est delete ou non
        /// </summary>
        [DataMember]
        public string deleted { get; set; }
        /// <summary>
        /// date de creation
        /// </summary>
        [DataMember]
        public string created { get; set; }
        /// <summary>
        /// la dernier mise a jours
        /// </summary>
        [DataMember]
        public string updated { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ContactOutput()
        {
        }

        /// <summary>
        /// constructer 
        /// </summary>
        /// <param name="p"></param>
        public ContactOutput(Contact p)
        {
            // Copies only the fields declared on Contact. id, deleted, created and updated keep
            // their defaults until the caller sets them.
            birth_date = p.birth_date;
            // IdExterne is not mapped, so this copy lives only in memory on the new object.
            IdExterne = p.IdExterne;
            mobile_phone = p.mobile_phone ;
            firstname = p.firstname;
            lastname = p.lastname;
            work_phone = p.work_phone;
            email = p.email;
            home_phone = p.home_phone;
        }
    }
}
