namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// Wrapper that adds the cabinet number to a V3 appointment and forwards every other property
    /// to RdvV3.
    /// </summary>
    public class Rdv
    {
        /// <summary>
        /// Le numéro du cabinet dont dépend le rendez-vous
        /// </summary>
        public uint NumeroCabinet           { get; set; }

        /// <summary>
        /// Le rendez vous de version V3
        /// </summary>
        public AgendaRdvV3 RdvV3            { get; set; }

        /// <summary>
        /// Date debut du RDV
        /// </summary>
        public System.DateTime DateRdv
        {
            // Every property here reads and writes RdvV3 directly, so setting RdvV3 to null makes
            // all of them throw.
            get
            {
                return RdvV3.DateRdv;
            }

            set
            {
                RdvV3.DateRdv = value;
            }
        }

        /// <summary>
        /// Duree du rdv en minutes
        /// </summary>
        public ushort Duree
        {
            get
            {
                return RdvV3.Duree;
            }

            set
            {
                RdvV3.Duree = value;
            }
        }

        /// <summary>
        /// Indice du fauteuil sur lequel le patient doit se presenter
        /// </summary>
        public byte NumeroFauteuil
        {
            get
            {
                return RdvV3.NumeroFauteuil;
            }

            set
            {
                RdvV3.NumeroFauteuil = value;
            }
        }

        /// <summary>
        /// Numero de la fiche de son patient
        /// </summary>
        public uint NumeroClient
        {
            get
            {
                return RdvV3.NumeroClient;
            }

            set
            {
                RdvV3.NumeroClient = value;
            }
        }


        /// <summary>
        /// Nom du patient
        /// </summary>
        public string NomClient
        {
            get
            {
                return RdvV3.NomPatient;
            }

            set
            {
                RdvV3.NomPatient = value;
            }
        }

        /// <summary>
        /// Prenom du patient
        /// </summary>
        public string PrenomClient
        {
            get
            {
                return RdvV3.PrenomPatient;
            }

            set
            {
                RdvV3.PrenomPatient = value;
            }
        }

        /// <summary>
        /// Les vieilles remarques sur le rdv
        /// </summary>
        public string OldRemarques
        {
            // The setter reaches the empty internal setter of AgendaRdvV3, so assigned remarks are
            // lost.
            get
            {
                return RdvV3.OldRemarques;
            }
            set
            {
                RdvV3.OldRemarques = value;
            }
        }

        public uint NumeroRemarque
        {
            get
            {
                return RdvV3.NumeroRemarque;
            }

            set
            {
                RdvV3.NumeroRemarque = value;
            }
        }

        /// <summary>
        /// Apercu d'une remarque sur le rdv
        /// </summary>
        public string ApercuRemarque
        {
            get
            {
                return RdvV3.ApercuRemarque;
            }

            set
            {
                RdvV3.ApercuRemarque = value;
            }
        }

        /// <summary>
        /// Delai d'envoi du SMS
        /// </summary>
        public byte DelaiSMS
        {
            get
            {
                return RdvV3.DelaiSMS;
            }

            set
            {
                RdvV3.DelaiSMS = value;
            }
        }

        /// <summary>
        /// Le telephone auquel envoyer le SMS
        /// </summary>
        public string TelephoneSMS
        {
            get
            {
                return RdvV3.TelephoneSMS;
            }

            set
            {
                RdvV3.TelephoneSMS = value;
            }
        }

        /// <summary>
        /// Les flags associes au Rdv
        /// </summary>
        public CaldelixNetModel.EnumRdvFlags RdvFlags
        {
            // The byte is cast to the enum and back with no check, so bits with no named
            // EnumRdvFlags value are kept as they are.
            get
            {
                return (EnumRdvFlags)RdvV3.FlagsRdv;
            }

            set
            {
                RdvV3.FlagsRdv = (byte)value;
            }
        }

        /// <summary>
        /// Starts with a new, empty V3 appointment, which has the same 40-byte need for the remark
        /// accessors.
        /// </summary>
        public Rdv()
        {
            RdvV3 = new AgendaRdvV3();
        }
    }
}
