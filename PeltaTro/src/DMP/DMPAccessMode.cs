/*
 * Access modes numbered from 1, so the default 0 matches none.
 */
namespace PeltaTro.DMP
{
    public enum DMPAccessMode
    {
        Normal = 1
        ,BrisDeGlace = 2
        ,Centre15 = 3
    }
}
