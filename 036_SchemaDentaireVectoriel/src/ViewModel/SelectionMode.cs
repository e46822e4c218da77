namespace SchemaDentaireVectoriel.ViewModel
{
    /// <summary>
    /// Values start at 1, so default(SelectionMode) is 0 and names no mode.
    /// </summary>
    public enum SelectionMode : byte
    {
        Mode_1 = 1,
        Mode_2 = 2
    }
}
