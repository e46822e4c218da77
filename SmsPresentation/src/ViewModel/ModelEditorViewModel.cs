/*
 * Edits one SMS model through a copy of the source model. A live example and its SMS count are
 * recomputed on every content change, and the result is saved, or sent to a broadcast list,
 * through Mailer requests that run behind a wait screen. The model is loaded either by the
 * OnEditModel event, for the parameterless constructor, or directly by the Model and
 * BroadcastMessage constructors; all three follow the same load order. Save and Send chain their
 * follow-up work on ForegroundWindowHelper.OnProcessFinished, and each such handler removes itself
 * once run. BroadcastDone and BroadcastCanceled tell the host how a broadcast edit ended.
 */
using GalaSoft.MvvmLight.Ioc;
using PeltaTro.Sms;
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation.Extensions;
using OblaDor.Sms.Presentation.ViewModel;
using OblaDor.Sms.Presentation.Views;
using OblaDor.Sms.XClient.DAL;
using OblaDor.Sms.XClient.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class ModelEditorViewModel : Notifier
    {
        /// <summary>
        /// Supplies the practitioner example text. It is set by OnSenderChanged, or built from the
        /// sender id in the other two constructors.
        /// </summary>
        Sender _currentSender;

        /// <summary>
        /// Working copy bound to the view. The Title, IsDefault and ModelContent setters write
        /// straight into it, so it must be replaced before those properties are assigned during a
        /// load.
        /// </summary>
        public Model EditModel
        {
            get { return _editModel; }
            private set { _editModel = value; }
        }
        /// <summary>
        /// Unchanged source model. Its Name exempts the current name from the duplicate check, and
        /// its Text decides whether Send must save first.
        /// </summary>
        private Model OriginModel { get; set; }
        /// <summary>
        /// Receiver ids handed to the broadcast send request; assigned only from the edit event
        /// args or the broadcast query.
        /// </summary>
        private int[] BroadcastList { get; set; }
        /// <summary>
        /// Names of all models of the same type, used by the case-insensitive duplicate-name check.
        /// It stays null until a model is loaded, and while null CanSave returns false.
        /// </summary>
        private List<string> Titles { get; set; }
        private Model _editModel = new Model();


        private string _title;
        private bool _isNewModel;
        private bool _isDefault;
        private bool _hasDefaultModel;
        private bool _isModelEditing = true;
        private bool _isNameEditable = true;
        private string _modelContent;
        private int _modelContentCursorPosition;
        /// <summary>
        /// Copie conforme du contenu du modèle
        /// </summary>
        private string _example;
        /// <summary>
        /// Same value the Example setter restores when the example becomes null.
        /// </summary>
        private int _remainingFlagIndex = 160;
        private int _totalNbSms;
        private List<FusionField> _availableReplacementFields = new List<FusionField>();
        private List<FusionField> _unremovableFusionFields = new List<FusionField>();

        /// <summary>
        /// MvvmLight's SimpleIoc uses this attribute to choose this constructor when it builds the
        /// view model; the model itself arrives later through OnEditModel.
        /// </summary>
        [PreferredConstructor]
        public ModelEditorViewModel()
        {
            SaveCommand = new RelayCommand(
                delegate (object s)
                {
                    Save();
                },
                CanSave);

            DefaultModelCommand = new RelayCommand(
                delegate (object s)
                {
                    DefaultModel();
                });

            InsertFusionFieldCommand = new RelayCommand(
                delegate (object s)
                {
                    InsertFusionField(s);
                });

            SendCommand = new RelayCommand(
                delegate (object s)
                {
                    Send();
                },
                CanSave);

            CancelCommand = new RelayCommand(
                delegate (object s)
                {
                    Cancel();
                });

            // These handlers are attached per instance and never detached, so every instance keeps
            // reacting to later sender changes and edit requests.
            Mailer.OnSenderChanged += new DelegateOnSenderContextChangedHandler(Mailer_OnSenderChanged);
            Mailer.OnEditModel += new DelegateOnEditModelHandler(Mailer_OnEditModelHandler);

        }

        void Mailer_OnSenderChanged(object o, OnSenderContextChangedEventArgs e)
        {
            // Null args or a null sender keep the previous sender.
            if (e != null && e.Sender != null)
            {
                _currentSender = e.Sender;
            }
        }

        void Mailer_OnEditModelHandler(object o, OnEditModelEventArgs e)
        {
            // Requests with null args, a null model or a null model type are ignored. The load
            // order matters: EditModel is replaced before Title and ModelContent write into it,
            // Titles is filled before Title runs its duplicate check, and the replacement fields
            // and practitioner example are ready before ModelContent computes Example.
            if (e != null && e.Model != null && e.Model.Type != null)
            {
                IsModelEditing = !e.DesignBroadcast; // pour ouvrir en mode éditeur on a besoin de model.Id pour aller chercher les objectifs, s'il vient de la mailerie il peut ne pas être indiqué
                IsDefault = e.Model.IsDefault;
                HasDefaultModel = e.Model.RequireDefaultManagement();
                BroadcastList = e.Receivers;
                if (IsModelEditing)
                {
                    IsNameEditable = (e.Model.Type.TxtType != "RMC");
                    IsNewModel = !e.Model.Id.HasValue;
                }
                else
                {
                    // on ne peut pas modifier le nom du modèle si on est en broadcast
                    IsNameEditable = false;
                    // si le nom du modèle est renseigné on envoi un nouveau modèle autrement on rentre dans le cas où le modèle est mise a jour à chaque update model
                    IsNewModel = !string.IsNullOrWhiteSpace(e.Model.Name);
                }
                OriginModel = e.Model;
                EditModel = new Model(e.Model);
                // This list may include the model's own name. The Title check tolerates that by
                // comparing against OriginModel.Name before looking in the list.
                Titles = EditModel.Type.Models.Select(n => n.Name).ToList();
                Title = EditModel.Name;
                AvailableReplacementFields = ModelManager.GetFusionFieldsFromModelType(EditModel.Type);
                // Fields whose value is the invitation marker are also exposed through their own
                // bound property.
                UnremovableFusionFields = AvailableReplacementFields.Where(x => x.Value == "|*Invitation_Oui|").ToList();
                ReplaceSenderExample();
                ModelContent = EditModel.Text;
                // Re-evaluates CanSave for both Save and Send now that title and content are set.
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Constructeur pour utilisation dans un projet externe
        /// </summary>
        /// <param name="modelToEdit">Modele à charger</param>
        public ModelEditorViewModel(Model modelToEdit)
        {
            SaveCommand = new RelayCommand(
                delegate (object s)
                {
                    Save();
                },
                CanSave);

            DefaultModelCommand = new RelayCommand(
                delegate (object s)
                {
                    DefaultModel();
                });

            InsertFusionFieldCommand = new RelayCommand(
                delegate (object s)
                {
                    InsertFusionField(s);
                });

            SendCommand = new RelayCommand(
                delegate (object s)
                {
                    Send();
                },
                CanSave);

            CancelCommand = new RelayCommand(
                delegate (object s)
                {
                    Cancel();
                });



            // On this path, IsModelEditing keeps its default of true and BroadcastList stays null.
            // The sender is built only with its id, so the practitioner example is set only if
            // that object reports a civility or a name.
            _currentSender = new Sender { IdCyvelix = modelToEdit.IdEmetteur };

            IsDefault = modelToEdit.IsDefault;
            HasDefaultModel = modelToEdit.RequireDefaultManagement();
            OriginModel = modelToEdit;
            EditModel = new Model(modelToEdit);
            Titles = EditModel.Type.Models.Select(n => n.Name).ToList();
            Title = EditModel.Name;
            AvailableReplacementFields = ModelManager.GetFusionFieldsFromModelType(EditModel.Type);
            UnremovableFusionFields = AvailableReplacementFields.Where(x => x.Value == "|*Invitation_Oui|").ToList();
            ReplaceSenderExample();
            ModelContent = EditModel.Text;
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Edition d'un modele de type diffusion
        /// </summary>
        /// <param name="query">Diffusion contenant le modele et la liste des personnes à envoyer</param>
        public ModelEditorViewModel(BroadcastMessage query)
        {
            // permet d'éditer un message provenant de la liste de diffusion avec la liste des personnes déjà sélectionnée
            IsModelEditing = false;
            // The receivers come straight from the query. The model itself is obtained or created
            // from the query through ModelManager before the usual load sequence runs.
            BroadcastList = query.IdReceivers;

            SaveCommand = new RelayCommand(
                delegate (object s)
                {
                    Save();
                },
                CanSave);

            DefaultModelCommand = new RelayCommand(
                delegate (object s)
                {
                    DefaultModel();
                });

            InsertFusionFieldCommand = new RelayCommand(
                delegate (object s)
                {
                    InsertFusionField(s);
                });

            SendCommand = new RelayCommand(
                delegate (object s)
                {
                    Send();
                },
                CanSave);

            CancelCommand = new RelayCommand(
                delegate (object s)
                {
                    Cancel();
                });

            Model m = new ModelManager(query.IdSender).CreateOrGetModelFromBroadcast(query);
            // IsNameEditable and IsNewModel are not assigned on this path, so they keep their
            // defaults of true and false.
            IsDefault = m.IsDefault;
            HasDefaultModel = m.RequireDefaultManagement();
            _currentSender = new Sender { IdCyvelix = query.IdSender };
            OriginModel = m;
            EditModel = new Model(m);
            Titles = EditModel.Type.Models.Select(n => n.Name).ToList();
            Title = EditModel.Name;
            AvailableReplacementFields = ModelManager.GetFusionFieldsFromModelType(EditModel.Type);
            UnremovableFusionFields = AvailableReplacementFields.Where(x => x.Value == "|*Invitation_Oui|").ToList();
            ReplaceSenderExample();
            ModelContent = EditModel.Text;
            RaiseCanExecuteChanged();

        }

        public string Title
        {
            get { return _title; }
            // The name is stored in both the field and EditModel, and the notification raised,
            // before validation runs. A rejected name is therefore already held by the model when
            // the ArgumentException is thrown, and CanSave applies the same rules to disable the
            // commands. For example, with original name "A" and Titles "A", "B", the value "b"
            // throws as a duplicate while "a" is accepted.
            set
            {
                _title = value; EditModel.Name = value;
                RaiseCanExecuteChanged();
                Notify("Title");

                // title may not be empty
                if (value == "")
                    throw new ArgumentException("Le nom du modèle ne peut pas être vide");

                // title may not duplicate other
                if (Titles != null && string.Compare(value, OriginModel.Name, true) != 0 && Titles.Contains(value, StringComparer.OrdinalIgnoreCase))
                    throw new ArgumentException("Le nom du modèle existe déjà");
            }
        }

        public bool IsNewModel
        {
            get { return _isNewModel; }
            set
            {
                _isNewModel = value;
                Notify("IsNewModel");
            }
        }

        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                _isDefault = value;
                EditModel.IsDefault = value;
                Notify("IsDefault");
            }
        }

        public bool HasDefaultModel
        {
            get { return _hasDefaultModel; }
            set
            {
                _hasDefaultModel = value;
                Notify("HasDefaultModel");
            }
        }

        public bool IsModelEditing
        {
            get { return _isModelEditing; }
            set
            {
                _isModelEditing = value;
                Notify("IsModelEditing");
            }
        }

        public bool IsNameEditable
        {
            get { return _isNameEditable; }
            set
            {
                _isNameEditable = value;
                Notify("IsNameEditable");
            }
        }

        public string ModelContent
        {
            get { return _modelContent; }
            // Each assignment writes the text into EditModel, rebuilds Example from it using the
            // current replacement fields (which also updates the remaining characters and SMS
            // count), then refreshes the command state. As with Title, an empty string is stored
            // before the exception is thrown.
            set
            {
                _modelContent = value;
                EditModel.Text = value;
                Example = ModelManager.FromModelToConcrete(EditModel, AvailableReplacementFields);
                RaiseCanExecuteChanged();
                Notify("ModelContent");
                // content may not be empty
                if (value == "")
                    throw new ArgumentException("Le contenu du modèle ne peut pas être vide");
            }
        }

        /// <summary>
        /// Bound cursor offset within ModelContent. InsertFusionField clamps it to the text length
        /// and moves it past the inserted field.
        /// </summary>
        public int ModelContentCursorPosition
        {
            get { return _modelContentCursorPosition; }
            set
            {
                _modelContentCursorPosition = value;
                Notify("ModelContentCursorPosition");
            }
        }

        public string Example
        {
            get
            {
                return _example;
            }
            set
            {
                _example = value;
                // A non-null example is counted through SmsContent to fill RemainingFlagIndex and
                // TotalNbSms; Example read on the next line is the value just assigned. A null
                // example restores 160 and 0.
                if (value != null)
                {
                    SmsContent content = new SmsContent(Example);
                    RemainingFlagIndex = content.RemainingChars;
                    TotalNbSms = content.NbOfSms;
                }
                else
                {
                    RemainingFlagIndex = 160;
                    TotalNbSms = 0;
                }
                Notify("Example");
            }
        }

        /// <summary>
        /// Text length remaining until end of sms
        /// </summary>
        public int RemainingFlagIndex
        {
            get { return _remainingFlagIndex; }
            private set
            {
                _remainingFlagIndex = value;
                Notify("RemainingFlagIndex");
            }
        }
        /// <summary>
        /// Count of Sms needed to send example
        /// </summary>
        public int TotalNbSms
        {
            get { return _totalNbSms; }
            private set
            {
                _totalNbSms = value;
                Notify("TotalNbSms");
            }
        }
        public List<FusionField> AvailableReplacementFields
        {
            get { return _availableReplacementFields; }
            set
            {
                _availableReplacementFields = value;
                Notify("AvailableReplacementFields");
            }
        }
        public List<FusionField> UnremovableFusionFields
        {
            get { return _unremovableFusionFields; }
            set
            {
                _unremovableFusionFields = value;
                Notify("UnremovableFusionFields");
            }
        }

        public ICommand SaveCommand { get; private set; }
        public ICommand DefaultModelCommand { get; private set; }
        public ICommand InsertFusionFieldCommand { get; private set; }
        public ICommand SendCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }


        /// <summary>
        /// Save and Send share CanSave, so both must be refreshed whenever the title, the content
        /// or the loaded model changes. Commands that are not RelayCommand are skipped.
        /// </summary>
        void RaiseCanExecuteChanged()
        {
            (SaveCommand as RelayCommand)?.RaiseCanExecuteChanged();
            (SendCommand as RelayCommand)?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Saves, then announces the change. The response handler reports success or failure to the
        /// user, while DoModelsChanged is hooked on OnProcessFinished to publish the models-changed
        /// notice once the background action ends.
        /// </summary>
        private void Save()
        {
            // puis l'envoyer pour enregistrement
            DelegateOnSaveModelResponseHandler OnResponseHandler = delegate (object o, OnSaveModelResponseEventArgs e)
            {
                if (e.Success)
                {
                    // The "updated" or "created" wording is chosen from EditModel.Id at the moment
                    // the response arrives.
                    Flash.Info(string.Format("Le modèle \"{0}\" a été {1}",
                            EditModel.Name,
                            EditModel.Id.HasValue ? "mis à jour" : "créé"
                        )
                    );
                }
                else
                {
                    Flash.Error(string.Format("Le modèle \"{0}\" n'a pu pu être enregistré", EditModel.Name));
                }
            };

            ForegroundWindowHelper.AttachedScreen = new WaitView();
            ForegroundWindowHelper.OnProcessFinished += DoModelsChanged;
            Save(OnResponseHandler);
        }

        /// <summary>
        /// Detaches itself after publishing, so a later finished process does not publish again.
        /// </summary>
        private void DoModelsChanged()
        {
            Mailer.SendModelsChanged(this, new OnModelsChangedEventArgs { IdSender = EditModel.IdEmetteur });
            ForegroundWindowHelper.OnProcessFinished -= DoModelsChanged;
        }

        /// <summary>
        /// Enabled only when the title and content are not blank, the type's titles are loaded, and
        /// the title either matches the original name ignoring case or matches none of the type's
        /// names. Whitespace-only values, which the setters store without throwing, are rejected
        /// here.
        /// </summary>
        private bool CanSave(object param)
        {
            return !string.IsNullOrWhiteSpace(Title) && !string.IsNullOrWhiteSpace(ModelContent) && Titles != null && (string.Compare(Title, OriginModel.Name, true) == 0 || !Titles.Contains(Title, StringComparer.OrdinalIgnoreCase));
        }

        private void DefaultModel()
        {
            // Goes through the ModelContent setter, so the example, the counters and the command
            // state refresh as well.
            this.ModelContent = EditModel.Type.DefaultText;
        }

        /// <summary>
        /// Search for Sender-field value to replace in view 'Example'
        /// </summary>
        private void ReplaceSenderExample()
        {
            // Nothing changes without a sender or when the joined text is blank. Civility, name
            // and first name are joined with single spaces and trimmed: "X", "Y", null gives "X
            // Y", while an empty middle part leaves a double space. Only the first field whose
            // value is the practitioner marker receives the example, because loopDone becomes true
            // and ends the loop.
            if (_currentSender != null)
            {
                string senderValue = string.Join(" ", _currentSender.Civility, _currentSender.Name, _currentSender.FirstName);
                senderValue = senderValue.Trim();
                if (!string.IsNullOrWhiteSpace(senderValue))
                {
                    bool loopDone = false;

                    for (int i = 0; i < AvailableReplacementFields.Count && !loopDone; i++)
                    {
                        if (AvailableReplacementFields[i].Value == "|*Praticien|")
                        {
                            loopDone = !loopDone;
                            AvailableReplacementFields[i].Example = senderValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the field's value at the cursor with separating spaces and rebuilds the whole
        /// text through ModelContent. The cursor is first clamped to the text length. A space is
        /// added before the value when the previous character is not a space, and one after it
        /// whenever text follows. For example, content "AB", cursor 1 and value "|*X|" give "A |*X|
        /// B", and the cursor becomes 1 + 4 + 1 = 6, just after the value. A negative cursor, or a
        /// parameter that is not a FusionField, does nothing.
        /// </summary>
        private void InsertFusionField(object param)
        {
            FusionField fusionField = param as FusionField;
            if (fusionField != null && ModelContentCursorPosition >= 0)
            {
                string cr = fusionField.Value;
                try
                {
                    if (ModelContent.Length < ModelContentCursorPosition)
                        ModelContentCursorPosition = ModelContent.Length;
                    int position = ModelContentCursorPosition;

                    // adapt spaces
                    // s'il y a un espace après le curseur pas d'espace en fin du cr
                    // s'il y a un espace avant le curseur pas d'espace à début du cr
                    string insertion = "";
                    insertion = cr + ((position == ModelContent.Length) ? "" : (" " + ModelContent.Substring(position)));

                    if (position != 0 && ModelContent[position - 1] != ' ')
                        insertion = " " + insertion;

                    if (position > 0)
                        insertion = ModelContent.Substring(0, position) + insertion;

                    ModelContent = insertion;
                    // cr, plus une position pour l'espace ajouté
                    ModelContentCursorPosition = position + cr.Length + 1;
                }
                catch (Exception ex)
                {
                    // Any failure while building the text is logged with the field value and
                    // cursor position and is not rethrown.
                    SmsLogManager.Log.Error("Le champ de fusion " + cr + " n'a pas pu être inséré à la position " + ModelContentCursorPosition.ToString(), ex, false);
                }
            }
        }

        /// <summary>
        /// Queues the save on ForegroundWindowHelper: the wait text and RunAction are set before
        /// Show is called. The action passes EditModel and the caller's response handler to
        /// Mailer.RequestSaveModel, and any exception from that request is logged, not rethrown.
        /// </summary>
        private void Save(DelegateOnSaveModelResponseHandler handler)
        {
            ForegroundWindowHelper.AttachedScreen = new WaitView();
            ForegroundWindowHelper.UpdateText("Enregistrement en cours");
            // enregistrer le modèle une fois le thread lancé
            ForegroundWindowHelper.RunAction = new Action(delegate ()
            {
                try
                {
                    Thread.Sleep(1000); // artificiel permet d'attendre le lancement de l'affichage du wait view
                    Mailer.RequestSaveModel(this, new OnSaveModelEventArgs
                    {
                        NewModel = EditModel,
                        ResponseHandler = handler
                    });
                }
                catch (Exception ex)
                {
                    SmsLogManager.Log.Error("une erreur inattendue s'est produite dans RequestSaveModel", ex, false);
                }
            });
            ForegroundWindowHelper.Show();
        }

        /// <summary>
        /// Saves first only when the model is new or its text differs from the original; in that
        /// case the send runs from DoModelsChangedAndSend after the save process ends. Otherwise it
        /// sends straight away. Failed saves are reported, while successful ones stay silent.
        /// </summary>
        private void Send()
        {
            // l'envoyer pour enregistrement
            DelegateOnSaveModelResponseHandler OnResponseHandler = delegate (object o, OnSaveModelResponseEventArgs e)
            {
                if (!e.Success)
                {
                    Flash.Error(string.Format("Le modèle \"{0}\" n'a pu pu être enregistré", EditModel.Name));
                }
            };

            ForegroundWindowHelper.AttachedScreen = new WaitView();
            if (IsNewModel || OriginModel.Text != EditModel.Text)
            {
                ForegroundWindowHelper.OnProcessFinished += DoModelsChangedAndSend;
                Save(OnResponseHandler);
            }
            else
            {
                SendHandler();
            }
        }

        /// <summary>
        /// Publishes the same notice as DoModelsChanged, then detaches itself before starting the
        /// send, so the send's own completion does not chain another send.
        /// </summary>
        private void DoModelsChangedAndSend()
        {
            Mailer.SendModelsChanged(this, new OnModelsChangedEventArgs { IdSender = EditModel.IdEmetteur });
            ForegroundWindowHelper.OnProcessFinished -= DoModelsChangedAndSend;

            SendHandler();
        }

        /// <summary>
        /// Reuses the wait screen already attached by Send or Save. The response handler treats
        /// null args as a failure and reports the outcome through BroadcastDone.
        /// </summary>
        private void SendHandler()
        {
            ForegroundWindowHelper.UpdateText("Envoi du message à la liste de diffusion");
            ForegroundWindowHelper.RunAction = new Action(delegate ()
            {
                try
                {
                    // Same one-second wait as in Save, before the request is issued.
                    Thread.Sleep(1000); 

                    Mailer.RequestSendBroadcastSms
                        (
                            this,
                            new OnSendBroadcastSmsEventArgs
                            {
                                Message = EditModel.Text,
                                Receivers = BroadcastList,
                                ResponseHandler = delegate (object o, OnSendBroadcastSmsResponseEventArgs e)
                                {
                                    if (e != null)
                                        OnBroadcastFinished(true, e.Success);
                                    else
                                        OnBroadcastFinished(true, false);
                                }
                            }
                        );
                }
                catch (Exception ex)
                {
                    SmsLogManager.Log.Error("une erreur inattendue s'est produite dans Send pour broadcast", ex, false);
                }
            });
            ForegroundWindowHelper.Show();
        }

        private void Cancel()
        {
            // Raises BroadcastCanceled; no save or send is attempted.
            OnBroadcastFinished(false, false);
        }

        /// <summary>
        /// Ajout le 24/03/2017. Afin d'intercepter le clique sur le bouton "annuler" dans le cas d'un broadcast
        /// </summary>
        public delegate void DelegateBroadcastCanceled();

        public event DelegateBroadcastCanceled BroadcastCanceled;
        /// <summary>
        /// Ajout le 24/03/2017. Afin d'intercepter le clique sur le bouton "Envoyer" dans le cas d'un broadcast.
        /// </summary>
        /// <param name="success">True si l'envoi a réussi.</param>
        public delegate void DelegateBroadcastDone(bool success);
        public event DelegateBroadcastDone BroadcastDone;

        /// <summary>
        /// Lance l'evenement OnBroadcastFinished
        /// </summary>
        /// <param name="done"></param>
        private void OnBroadcastFinished(bool done, bool success)
        {
            // When done is true, BroadcastDone is raised with the success flag; otherwise
            // BroadcastCanceled is raised. With no subscriber, nothing happens.
            if (done && BroadcastDone != null)
                BroadcastDone(success);
            else if (!done && BroadcastCanceled != null)
                BroadcastCanceled();
        }
    }
}
