/*
 * Fifteen CCAM codes held as enum names, so they can be compared with code strings through their
 * names.
 */
namespace AssistantBiblioCCAMLib.Models
{
    public enum codeCCAMExcluantDentsDeSagesse
    {
        HBLD030,
        HBLD031,
        HBLD032,
        HBLD047,
        HBLD118,
        HBLD217,
        HBLD035,
        HBLD046,
        HBLD048,
        HBLD171,
        HBLD199,
        YYYY353,
        HBMD174,
        HBMD298,
        HBMD400
    }
}
