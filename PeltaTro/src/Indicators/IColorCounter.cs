using System;

namespace PeltaTro.Indicators
{
    /// <summary>
    /// Utilisé pour sotcker les infos des statistiques sur les RDV
    /// </summary>
    public interface IColorCounter
    {
        /// <summary>
        /// Color holds an int code, not the Color struct.
        /// </summary>
        Int32 Color { get; set; }
        string Acte { get; set; }
        Int32 Total { get; set; }
    }
}
