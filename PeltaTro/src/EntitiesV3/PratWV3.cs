/*
 * Maps the practitioner's main record, from titles and phone to account codes, bank accounts and
 * print options, onto the record fields named in each CaldelixConversion attribute. The name is
 * held differently: it is a list of bytes, each character code shifted up by 10, and NomPraticien
 * converts between that list and a string. The constructor sizes the list to 30 zero bytes, and
 * the NomPraticien setter writes into that existing list in place without resizing it, so the list
 * must exist before a name is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace PeltaTro.EntitiesV3
{
    public class PratWV3
    {
        /// <summary>
        /// Pre-filling 30 entries matters because the setter only overwrites existing positions;
        /// with an empty list it would store no characters.
        /// </summary>
        public PratWV3()
        {
            _nomListe = new List<byte>(WINTIE_NOMPRA_SIZE);
            for (var i = 0; i < WINTIE_NOMPRA_SIZE; i++)
            {
                _nomListe.Add(0);
            }
        }

        /// <summary>
        /// Used both for the initial list size and for the MaxLength on the mapped byte list.
        /// </summary>
        const int WINTIE_NOMPRA_SIZE = 30;

        /// <summary>
        /// This byte list, not NomPraticien, is what the conversion attribute maps; assigning it
        /// replaces the backing list that NomPraticien reads and writes.
        /// </summary>
        [MaxLength(WINTIE_NOMPRA_SIZE)]
        [CaldelixConversion("nom")]
        public List<byte> _nomPraticien
        {
            get => _nomListe;
            set => _nomListe = value;
        }

        private List<byte> _nomListe;
        /// <summary>
        /// Unmapped string view over the byte list; it carries no conversion attribute of its own.
        /// </summary>
        public string NomPraticien
        {
            get
            {
                if (_nomPraticien is null)
                    return null;

                // Each byte becomes one char by subtracting 10, so the result always has the
                // list's length, padding included: a stored 75 reads back as 'A', and the padding
                // byte 42 reads back as a space.
                char[] ar = new char[_nomPraticien.Count];
                var cpt = 0;
                _nomPraticien.ForEach(c => ar[cpt++] = (char)(c - 10));

                // Each read refreshes this cached copy, and the getter is its only writer.
                _nomPraticienString = new string(ar);

                return _nomPraticienString;
            }
            set
            {
                // Resetting every slot to '*' first means a shorter name leaves no bytes from the
                // previous one behind; each '*' later reads back as a space.
                for (int i = 0; i < _nomPraticien.Count; i++)
                {
                    _nomPraticien[i] = (byte)'*';
                }

                // A null value throws NullReferenceException here, after the list has already been
                // reset to '*'.
                var c = value.ToCharArray();
                // Only as many characters as fit are written, so a 35-character name keeps its
                // first 30 and drops the rest.
                var nb_char = (c.Length < _nomPraticien.Count) ? c.Length : _nomPraticien.Count;
                for (int i = 0; i < nb_char; i++)
                {
                    //Index de la lettre dans WintiePratWTrame car le nom est stocké avec une clé de décalage.
                    var ind = (byte)c[i];
                    // The char is cut to its low byte and the byte addition wraps modulo 256: 'A'
                    // (65) is stored as 75, while a code of 250 becomes 4.
                    ind += 10;

                    _nomPraticien[i] = ind;
                }
            }
        }

        string _nomPraticienString;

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
        /// MaxLength bounds this list to five entries, not a string length; ListeExcerciceSELClos
        /// uses the same bound.
        /// </summary>
        [MaxLength(5)]
        [CaldelixConversion("ExerClos")]
        public List<short> ListeExercicesClos { get; set; }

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

        [CaldelixConversion("employeur")]
        public char IndexCabinetEmployeur { get; set; }

        [CaldelixConversion("FeuilleUnique")]
        public bool IsFeuilleUnique { get; set; }

        [CaldelixConversion("ChoixFeuille")]
        public ushort ChoixFeuille { get; set; }

        [MaxLength(6)]
        [CaldelixConversion("codePanoNumerisee")]
        public string CodePanoNumerisee { get; set; }

        [CaldelixConversion("SignatureDesBitsDivers")]
        public byte SignatureDesBitsDivers { get; set; }


        /// <summary>
        ///  Flag bits divers
        /// </summary>
        [CaldelixConversion("BitsDivers")]
        public ushort BitsDivers { get; set; }

        [CaldelixConversion("MntSolde")]
        public decimal MontantSoldeMaxi { get; set; }

        [CaldelixConversion("IsMntSoldeEuro")]
        public bool IsMntSoldeEuro { get; set; }

        /// <summary>
        /// The only property here whose attribute also sets CaldelixTypeV3, giving this DateTime an
        /// explicit record type.
        /// </summary>
        [CaldelixConversion("DateComptaSEL", CaldelixTypeV3 = "JDATL")]
        public DateTime DateComptaSEL { get; set; }

        [MaxLength(5)]
        [CaldelixConversion("SelExerClos")]
        public List<short> ListeExcerciceSELClos { get; set; }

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

        [CaldelixConversion("nRemplacantCab")]
        public short IdxRemplacantCourant { get; set; }
    }
}
