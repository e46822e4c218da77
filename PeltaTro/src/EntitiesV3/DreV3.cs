/*
 * Holds one DRE record as flat properties, each tagged with the source field name it is converted
 * from or to. The class has no logic of its own: any conversion or validation happens wherever
 * these attributes are read. Most fields, and their source names, are the same as in FseV3. This
 * class adds routing, reserve, grouping-output and DRE-specific numbering fields. String
 * properties carry MaxLength bounds, and date and amount properties may also name a CaldelixTypeV3
 * tag.
 */
using PeltaTro.Framework.Job;
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class DreV3
    {
        /// <summary>
        /// The first attribute argument is the field name in the source record, and it often
        /// differs from the property name, as with "NumFSE" for NumeroFSE. Renaming a property
        /// leaves the mapped name unchanged, while editing the string changes which field is
        /// matched.
        /// </summary>
        [CaldelixConversion("NumFSE", null)]
        public int NumeroFSE { get; set; }

        [CaldelixConversion("Cabinet", null)]
        public short Cabinet { get; set; }

        [CaldelixConversion("IndexLot", null)]
        public int IndexLot { get; set; }

        /// <summary>
        /// Dates tagged CaldelixTypeV3 = "JDATL" share that tag with the other record dates in
        /// these entities. DateForceEtatEncaisse further down is the only DateTime in this class
        /// declared without it.
        /// </summary>
        [CaldelixConversion("Date", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateFSE { get; set; }

        [CaldelixConversion("Fiche", null)]
        public int Fiche { get; set; }

        [CaldelixConversion("Etat", null)]
        public short Etat { get; set; }

        [CaldelixConversion("NumEmission", null)]
        public short NombreEmission { get; set; }

        [CaldelixConversion("lgFSE", null)]
        public short LongueurFSE { get; set; }

        [CaldelixConversion("lgSecurFSE", null)]
        public short LongueurFSESecurise { get; set; }

        [CaldelixConversion("Version",null)]
        [MaxLength(4)]
        public string Version { get; set; }

        /// <summary>
        /// Regroupe allows up to 128 characters here, but FseV3 bounds the same source field at 40,
        /// so a value valid here can exceed the FseV3 limit.
        /// </summary>
        [CaldelixConversion("Regroupe",null)]
        [MaxLength(128)]
        public string Regroupe { get; set; }

        [CaldelixConversion("DateLot", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateLot { get; set; }

        [CaldelixConversion("NumLOT", null)]
        public short NumeroLOT { get; set; }

        [CaldelixConversion("CodeRoutage",null)]
        [MaxLength(2)]
        public string CodeRoutage { get; set; }

		/// <summary>
		/// Reserve1 and Reserve2 are mapped like any other string field, with fixed MaxLength
		/// bounds of 3 and 5.
		/// </summary>
		[CaldelixConversion("reserve1", null)]
		[MaxLength(3)]
		public string Reserve1 { get; set; }

		[CaldelixConversion("DateARL", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateARL { get; set; }

        [CaldelixConversion("TypeARL", null)]
        public short TypeARL { get; set; }

        [CaldelixConversion("DateRetour", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateRetour { get; set; }

        [CaldelixConversion("TypeRetour", null)]
        public short TypeRetour { get; set; }

        [CaldelixConversion("LibelleRejet",null)]
        [MaxLength(81)]
        public string LibelleRejet { get; set; }

        /// <summary>
        /// GetRetour is a single char rather than a bool, so it holds whatever character the source
        /// stores, and the default is '\0' when nothing is set.
        /// </summary>
        [CaldelixConversion("GetRetour", null)]
        public char GetRetour { get; set; }

		[CaldelixConversion("reserve2", null)]
		[MaxLength(5)]
		public string Reserve2 { get; set; }

		/// <summary>
		/// IsSesame is a bool here and in FseV3 but a char in FichierSesamV3, so copying between
		/// these classes needs an explicit conversion.
		/// </summary>
		[CaldelixConversion("IsSesame", null)]
        public bool IsSesame { get; set; }

        [CaldelixConversion("OldNumLot", null)]
        public short NumeroLotAncien { get; set; }

        [CaldelixConversion("NoEnvoi", null)]
        public bool IsNoEnvoi { get; set; }

        [CaldelixConversion("EuroCDC120", null)]
        public bool EuroCDC120 { get; set; }

        [CaldelixConversion("bAttenteEnvoi", null)]
        public bool IsAttenteEnvoi { get; set; }

        [CaldelixConversion("bSynchro", null)]
        public bool IsSynchro { get; set; }

        [CaldelixConversion("GrFSEOut", null)]
        public short GroupeSortieFSE { get; set; }

        [CaldelixConversion("GrDREOut", null)]
        public short GroupeSortieDRE { get; set; }

        [CaldelixConversion("lgIn", null)]
        public short LongueurFichierEntree { get; set; }

        [CaldelixConversion("lgFSEOut", null)]
        public short LongueurFSESortie { get; set; }

        [CaldelixConversion("lgDREOut", null)]
        public short LongueurDRESortie { get; set; }

        /// <summary>
        /// TypeDRE and EtatDRE are bytes, limited to 0 through 255, which is narrower than the
        /// short Etat, TypeARL and TypeRetour fields above.
        /// </summary>
        [CaldelixConversion("TypeDRE", null)]
        public byte TypeDRE { get; set; }

        [CaldelixConversion("EtatDRE", null)]
        public byte EtatDRE { get; set; }

        /// <summary>
        /// The initial, cancellation and rectification DRE numbers are plain ints, so an unset link
        /// stays at 0.
        /// </summary>
        [CaldelixConversion("NumInitDRE", null)]
        public int NumeroInitialDRE { get; set; }

        [CaldelixConversion("NumAnnulDRE", null)]
        public int NumeroAnnulationDRE { get; set; }

        [CaldelixConversion("NumRectifDRE", null)]
        public int NumRectificationDRE{ get; set; }

        [CaldelixConversion("bDuplicata", null)]
        public bool IsDuplicata { get; set; }

        [CaldelixConversion("IsPyx", null)]
        public bool IsPyx { get; set; }

        [CaldelixConversion("IsFromPyx", null)]
        public bool IsFromPyx { get; set; }

        [CaldelixConversion("IsAnnulationDemande", null)]
        public bool IsAnnulationDemande { get; set; }

        [CaldelixConversion("IsForcePartAMCPaye", null)]
        public bool IsForcePartAMCPaye { get; set; }

        [CaldelixConversion("IsForceEtatEncaisse", null)]
        public bool IsForceEtatEncaisse { get; set; }

        [CaldelixConversion("DateForceEtatEncaisse", null)]
        public DateTime DateForceEtatEncaisse { get; set; }

        [CaldelixConversion("IsInscritLitige", null)]
        public bool IsInscritLitige { get; set; }

        /// <summary>
        /// Both forced amounts are decimals tagged "JMONT", the same tag FseV3 and FspV3 use for
        /// their forced amounts.
        /// </summary>
        [CaldelixConversion("MontantAMOForce", null, CaldelixTypeV3 = "JMONT")]
        public decimal MontantAMOForce { get; set; }

        [CaldelixConversion("MontantAMCForce", null, CaldelixTypeV3 = "JMONT")]
        public decimal MontantAMCForce { get; set; }

        /// <summary>
        /// ZoneFSE is a string bounded to one character rather than a char, so it can also be null
        /// or empty.
        /// </summary>
        [CaldelixConversion("ZoneFSE",null)]
        [MaxLength(1)]
        public string ZoneFSE { get; set; }
    }
}
