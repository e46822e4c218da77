using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// A medication linked to a patient, one row per drug, with columns named in the CaldelixConversion
    /// attributes. IsOrdonnance and IsMedicamP tell a prescribed line apart from a drug the patient
    /// already takes. For a prescription, NumeroOrdonnance, DateOrdonnance and
    /// OrdreMedicamentOrdonnance place the drug within that prescription. CodeCIP8 and CodeCIP13
    /// hold the CIP identifiers and are capped at 8 and 13 characters by their MaxLength.
    /// PosologieVidal keeps the structured dosage type, while TextPosologie holds free dosage text
    /// of up to 255 characters. Unlike the dates in the other records, none of these dates carries
    /// a CaldelixTypeV3 hint, so they are stored by the default conversion. IsContreIndique and
    /// IsNonSecurise flag risks for this patient as stored columns only; nothing in this class
    /// computes them.
    /// </summary>
    public class MedicamentPatientV3
    {
        /// <summary>
        /// Obtient ou définit le numéro de patient
        /// </summary>
        [CaldelixConversion("numFiche")]
        public uint NumeroPatient { get; set; }

        /// <summary>
        /// Obtient ou définit le numéro de médicament
        /// </summary>
        [CaldelixConversion("numMedic")]
        public uint NumeroMedicament { get; set; }

        /// <summary>
        /// Obtient ou définit la date de début
        /// </summary>
        [CaldelixConversion("DateDebut")]
        public DateTime DateDebut { get; set; }

        /// <summary>
        /// Obtient ou définit la date de fin
        /// </summary>
        [CaldelixConversion("DateFin")]
        public DateTime DateFin { get; set; }

        /// <summary>
        /// Obtient ou définit le numéro de cabinet
        /// </summary>
        [CaldelixConversion("Cabinet")]
        public ushort NumeroCabinet { get; set; }

        /// <summary>
        /// Obtient ou définit le numéro d'ordonnance
        /// </summary>
        [CaldelixConversion("numOrdonnance")]
        public uint NumeroOrdonnance { get; set; }

        /// <summary>
        /// Obtient ou définit si c'est une ordonnance ou non
        /// </summary>
        [CaldelixConversion("bOrdonnance")]
        public bool IsOrdonnance { get; set; }

        /// <summary>
        /// Obtient ou définit la date de l'ordonnance
        /// </summary>
        [CaldelixConversion("DateOrdonnance")]
        public DateTime DateOrdonnance { get; set; }

        /// <summary>
        /// Obtient ou définit l'ordre du médicaments dans l'ordonnance
        /// </summary>
        [CaldelixConversion("ordreMedi")]
        public short OrdreMedicamentOrdonnance { get; set; }

        /// <summary>
        /// Obtient ou définit la version de la BdM utilisé
        /// </summary>
        [MaxLength(20)]
        [CaldelixConversion("VersionBdM")]
        public string VersionBdMVidal { get; set; }

        /// <summary>
        /// Obtient ou définit si c'est l'un des médicaments pris par le patient ou non
        /// </summary>
        [CaldelixConversion("bMedicamP")]
        public bool IsMedicamP { get; set; }

        /// <summary>
        /// Obtient ou définit le code CIP 8
        /// </summary>
        [MaxLength(8)]
        [CaldelixConversion("codecip8")]
        public string CodeCIP8 { get; set; }

        /// <summary>
        /// Obtient ou définit le code CIP 13
        /// </summary>
        [MaxLength(13)]
        [CaldelixConversion("codecip13")]
        public string CodeCIP13 { get; set; }

        /// <summary>
        /// Obtient ou définit le type de posologie du médicaments vidal
        /// </summary>
        [CaldelixConversion("PosolVidal")]
        public PosologieVidalV3 PosologieVidal { get; set; }

        /// <summary>
        /// Obtient ou définit le library texte de la posologie
        /// </summary>
        [MaxLength(255)]
        [CaldelixConversion("txtPosologie")]
        public string TextPosologie { get; set; }

        /// <summary>
        /// Obtient ou définit le motif
        /// </summary>
        [MaxLength(255)]
        [CaldelixConversion("Motif")]
        public string Motif { get; set; }

        /// <summary>
        /// Obtient ou définit si c'est ALD ou non
        /// </summary>
        [CaldelixConversion("bALD")]
        public bool IsALD { get; set; }

        /// <summary>
        /// Obtient ou définit si le traitement est au long cours ou non
        /// </summary>
        [CaldelixConversion("bAuLongCours")]
        public bool IsAuLongCours { get; set; }

        /// <summary>
        /// Obtient ou défini si le medicament est en DCI (Dénomination Commune Internationale)
        /// </summary>
        [CaldelixConversion("isDCI")]
        public bool isDCI { get; set; }

        /// <summary>
        /// Obtient ou définit le nom du prescripteur
        /// </summary>
        [MaxLength(50)]
        [CaldelixConversion("NomPrescripteur")]
        public string NomPrescripteur { get; set; }

        /// <summary>
        /// Indique si le medicament en question est contre-indiqué pour le patient, ou non
        /// </summary>
        [CaldelixConversion("bContreIndique")]
        public bool IsContreIndique { get; set; }

        /// <summary>
        /// Indique si la situation du patient face a son traitement representant un risque
        /// </summary>
        [CaldelixConversion("bNonSecurise")]
        public bool IsNonSecurise { get; set; }
    }
}
