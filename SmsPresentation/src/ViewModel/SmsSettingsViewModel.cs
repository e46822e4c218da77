/*
 * Backs a settings screen for SMS message models, split into four lists: reminders, recalls,
 * short-notice list and instant. Each list keeps exactly one selected item. Edit, add, delete and
 * set-default commands are routed to a ModelManager built for the current sender. Data arrives
 * through Mailer events: a sender change sets _senderId and reloads both the models and the
 * practitioner settings, while a models-changed event for that sender (or for IdSender 0) drops
 * the ModelManager and rebuilds every list through ReLoadModels and CompileData. Reminder settings
 * are read and written through DataAccess, keyed by _senderId, and each setter persists at once.
 * In design mode, FakeData feeds CompileData instead and no Mailer event is hooked.
 */
using CalbeVo.Diagnostic;
using PeltaTro.Sms;
using Cyvelix.WebApi.Client.Services;
using OblaDor.Sms.Presentation.Views;
using OblaDor.Sms.XClient.DAL;
using OblaDor.Sms.XClient.Service;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Cyvelix.Presentation.Helpers;

namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// Derives from Notifier, and every bindable setter calls Notify with the property name after
    /// storing its value.
    /// </summary>
    public class SmsSettingsViewModel : Notifier
    {
        private readonly ILogManager _logService;
        private readonly IRecallService _recallService;

        /// <summary>
        /// Stays -1 until a sender-change event carries a sender, and returns to -1 when one
        /// arrives without a sender. It keys the ModelManager, the DataAccess settings and the
        /// IdEmetteur of new models.
        /// </summary>
        private int _senderId = -1;

        public SmsSettingsViewModel(ILogManager logService, IRecallService recallService)
        {
            this._logService = logService;
            this._recallService = recallService;

            // Each command forwards its parameter untouched to a private method, and that method
            // checks the parameter's type itself.
            EditCommand = new RelayCommand((s) => { Edit(s); });
            AddCommand = new RelayCommand((s) => { Add(s); });
            DeleteCommand = new RelayCommand((s) => { Delete(s); });
            SaveDefaultModelCommand = new RelayCommand((s) => { ChangeDefaultModel(s); });

            // Design mode builds the lists from generated sample types. Runtime waits for Mailer
            // events to supply a sender before anything is loaded.
            if (_isDesign)
            {
                CompileData(FakeData());
            }
            else
            {
                // CompileData finds each group with First, so all four groups must be present
                // before any load. The order here fixes REMINDERS as the group selected by
                // default.
                Groupments.Add(new TemplateGroupment() { Group = EGroupment.REMINDERS });
                Groupments.Add(new TemplateGroupment() { Group = EGroupment.RECALLS });
                Groupments.Add(new TemplateGroupment() { Group = EGroupment.SHORTNOTICELIST });
                Groupments.Add(new TemplateGroupment() { Group = EGroupment.INSTANT });

                // The models and settings are reloaded only when a sender is supplied. With a null
                // sender the id drops to -1 but the lists keep their previous content.
                Mailer.OnSenderChanged += (object o, OnSenderContextChangedEventArgs e) =>
                {
                    _senderId = -1;
                    if (e != null && e.Sender != null)
                    {
                        _senderId = e.Sender.IdCyvelix;
                        ReLoadModels();
                        ReloadReminderSettings();
                    }
                };

                // Rebuilds when the event targets the current positive sender, or when IdSender is
                // 0, which applies to any sender. ModelManager is cleared first, so it stays null
                // if the rebuild throws.
                Mailer.OnModelsChanged += (object o, OnModelsChangedEventArgs e) =>
                {
                    if (e != null)
                    {
                        if (e.IdSender == _senderId && _senderId > 0)
                        {
                            ModelManager = null;
                            ReLoadModels();
                        }
                        else if (e.IdSender == 0)
                        {
                            ModelManager = null;
                            ReLoadModels();
                        }
                    }
                };

                // The response starts as a failure and becomes Success only after SaveModel
                // returns. The finally block answers the caller whether the save worked or threw.
                // On success, the models-changed event raised here comes back to the handler above
                // and rebuilds the lists.
                Mailer.OnSaveModel += (object o, OnSaveModelEventArgs e) =>
                {
                    if (e != null && e.NewModel != null)
                    {
                        // Created before the try so that the finally block can send it even when
                        // the save throws.
                        OnSaveModelResponseEventArgs response = new OnSaveModelResponseEventArgs() { Success = false };
                        try
                        {
                            ModelManager.SaveModel(e.NewModel);
                            _logService?.Info("Modèle " + e.NewModel.Name + " sauvegardé");
                            response.Success = true;
                            Mailer.SendModelsChanged(this, new OnModelsChangedEventArgs { IdSender = _senderId });
                        }
                        catch (Exception ex)
                        {
                            _logService?.Error("Une erreur est survenue durant l'enregistrement du modèle " + e.NewModel.Name, ex);
                        }
                        finally
                        {
                            e.ResponseHandler?.Invoke(this, response);
                        }
                    }
                };

                // Only connections flagged LocalNetwork trigger a reload. The existing manager is
                // told to ForceReload before ReLoadModels replaces it with a new one.
                Mailer.OnConnectionEstablished += (object o, OnConnectionEstablishedEventArgs e) =>
                {
                    if (e != null && e.LocalNetwork)
                    {
                        if (ModelManager != null)
                        {
                            ModelManager.ForceReload();
                        }
                        ReLoadModels();
                    }
                };
            }
        }

        public ICommand EditCommand { get; private set; }
        public ICommand AddCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }
        public ICommand SaveDefaultModelCommand { get; private set; }

        /// <summary>
        /// Builds a fresh DependencyObject on every read to ask WPF whether the code is running
        /// inside a designer.
        /// </summary>
        private bool _isDesign
        {
            get
            {
                return System.ComponentModel.DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject());
            }
        }

        private List<TemplateGroupment> _groupments = new List<TemplateGroupment>();

        /// <summary>
        /// Each group's Templates property is assigned the same collection object as the matching
        /// list property in CompileData, so both views share the same SelectableTemplate items.
        /// </summary>
        public List<TemplateGroupment> Groupments
        {
            get
            {
                return _groupments;
            }
            internal set
            {
                _groupments = value;
            }
        }

        #region Reminders

        private SelectableTemplate _reminderSelection;
        private ObservableCollection<SelectableTemplate> _reminderTemplates;

        /// <summary>
        /// Updated by the ReminderTemplates item handlers rather than by the view, and always
        /// points at the single selected item.
        /// </summary>
        public SelectableTemplate ReminderSelection
        {
            get
            {
                return _reminderSelection;
            }
            set
            {
                _reminderSelection = value;
                Notify("ReminderSelection");
            }
        }

        /// <summary>
        /// The setter hooks every item so that only one stays selected. Selecting an item clears
        /// all the others, and clearing the last selected item reselects the first. Example: with
        /// A, B and C and A selected, selecting C makes C's handler clear A and B. A's own handler
        /// then fires, finds C still selected and does nothing, and ReminderSelection ends as C.
        /// The handlers read the ReminderTemplates property each time they fire, not the collection
        /// that was current when they were hooked.
        /// </summary>
        public ObservableCollection<SelectableTemplate> ReminderTemplates
        {
            get
            {
                return _reminderTemplates;
            }
            set
            {
                _reminderTemplates = value;
                _reminderTemplates.ToList().ForEach((x) =>
                {
                    x.PropertyChanged += (object o, PropertyChangedEventArgs e) =>
                    {
                        // ToUpper makes the property-name match case-insensitive.
                        if (e.PropertyName.ToUpper() == "ISSELECTED")
                        {
                            if (((SelectableTemplate)o).IsSelected)
                            {
                                ReminderTemplates.ToList().ForEach((y) => { if (y != o) y.IsSelected = false; });
                            }
                            else if (!ReminderTemplates.Any((y) => { return y.IsSelected; }))
                            {
                                ReminderTemplates.First().IsSelected = true;
                            }
                            // By this point one item is always selected, so First finds a match.
                            ReminderSelection = ReminderTemplates.First((y) => { return y.IsSelected; });
                        }
                    };
                });
                Notify("ReminderTemplates");
            }
        }

        #endregion Reminders

        #region Recalls

        private SelectableTemplate _recallSelection;
        private ObservableCollection<SelectableTemplate> _recallTemplates;

        /// <summary>
        /// Kept in step with the selected item of RecallTemplates by the handlers hooked in its
        /// setter.
        /// </summary>
        public SelectableTemplate RecallSelection
        {
            get
            {
                return _recallSelection;
            }
            set
            {
                _recallSelection = value;
                Notify("RecallSelection");
            }
        }

        /// <summary>
        /// Same single-selection rule as the reminders list, applied to RecallTemplates and
        /// RecallSelection.
        /// </summary>
        public ObservableCollection<SelectableTemplate> RecallTemplates
        {
            get
            {
                return _recallTemplates;
            }
            set
            {
                _recallTemplates = value;
                _recallTemplates.ToList().ForEach((x) =>
                {
                    x.PropertyChanged += (object o, PropertyChangedEventArgs e) =>
                    {
                        if (e.PropertyName.ToUpper() == "ISSELECTED")
                        {
                            if (((SelectableTemplate)o).IsSelected)
                            {
                                RecallTemplates.ToList().ForEach((y) => { if (y != o) y.IsSelected = false; });
                            }
                            else if (!RecallTemplates.Any((y) => { return y.IsSelected; }))
                            {
                                RecallTemplates.First().IsSelected = true;
                            }
                            RecallSelection = RecallTemplates.First((y) => { return y.IsSelected; });
                        }
                    };
                });
                Notify("RecallTemplates");
            }
        }

        #endregion Recalls

        #region ShortNoticeLists

        private SelectableTemplate _shortNoticeListSelection;
        private ObservableCollection<SelectableTemplate> _shortNoticeListTemplates;

        /// <summary>
        /// Kept in step with the selected item of ShortNoticeListTemplates by the handlers hooked
        /// in its setter.
        /// </summary>
        public SelectableTemplate ShortNoticeListSelection
        {
            get
            {
                return _shortNoticeListSelection;
            }
            set
            {
                _shortNoticeListSelection = value;
                Notify("ShortNoticeListSelection");
            }
        }

        /// <summary>
        /// Same single-selection rule as the reminders list, applied to ShortNoticeListTemplates
        /// and ShortNoticeListSelection.
        /// </summary>
        public ObservableCollection<SelectableTemplate> ShortNoticeListTemplates
        {
            get
            {
                return _shortNoticeListTemplates;
            }
            set
            {
                _shortNoticeListTemplates = value;
                _shortNoticeListTemplates.ToList().ForEach((x) =>
                {
                    x.PropertyChanged += (object o, PropertyChangedEventArgs e) =>
                    {
                        if (e.PropertyName.ToUpper() == "ISSELECTED")
                        {
                            if (((SelectableTemplate)o).IsSelected)
                            {
                                ShortNoticeListTemplates.ToList().ForEach((y) => { if (y != o) y.IsSelected = false; });
                            }
                            else if (!ShortNoticeListTemplates.Any((y) => { return y.IsSelected; }))
                            {
                                ShortNoticeListTemplates.First().IsSelected = true;
                            }
                            ShortNoticeListSelection = ShortNoticeListTemplates.First((y) => { return y.IsSelected; });
                        }
                    };
                });
                Notify("ShortNoticeListTemplates");
            }
        }

        #endregion ShortNoticeLists

        #region Cyvelix

        private SelectableTemplate _cyvelixTemplatesSelection;
        private ObservableCollection<SelectableTemplate> _cyvelixTemplates;

        public SelectableTemplate CyvelixTemplatesSelection
        {
            get
            {
                return _cyvelixTemplatesSelection;
            }
            set
            {
                _cyvelixTemplatesSelection = value;
                Notify("CyvelixTemplatesSelection");
            }
        }

        /// <summary>
        /// CompileData fills this list with the RMC types, wrapped under EGroupment.INSTANT.
        /// </summary>
        public ObservableCollection<SelectableTemplate> CyvelixTemplates
        {
            get
            {
                return _cyvelixTemplates;
            }
            set
            {
                _cyvelixTemplates = value;
                _cyvelixTemplates.ToList().ForEach((x) =>
                {
                    x.PropertyChanged += (object o, PropertyChangedEventArgs e) =>
                    {
                        // Same single-selection rule as the reminders list, applied to
                        // CyvelixTemplates and CyvelixTemplatesSelection.
                        if (e.PropertyName.ToUpper() == "ISSELECTED")
                        {
                            if (((SelectableTemplate)o).IsSelected)
                            {
                                CyvelixTemplates.ToList().ForEach((y) => { if (y != o) y.IsSelected = false; });
                            }
                            else if (!CyvelixTemplates.Any((y) => { return y.IsSelected; }))
                            {
                                CyvelixTemplates.First().IsSelected = true;
                            }
                            CyvelixTemplatesSelection = CyvelixTemplates.First((y) => { return y.IsSelected; });
                        }
                    };
                });
                Notify("CyvelixTemplates");
            }
        }

        #endregion Cyvelix

        #region Reminders Settings

        /// <summary>
        /// Reads MinimizeSendingByDurationThreshold_minute through Convert.ToInt32. The setter
        /// stores the new value, writes the whole Settings object through DataAccess for the
        /// current sender, and only then notifies. Example: setting 45 stores 45 and saves right
        /// away.
        /// </summary>
        public int FirstReminderDurationThreshold
        {
            get
            {
                return Convert.ToInt32(Settings.MinimizeSendingByDurationThreshold_minute);
            }
            set
            {
                Settings.MinimizeSendingByDurationThreshold_minute = value;
                SaveReminderSettings();
                Notify("FirstReminderDurationThreshold");
            }
        }

        /// <summary>
        /// Like the other reminder settings, a change is persisted at once before the view is
        /// notified.
        /// </summary>
        public bool ActivConfirmation
        {
            get
            {
                return Settings.ActivConfirmation;
            }
            set
            {
                Settings.ActivConfirmation = value;
                SaveReminderSettings();
                Notify("ActivConfirmation");
            }
        }

        /// <summary>
        /// Maps to SecondReminderDelay_hour. Each assignment saves the full Settings object for
        /// _senderId.
        /// </summary>
        public long SecondReminderDelay
        {
            get
            {
                return Settings.SecondReminderDelay_hour;
            }
            set
            {
                Settings.SecondReminderDelay_hour = value;
                SaveReminderSettings();
                Notify("SecondReminderDelay");
            }
        }

        /// <summary>
        /// The getter creates an empty PractitionerSettings when none is held, so the three
        /// reminder properties can be read before any sender is loaded. Assigning null is allowed,
        /// and the next read replaces it with a new instance.
        /// </summary>
        public PractitionerSettings Settings
        {
            get
            {
                return _settings = _settings ?? new PractitionerSettings();
            }
            set
            {
                _settings = value;
                Notify("Settings");
            }
        }

        #endregion

        private PractitionerSettings _settings;

        /// <summary>
        /// Holds the last thread started by ChangeDefaultModel. A new request checks it so that it
        /// waits while an earlier save is still running.
        /// </summary>
        private Thread defaultModelsSaverThread;

        /// <summary>
        /// Design-time sample data. The ++i initialisers number the eight types from 1 to 8,
        /// leaving i at 8. The loop then gives each type two models, and the one with Id 1 is the
        /// default.
        /// </summary>
        private IEnumerable<ModelType> FakeData()
        {
            // Goes through the property setter, so it also triggers SaveReminderSettings.
            FirstReminderDurationThreshold = 45;

            int i = 0;
            var types = new List<ModelType>
            {
                new ModelType{Id=++i,TxtType="RDV",DefaultText="Bonjour |*Civilité| |*Nom|. Vous avez rendez-vous le |*DateHeure| chez votre dentiste |*Praticien|.|*Réponse_Non|",Description="Modèle prédéfini pour un rendez-vous.",AutoCreate=true,Removable=false},
                new ModelType{Id=++i,TxtType="RV7",DefaultText="Bonjour. Vous avez rendez-vous le |*DateHeure| chez votre dentiste |*Praticien|.|*Réponse_Non|",Description="Modèle prédéfini pour un rendez-vous dans 1 semaine",AutoCreate=true,Removable=false},
                new ModelType{Id=++i,TxtType="RMC",DefaultText="",Description="Modèle associé à une recherche multicritère",AutoCreate=false,Removable=true},
                new ModelType{Id=++i,TxtType="NEW",DefaultText="Bonjour. Vous avez rendez-vous le |*DateHeure| chez votre dentiste |*Praticien|.|*Réponse_Non|",Description="Modèle associé à un rappel pour un nouveau patient",AutoCreate=true,Removable=false},
                new ModelType{Id=++i,TxtType="CFM",DefaultText="Votre RDV avec votre dentiste |*Praticien| est confirmé : |*DateHeure|",Description="Modèle associé à une confirmation de rdv",AutoCreate=true,Removable=false},
                new ModelType{Id=++i,TxtType="INV",DefaultText="Bonjour, le |*Praticien| vous propose un rdv le |*DateHeure|. |*Invitation_Oui|",Description="Modèle associé à une invitation à un rdv",AutoCreate=true,Removable=false},
                new ModelType{Id=++i,TxtType="UNA",DefaultText="Le créneau n'est plus disponible.",Description="Modèle associé à la péremption d'une invitation",AutoCreate=true,Removable=false},
                new ModelType{Id=++i,TxtType="RCL",DefaultText="La visite de contrôle chez le dentiste est essentielle pour préserver sa santé bucco-dentaire. Pensez à reprendre contact avec votre dentiste.",Description="Modèle associé à un rappel de prévention",AutoCreate=true,Removable=false}
            };

            for (int j = 1; j <= i; j++)
            {
                var x = types.First((y) => { return y.Id == j; });
                x.Models = new List<Model> {
                        new Model{Id=1,IdEmetteur=1,IsDefault=true,Name=x.TxtType+"_Modele_cyvelix",Text=x.TxtType+"Ha ha ha",Type=x},
                        new Model{Id=2,IdEmetteur=1,IsDefault=false,Name=x.TxtType+"_Autre_module",Text=x.TxtType+"mon message génial",Type=x}
                    };
            }
            return types;
        }

        #region Mandatory functions definition

        /// <summary>
        /// Splits model types by TxtType into four lists: reminders take CFM, RDV and RV7; recalls
        /// take RCL; the short-notice list takes INV, CFM and UNA; instant takes RMC. CFM therefore
        /// appears in two lists as separate SelectableTemplate wrappers. Each list is assigned
        /// through its property setter, which hooks the single-selection handlers. A list with no
        /// matching type makes First throw in the selection-restore step, and ReLoadModels then
        /// logs the error.
        /// </summary>
        private void CompileData(IEnumerable<ModelType> templates)
        {
            ReminderTemplates = new ObservableCollection<SelectableTemplate>(templates
                .Where((x) => { return x.TxtType == "CFM" || x.TxtType == "RDV" || x.TxtType == "RV7"; })
                .Select((x) => { return new SelectableTemplate(EGroupment.REMINDERS, x); })
                .SortByGroup());

            // Points the group at the same collection, so selecting within the group also updates
            // ReminderSelection.
            Groupments.First((x) => { return x.Group.Equals(EGroupment.REMINDERS); }).Templates = ReminderTemplates;

            RecallTemplates = new ObservableCollection<SelectableTemplate>(templates
                .Where((x) => { return x.TxtType == "RCL"; })
                .Select((x) => { return new SelectableTemplate(EGroupment.RECALLS, x); })
                .SortByGroup());

            Groupments.First((x) => { return x.Group.Equals(EGroupment.RECALLS); }).Templates = RecallTemplates;

            ShortNoticeListTemplates = new ObservableCollection<SelectableTemplate>(templates
                .Where((x) => { return x.TxtType == "INV" || x.TxtType == "CFM" || x.TxtType == "UNA"; })
                .Select((x) => { return new SelectableTemplate(EGroupment.SHORTNOTICELIST, x); })
                .SortByGroup());

            Groupments.First((x) => { return x.Group.Equals(EGroupment.SHORTNOTICELIST); }).Templates = ShortNoticeListTemplates;

            CyvelixTemplates = new ObservableCollection<SelectableTemplate>(templates
                .Where((x) => { return x.TxtType == "RMC"; })
                .Select((x) => { return new SelectableTemplate(EGroupment.INSTANT, x); })
                .SortByGroup());

            Groupments.First((x) => { return x.Group.Equals(EGroupment.INSTANT); }).Templates = CyvelixTemplates;

            (ReminderTemplates.FirstOrDefault(x => x.Template.Id == ReminderSelection?.Template.Id) ?? ReminderTemplates.First()).IsSelected = true;
            (RecallTemplates.FirstOrDefault(x => x.Template.Id == RecallSelection?.Template.Id) ?? RecallTemplates.First()).IsSelected = true;
            (ShortNoticeListTemplates.FirstOrDefault(x => x.Template.Id == ShortNoticeListSelection?.Template.Id) ?? ShortNoticeListTemplates.First()).IsSelected = true;
            (CyvelixTemplates.FirstOrDefault(x => x.Template.Id == CyvelixTemplatesSelection?.Template.Id) ?? CyvelixTemplates.First()).IsSelected = true;
            // Restores the earlier selections by template Id, falling back to the first item.
            // Example: if ReminderSelection held template Id 5 and the new reminder list also has
            // Id 5, that new wrapper is selected, and its handler moves ReminderSelection onto it.
            // The last line selects the first group when none is selected.
            if (!Groupments.Any(x => x.IsSelected)) Groupments.First().IsSelected = true;
        }

        /// <summary>
        /// Built per sender by ReLoadModels. It is null from a models-changed event until the
        /// rebuild succeeds, and the save, delete and default handlers call it directly.
        /// </summary>
        private ModelManager ModelManager;

        /// <summary>
        /// Failures are logged and not rethrown. On failure the lists keep their previous content,
        /// and ModelManager may hold a new instance whose data was never compiled.
        /// </summary>
        private void ReLoadModels()
        {
            try
            {
                ModelManager = new ModelManager(_senderId);
                CompileData(ModelManager.Types);
            }
            catch (Exception e)
            {
                _logService?.Error("Erreur de lecture de la configuration des modèles pour l'émetteur (idjulie) " + _senderId, e);
            }
        }

        /// <summary>
        /// Loads the settings of the current sender. If the out value is null, the Settings getter
        /// substitutes a new empty object on the next read.
        /// </summary>
        private void ReloadReminderSettings()
        {
            // Settings is replaced as a whole, then each bound setting property is notified.
            DataAccess.GetSettings(_senderId, out PractitionerSettings s);
            Settings = s;
            Notify("FirstReminderDurationThreshold");
            Notify("ActivConfirmation");
            Notify("SecondReminderDelay");
        }

        /// <summary>
        /// Writes the entire Settings object, not only the changed field, so every setter persists
        /// all reminder settings together.
        /// </summary>
        private void SaveReminderSettings()
        {
            DataAccess.SetSettings(_senderId, Settings);
        }

        /// <summary>
        /// Attaches a ModelEditorViewModel for the model to the selected template of the selected
        /// group. With no selected group nothing happens. A selected group with no selected
        /// template makes First throw, and the catch logs it.
        /// </summary>
        private void Edit(object param)
        {
            try
            {
                if (param is Model m)
                {
                    var sel = Groupments.FirstOrDefault((x) => x.IsSelected)?.Templates?.First((x) => { return x.IsSelected; });
                    if (sel != null)
                    {
                        sel.Editor = new ModelEditorViewModel(m);
                    }
                }
            }
            catch (Exception e)
            {
                _logService?.Error("Erreur lors de l'édition d'un modèle", e);
            }
        }

        /// <summary>
        /// Builds an unsaved model for the template's type and the current sender, then opens it in
        /// the editor through Edit.
        /// </summary>
        private void Add(object param)
        {
            try
            {
                if (param is SelectableTemplate selTpl)
                {
                    var def = new Model()
                    {
                        IsDefault = false,
                        Type = selTpl.Template,
                        IdEmetteur = _senderId
                    };
                    if (def != null)
                    {
                        // Passes through the Model(Model) constructor, then clears Id so the model
                        // counts as new. It takes a yyyyMMdd_HHmmss timestamp as its name and
                        // starts from the type's DefaultText.
                        var newModel = new Model(def)
                        {
                            Id = null,
                            Name = DateTime.Now.ToString("yyyyMMdd_HHmmss"),
                            IsDefault = false,
                            Text = selTpl.Template.DefaultText
                        };
                        Edit(newModel);
                    }
                }
            }
            catch (Exception e)
            {
                _logService?.Error("Erreur lors de l'ajout d'un modèle", e);
            }
        }

        /// <summary>
        /// Works in three asynchronous stages. IsInUseAsync first checks whether a contact point
        /// references the model. If it does, an error is flashed; if not, a yes/no question is
        /// raised through Mailer. On yes, a WaitView runs the deletion and then announces the
        /// models change.
        /// </summary>
        private void Delete(object param)
        {
            var modelToDelete = param as Model;

            DelegateOnAskYesNoResponseHandler handler = (object o, OnAskYesNoResponseEventArgs e) =>
            {
                if (e != null && e.Yes)
                {
                    try
                    {
                        ForegroundWindowHelper.AttachedScreen = new WaitView();
                        ForegroundWindowHelper.UpdateText("Suppression en cours");
                        // RunAction runs the deletion, and a failure only flashes an error naming
                        // the model. OnProcessFinished is still subscribed, so the models-changed
                        // event follows either way.
                        ForegroundWindowHelper.RunAction = () =>
                        {
                            try
                            {
                                Thread.Sleep(1000);
                                ModelManager.DeleteModel(modelToDelete);
                            }
                            catch (Exception)
                            {
                                Flash.Error("Impossible de supprimer le modèle \"" + modelToDelete.Name + "\"");
                            }
                        };
                        // DoModelsChangedAndSend unsubscribes itself, so each confirmed deletion
                        // raises exactly one models-changed event.
                        ForegroundWindowHelper.OnProcessFinished += DoModelsChangedAndSend;
                        ForegroundWindowHelper.Show();
                    }
                    catch (Exception ex)
                    {
                        _logService?.Error("Erreur lors de la suppression d'un modèle", ex);
                    }
                }
            };

            // NotifyTaskCompletion reports progress through PropertyChanged. Only a Status change
            // to RanToCompletion moves on to the error or the question.
            var isInUseTask = new NotifyTaskCompletion<bool>(IsInUseAsync(modelToDelete));
            isInUseTask.PropertyChanged += (object o, PropertyChangedEventArgs e) =>
            {
                if (e.PropertyName == "Status" && isInUseTask.Status == TaskStatus.RanToCompletion)
                {
                    if (isInUseTask.Result)
                    {
                        Flash.Error("Le modèle est utilisé par un service");
                    }
                    else
                    {
                        Mailer.AskYesNo(this, new OnAskYesNoEventArgs { Question = "Etes-vous sûr(e) de vouloir supprimer le modèle " + modelToDelete.Name + " ?", ResponseHandler = handler });
                    }
                }
            };
        }

        /// <summary>
        /// A model counts as in use when any contact point in its sender's recall settings has a
        /// MediaTemplateId equal to the model's Id. A null model, an Id of zero or less, or any
        /// exception gives false, so the deletion goes on to the confirmation question.
        /// </summary>
        private async Task<bool> IsInUseAsync(Model m)
        {
            if (m == null || m.Id <= 0) return false;
            try
            {
                var settings = await _recallService.GetSettingsByPractitionerAsync(m.IdEmetteur);
                return settings.ContactPoints.Any(x => x.MediaTemplateId == m.Id);
            }
            catch (Exception e)
            {
                _logService?.Error($"Echec de IsInUse avec le modèle ID {m.Id}", e);
                return false;
            }
        }

        /// <summary>
        /// Raised after the deletion screen finishes. The models-changed handler in the constructor
        /// then rebuilds the lists for this sender.
        /// </summary>
        private void DoModelsChangedAndSend()
        {
            Mailer.SendModelsChanged(this, new OnModelsChangedEventArgs { IdSender = _senderId });
            ForegroundWindowHelper.OnProcessFinished -= DoModelsChangedAndSend;
        }

        /// <summary>
        /// Saves every model of the chosen model's type on a new foreground thread, then opens the
        /// model in the editor. If the previous save thread is still running, a WaitView first runs
        /// an action that joins it.
        /// </summary>
        private void ChangeDefaultModel(object param)
        {
            var defaultModel = param as Model;

            if (defaultModel != null)
            {
                if (defaultModelsSaverThread != null && defaultModelsSaverThread.ThreadState == ThreadState.Running)
                {
                    ForegroundWindowHelper.RunAction = () =>
                    {
                        try
                        {
                            ForegroundWindowHelper.UpdateText("Enregistrement en cours");
                            Thread.Sleep(1000);
                            defaultModelsSaverThread.Join();
                        }
                        catch (Exception e)
                        {
                            _logService?.Error("Erreur inattendue lors de l'attente de la fin du thread de sauvegarde des modèles", e);
                        }
                    };
                    ForegroundWindowHelper.AttachedScreen = new WaitView();
                    ForegroundWindowHelper.Show();
                }

                // IsBackground is false, so the process does not exit until SaveModels returns.
                // Exceptions are logged inside the thread and not propagated.
                defaultModelsSaverThread = new Thread(() =>
                {
                    _logService?.Info("Enregistrement des modèles pour le type " + defaultModel.Type.TxtType);
                    try
                    {
                        ModelManager.SaveModels(defaultModel.Type.Models);
                        _logService?.Info("Enregistrement des modèles pour le type " + defaultModel.Type.TxtType + " terminé");
                    }
                    catch (Exception e)
                    {
                        _logService?.Error("Erreur lors de l'enregistrement des modèles pour le type " + defaultModel.Type.TxtType, e);
                    }
                })
                { IsBackground = false };
                defaultModelsSaverThread.Start();

                // Runs right after Start, so the editor opens while the save thread may still be
                // working.
                Edit(param as Model);
            }
        }

        #endregion Mandatory functions definition
    }
}
