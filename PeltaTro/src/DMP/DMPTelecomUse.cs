using System.ComponentModel.DataAnnotations;

namespace PeltaTro.DMP
{
    /// <summary>
    /// Usage des informations de contact (Lieu de résidence habituel, professionnel ou un moyen d’urgence…). Voir
    /// domaine de valeur ASIP SANTE-SP UseIdentifiantCoordonnees v1.0.
    /// </summary>
    public enum DMPTelecomUse
    {
        /// <summary>
        /// Lieu de résidence habituel
        /// </summary>
        Domicile = 1, 
        /// <summary>
        /// Values double from member to member, so several uses can be OR-ed together.
        /// </summary>
        MainDomicile = 2, 
        
        /// <summary>
        /// Résidence secondaires et lieux de villégiatures
        /// </summary>
        HolidayDomicile = 4, 
        
        /// <summary>
        /// lieu de travail
        /// </summary>
        WorkPlace = 8, 
        
        /// <summary>
        /// Ligne directe
        /// </summary>
        DirectNumber = 16, 
        
        /// <summary>
        /// Ligne standard
        /// </summary>
        PublicNumber = 32, 
        
        /// <summary>
        /// Urgences
        /// </summary>
        EmergencyNumber = 64, 
        /// <summary>
        /// Members from here to the end continue the power-of-two sequence. For example, Beeper |
        /// WorkPlace = 264.
        /// </summary>
        PhoneNumber = 128,
        Beeper = 256, 
        /// <summary>
        /// Unknown is a flag like the others, so it can be combined with known uses.
        /// </summary>
        Unknown = 512
    }
}
