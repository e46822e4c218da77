using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// One line of search criteria; the list starts empty so it is never null after construction.
    /// </summary>
    public class LineCriteria
    {
        public LineCriteria()
        {
            SearchCriterias = new List<SearchCriteria>();
        }

        /// <summary>
        /// Stored count, kept separately from the list and not synchronised with
        /// SearchCriterias.Count by this class.
        /// </summary>
        [CaldelixConversion("count")]
        public ushort CriteriaCount { get; set; }

        [CaldelixConversion("arDataRMStruct")]
        public List<SearchCriteria> SearchCriterias { get; set; }
    }
    /// <summary>
    /// Saved multi-criteria search header identified by its number.
    /// </summary>
    public class MultiCriteriaSearchHeader
    {
        /// <summary>
        /// Numero de la recherche (identifiant unique)
        /// </summary>
        [CaldelixConversion("Numero")]
        public int Index { get; set; }

        /// <summary>
        /// Short index of the practice owning the search.
        /// </summary>
        [CaldelixConversion("Cabinet")]
        public short Cabinet { get; set; }

        [MaxLength(60)]
        [CaldelixConversion("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Le nombre de lignes de RM[]
        /// </summary>
        [CaldelixConversion("NbLignes")]
        public short Lines { get; set; }

        /// <summary>
        /// le nombre d'enregistrements dans RM[].criterePasse
        /// </summary>
        [CaldelixConversion("NbEnregStruct")]
        public short CriteriaCount { get; set; }
    }
}
