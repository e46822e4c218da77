/*
 * Carries an always-on-top flag that the assistant window copies to Topmost.
 */
namespace AssistantBiblioCCAMLib
{
    public class AppMessage
    {
        public bool OnTop { get; set; }
    }
}
