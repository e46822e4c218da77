using System;

namespace PeltaTro.DMP
{
    /// <summary>
    /// Type de voie (ou lieu-dit) contenue dans l’adresse. Voir domaine de valeur SRF TypeVoie v.01.
    /// </summary>
    public enum DMPStreetType
    {
        /// <summary>
        /// Passage
        /// </summary>
        PathWay = 1, 
        
        /// <summary>
        /// Avenue
        /// </summary>
        Avenue = 2,
        
        /// <summary>
        /// Boulevard
        /// </summary>
        Boulevard = 3, 
        
        /// <summary>
        /// Centre Ville
        /// </summary>
        CityCenter = 4,

        /// <summary>
        /// Centre Commercial
        /// </summary>
        CommercialCenter = 5, 
        
        /// <summary>
        /// Appartement
        /// </summary>
        Apartment = 6, 
        
        /// <summary>
        /// Hameau
        /// </summary>
        Hamlet = 7, 
        
        /// <summary>
        /// Cité
        /// </summary>
        HousingEstate = 8, 
        
        /// <summary>
        /// Galerie
        /// </summary>
        PassageWay = 9, 
        
        /// <summary>
        /// Place
        /// </summary>
        Place = 10, 
        
        /// <summary>
        /// Rèsidence
        /// </summary>
        Residence = 11, 
        
        /// <summary>
        /// Rond Point
        /// </summary>
        Roudabout = 12, 
        
        /// <summary>
        /// Route
        /// </summary>
        Road = 13, 
        
        /// <summary>
        /// Rue
        /// </summary>
        Street = 14, 
        
        /// <summary>
        /// Square
        /// </summary>
        Square = 15, 
        
        /// <summary>
        /// Village
        /// </summary>
        Village = 16, 
        
        /// <summary>
        /// Zone d’activité
        /// </summary>
        BusinessZone = 17
    }
}
