/*
 * Dock sides; Left is 0 and the default, None comes last at 4.
 */
namespace PeltaTro.OblaDor
{
    public enum EDockablePosition
    { 
        Left,
        Top,
        Right,
        Bottom,
        None

    }
}
