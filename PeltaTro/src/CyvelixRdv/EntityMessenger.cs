/*
 * Holds a static, process-wide Model.Id string and DayMiddle, whose half-day slots run from
 * LundiMatin (0) to DimancheMidi (13), with All last at 14.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.CyvelixRdv
{
    public static class Model
    {
        public static string Id;
    }

    public enum DayMiddle
    {
        LundiMatin,
        LundiMidi,
        MardiMatin,
        MardiMidi,
        MercrediMatin,
        MercrediMidi,
        JeudiMatin,
        JeudiMidi,
        VendrediMatin,
        VendrediMidi,
        SamediMatin,
        SamediMidi,
        DimancheMatin,
        DimancheMidi,
        All
    }
}
