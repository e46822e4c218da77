namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// View model of the recall page (UCFRecallPage). The recall list that works on it
    /// (UCFRecallAdvanced) is left out of the build, so nothing built calls a member of it yet.
    /// </summary>
    public class RecallViewModel : Notifier
    {
    }
}
