/*
 * A dental schema entry for devis. It lists the patient's devis, tracks the selected devis and
 * which of four fixed proposition slots is selected, and keeps the displayed Nom in step with
 * them. Messenger messages drive it. A selection message reloads the devis list and applies the
 * requested devis and proposition. A reset message switches read-only mode according to the
 * calling module. Each selection change refreshes the slots' HasActes and Titre and broadcasts a
 * Devis schema selection change, and DevisSelectionChanging stays raised until about 50 ms after
 * the change.
 */
using AssistantBiblioCCAMLib.Datas;
using AssistantBiblioCCAMLib.ViewModel;
using GalaSoft.MvvmLight.Command;
using CalbeVo.Helpers;
using PeltaTro.EntitiesV3;
using Cyvelix.WebApi.Client.Resources;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace AssistantBiblioCCAMLib.ViewModel
{
    public class SchemaDentaireDevisElement : SchemaDentaireElement
    {

        private IDataAccess _dataAccess;

        /// <summary>
        /// Created non-null so that CheckPropositionWithActes and UpdateLibelleDevis can query it
        /// before the first load.
        /// </summary>
        private ObservableCollection<DevisVM> _DevisPatient = new ObservableCollection<DevisVM>();

        private ModuleAppelantNotificationMessage.ModuleAppelantType _moduleAppelant;

        public SchemaDentaireDevisElement(IDataAccess dataAccess)
        {
            _dataAccess = dataAccess;
            // Registered without a token, so this handler receives only messages sent without one.
            MessengerInstance.Register<DevisSelectionChangeNotificationMessage>(this, x =>
             {
                 if (x.Notification == MvvmMessengerHelper.SELECTION_DEVIS_PROPO)
                 {
                     // Reloading comes first because the lookup below searches DevisPatient.
                     SyncAsyncHelper.RunSync(() => LoadPatientDevisAsync());
                     // -1 means "keep the current devis"; it is replaced with the current number
                     // (0 when none is selected), and the incoming message object is changed in
                     // place.
                     if (x.NumeroDevis == -1)
                         x.NumeroDevis = NumeroDevisSelected;
                     // Null when no listed devis has that number. A real change resets the
                     // proposition index to 0 through the setter.
                     SelectedDevis = DevisPatient.FirstOrDefault((d) => d.NumeroDevis == x.NumeroDevis);
                     // NumeroProposition counts from 1 while the index counts from 0, so
                     // proposition 3 gives index 2. A negative number keeps the index set by
                     // SelectedDevis.
                     if (x.NumeroProposition >= 0)
                         IndexPropositionSelected = x.NumeroProposition - 1;
                     // Refreshes the slots again because the SelectedDevis setter refreshes them
                     // only when the devis actually changes.
                     CheckPropositionWithActes();
                 }
             });

            MessengerInstance.Register<ModuleAppelantNotificationMessage>(this, x =>
            {
                if (x.Notification == MvvmMessengerHelper.RESET)
                {
                    _moduleAppelant = x.ModuleAppelant;
                    // Read-only exactly when the calling module is Devis; the slots are then made
                    // non-selectable to match.
                    ReadOnly = _moduleAppelant == ModuleAppelantNotificationMessage.ModuleAppelantType.Devis;
                    foreach (var item in Propositions)
                    {
                        item.PropoSelectionnable = !(_moduleAppelant == ModuleAppelantNotificationMessage.ModuleAppelantType.Devis);
                    }
                    Nom = UpdateLibelleDevis();
                }
            });



        }
                
        /// <summary>
        /// 0 when no devis is selected.
        /// </summary>
        public int NumeroDevisSelected
        {
            get
            {
                if (SelectedDevis == null)
                    return 0;
                return SelectedDevis.NumeroDevis;
            }
        }

        /// <summary>
        /// Falls back to today's date when no devis is selected.
        /// </summary>
        public DateTime DateDevisSelected
        {
            get
            {
                if (SelectedDevis == null)
                    return DateTime.Today;
                return SelectedDevis.DateDevis;
            }
        }

        private int _IndexPropositionSelected;
        /// <summary>
        /// Index counts from 0, so slot Numero = index + 1; for example, index 1 selects slot 2. On
        /// a real change to a non-negative value, the previously selected slot is cleared, the
        /// matching slot is selected and a selection change is broadcast. Values above 3 clear the
        /// old slot and select none. Negative values are stored without touching the slots or
        /// broadcasting.
        /// </summary>
        public int IndexPropositionSelected
        {
            get
            {
                return _IndexPropositionSelected;
            }
            set
            {
                if (Set<int>(ref _IndexPropositionSelected, value))
                {
                    if (_IndexPropositionSelected >= 0)
                    {
                        var oldPropo = Propositions.FirstOrDefault(x => x.IsSelected);
                        if (oldPropo != null)
                            oldPropo.IsSelected = false;
                        var newPropo = Propositions.FirstOrDefault(x => x.Numero == _IndexPropositionSelected + 1);
                        if (newPropo != null)
                            newPropo.IsSelected = true;
                        MessengerInstance.Send<SchemaSelectionMessage>(new SchemaSelectionMessage(MvvmMessengerHelper.CHANGE_SCHEMADESTSELECTION, SchemaType.Devis));
                    }
                }
            }
        }

        /// <summary>
        /// True until a reset message says otherwise.
        /// </summary>
        private bool _ReadOnly = true;
        public bool ReadOnly
        {
            get
            {
                return _ReadOnly;
            }
            set
            {
                Set<bool>(ref _ReadOnly, value);
            }
        }

        private bool _DevisSelectionChanging;
        public bool DevisSelectionChanging
        {
            get
            {
                return _DevisSelectionChanging;
            }
            set
            {
                Set<bool>(ref _DevisSelectionChanging, value);
            }
        }

        private DevisVM _SelectedDevis;
        /// <summary>
        /// Raises DevisSelectionChanging first. On a real change, it rebuilds Nom, refreshes the
        /// slots and resets the index to 0, and it broadcasts only for a non-null devis. The
        /// explicit send is needed because the index setter does nothing when the index is already
        /// 0.
        /// </summary>
        public DevisVM SelectedDevis
        {
            get
            {
                return _SelectedDevis;
            }
            set
            {
                DevisSelectionChanging = true;
                if (Set<DevisVM>(ref _SelectedDevis, value))
                {
                    Nom = UpdateLibelleDevis();
                    CheckPropositionWithActes();
                    IndexPropositionSelected = 0;

                    if (_SelectedDevis != null)
                        MessengerInstance.Send<SchemaSelectionMessage>(new SchemaSelectionMessage(MvvmMessengerHelper.CHANGE_SCHEMADESTSELECTION, SchemaType.Devis));
                }
                // Scheduled even when the value did not change, so the flag is always lowered
                // again.
                ResetDevisSelectionChangingAsync();
            }
        }

        /// <summary>
        /// Looks up the selected devis's proposition whose NumeroProposition equals index + 1;
        /// returns null when no devis is selected or no proposition matches.
        /// </summary>
        public DevisPropositionV3 SelectedProposition
        {
            get
            {
                if (_SelectedDevis == null)
                    return null;

                return _SelectedDevis.Propositions.FirstOrDefault(x => x.NumeroProposition == _IndexPropositionSelected + 1);
            }
        }

        /// <summary>
        /// Rebuilds the label after the base change, since UpdateLibelleDevis depends on Actif.
        /// </summary>
        public override bool Actif
        {
            get
            {
                return base.Actif;
            }
            set
            {
                base.Actif = value;
                Nom = UpdateLibelleDevis();

            }
        }

        private string _Nom;
        /// <summary>
        /// Hides the base Nom with a stored, settable value. Code that holds this object as a
        /// SchemaDentaireElement still reads the base getter, which returns GetSchemaNom().
        /// </summary>
        public new string Nom
        {
            get
            {
                return _Nom;
            }
            set
            {
                Set<string>(ref _Nom, value);
            }
        }

        private ObservableCollection<PropositionDevisElement> _Propositions;
        /// <summary>
        /// Created lazily with four slots numbered 1 to 4, with slot 1 selected.
        /// </summary>
        public ObservableCollection<PropositionDevisElement> Propositions
        {
            get
            {
                if (_Propositions == null)
                {
                    _Propositions = new ObservableCollection<PropositionDevisElement>();
                    for (int i = 1; i <= 4; i++)
                    {
                        _Propositions.Add(new PropositionDevisElement() { Numero = i, IsSelected = i == 1 });
                    }
                }
                return _Propositions;
            }
        }

        /// <summary>
        /// A slot is selectable only when this element is both Selectionnable and Actif.
        /// </summary>
        public override bool Selectionnable
        {
            get
            {
                return base.Selectionnable;
            }
            set
            {
                base.Selectionnable = value;
                foreach (var item in Propositions)
                {
                    item.PropoSelectionnable = base.Selectionnable && Actif;
                }
            }
        }




        /// <summary>
        /// Builds a devis label only when the element is both selectable and active; otherwise, or
        /// when DevisPatient is null, it returns the schema name. Example: unnamed devis 5 in the
        /// list gives "N°5 du " followed by its short date; no selection gives "Nouveau devis".
        /// </summary>
        private String UpdateLibelleDevis()
        {
            if (Selectionnable && Actif)
            {
                if (SelectedDevis == null)
                    return "Nouveau devis";
                else if (DevisPatient != null)
                {
                    var devisCourant = DevisPatient.FirstOrDefault(x => x.NumeroDevis == NumeroDevisSelected);
                    if (devisCourant != null)
                    {
                        if (string.IsNullOrWhiteSpace(devisCourant.Name))
                            return $"N°{devisCourant.NumeroDevis} du {devisCourant.DateDevis.ToShortDateString()}";
                        return devisCourant.Name + " du " + devisCourant.DateDevis.ToShortDateString();
                    }
                    else if (SelectedDevis != null)
                    {
                        if (string.IsNullOrWhiteSpace(SelectedDevis.Name))
                            return $"N°{NumeroDevisSelected} du {DateTime.Now.ToShortDateString()}";
                        return SelectedDevis.Name + " du " + SelectedDevis.DateDevis.ToShortDateString();
                    }
                    else
                        return "Nouveau devis";
                }
            }
            return GetSchemaNom();
        }

        /// <summary>
        /// LoadPatientDevisAsync replaces the whole collection, so a single change notification
        /// covers the reload.
        /// </summary>
        public ObservableCollection<DevisVM> DevisPatient
        {
            get
            {
                return _DevisPatient;
            }
            set
            {
                Set<ObservableCollection<DevisVM>>(ref _DevisPatient, value);
            }
        }

        private RelayCommand _AddDevisCommand;
        /// <summary>
        /// Created on first use. It clears the selection to start a new devis. The index reset and
        /// the broadcast are done explicitly because the SelectedDevis setter neither resets nor
        /// broadcasts when the value is null or already null.
        /// </summary>
        public RelayCommand AddDevisCommand
        {
            get
            {
                return _AddDevisCommand ?? (_AddDevisCommand = new RelayCommand(() =>
                {
                    DevisSelectionChanging = true;
                    SelectedDevis = null;
                    IndexPropositionSelected = 0;
                    ResetDevisSelectionChangingAsync();
                    MessengerInstance.Send<SchemaSelectionMessage>(new SchemaSelectionMessage(MvvmMessengerHelper.CHANGE_SCHEMADESTSELECTION, SchemaType.Devis));
                }));
            }
        }


        /// <summary>
        /// Does nothing without a data access. It fetches the patient's devis, orders them by
        /// number descending and drops any devis that has a line whose Soin.StatutPaiement is 'V'.
        /// The list is built in a separate collection and assigned once at the end.
        /// </summary>
        private async Task LoadPatientDevisAsync()
        {

            if (_dataAccess == null)
                return;

            ObservableCollection<DevisVM> lstDevis = new ObservableCollection<DevisVM>();
            var devis = await _dataAccess.GetDevisByPatientContext();
            if (devis != null)
            {
                foreach (var d in devis.OrderByDescending(x => x.NumeroDevis)
                                       .Where(d => !d.Propositions.Any(p => p.Lignes
                                                                             .Any(l => l.Devis1.Soin.StatutPaiement == 'V'))))
                {
                    lstDevis.Add(new DevisVM(d));
                }
            }
            DevisPatient = lstDevis;

            CheckPropositionWithActes();
        }

        /// <summary>
        /// For each slot, HasActes is true when the selected devis in the list has a proposition
        /// with that slot's number, and Titre takes that proposition's Title or null. Example: a
        /// devis with propositions 1 and 3 marks slots 1 and 3 and leaves slots 2 and 4 false with
        /// a null title.
        /// </summary>
        private void CheckPropositionWithActes()
        {
            foreach (var propo in Propositions)
            {
                propo.HasActes = DevisPatient.Any(x => x.NumeroDevis == NumeroDevisSelected
                                                        && x.Propositions.Any(y => y.NumeroProposition == propo.Numero));
                propo.Titre = DevisPatient.FirstOrDefault(x => x.NumeroDevis == NumeroDevisSelected)?.Propositions
                                                      .FirstOrDefault(y => y.NumeroProposition == propo.Numero)?.Title;
            }
        }

        /// <summary>
        /// async void, so callers do not wait; after a 50 ms delay the continuation resumes on the
        /// captured context and lowers the flag.
        /// </summary>
        private async void ResetDevisSelectionChangingAsync()
        {
            await Task.Delay(50);
            DevisSelectionChanging = false;
        }






    }
}
