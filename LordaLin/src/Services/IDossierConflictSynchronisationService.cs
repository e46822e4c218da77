/*
 * Contract for sharing dossier conflict state: a selection is set with an id and a dossier id.
 */
namespace LordaLin.Services
{
    public delegate void DossierConflictEventHandler(int DossierId);
    public delegate void DossierHasConflictEventHandler(bool conflict);

    public interface IDossierConflictSynchronisationService
    {
        /// <summary>
        /// Listeners receive the dossier id of a conflict or its resolution, or a flag for the
        /// conflict state.
        /// </summary>
        event DossierConflictEventHandler OnDossierConflict;
        event DossierConflictEventHandler OnDossierConflictSolved;
        event DossierHasConflictEventHandler DossierConflictChanged;

        void SetSelection(int id, int DossierId);
    }
}
