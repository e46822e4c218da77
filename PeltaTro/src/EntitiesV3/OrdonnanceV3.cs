/*
 * Record holding a cabinet number, a name, an observation and a list of 64-bit medicine ids, each
 * mapped by CaldelixConversion.
 */
using Cyvelix.BorlandCompatibility;
using Cyvelix.BorlandCompatibility.SystemRelated;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class OrdonnanceV3
    {
        /// <summary>
        /// UInt16 here, while ObservationActeV3 uses Int16 for its cabinet number.
        /// </summary>
        [CaldelixConversion("cabin")]
        public UInt16 NumeroCabinet { get; set; }

        [MaxLength(30)]
        [CaldelixConversion("nom")]
        public string Nom { get; set; }

        /// <summary>
        /// On a list, MaxLength(100) limits the number of elements, not the length of a string.
        /// </summary>
        [MaxLength(100)]
        [CaldelixConversion("med")]
        public List<Int64> ListeMedicaments { get; set; }

        [MaxLength(150)]
        [CaldelixConversion("observ")]
        public string Observation { get; set; }
    }
}
