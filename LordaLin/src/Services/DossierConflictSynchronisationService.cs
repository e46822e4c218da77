/*
 * Tracks the dossier chosen for each comparer id and raises events when two or more ids hold the
 * same dossier. SetSelection records or updates one id's choice under a lock. It then raises
 * OnDossierConflict for the new dossier if that dossier is shared, OnDossierConflictSolved for the
 * previous dossier if it is no longer shared, and DossierConflictChanged with whether any conflict
 * remains. The list is emptied when the CARTEVITALEWINDOW_CLOSING notification arrives on the
 * default MvvmLight messenger.
 */
using GalaSoft.MvvmLight.Messaging;
using CalbeVo.Diagnostic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LordaLin.Services
{
    public class DossierConflictSynchronisationService : IDossierConflictSynchronisationService
    {
        private readonly ILogManager _logger;

        public event DossierConflictEventHandler OnDossierConflict;
        public event DossierConflictEventHandler OnDossierConflictSolved;
        public event DossierHasConflictEventHandler DossierConflictChanged;

        private readonly object lockList = new object();

        /// <summary>
        /// Holds one record per ComparerId, because SetSelection updates an existing record in
        /// place rather than adding a second one.
        /// </summary>
        private List<DossierSelectionRecord> DossiersSelections = new List<DossierSelectionRecord>();

        public DossierConflictSynchronisationService(ILogManager logger)
        {
            _logger = logger;

            // After the window closes, earlier selections no longer count toward conflicts.
            Messenger.Default.Register<NotificationMessage>(this, x =>
            {
                if (x.Notification == MvvmMessengerHelper.CARTEVITALEWINDOW_CLOSING)
                {
                    DossiersSelections.Clear();
                }
            });
        }

        public void SetSelection(int id, int DossierId)
        {
            try
            {
                _logger?.Info($"DossierConflictSynchronisationService - SetSelection - Sélection du dossier {DossierId}, pour le bénéficiaire {id}");

                // Stays null on an id's first selection, so the solved check below runs only for
                // an id that already had a choice.
                int? lastChoice = null;

                lock (lockList)
                {
                    var enrg = DossiersSelections.Find(d => d.ComparerId == id);
                    if (enrg == null)
                    {
                        enrg = new DossierSelectionRecord(id, DossierId);
                        DossiersSelections.Add(enrg);
                    }
                    else 
                    {
                        lastChoice = enrg.DossierId; 
                        enrg.DossierId = DossierId;

                        _logger?.Info($"DossierConflictSynchronisationService - SetSelection - Mise à jour de la sauvegarde pour {id}, de {lastChoice} vers {DossierId}");
                    }

                    // Example: ids 1 and 2 both choose dossier 7, giving a count of 2, so
                    // OnDossierConflict(7) fires. It fires again on every later call that selects
                    // 7 while 7 is still shared.
                    if (DossiersSelections.Where(d => d.DossierId == DossierId).Count() > 1) 
                    {
                        _logger?.Info($"DossierConflictSynchronisationService - SetSelection - Conflit détecté pour {DossierId}");
                        OnDossierConflict?.Invoke(DossierId);
                    }
                    
                    // Example: id 2 moves from 7 to 8 while id 1 keeps 7; dossier 7 then has a
                    // count of 1, so OnDossierConflictSolved(7) fires. The event also fires when
                    // an id re-selects an unshared dossier, since lastChoice then equals
                    // DossierId.
                    if (lastChoice != null && DossiersSelections.Where(d => d.DossierId == lastChoice.Value).Count() <= 1)
                    {
                        _logger?.Info($"DossierConflictSynchronisationService - SetSelection - Aucun conflit détecté pour {lastChoice.Value}");
                        OnDossierConflictSolved?.Invoke(lastChoice.Value);
                    }

                    // Grouping by DossierId gives the overall state. DossierConflictChanged(true)
                    // is raised if any dossier is held by two or more ids, and false otherwise, on
                    // every successful call.
                    var listIds = DossiersSelections.GroupBy(d => d.DossierId).ToList();
                    if (listIds.Exists(y => y.Count() > 1))
		            {
                        _logger?.Info($"DossierConflictSynchronisationService - SetSelection - Il existe au moins un conflit parmi les sélections");
                        DossierConflictChanged?.Invoke(true);
		            }
		            else
		            {
                        _logger?.Info($"DossierConflictSynchronisationService - SetSelection - Il n'y a aucun conflit parmi les sélections");
                        DossierConflictChanged?.Invoke(false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by an event handler, is logged and
                // swallowed, so callers never see a failure.
                _logger?.Error($"DossierConflictSynchronisationService - SetSelection", ex, false); ;
            }
        }

        /// <summary>
        /// Pairs a fixed ComparerId with its current DossierId, which SetSelection overwrites in
        /// place.
        /// </summary>
        private class DossierSelectionRecord
        {
            public int ComparerId { get; }
            public int DossierId { get; set; }

            public DossierSelectionRecord(int id, int dossierId)
            {
                ComparerId = id;
                DossierId = dossierId; 
            }
        }
    }
}
