/*
 * Holds appointment options: a new-patient flag, practitioner and chair ids, reminder settings, a
 * day count, a start and end time window, and a delta. The reminder e-mail addresses are carried
 * as one semicolon-separated string. Its setter splits that string into the EMailRappel list.
 * EMailRappel is left out of both the data contract and the database mapping. Id is the key but is
 * not a data member.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;

namespace PeltaTro.CyvelixRdv
{
    [DataContract]
    public class OptionsRdv
    {
        public OptionsRdv()
        {
            if (EMailRappelStrings!=null)
            {
                EMailRappel = EMailRappelStrings.Split(';').ToList();
            }
        }

        [Key]
        public Int32 Id { get; set; }

        [DataMember]
        public bool IsNewPatient { get; set; }

        [DataMember]
        public String IdPraticien { get; set; }

        [DataMember]
        public Int32 IdFauteuil { get; set; }

        [NotMapped]
        public List<string> EMailRappel { get; set; }

        private string _eMailRappelStrings;

        /// <summary>
        /// Splitting keeps empty entries, so "a;;b" gives "a", "", "b". Assigning null stores null
        /// and leaves EMailRappel as it was.
        /// </summary>
        [DataMember]
        public string EMailRappelStrings
        {
            get { return _eMailRappelStrings; }
            set
            {
                _eMailRappelStrings = value;
                if (value != null)
                {
                    EMailRappel = value.Split(';').ToList();
                }
            }
        }

        [DataMember]
        public bool IsRappelPraticien { get; set; }

        [DataMember]
        public int NbrJour { get; set; }

        [DataMember]
        public DateTime DateTimeStart { get; set; }

        [DataMember]
        public DateTime DateTimeEnd { get; set; }

        [DataMember]
        public int Delta { get; set; }
    }
}
