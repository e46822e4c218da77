/*
 * Defines plain data classes for a card record and for related insurance and care records. Each
 * property carries a CaldelixConversion name, and every string and list member also carries a
 * MaxLength bound. VitalePatientV3 holds one instance of each GroupeVitale class, except
 * GroupeVitale106, which it holds as a list. Its DeepCopy walks that tree by calling each group's
 * own DeepCopy, and for the all-string groups that is a single MemberwiseClone.
 * MaternitePeriodesSV copies a list of DatePeriodeV3 in the same way. AssuranceV3,
 * SituationParcoursDeSoinV3, Soin1V3 and ImageCarteSV have no copy method, and their date, amount
 * and coefficient members carry an extra CaldelixTypeV3 tag beside the name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// The conversion name of each member here equals the property name, but it is a separate
    /// string literal, so renaming a property leaves its key unchanged.
    /// </summary>
    public class GroupeVitale101
    {
        [MaxLength(13)]
        [CaldelixConversion("ValiditeCarte")]
        public string ValiditeCarte { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("RUF1")]
        public string RUF1 { get; set; }

        [MaxLength(25)]
        [CaldelixConversion("RUF2")]
        public string RUF2 { get; set; }

        [MaxLength(11)]
        [CaldelixConversion("admin")]
        public string admin { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("TypeRUF")]
        public string TypeRUF { get; set; }

        [MaxLength(56)]
        [CaldelixConversion("RUF_Famille")]
        public string RUF_Famille { get; set; }

        /// <summary>
        /// VitalePatientV3.DeepCopy calls this for its Assure member.
        /// </summary>
        public GroupeVitale101 DeepCopy()
        {
            // Every member is a string, so the member-wise clone is a full copy.
            return (GroupeVitale101)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// The two 13-character members have the same width as every other Debut/Fin member and
    /// ValiditeCarte in these groups.
    /// </summary>
    public class GroupeVitale102
    {
        [MaxLength(3)]
        [CaldelixConversion("CodeService")]
        public string CodeService { get; set; }

        [MaxLength(13)]
        [CaldelixConversion("DebutService")]
        public string DebutService { get; set; }

        [MaxLength(13)]
        [CaldelixConversion("FinService")]
        public string FinService { get; set; }

        public GroupeVitale102 DeepCopy()
        {
            // Every member is a string, so the member-wise clone is a full copy.
            return (GroupeVitale102)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Holds three fixed triples (DestAT, CodeAT, IdentAT) with no suffix, _1 and _2, each sized
    /// 10, 3 and 10 characters. A fourth triple would need three new properties, not a list entry.
    /// </summary>
    public class GroupeVitale103
    {
        [MaxLength(10)]
        [CaldelixConversion("DestAT")]
        public string DestAT { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("CodeAT")]
        public string CodeAT { get; set; }

        [MaxLength(10)]
        [CaldelixConversion("IdentAT")]
        public string IdentAT { get; set; }

        [MaxLength(10)]
        [CaldelixConversion("DestAT_1")]
        public string DestAT_1 { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("CodeAT_1")]
        public string CodeAT_1 { get; set; }

        [MaxLength(10)]
        [CaldelixConversion("IdentAT_1")]
        public string IdentAT_1 { get; set; }

        [MaxLength(10)]
        [CaldelixConversion("DestAT_2")]
        public string DestAT_2 { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("CodeAT_2")]
        public string CodeAT_2 { get; set; }

        [MaxLength(10)]
        [CaldelixConversion("IdentAT_2")]
        public string IdentAT_2 { get; set; }

        public GroupeVitale103 DeepCopy()
        {
            // Every member is a string, so the member-wise clone is a full copy.
            return (GroupeVitale103)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// CodeServiceAMO, DebutServiceAMO and FinServiceAMO repeat the widths of GroupeVitale102 (3,
    /// 13, 13) but under their own conversion names, so the two groups never share a key.
    /// </summary>
    public class GroupeVitale104
    {
        [MaxLength(14)]
        [CaldelixConversion("NIRCertifie")]
        public string NIRCertifie { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("CleNIRCertifie")]
        public string CleNIRCertifie { get; set; }

        [MaxLength(13)]
        [CaldelixConversion("DateNIRCertifie")]
        public string DateNIRCertifie { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("CodeServiceAMO")]
        public string CodeServiceAMO { get; set; }

        [MaxLength(13)]
        [CaldelixConversion("DebutServiceAMO")]
        public string DebutServiceAMO { get; set; }

        [MaxLength(13)]
        [CaldelixConversion("FinServiceAMO")]
        public string FinServiceAMO { get; set; }

        [MaxLength(56)]
        [CaldelixConversion("RUF_AMO")]
        public string RUF_AMO { get; set; }

        public GroupeVitale104 DeepCopy()
        {
            // Every member is a string, so the member-wise clone is a full copy.
            return (GroupeVitale104)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// VitalePatientV3.PeriodeCouv holds this group as a list, so each entry is copied separately.
    /// </summary>
    public class GroupeVitale106
    {
        [MaxLength(13)]
        [CaldelixConversion("DebutDroit")]
        public string DebutDroit { get; set; }

        [MaxLength(13)]
        [CaldelixConversion("FinDroit")]
        public string FinDroit { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("CodeALD")]
        public string CodeALD { get; set; }

        [MaxLength(5)]
        [CaldelixConversion("CodeSituation")]
        public string CodeSituation { get; set; }

        public GroupeVitale106 DeepCopy()
        {
            // Every member is a string, so the member-wise clone is a full copy.
            return (GroupeVitale106)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// CodeSTS, TypeService and Services here use keys without an underscore. Their namesakes in
    /// GroupeVitale109 use different keys.
    /// </summary>
    public class GroupeVitale107
    {
        [MaxLength(3)]
        [CaldelixConversion("TrtMutuelle")]
        public string TrtMutuelle { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("TypeService")]
        public string TypeService { get; set; }

        [MaxLength(18)]
        [CaldelixConversion("Services")]
        public string Services { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("CodeSTS")]
        public string CodeSTS { get; set; }

        public GroupeVitale107 DeepCopy()
        {
            // Every member is a string, so the member-wise clone is a full copy.
            return (GroupeVitale107)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Several keys here differ from the property names. NumAdherent maps to "_NumAdherent", TrtAMC
    /// to "_TrtAMC", and CodeSTS, TypeService and Services map to underscore-prefixed keys. This
    /// keeps them distinct from the same-named members of GroupeVitale107. _NumeroB2 keeps the
    /// underscore in both its name and its key.
    /// </summary>
    public class GroupeVitale109
    {
        [MaxLength(11)]
        [CaldelixConversion("_NumeroB2")]
        public string _NumeroB2 { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("NumeroEDI")]
        public string NumeroEDI { get; set; }

        [MaxLength(9)]
        [CaldelixConversion("_NumAdherent")]
        public string NumAdherent { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("_TrtAMC")]
        public string TrtAMC { get; set; }

        [MaxLength(13)]
        [CaldelixConversion("DebutAMC")]
        public string DebutAMC { get; set; }

        [MaxLength(13)]
        [CaldelixConversion("FinAMC")]
        public string FinAMC { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("CodeRoutage")]
        public string CodeRoutage { get; set; }

        [MaxLength(4)]
        [CaldelixConversion("IdentHote")]
        public string IdentHote { get; set; }

        [MaxLength(21)]
        [CaldelixConversion("DomaineAMC")]
        public string DomaineAMC { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("_CodeSTS")]
        public string CodeSTS { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("_TypeService")]
        public string TypeService { get; set; }

        [MaxLength(18)]
        [CaldelixConversion("_Services")]
        public string Services { get; set; }

        public GroupeVitale109 DeepCopy()
        {
            // Every member is a string, so the member-wise clone is a full copy.
            return (GroupeVitale109)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// The whole group is one string of up to 116 characters.
    /// </summary>
    public class GroupeVitale111
    {
        [MaxLength(116)]
        [CaldelixConversion("RUF")]
        public string RUF { get; set; }

        public GroupeVitale111 DeepCopy()
        {
            // Every member is a string, so the member-wise clone is a full copy.
            return (GroupeVitale111)this.MemberwiseClone();
        }
    }

    public class MaternitePeriodesSV
    {
        /// <summary>
        /// This MaxLength is applied to a List, not a string.
        /// </summary>
        [MaxLength(7)]
        [CaldelixConversion("PeriodeDef")]
        public List<DatePeriodeV3> PeriodeDef { get; set; }

        public MaternitePeriodesSV DeepCopy()
        {
            // The list is rebuilt (empty when the source has none) so the copy shares no period.
            MaternitePeriodesSV mpV3 = (MaternitePeriodesSV)this.MemberwiseClone();
            // Replacing the reference right after MemberwiseClone stops the copy from sharing the
            // source's list. A null source list becomes an empty list here, whereas
            // VitalePatientV3.DeepCopy leaves a null PeriodeCouv as null. Each entry is copied
            // through DatePeriodeV3.DeepCopy.
            mpV3.PeriodeDef = new List<DatePeriodeV3>();
            if (this.PeriodeDef != null)
                this.PeriodeDef.ForEach(p => mpV3.PeriodeDef.Add(p.DeepCopy()));
            // The returned object always has a non-null PeriodeDef, even when the source had none.
            return mpV3;
        }
    }

    /// <summary>
    /// Holds a short, a one-character string and an int, and has no DeepCopy, unlike the group
    /// classes.
    /// </summary>
    public class ImageCarteSV
    {
        [CaldelixConversion("lngImgCarte")]
        public short lngImgCarte { get; set; }

        [MaxLength(1)]
        [CaldelixConversion("dataImgCarte")]
        public string dataImgCarte { get; set; }

        [CaldelixConversion("ptrDataImgCarte")]
        public int ptrDataImgCarte { get; set; }
    }

    /// <summary>
    /// Root record of the card data; each property maps by its CaldelixConversion name to a field of the
    /// legacy record, so renaming a C# property is safe but changing the attribute string breaks
    /// the mapping.
    /// </summary>
    public class VitalePatientV3
    {
        /// <summary>
        /// Each group property refers to its own object, and DeepCopy below replaces it. A group
        /// left null is allowed and stays null in the copy.
        /// </summary>
        [CaldelixConversion("Assure")]
        public GroupeVitale101 Assure { get; set; }

        [CaldelixConversion("AMOFamille")]
        public GroupeVitale102 AMOFamille { get; set; }

        [CaldelixConversion("AT")]
        public GroupeVitale103 AT { get; set; }

        [CaldelixConversion("Beneficiaire")]
        public GroupeVitale104 Beneficiaire { get; set; }

        /// <summary>
        /// The MaxLength of 2 is placed on the list itself. Entries may be null, and the copy keeps
        /// them null.
        /// </summary>
        [MaxLength(2)]
        [CaldelixConversion("PeriodeCouv")]
        public List<GroupeVitale106> PeriodeCouv { get; set; }

        [CaldelixConversion("Mutuelle")]
        public GroupeVitale107 Mutuelle { get; set; }

        [CaldelixConversion("AMC")]
        public GroupeVitale109 AMC { get; set; }

        [CaldelixConversion("RUF_AMC")]
        public GroupeVitale111 RUF_AMC { get; set; }

        /// <summary>
        /// Every member of this class is a reference, so after MemberwiseClone each one is
        /// reassigned. Otherwise the copy would share all of its groups with the source.
        /// </summary>
        public VitalePatientV3 DeepCopy()
        {
            // Each group is copied in turn; a missing group stays null.
            VitalePatientV3 ret = (VitalePatientV3)this.MemberwiseClone();
            ret.Assure = Assure?.DeepCopy();
            ret.AMOFamille = AMOFamille?.DeepCopy();
            ret.AT = AT?.DeepCopy();
            ret.Beneficiaire = Beneficiaire?.DeepCopy();
            // ConvertAll builds a new list of the same length. For example, a source of [a, null]
            // becomes [copy of a, null]. The ?. before ConvertAll keeps a null list null instead
            // of throwing.
            ret.PeriodeCouv = PeriodeCouv?.ConvertAll(p => p?.DeepCopy());
            ret.Mutuelle = Mutuelle?.DeepCopy();
            ret.AMC = AMC?.DeepCopy();
            ret.RUF_AMC = RUF_AMC?.DeepCopy();
            return ret;
        }
    }

    /// <summary>
    /// Members are grouped by name prefix: Arret, AT, Mater and Accident, plus bCarnet on its own.
    /// IsAccident is a char while the other Is members are bool, so it holds a character, not true
    /// or false. An unset DateTime member stays at DateTime.MinValue.
    /// </summary>
    public class AssuranceV3
    {
        [CaldelixConversion("bCarnet")]
        public bool bCarnet { get; set; }

        [CaldelixConversion("IsArret")]
        public bool IsArret { get; set; }

        /// <summary>
        /// All four DateTime members here carry CaldelixTypeV3 "JDATL". The key keeps the lowercase
        /// "dateArret", unlike "DateAT" and "DateMater".
        /// </summary>
        [CaldelixConversion("dateArret", CaldelixTypeV3 = "JDATL")]
        public DateTime dateArret { get; set; }

        [CaldelixConversion("NbJourArret")]
        public short NbJourArret { get; set; }

        [CaldelixConversion("IsAT")]
        public bool IsAT { get; set; }

        [CaldelixConversion("DateAT", CaldelixTypeV3 = "JDATL")]
        public DateTime DateAT { get; set; }

        [MaxLength(8)]
        [CaldelixConversion("NumAT")]
        public string NumAT { get; set; }

        /// <summary>
        /// CleAT is a single char, stored apart from the 8-character NumAT string.
        /// </summary>
        [CaldelixConversion("CleAT")]
        public char CleAT { get; set; }

        [CaldelixConversion("IsMater")]
        public bool IsMater { get; set; }

        [CaldelixConversion("DateMater", CaldelixTypeV3 = "JDATL")]
        public DateTime DateMater { get; set; }

        [CaldelixConversion("IsAccident")]
        public char IsAccident { get; set; }

        [CaldelixConversion("DateAccident", CaldelixTypeV3 = "JDATL")]
        public DateTime DateAccident { get; set; }
    }

    /// <summary>
    /// IdentPraticien maps to key "IdentMT", and PrevCommune maps to "Prevcommune" with a lowercase
    /// c, so the key cannot be derived from the property name.
    /// </summary>
    public class SituationParcoursDeSoinV3
    {
        /// <summary>
        /// This is a reference member, and the class has no DeepCopy, so a member-wise clone would
        /// share this IdentPraticienV3 object.
        /// </summary>
        [CaldelixConversion("IdentMT")]
        public IdentPraticienV3 IdentPraticien { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("SituationPdS")]
        public string SituationPdS { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("Prevcommune")]
        public string PrevCommune { get; set; }
    }

    /// <summary>
    /// CALDELIX v3.0 version for Soin1 entity
    /// </summary>
    public class Soin1V3
    {
        /// <summary>
        /// Property names and conversion keys differ throughout this class. For example, CodeActe
        /// uses "codeTx" and NumeroClient uses "client", so only the attribute string names the
        /// field on the conversion side.
        /// </summary>
        [MaxLength(6)]
        [CaldelixConversion("codeTx")]
        public string CodeActe { get; set; }

        [CaldelixConversion("client")]
        public uint NumeroClient { get; set; }

        /// <summary>
        /// DateDuSoin is the only date here, and it carries the same "JDATL" tag as the AssuranceV3
        /// dates.
        /// </summary>
        [CaldelixConversion("date", CaldelixTypeV3 = "JDATL")]
        public DateTime DateDuSoin { get; set; }

        [CaldelixConversion("cabin")]
        public ushort NumeroCabinet { get; set; }

        /// <summary>
        /// DentDebut and DentFin are byte lists bounded by MaxLength(2). As reference members, a
        /// member-wise clone of this class would share them with the source.
        /// </summary>
        [MaxLength(2)]
        [CaldelixConversion("dentDeb")]
        public List<byte> DentDebut { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("dentFin")]
        public List<byte> DentFin { get; set; }

        /// <summary>
        /// The three amounts are tagged "JMONT", while CoeffiActe below is tagged "JCOEF", so
        /// decimal members are not all converted under one tag.
        /// </summary>
        [CaldelixConversion("mntS", CaldelixTypeV3 = "JMONT")]
        public decimal MontantSoin { get; set; }

        [CaldelixConversion("mntPA", CaldelixTypeV3 = "JMONT")]
        public decimal MontantProthAdj { get; set; }

        [CaldelixConversion("mntPC", CaldelixTypeV3 = "JMONT")]
        public decimal MontantProthCnj { get; set; }

        [CaldelixConversion("famil")]
        public ushort NumeroFamilleSoin { get; set; }

        [CaldelixConversion("codeGr")]
        public ushort CodeGraphique { get; set; }

        [CaldelixConversion("bcodeEff")]
        public byte bcodeEff { get; set; }

        [CaldelixConversion("FlagsFace")]
        public ushort FlagsFaceIndicateurs { get; set; }

        [CaldelixConversion("Color")]
        public uint ColorActe { get; set; }

        /// <summary>
        /// EstSchemaActualise is a bool mapped to key "afCod".
        /// </summary>
        [CaldelixConversion("afCod")]
        public bool EstSchemaActualise { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("libel")]
        public string LibelleActe { get; set; }

        [MaxLength(5)]
        [CaldelixConversion("cdSS")]
        public string CodeSecuActe { get; set; }

        [CaldelixConversion("coef", CaldelixTypeV3 = "JCOEF")]
        public decimal CoeffiActe { get; set; }

        [CaldelixConversion("fSoin")]
        public bool IsPrintFeuilleSoin { get; set; }

        [CaldelixConversion("fProt")]
        public bool IsPrintFeuilleProthese { get; set; }

        [CaldelixConversion("fStom")]
        public bool IsPrintFeuilleStomato { get; set; }

        [MaxLength(5)]
        [CaldelixConversion("depas")]
        public string CodeDepassement { get; set; }

        [CaldelixConversion("impdep")]
        public bool IsPrintDepassement { get; set; }

        /// <summary>
        /// TypeActe, StatutPaiement, NatureActe, AImprime and IsPrint are char, not bool, so each
        /// holds one character. An unset one is '\0'.
        /// </summary>
        [CaldelixConversion("typSP")]
        public char TypeActe { get; set; }

        [CaldelixConversion("duree")]
        public uint DureeActe { get; set; }

        [CaldelixConversion("paye")]
        public char StatutPaiement { get; set; }

        [CaldelixConversion("numFSS")]
        public ushort NumeroFeuilleSecu { get; set; }

        [CaldelixConversion("numSoin")]
        public uint NumeroSoin { get; set; }

        [CaldelixConversion("obsSoin")]
        public bool HasObservation { get; set; }

        /// <summary>
        /// The property and its key share the lowercase name "disjointes", and the value is a uint.
        /// </summary>
        [CaldelixConversion("disjointes")]
        public uint disjointes { get; set; }

        [CaldelixConversion("ImpFssPrepared")]
        public bool IsImpFssPrepared { get; set; }

        [CaldelixConversion("naturAct")]
        public char NatureActe { get; set; }

        [CaldelixConversion("AImprime")]
        public char AImprime { get; set; }

        [CaldelixConversion("IsPrint")]
        public char IsPrint { get; set; }

        /// <summary>
        /// The last flag, IsEuro, is a plain bool mapped under its own name.
        /// </summary>
        [CaldelixConversion("IsEuro")]
        public bool IsEuro { get; set; }
    }
}
