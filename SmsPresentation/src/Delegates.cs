namespace OblaDor.Sms.Presentation
{
    /// <summary>
    /// Raised by ForegroundWindowHelper once its background action has ended.
    /// </summary>
    public delegate void DelegateOnBackgroundProcessFinishedHandler();

    /// <summary>
    /// The navigation a ClickableItem runs when it is clicked.
    /// </summary>
    public delegate void DelegateRouteMethodHandler();
}
