/*
 * Holds the patient data read from a card together with the decisions taken about it: whether to
 * create or update a record, which address and insurance parts to save, and which homonym to use.
 * Each property is tagged with its external field name for CaldelixConversion. The nested
 * ClientCarteAdri can come from PatientV3 through ToClientCarteAdri.
 */
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.CaldelixNetModel.EntitiesV3
{
    public class PatientCarteDataV3
    {
        [MaxLength(3)]
        [CaldelixConversion("civil")]
        public string Civilite { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("nom")]
        public string Nom { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("prenom")]
        public string Prenom { get; set; }

        /// <summary>
        /// Birth date is kept as a string of up to 12 characters rather than a DateTime, so any
        /// parsing is left to callers.
        /// </summary>
        [MaxLength(12)]
        [CaldelixConversion("dateNais")]
        public string DateNaissance { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("numSecu")]
        public string NumeroSS { get; set; }

        /// <summary>
        /// A PatientV3 can be turned into this type with EntitiesV3Extensions.ToClientCarteAdri.
        /// </summary>
        [CaldelixConversion("SCli")]
        public ClientCarteAdri ClientCarte { get; set; }

        [CaldelixConversion("bCartePratPresente")]
        public bool IsCartePraticienPresente { get; set; }

        /// <summary>
        /// CreateNewDossier and UpdateExistingDossier are independent flags; nothing here prevents
        /// both being true.
        /// </summary>
        [CaldelixConversion("bAddIt")]
        public bool CreateNewDossier { get; set; }

        [CaldelixConversion("bUpdateIt")]
        public bool UpdateExistingDossier { get; set; }

        [CaldelixConversion("bPayeur")]
        public bool EstPayeur { get; set; }

        [CaldelixConversion("bUpdateAdresse")]
        public bool UpdateAdresse { get; set; }

        [CaldelixConversion("bIsAdresse")]
        public bool IsAdresse { get; set; }

        [CaldelixConversion("bIsSaveName")]
        public bool IsSaveName { get; set; }

        /// <summary>
        /// At most 100 homonym entries.
        /// </summary>
        [MaxLength(100)]
        [CaldelixConversion("Homon")]
        public List<HomonymesDataV3> Homonymes { get; set; }

        /// <summary>
        /// Nothing here ties NombreHomonymes to Homonymes.Count, so fill both in step when changing
        /// either.
        /// </summary>
        [CaldelixConversion("nbHomon")]
        public short NombreHomonymes { get; set; }

        /// <summary>
        /// Short value stored separately from the list; no bounds check against Homonymes exists
        /// here.
        /// </summary>
        [CaldelixConversion("HomonSel")]
        public short HomonymeSelection { get; set; }

        [CaldelixConversion("bSaveAMC")]
        public bool SaveAMC { get; set; }

        [CaldelixConversion("bForceSaveAMC")]
        public bool ForceSaveAMC { get; set; }

        /// <summary>
        /// Unlike the Soin types, this date has no CaldelixTypeV3 tag.
        /// </summary>
        [CaldelixConversion("Date")]
        public DateTime Date { get; set; }

        [CaldelixConversion("homonArchiveFound")]
        public bool HomonymeArchiveFound { get; set; }

        [CaldelixConversion("ViaADRAMO")]
        public bool ViaADRAMO { get; set; }

        [CaldelixConversion("ViaADRAMC")]
        public bool ViaADRAMC { get; set; }
    }
}
