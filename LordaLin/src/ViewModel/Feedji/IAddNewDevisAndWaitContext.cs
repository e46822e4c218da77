namespace LordaLin.ViewModel.Feedji
{
    /// <summary>
    /// Data context of the screen that sends a quote to Feedji and waits for the answer.
    /// </summary>
    public interface IAddNewDevisAndWaitContext
    {
    }
}
