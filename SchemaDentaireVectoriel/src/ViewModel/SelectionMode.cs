namespace SchemaDentaireVectoriel.ViewModel
{
    /// <summary>
    /// Values start at 1, so default(SelectionMode) is 0 and names no mode.
    /// </summary>
    public enum SelectionMode : byte
    {
        Mode_1 = 1,
        Mode_2 = 2,
        // Names the assistant (002) gives the modes: the main selection, the act's own teeth,
        // and no mode.
        Selection = Mode_1,
        Multi = Mode_1,
        Multiple = Mode_1,
        Deselection = Mode_2,
        None = 0
    }
}
