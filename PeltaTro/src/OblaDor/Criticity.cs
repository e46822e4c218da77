/*
 * Severity levels from LOW (1) to SEVERE (6); 0 names none.
 */
namespace PeltaTro.OblaDor
{
    public enum Criticity
    {
        LOW=1,
        MEDIUM_LOW,
        NORMAL,
        MEDIUM_HIGH,
        HIGH,
        SEVERE
    }
}
