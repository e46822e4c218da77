/*
 * Message kinds sent over the messenger; alias members share a value with a primary member, so
 * either name means the same action.
 */
namespace SchemaDentaireVectoriel.ViewModel
{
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
        /// <summary>
        /// Last primary value, 21; a primary added after it would take 22 and collide with
        /// TELLWATCHER_ONDEFINITIONUPDATE.
        /// </summary>
        SetSchemaCourant,
        // Names the assistant (002) sends or reads for the same messages.
        NOTIFY_SELECTION = NewSelection,
        DISPLAY_SELECTION = DisplaySelection,
        SET_SELECTION = SetSelection,
        /// <summary>
        /// Equal to SET_SELECTION (2), so a switch cannot list both, and Enum.ToString may return
        /// either name.
        /// </summary>
        AskSelection = SetSelection,
        SET_DENT_ABSENTES = SetDentsAbsentes,
        SET_DENT_LACTALS = SetDentsLacteales,
        ToggleSelectionCumulative = SelectionCumulative,
        /// <summary>
        /// Shares 9 with ToggleSelectionCumulative and SelectionCumulative.
        /// </summary>
        CHANGE_SELECTIONMODE = SelectionCumulative,
        DATA_SOINSPATIENT = AfficheSoins,
        UpdatePatientSoins = AjouteSoinsTemporaires,
        WipeoutSoins = ClearSoinsTemporaires,
        CHANGE_DISPLAYMODE = SetSelectionAndDisplayMode,
        RESET_SELECTION = ResetSelections,
        UpdateDentition = InfosDentsLacteales,
        NOTIFY_DENT_ABSENTES = InfosDentsAbsentes,
        SetContent = CheckCanTransfoDent,
        AddActeAbs = TansfoDentsAbs,
        AddActeLact = TansfoDentsLact,
        SET_SCHEMA = SetSchemaCourant,
        // Sent by the assistant; the chart does not handle them.
        TELLWATCHER_ONDEFINITIONUPDATE = SetSchemaCourant + 1,
        RESET_VISUALIZATION,
        NATURAL_SCHEMA,
        PROPOSITION_SCHEMA,
        SET_BRIDGE_DENTS,
        UPDATE_DEMIDENTS,
        InverseSelection,
        SetSelectionMode,
        Undefined
    }
}
