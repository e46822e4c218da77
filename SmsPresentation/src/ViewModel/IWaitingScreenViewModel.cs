namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// View model of a waiting screen: ForegroundWindowHelper writes the progression text to it.
    /// </summary>
    public interface IWaitingScreenViewModel
    {
        string ProgressionText { get; set; }
    }
}
