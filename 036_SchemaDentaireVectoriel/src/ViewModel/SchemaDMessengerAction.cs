namespace SchemaDentaireVectoriel.ViewModel
{
    /// <summary>
    /// Members carry implicit values from 0 in declaration order, so inserting one shifts every
    /// later message; Undefined stays last.
    /// </summary>
    public enum SchemaDMessengerAction
    {
        NewSelection,
        DisplaySelection,
        SetSelection,
        SetDentsAbsentes,
        SetDentsLacteales,
        CacherFond,
        AuthoriserSelection,
        SetDentsSelectionnables,
        SetDentsNonSelectionnables,
        SelectionCumulative,
        AfficheSoins,
        ClearSoins,
        AjouteSoinsTemporaires,
        ClearSoinsTemporaires,
        SetSelectionAndDisplayMode,
        ResetSelections,
        InfosDentsLacteales,
        InfosDentsAbsentes,
        CheckCanTransfoDent,
        TansfoDentsAbs,
        TansfoDentsLact,
        SetSchemaCourant,
        Undefined
    }
}
