/*
 * Extends MultiCriteriaSearchHeader with a raw byte buffer and a list of LineCriteria lines.
 */
using PeltaTro.Framework.Job;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class MultiCriteriaSearch : MultiCriteriaSearchHeader
    {
        public int RealSizeArray { get; set; }

        /// <summary>
        /// Only ArrayData is mapped, to "arData", and it is capped at 16000 bytes. RealSizeArray
        /// and LinesCriterias carry no conversion attribute.
        /// </summary>
        [MaxLength(16000)]
        [CaldelixConversion("arData", null)]
        public byte[] ArrayData { get; set; }

        public List<LineCriteria> LinesCriterias { get; set; }

        public MultiCriteriaSearch()
        {
            // Starting from an empty list means LinesCriterias is never null after construction
            // unless a caller assigns null.
            LinesCriterias = new List<LineCriteria>();
        }
    }
}
