/*
 * Keeps the family members registered during a card window and decides which one is the payer.
 * RegisterFamilyMember stores a clone of each member, replacing any earlier one with the same
 * ComparerIndex. If no payer exists yet and the member matches the principal set by SetPrincipal,
 * it becomes the payer; otherwise, when several members remain without a payer, an
 * MSG_CHOOSE_PAYEUR message asks the user, and a SELECTION reply goes to SelectPayeur. Payer
 * choices are announced through OnPayeurSelectionChanged. SetPrincipal must run before
 * registration for automatic selection to apply, and the CARTEVITALEWINDOW_CLOSING notification
 * resets all state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalbeVo.Diagnostic;
using GalaSoft.MvvmLight.Messaging;
using LordaLin.ViewModel;

namespace LordaLin.Services
{
    public class FamillePayeurService : IFamillePayeurService, IDisposable
    {
        private readonly ILogManager _logger;

        /// <summary>
        /// Serves as the payer fallback in GetPayeurInfos and as the match target for automatic
        /// payer selection.
        /// </summary>
        private DataClientViewModel AssurePrincipal = null;

        public event PayeurSelectionEventHandler OnPayeurSelectionChanged;

        private readonly object lockList = new object();

        /// <summary>
        /// Holds one clone per ComparerIndex, kept sorted by DataClientComparer so a member with
        /// EstPayeur set comes first.
        /// </summary>
        private List<DataClientViewModel> Famille = new List<DataClientViewModel>();

        public FamillePayeurService(ILogManager logger)
        {
            _logger = logger;

            Messenger.Default.Register<NotificationMessage>(this, x =>
            {
                if (x.Notification == MvvmMessengerHelper.CARTEVITALEWINDOW_CLOSING)
                {
                    AssurePrincipal = null;
                    Famille.Clear(); 
                }
            });
        }

        public void Dispose()
        {
            Messenger.Default.Unregister<NotificationMessage>(this); 
        }

        /// <summary>
        /// Returns an empty list when nothing is registered or every member is the payer.
        /// </summary>
        public List<int> GetFamilyIds()
        {
            return Famille.Where(b => !b.EstPayeur).Select(b => b.IDDossier).ToList();
        }

        /// <summary>
        /// Returns the principal when no member is marked payer, or null if SetPrincipal was never
        /// called.
        /// </summary>
        public DataClientViewModel GetPayeurInfos()
        {
            var resultat = Famille.FirstOrDefault(b => b.EstPayeur);
            if (resultat != null) return resultat;

            return AssurePrincipal;
        }

        public void RegisterFamilyMember(DataClientViewModel beneficiaire)
        {
            try
            {
                _logger?.Info($"FamillePayeurService - RegisterFamilyMember => Enregistrement du bénéficiaire pour le comparer {beneficiaire.ComparerIndex}");

                // The list stores this clone rather than the caller's object; when the payer flag
                // is set below, it is written to both.
                var clone = (DataClientViewModel)beneficiaire.Clone();
                DataClientViewModel chosen = null;
                List<DataClientViewModel> potentialPayeurs = null;

                lock(lockList)
                {
                    // Re-registering the same ComparerIndex replaces the earlier entry instead of
                    // adding a duplicate.
                    var IsDejaPresent = Famille.FirstOrDefault(b => b.ComparerIndex == clone.ComparerIndex);
                    if (IsDejaPresent != null)
                    {
                        Famille.Remove(IsDejaPresent);
                    }

                    var selectedPayeur = Famille.FirstOrDefault(b => b.EstPayeur);
                    // Example: principal index 0 is registered with EstPayeur false while no
                    // member is payer, so it is marked payer and announced. The check runs after
                    // any old entry is removed, so a replaced payer does not block it.
                    if (selectedPayeur == null && !clone.EstPayeur && AssurePrincipal != null && AssurePrincipal.ComparerIndex == clone.ComparerIndex)
                    {
                        beneficiaire.EstPayeur = clone.EstPayeur = true; 
                        chosen = clone;
                    }

                    Famille.Add(clone);
                    Famille.Sort(new DataClientComparer());

                    // Still no payer in a family of several: the user chooses it in the card window.
                    if (chosen == null && !Famille.Any(b => b.EstPayeur) && Famille.Count > 1)
                        potentialPayeurs = Famille.ToList();
                }

                // Events and the message are sent outside the lock, using the chosen member and a
                // copy of the list captured inside it.
                if (chosen != null)
                    OnPayeurSelectionChanged?.Invoke(chosen.ComparerIndex, chosen.IDDossier);
                else if (potentialPayeurs != null)
                    Messenger.Default.Send(new CarteVitaleMessageWindowAction<CarteVitaleMessageWindowDataResult>(MvvmMessengerHelper.MSG_CHOOSE_PAYEUR, r =>
                    {
                        // Any reply other than a SELECTION carrying a DataClientViewModel leaves
                        // the family without a payer.
                        if (r.result == CarteVitaleMessageWindowResult.SELECTION && r.Data is DataClientViewModel payeur)
                            SelectPayeur(payeur);
                    }) { Data2 = potentialPayeurs });
            }
            catch (Exception ex)
            {
                // A null beneficiaire or a handler exception ends up here and is logged, not
                // rethrown.
                _logger?.Error($"FamillePayeurService - RegisterFamilyMember", ex, false);
            }
        }
        
        /// <summary>
        /// The payer chosen in the card window: the only member marked payer.
        /// </summary>
        private void SelectPayeur(DataClientViewModel payeur)
        {
            _logger?.Info($"FamillePayeurService - SelectPayeur => Payeur choisi : dossier {payeur.IDDossier} du comparer {payeur.ComparerIndex}");
            lock (lockList)
            {
                // Matching both ComparerIndex and IDDossier clears EstPayeur on every other
                // member. If nothing matches, no member is payer, yet the event below still fires.
                Famille.ForEach(b => b.EstPayeur = b.ComparerIndex == payeur.ComparerIndex && b.IDDossier == payeur.IDDossier);
                Famille.Sort(new DataClientComparer());
            }
            OnPayeurSelectionChanged?.Invoke(payeur.ComparerIndex, payeur.IDDossier);
        }

        public void SetPrincipal(DataClientViewModel assure)
        {
            // Does not touch Famille, so it affects only members registered afterwards and the
            // GetPayeurInfos fallback.
            AssurePrincipal = (DataClientViewModel)assure.Clone();
        }
    }
}
