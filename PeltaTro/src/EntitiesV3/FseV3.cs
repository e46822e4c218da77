/*
 * Holds one FSE record as properties tagged with their source field names, and shares most fields
 * and source names with DreV3. It differs from DreV3 by carrying site and destination identifiers.
 * It bounds Regroupe at 40 characters instead of 128, and has none of the DRE-specific, routing or
 * reserve fields. Strings are bounded with MaxLength, and most dates and the forced amounts carry
 * CaldelixTypeV3 tags.
 */
using PeltaTro.Framework.Job;
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class FseV3
    {
        /// <summary>
        /// NumeroFSE maps to "NumFSE", the same source name DreV3 uses, so both classes read their
        /// key from an identically named field.
        /// </summary>
        [CaldelixConversion("NumFSE", null)]
        public int NumeroFSE { get; set; }

        [CaldelixConversion("Cabinet", null)]
        public short Cabinet { get; set; }

        [CaldelixConversion("IndexLot", null)]
        public int IndexLot { get; set; }

        /// <summary>
        /// The property is DateFSE, but the source field is plain "Date", the same name FspV3 maps
        /// to DateFSP.
        /// </summary>
        [CaldelixConversion("Date", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateFSE { get; set; }

        [CaldelixConversion("Fiche", null)]
        public int Fiche { get; set; }

        [CaldelixConversion("Etat", null)]
        public short Etat { get; set; }

        [CaldelixConversion("lgFSE", null)]
        public short LongueurFSE { get; set; }

        [CaldelixConversion("lgSecurFSE", null)]
        public short LongueurFSESecurise { get; set; }

        [CaldelixConversion("Version",null)]
        [MaxLength(4)]
        public string Version { get; set; }

        /// <summary>
        /// Regroupe is bounded at 40 characters here, so values carried over from DreV3, which
        /// allows 128, may exceed it.
        /// </summary>
        [CaldelixConversion("Regroupe",null)]
        [MaxLength(40)]
        public string Regroupe { get; set; }

        [CaldelixConversion("DateLot", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateLot { get; set; }

        [CaldelixConversion("NumLOT", null)]
        public short NumeroLOT { get; set; }

        /// <summary>
        /// IdentificationSite and IdentDestinataire each allow up to five characters and exist only
        /// in this class, not in DreV3.
        /// </summary>
        [CaldelixConversion("IdentSite",null)]
        [MaxLength(5)]
        public string IdentificationSite { get; set; }

        [CaldelixConversion("DateARL", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateARL { get; set; }

        [CaldelixConversion("TypeARL", null)]
        public short TypeARL { get; set; }

        [CaldelixConversion("DateRetour", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateRetour { get; set; }

        [CaldelixConversion("TypeRetour", null)]
        public short TypeRetour { get; set; }

        [CaldelixConversion("LibelleRejet", null)]
        [MaxLength(81)]
        public string LibelleRejet { get; set; }

        /// <summary>
        /// GetRetour is a char, so an unset value is '\0' rather than a letter.
        /// </summary>
        [CaldelixConversion("GetRetour", null)]
        public char GetRetour { get; set; }

        [CaldelixConversion("IdentDest",null)]
        [MaxLength(5)]
        public string IdentDestinataire { get; set; }

        [CaldelixConversion("IsSesame", null)]
        public bool IsSesame { get; set; }

        [CaldelixConversion("NumEmission", null)]
        public short NombreEmission { get; set; }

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

        [CaldelixConversion("bDuplicata", null)]
        public bool IsDuplicata { get; set; }

        [CaldelixConversion("IsPyx", null)]
        public bool IsPyx { get; set; }

        [CaldelixConversion("IsFromPyx", null)]
        public bool IsFromPyx { get; set; }

        [CaldelixConversion("IsForcePartAMCPaye", null)]
        public bool IsForcePartAMCPaye { get; set; }

        [CaldelixConversion("IsForceEtatEncaisse", null)]
        public bool IsForceEtatEncaisse { get; set; }

        /// <summary>
        /// DateForceEtatEncaisse is declared without the "JDATL" tag that the other dates in this
        /// class carry.
        /// </summary>
        [CaldelixConversion("DateForceEtatEncaisse", null)]
        public DateTime DateForceEtatEncaisse { get; set; }

        [CaldelixConversion("IsInscritLitige", null)]
        public bool IsInscritLitige { get; set; }

        /// <summary>
        /// The forced AMO and AMC amounts are decimals tagged "JMONT", matching DreV3 and FspV3.
        /// </summary>
        [CaldelixConversion("MontantAMOForce", null, CaldelixTypeV3 = "JMONT")]
        public decimal MontantAMOForce { get; set; }

        [CaldelixConversion("MontantAMCForce", null, CaldelixTypeV3 = "JMONT")]
        public decimal MontantAMCForce { get; set; }

        /// <summary>
        /// ZoneFSE is a one-character string rather than a char, so it can also be null or empty.
        /// </summary>
        [CaldelixConversion("ZoneFSE",null)]
        [MaxLength(1)]
        public string ZoneFSE { get; set; }
    }
}
