/*
 * Describes one transferred file record, with its identity, status, transfer details, payment
 * fields, message header fields and dates. Each property is tagged with the source field name used
 * for conversion. FichierRetourV3 derives from this class without additions, so any property added
 * here is also mapped for return files. Several property names differ from their source fields,
 * such as Objet for "Subject", Expediteur for "FromAddr" and DateRSP for "DateRetour".
 */
using PeltaTro.Framework.Job;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class FichierSesamV3
    {
        [CaldelixConversion("NumFichier", null)]
        public uint NumeroFichier { get; set; }

        [CaldelixConversion("NomFichier", null)]
        [MaxLength(32)]
        public string NomFichier { get; set; }

        [CaldelixConversion("Cabinet", null)]
        public short NumeroCabinet { get; set; }

        [CaldelixConversion("IndexSite", null)]
        public short IndexSite { get; set; }

        /// <summary>
        /// Status and LastError are unsigned 16-bit values, so they range from 0 to 65535 and
        /// cannot hold negative codes.
        /// </summary>
        [CaldelixConversion("Status", null)]
        public ushort Status { get; set; }

        [CaldelixConversion("LastBlocTrsf", null)]
        public int LastBlocTransfert { get; set; }

        [CaldelixConversion("LastError", null)]
        public ushort LastError { get; set; }

        [CaldelixConversion("TypeTrsf", null)]
        public byte TypeTransfert { get; set; }

        /// <summary>
        /// Despite its Is prefix, IsAttenteRetourNoemie is a short, not a bool, so code that tests
        /// it compares a number.
        /// </summary>
        [CaldelixConversion("DoNoemie", null)]
        public short IsAttenteRetourNoemie { get; set; }

        /// <summary>
        /// DateTransfert is read from the source field "JDate" and shares the "JDATL" tag with the
        /// other dates in this class.
        /// </summary>
        [CaldelixConversion("JDate", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateTransfert { get; set; }

        [CaldelixConversion("Adresse",null)]
        [MaxLength(21)]
        public string AdresseLogique { get; set; }

        [CaldelixConversion("TypeFichier", null)]
        public char TypeFichier { get; set; }

        [CaldelixConversion("CodeRoutage",null)]
        [MaxLength(2)]
        public string CodeRoutage { get; set; }

        /// <summary>
        /// MontantVirement has no CaldelixTypeV3 tag, whereas the forced amounts in FseV3, DreV3
        /// and FspV3 are tagged "JMONT".
        /// </summary>
        [CaldelixConversion("MontantVirement", null)]
        public decimal MontantVirement { get; set; }

        [CaldelixConversion("NumeroMandataire", null)]
        public uint NumeroMandataire { get; set; }

        [CaldelixConversion("NumeroDestinataire", null)]
        public uint NumeroDestinataire { get; set; }

        [CaldelixConversion("DateVirement", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateVirement { get; set; }

        [CaldelixConversion("OrganismePayeur",null)]
        [MaxLength(10)]
        public string OrganismePayeur { get; set; }

        [CaldelixConversion("StatutRspTraitement",null)]
        [MaxLength(1)]
        public string StatutRspTraitement { get; set; }

        [CaldelixConversion("TypeEmetteur",null)]
        [MaxLength(2)]
        public string TypeEmetteur { get; set; }

        [CaldelixConversion("CodeTraitement", null)]
        public short CodeTraitement { get; set; }

        [CaldelixConversion("NbFSE", null)]
        public short NombreFSE { get; set; }

        [CaldelixConversion("GRegime",null)]
        [MaxLength(2)]
        public string GrandRegime { get; set; }

        [CaldelixConversion("OrgDest",null)]
        [MaxLength(3)]
        public string CodeOrganismeDestinataire { get; set; }

        [CaldelixConversion("TypeARL", null)]
        public short TypeARL { get; set; }

        [CaldelixConversion("TypeRetour", null)]
        public short TypeRetour { get; set; }

        [CaldelixConversion("Remise", null)]
        public short Remise { get; set; }

        [CaldelixConversion("DateCreation", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateCreation { get; set; }

        /// <summary>
        /// IsSesame and IsTest are chars here, while the similarly named flags in FseV3 and DreV3
        /// are bools.
        /// </summary>
        [CaldelixConversion("IsSesame", null)]
        public char IsSesame { get; set; }

        [CaldelixConversion("Subject",null)]
        [MaxLength(129)]
        public string Objet { get; set; }

        [CaldelixConversion("FromAddr",null)]
        [MaxLength(129)]
        public string Expediteur { get; set; }

        [CaldelixConversion("ToAddr",null)]
        [MaxLength(129)]
        public string Destinataire { get; set; }

        /// <summary>
        /// DateEnvoi is kept as text of up to 129 characters, the same bound as the subject and
        /// address fields, and is not typed as a DateTime.
        /// </summary>
        [CaldelixConversion("DateEnvoi",null)]
        [MaxLength(129)]
        public string DateEnvoi { get; set; }

        [CaldelixConversion("DateARL", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateARL { get; set; }

        [CaldelixConversion("DateRetour", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateRSP { get; set; }

        [CaldelixConversion("CntDesc",null)]
        [MaxLength(41)]
        public string Description { get; set; }

        [CaldelixConversion("bTest", null)]
        public char IsTest { get; set; }

        /// <summary>
        /// The reverse-boolean attribute pairs this bool with the strings "O" for true and "N" for
        /// false, so the source stores a letter for this flag rather than a number.
        /// </summary>
        [CaldelixConversion("bEnvoi", null)]
        [CaldelixConversionReverseBoolean(TrueValue = "O", FalseValue = "N")]
        public bool IsEnvoi { get; set; }

        /// <summary>
        /// DateReceptionVirement has no CaldelixTypeV3 tag, unlike DateVirement and the other dates
        /// above.
        /// </summary>
        [CaldelixConversion("DateReceptionVirement", null)]
        public DateTime DateReceptionVirement { get; set; }

        [CaldelixConversion("NombreVirements", null)]
        public short NombreVirements { get; set; }

        [CaldelixConversion("VirementEncaisse", null)]
        public byte VirementEncaisse { get; set; }

        [CaldelixConversion("nSituation", null)]
        public short Situation { get; set; }

        [CaldelixConversion("InReplyTo",null)]
        [MaxLength(129)]
        public string InReplyTo { get; set; }

        /// <summary>
        /// TypeFlux is a single char, so its default is '\0' when it is unset.
        /// </summary>
        [CaldelixConversion("TypeFlux", null)]
        public char TypeFlux { get; set; }

        [CaldelixConversion("EnteteFSE",null)]
        [MaxLength(9)]
        public string EnteteFSE { get; set; }

        [CaldelixConversion("Addr1",null)]
        [MaxLength(21)]
        public string Adresse1 { get; set; }

        [CaldelixConversion("Addr2",null)]
        [MaxLength(21)]
        public string Adresse2 { get; set; }

        [CaldelixConversion("NumOrganisme",null)]
        [MaxLength(11)]
        public string NumeroOrganisme { get; set; }

        /// <summary>
        /// NormeRSP is a byte, limited to 0 through 255.
        /// </summary>
        [CaldelixConversion("NormeRSP", null)]
        public byte NormeRSP { get; set; }

        [CaldelixConversion("LibelleVirement1",null)]
        [MaxLength(32)]
        public string LibelleVirement1 { get; set; }

        [CaldelixConversion("LibelleVirement2",null)]
        [MaxLength(32)]
        public string LibelleVirement2 { get; set; }
    }
}
