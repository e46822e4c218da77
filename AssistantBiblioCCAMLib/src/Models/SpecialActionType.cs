/*
 * ConfigurerBridge is 0 and therefore the default; Undefined is 1.
 */
namespace AssistantBiblioCCAMLib.Models
{
    public enum SpecialActionType
    {
        ConfigurerBridge = 0,
        Undefined = 1
    }
}
