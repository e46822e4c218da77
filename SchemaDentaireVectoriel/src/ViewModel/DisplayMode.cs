namespace SchemaDentaireVectoriel.ViewModel
{
    /// <summary>
    /// Display masks sent as SchemaDMessageArgs.DisplayMode: the selection modes shown, one bit
    /// a SelectionMode. The natural chart shows the main selection; the bridge chart the act's
    /// teeth.
    /// </summary>
    public enum DisplayMode : byte
    {
        Naturel = SelectionMode.Mode_1,
        Bridges = SelectionMode.Mode_2
    }
}
