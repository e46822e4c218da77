/*
 * Enumeration with a single member, ChangeTopMostState, and no explicit value.
 */
namespace AssistantBiblioCCAMLib
{
    public enum AppMessengerToken
    {
        ChangeTopMostState
    }
}
