/*
 * Holds a practitioner's main settings record as flat properties tagged with CaldelixConversion
 * names. The only logic concerns the name. It is stored as a byte list under the "nom" field and
 * exposed as a string through NomPraticien, which adds 10 to each byte on write and subtracts 10
 * on read. Everything else is plain storage with no defaults, so strings and lists start null,
 * apart from the name list, which starts empty.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    public class PratWV3
    {
        #region _nomPraticien
        /// <summary>
        /// These stored bytes back NomPraticien, so replacing this list also replaces what
        /// NomPraticien reads and writes. Setting it to null makes the NomPraticien getter return
        /// null and its setter throw.
        /// </summary>
        [MaxLength(65)]
        [CaldelixConversion("nom")]
        public System.Collections.Generic.List<byte> _nomPraticien {
            get { return _nomListe; }
            set { _nomListe = value; }
        }

        /// <summary>
        /// The list starts empty with capacity 65, so a new instance reads NomPraticien as an empty
        /// string.
        /// </summary>
        private System.Collections.Generic.List<byte> _nomListe = new System.Collections.Generic.List<byte>(65);
        private string _nomPraticienString;
        public string NomPraticien
        {
            // Each stored byte becomes a char by subtracting 10, so bytes 75 and 76 give 'A' (65)
            // and 'B' (66). Bytes below 10 go negative before the char cast and wrap to high char
            // codes. The counter cpt is captured by the lambda, so ForEach fills ar in list order.
            get {
                if (_nomPraticien == null) return null;
                char[] ar = new char[_nomPraticien.Count];
                int cpt = 0;
                _nomPraticien.ForEach(c => ar[cpt++] = (char)(c - 10));
                _nomPraticienString = new string(ar);
                return _nomPraticienString;
            }
            // Writing first overwrites every existing byte with 42, then stores each char of value
            // plus 10. The list never shrinks: with five stored bytes, setting "AB" leaves [75,
            // 76, 42, 42, 42], which the getter reads back as "AB" followed by three chars of code
            // 32. A longer value appends the extra bytes, so the list can grow past 65 entries. A
            // null value throws at ToCharArray.
            set {
                for (int i = 0; i < _nomPraticien.Count; i++)
                {
                    _nomPraticien[i] = 42;
                }
                char[] c = value.ToCharArray();

                for (int i = 0; i < c.Length; i++)
                {
                    // The cast keeps only the low byte of each char. In the default unchecked
                    // context, += 10 wraps, so codes 246 to 255 become bytes 0 to 9. Such chars,
                    // and any char above 255, do not read back unchanged.
                    byte b = (byte)c[i];
                    b += 10;
                    if (i < _nomPraticien.Count)
                        _nomPraticien[i] = b;
                    else
                        _nomPraticien.Add(b);
                }
            }
        }
        #endregion

        [MaxLength(30)]
        [CaldelixConversion("titre1")]
        public string Titre1 { get; set; }

        [MaxLength(30)]
        [CaldelixConversion("titre2")]
        public string Titre2 { get; set; }

        [MaxLength(30)]
        [CaldelixConversion("titre3")]
        public string Titre3 { get; set; }

        [MaxLength(30)]
        [CaldelixConversion("titre4")]
        public string Titre4 { get; set; }

        [MaxLength(18)]
        [CaldelixConversion("teleph")]
        public string Telephone { get; set; }

        [MaxLength(15)]
        [CaldelixConversion("numcmpt")]
        public string NumeroComptabilite { get; set; }

        [MaxLength(15)]
        [CaldelixConversion("numcmptbnq")]
        public string NumeroCompteBancaire { get; set; }

        [MaxLength(15)]
        [CaldelixConversion("agradio1")]
        public string AgrementRadio1 { get; set; }

        [MaxLength(15)]
        [CaldelixConversion("agradio2")]
        public string AgrementRadio2 { get; set; }

        [MaxLength(10)]
        [CaldelixConversion("codconf")]
        public string CodeConfidentielCompta { get; set; }

        [MaxLength(10)]
        [CaldelixConversion("codmodif")]
        public string CodeModifDonnees { get; set; }

        [CaldelixConversion("cmptrecet")]
        public uint CodeCompteRecettes { get; set; }

        [CaldelixConversion("cmptcaiss")]
        public uint CodeCaisse { get; set; }

        /// <summary>
        /// There are three bank slots with the same shape: CodeBanque with NumeroCompteBancaire,
        /// CodeBanque2 with NumeroCompteBancaire2, and CodeBanque3 with NumeroCompteBancaire3. Each
        /// pairs a uint code with a 15-character string.
        /// </summary>
        [CaldelixConversion("cmptbanque")]
        public uint CodeBanque { get; set; }

        [CaldelixConversion("cmptattnt")]
        public uint CodeAttenteRemiseCHQ { get; set; }

        [CaldelixConversion("nbradio")]
        public uint CompteurRadios { get; set; }

        [CaldelixConversion("salarie")]
        public bool IsSalarie { get; set; }

        [MaxLength(15)]
        [CaldelixConversion("identif1")]
        public string NumeroIdentSecu1 { get; set; }

        [CaldelixConversion("cmpt2rec")]
        public bool IsCopieRecetteComptaCommune { get; set; }

        [CaldelixConversion("impDepas")]
        public bool IsPrintDepassSurFeuilleSS { get; set; }

        [CaldelixConversion("enteteFSS")]
        public bool ISPrintEnteteFeuilleSS { get; set; }

        [CaldelixConversion("rndProch")]
        public char ArrondiSurFeuilleSS { get; set; }

        [MaxLength(15)]
        [CaldelixConversion("textPers1")]
        public string TextePerso1 { get; set; }

        [MaxLength(15)]
        [CaldelixConversion("textPers2")]
        public string TextePerso2 { get; set; }

        [MaxLength(15)]
        [CaldelixConversion("textPers3")]
        public string TextePerso3 { get; set; }

        [MaxLength(15)]
        [CaldelixConversion("textPers4")]
        public string TextePerso4 { get; set; }

        [MaxLength(15)]
        [CaldelixConversion("textPers5")]
        public string TextePerso5 { get; set; }


        /// <summary>
        /// ListeExercicesClos and ListeExcerciceSELClos are separate lists of shorts, each with
        /// MaxLength 5, and nothing here links them.
        /// </summary>
        [MaxLength(5)]
        [CaldelixConversion("ExerClos")]
        public System.Collections.Generic.List<short> ListeExercicesClos { get; set; }

        [CaldelixConversion("enteteOrdo")]
        public bool IsPrintEnteteOrdo { get; set; }

        [CaldelixConversion("cadreAGA")]
        public bool IsPrintCadreAGA { get; set; }

        [CaldelixConversion("cmptbanque2")]
        public uint CodeBanque2 { get; set; }

        [MaxLength(15)]
        [CaldelixConversion("numcmptbnq2")]
        public string NumeroCompteBancaire2 { get; set; }

        [CaldelixConversion("cmptbanque3")]
        public uint CodeBanque3 { get; set; }

        [MaxLength(15)]
        [CaldelixConversion("numcmptbnq3")]
        public string NumeroCompteBancaire3 { get; set; }

        [CaldelixConversion("tauxCB")]
        public decimal tauxCB { get; set; }

        [CaldelixConversion("rvgS")]
        public bool IsRVGS { get; set; }

        [MaxLength(6)]
        [CaldelixConversion("codeRadioNumerisee")]
        public string CodeRadioNumerisee { get; set; }

        [MaxLength(15)]
        [CaldelixConversion("identif2")]
        public string NumeroIdentSecu2 { get; set; }

        [CaldelixConversion("cmpt2cab")]
        public bool cmpt2cab { get; set; }

        [MaxLength(18)]
        [CaldelixConversion("fax")]
        public string fax { get; set; }

        /// <summary>
        /// IndexCabinetEmployeur is a char, so converting it to int gives the character code: '1'
        /// becomes 49, not 1.
        /// </summary>
        [CaldelixConversion("employeur")]
        public char IndexCabinetEmployeur { get; set; }

        [CaldelixConversion("FeuilleUnique")]
        public bool IsFeuilleUnique { get; set; }

        [CaldelixConversion("ChoixFeuille")]
        public ushort ChoixFeuille { get; set; }

        [MaxLength(6)]
        [CaldelixConversion("codePanoNumerisee")]
        public string CodePanoNumerisee { get; set; }

        /// <summary>
        /// SignatureDesBitsDivers and BitsDivers are separate fields, and nothing here sets or
        /// checks one against the other.
        /// </summary>
        [CaldelixConversion("SignatureDesBitsDivers")]
        public byte SignatureDesBitsDivers { get; set; }

        [CaldelixConversion("BitsDivers")]
        public ushort BitsDivers { get; set; }

        [CaldelixConversion("MntSolde")]
        public decimal MontantSoldeMaxi { get; set; }

        [CaldelixConversion("IsMntSoldeEuro")]
        public bool IsMntSoldeEuro { get; set; }

        /// <summary>
        /// CaldelixTypeV3 names the legacy date encoding the conversion reads for this field.
        /// </summary>
        [CaldelixConversion("DateComptaSEL", CaldelixTypeV3 = "JDATL")]
        public DateTime DateComptaSEL { get; set; }

        [MaxLength(5)]
        [CaldelixConversion("SelExerClos")]
        public System.Collections.Generic.List<short> ListeExcerciceSELClos { get; set; }

        [CaldelixConversion("cmptattntCB")]
        public uint CodeAttenteRemiseCB { get; set; }

        [CaldelixConversion("bNouvelAgrement")]
        public bool bNouvelAgrement { get; set; }

        [CaldelixConversion("NumeroDevis")]
        public int NumeroDevis { get; set; }

        [MaxLength(6)]
        [CaldelixConversion("codeRadioNumerisee_Z3")]
        public string CodeRadioNumeriseeZ3 { get; set; }

        [CaldelixConversion("OptionDiverse")]
        public byte FlagOptionDiverse { get; set; }

        /// <summary>
        /// IdxRemplacantCourant is a short with no bound tied to any list in this class.
        /// </summary>
        [CaldelixConversion("nRemplacantCab")]
        public short IdxRemplacantCourant { get; set; }
    }
}
