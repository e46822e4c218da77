/*
 * Holds the view models behind an SMS desktop client's WPF screens and the wiring that provides
 * them. Message templates are wrapped in SelectableTemplate objects and ordered by
 * SelectableTemplateComparer, first by group and then by a rank looked up in a static table built
 * on first use. TitleViewModel and UserInformationViewModel subscribe to the static Mailer events
 * in their constructors. They use the sender id and login seen in earlier events to filter later
 * ones, then update the sender name, SMS credit, connection status and reminder settings they
 * expose. ViewModelLocator's static constructor sets the French culture, registers design-time or
 * runtime services in SimpleIoc.Default, registers the view models, and exposes each one as a
 * property resolved through the service locator.
 */
using GalaSoft.MvvmLight;
using PeltaTro.Sms;
using CyvelixMail.Client.ViewModel;
using OblaDor.Sms.Presentation.Models;
using OblaDor.Sms.XClient.Service;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// Pairs one group with the templates shown under it and a selection flag; setting IsSelected
    /// raises a change notification even when the value does not change.
    /// </summary>
    public class TemplateGroupment : Notifier
    {
        private bool _isSelected = false;
        public EGroupment Group { get; set; }
        public ObservableCollection<SelectableTemplate> Templates { get; set; }
        public bool IsSelected { get => _isSelected; set { _isSelected = value; Notify("IsSelected"); } }
    }

    public static class SelectableTemplateExtensions
    {
        /// <summary>
        /// Returns a new sorted list and leaves the source sequence untouched. List.Sort is not
        /// stable, so templates with the same group and rank may come out in any order relative to
        /// each other.
        /// </summary>
        public static List<SelectableTemplate> SortByGroup(this IEnumerable<SelectableTemplate> lst)
        {
            var res = lst.ToList();
            res.Sort(new SelectableTemplateComparer());
            return res;
        }
    }
    public class SelectableTemplateComparer : IComparer<SelectableTemplate>
    {
        /// <summary>
        /// Shared by every comparer instance and filled once, by the first constructor call.
        /// ConfirmationFirstReminder appears in two tables, ranked 0 under REMINDERS and 1 under
        /// SHORTNOTICELIST, so a type's rank depends on the group it is compared in.
        /// </summary>
        public static Dictionary<EGroupment, Dictionary<ESmsType, int>> sortedType = null;
        public SelectableTemplateComparer()
        {
            // Only INSTANT, REMINDERS, RECALLS and SHORTNOTICELIST get tables. Templates of any
            // other group, such as OTHERS, all take rank 0 in Compare.
            if (sortedType == null)
            {
                sortedType = new Dictionary<EGroupment, Dictionary<ESmsType, int>>();
                var dico = new Dictionary<ESmsType, int>();
                sortedType[EGroupment.INSTANT] = dico;
                dico[ESmsType.AppointmentReminder] = 0;
                dico[ESmsType.Budget] = 0;
                dico = new Dictionary<ESmsType, int>();
                sortedType[EGroupment.REMINDERS] = dico;
                dico[ESmsType.ConfirmationFirstReminder] = 0;
                dico[ESmsType.ConfirmationSecondReminder] = 1;
                dico[ESmsType.Individual] = 2;
                dico[ESmsType.InternalReminder] = 2;
                dico = new Dictionary<ESmsType, int>();
                sortedType[EGroupment.RECALLS] = dico;
                dico[ESmsType.Recall] = 0;
                dico = new Dictionary<ESmsType, int>();
                sortedType[EGroupment.SHORTNOTICELIST] = dico;
                dico[ESmsType.ConfirmationRecall] = 0;
                dico[ESmsType.ConfirmationFirstReminder] = 1;
                dico[ESmsType.ShortNoticeList] = 1;
            }
        }

        public int Compare(SelectableTemplate x, SelectableTemplate y)
        {
            // The template's text type is parsed into an ESmsType, which is the key looked up in
            // the group's rank table.
            var xT = SmsType.Parse(x.Template.TxtType);
            var yT = SmsType.Parse(y.Template.TxtType);
            // Templates from different groups are ordered by group; within a group they are
            // ordered by rank.
            if ( x.Groupment == y.Groupment )
            {
                // Rank within the group decides order: a lower rank sorts first. For example, in
                // REMINDERS ConfirmationFirstReminder (0) sorts before ConfirmationSecondReminder
                // (1), since 1-0 is positive and the result is -1. A type absent from the group's
                // table, or a group with no table, takes rank 0.
                Dictionary<ESmsType, int> curGrp;
                int xR = 0, yR = 0;
                // TryGetValue sets its out argument to 0 when the key is missing, which is what
                // gives unknown types and groups without a table the default rank.
                if ( sortedType.TryGetValue(x.Groupment, out curGrp) )
                {
                    curGrp.TryGetValue(xT, out xR);
                    curGrp.TryGetValue(yT, out yR);
                }
                int res = yR-xR;
                if ( res > 0 )
                    return -1;
                else if ( res == 0 )
                    return 0;
                else return 1;
            }
            // Enum CompareTo compares underlying values, so groups sort in their declaration order
            // unless the enum assigns explicit values.
            return x.Groupment.CompareTo(y.Groupment);
        }
    };
    /// <summary>
    /// Wraps one template type with its group, the model currently picked from the template's
    /// Models, and an editor built for that model. Every property setter raises a change
    /// notification.
    /// </summary>
    public class SelectableTemplate : Notifier
    {
        private EGroupment _groupment = EGroupment.OTHERS;
        private bool _isSelected = false;
        private ModelType _template = null;
        private Model _selectedModel = null;
        private ModelEditorViewModel _editor = null;
        public EGroupment Groupment { get => _groupment; set { _groupment = value; Notify("Groupment"); } }
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                // Deselecting only clears the flag, so SelectedModel and Editor keep their last
                // values.
                if ( _isSelected )
                {                    
                    // Keeps an already chosen model; otherwise it takes the model flagged
                    // IsDefault, and otherwise the first one. Assigning SelectedModel, even to its
                    // current value, runs its setter, which builds a new Editor, so selecting a
                    // template always gives it a fresh editor when a model exists.
                    SelectedModel = SelectedModel ?? Template.Models.FirstOrDefault( x=> x.IsDefault) ?? Template.Models.FirstOrDefault();
                    if ( SelectedModel != null )
                        Editor = new ModelEditorViewModel( SelectedModel );
                }
                Notify("IsSelected");
            }
        }
        public ModelType Template { get => _template; set { _template = value; Notify("Template"); } }
        public Model SelectedModel { get => _selectedModel;
            set
            {
                _selectedModel = value;
                // A null model leaves the previous Editor in place rather than clearing it.
                if ( value != null )
                    Editor = new ModelEditorViewModel( SelectedModel );
                Notify("SelectedModel");
            }
        }
        public ModelEditorViewModel Editor { get => _editor; set { _editor = value; Notify("Editor"); } }
        /// <summary>
        /// The template must not be null, because its Models are read here. Unlike selection,
        /// construction picks the first model and not the one flagged IsDefault.
        /// </summary>
        public SelectableTemplate(EGroupment group, ModelType template)
        {
            Groupment = group;
            Template = template;
            SelectedModel = template.Models.FirstOrDefault();
            if (SelectedModel != null)
                Editor = new ModelEditorViewModel(SelectedModel);
        }
    }
    /// <summary>
    /// Backs the splash screen, with the splash image loaded from the project resources when the
    /// object is created.
    /// </summary>
    public class SplashScreenViewModel : Notifier, IWaitingScreenViewModel
    {
        private System.Drawing.Bitmap _splashScreenImage = Properties.Resources.Splash_Screen;
        private string _progressionText = "";

        public System.Drawing.Bitmap SplashScreenImage
        {
            get
            {
                return _splashScreenImage;
            }
            set
            {
                _splashScreenImage = value;
                Notify("SplashScreenImage");
            }
        }

        public string ProgressionText
        {
            get
            {
                return _progressionText;
            }
            set
            {
                _progressionText = value;
                Notify("ProgressionText");
            }
        }
    }

    /// <summary>
    /// Keeps the window title's sender name and credit in step with Mailer events, and shows a
    /// flash message once each time the credit falls below 50.
    /// </summary>
    public class TitleViewModel : Notifier
    {
        /// <summary>
        /// Stays -1 until a sender-changed event arrives, so settings and authentication events
        /// cannot match a sender before then.
        /// </summary>
        private int _idSender = -1;
        private string _senderFullName = "";
        /// <summary>
        /// Makes the low-credit warning fire once per drop below 50. It is cleared again only when
        /// an event reports a credit of 50 or more.
        /// </summary>
        private bool warningCreditDone = false;
        /// <summary>
        /// Learned from an authentication event for the current sender. Later events are then
        /// accepted when they match either the sender id or this login.
        /// </summary>
        private string _login;
        private int _credit;
        public TitleViewModel()
        {
            ReloadCreditCommand = new RelayCommand(x => OpenReloadCreditPage());
            Mailer.OnSenderChanged += delegate (object o, OnSenderContextChangedEventArgs e)
            {
                if (e != null && e.Sender != null)
                {
                    _idSender = e.Sender.IdCyvelix;
                    ChangeTitle(e.Sender);
                }
            };
            Mailer.OnSenderSettingsChanged += delegate (object o, OnSenderSettingsChangedEventArgs e)
            {
                // Settings changes for any sender other than the current one are ignored.
                if (e != null && e.NewSender != null && e.NewSender.IdCyvelix == _idSender)
                {
                    ChangeTitle(e.NewSender);
                }
            };
            Mailer.OnWebInformationChanged += delegate (object o, OnWebInformationChangedEventArgs e)
            {
                if (e != null && e.Authentication != null && e.Authentication.IsAuthenticate)
                {
                    if (e.Authentication.IdSender == _idSender)
                    {
                        _login = e.Authentication.Login;
                    }
                    if (e.Authentication.IdSender == _idSender || e.Authentication.Login == _login)
                    {
                        if (e.Authentication.Credit != null)
                        {
                            Credit = e.Authentication.Credit.Value;
                        }
                        else
                        {
                            // A missing credit value is stored as -1, which takes the below-50
                            // path and, if no warning is pending, shows the exhausted message.
                            Credit = -1;
                        }
                        if (Credit >= 50)
                        {
                            warningCreditDone = false;
                        }
                        else if (Credit < 50 && warningCreditDone == false)
                        {
                            warningCreditDone = !warningCreditDone;
                            if (Credit >= 20)
                            {
                                Flash.Warning("Attention, votre solde est bientôt épuisé");
                            }
                            else if (Credit > 0)
                            {
                                Flash.Error("Attention, votre solde est presque épuisé");
                            }
                            else
                            {
                                Flash.Error("Attention, votre solde sms est épuisé");
                            }
                        }
                    }
                }
            };
        }
        private void ChangeTitle(Sender sender)
        {
            // Trim only removes spaces at the ends. An empty civility disappears from the name,
            // but an empty middle part leaves two spaces between the other two.
            SenderFullName = $"{sender.Civility} {sender.Name} {sender.FirstName}".Trim();
        }

        /// <summary>
        /// The setter trims again, so whatever is assigned directly is also shown without outer
        /// spaces.
        /// </summary>
        public string SenderFullName { get => _senderFullName; set { _senderFullName = value.Trim(); Notify("SenderFullName"); } }

        public int Credit { get => _credit; set { _credit = value; Notify("Credit"); } }

        public ICommand ReloadCreditCommand { get; private set; }
        /// <summary>
        /// Navigates to the Account page first and then asks for the SMS account to be reloaded.
        /// </summary>
        private void OpenReloadCreditPage()
        {
            RouteManager.ToPage(Page.Account, null);
            RouteManager.ReloadSmsAccount();
        }
    }
    /// <summary>
    /// Exposes the current sender's name, web account, credit, connection status and reminder
    /// settings. It updates them from Mailer events and saves reminder edits straight away through
    /// DataAccess.
    /// </summary>
    public class UserInformationViewModel : Notifier
    {
        int _idSender = -1;
        string _name = "";
        string _firstName = "";
        int _credit = -1;
        string _webAccountLogin = "";
        int _durationThreshold = 30;
        string _login;
        /// <summary>
        /// Starts as alive, so the edit and reload commands are enabled until a connection-lost
        /// event or an authentication without credit says otherwise.
        /// </summary>
        EWebStatus _webStatus = EWebStatus.WS_ALIVE;

        PeltaTro.Sms.PractitionerSettings _settings = null;

        /// <summary>
        /// Assumed true until a network configuration event reports otherwise.
        /// </summary>
        bool _networkConfigurationStatus = true;

        public UserInformationViewModel()
        {
            EditNameCommand = new RelayCommand(s => EditName());
            EditAccountCommand = new RelayCommand(s => EditAccount(), s => CanEditAccount(s));
            ReloadAccountCommand = new RelayCommand(s => ReloadAccount(), s => CanReloadAccount(s));

            // Mise à jour nom et prenom
            Mailer.OnSenderChanged += delegate (object o, OnSenderContextChangedEventArgs e)
            {
                if (e != null && e.Sender != null)
                {
                    _idSender = e.Sender.IdCyvelix;
                    BuildMainInfo(e.Sender);
                    // Loads the new sender's reminder settings right after its name is shown, so
                    // the bound reminder fields follow the sender change.
                    ReloadReminderSettings();
                }
            };
            // Mise à jour pour le compte web avec le login 
            Mailer.OnWebInformationChanged += delegate (object o, OnWebInformationChangedEventArgs e)
            {
                if (e != null && e.Authentication != null && e.Authentication.IsAuthenticate)
                {
                    // Unlike the title view model, the first authenticated event for any sender
                    // sets the login when none is known yet.
                    if (_login == null || e.Authentication.IdSender == _idSender)
                    {
                        _login = e.Authentication.Login;
                    }
                    if (e.Authentication.IdSender == _idSender || e.Authentication.Login == _login)
                    {
                        BuildAuthenticationInfo(e.Authentication);
                    }
                }
            };
            // Mise à jour du nom et prenom
            Mailer.OnSenderSettingsChanged += delegate (object o, OnSenderSettingsChangedEventArgs e)
            {
                if (e != null && e.NewSender != null)
                {
                    BuildMainInfo(e.NewSender);
                }
            };
            // Mise à jour pour le status du uc
            Mailer.OnConnectionLost += delegate (object o, OnConnectionLostEventArgs e)
            {
                if (e != null && !e.LocalNetwork)
                {
                    // Only losses that are not on the local network count. A lost URL equal to
                    // "WS" marks the web service down; any other URL marks the web site down.
                    if (e.Url == "WS")
                        WebStatus = EWebStatus.WS_KO;
                    else
                        WebStatus = EWebStatus.WEB_KO;
                }
            };
            Mailer.OnConnectionEstablished += delegate (object o, OnConnectionEstablishedEventArgs e)
            {
                if (e != null && !e.LocalNetwork)
                {
                    WebStatus = EWebStatus.WS_ALIVE;
                }
            };
            // Mise à jour pour le status de la carte reseau
            Mailer.OnNetworkConfigurationSuccessful += delegate (object o, OnNetworkConfigurationSuccessfulEventArgs e) { if (e != null) NetworkConfigurationStatus = true; };
            Mailer.OnNetworkConfigurationFailed += delegate (object o, OnNetworkConfigurationFailedEventArgs e) { if (e != null) NetworkConfigurationStatus = false; };
            // Mise à jour depuis le service (via le module de config)
            Mailer.OnPractitionerSettingsChanged += delegate (object o, OnPractitionerSettingsChangedEventArgs e)
            {
                if (e != null && e.Settings != null)
                {
                    // Settings pushed for another sender are dropped.
                    if (e.Settings.IdSender == this._idSender)
                        Settings = e.Settings.Settings;
                }
            };
        }
        private void ReloadReminderSettings()
        {
            PractitionerSettings settings;
            // If this returns null, the Settings getter builds a default PractitionerSettings on
            // the next read, so the bound reminder properties never read through null.
            DataAccess.GetSettings(_idSender, out settings);
            Settings = settings;
        }
        private void SaveReminderSettings()
        {
            // Writes the whole settings object under _idSender, which is still -1 if no sender
            // event has arrived.
            DataAccess.SetSettings(_idSender, Settings);
        }
        /// <summary>
        /// Each of these three reminder properties writes into Settings, persists the whole object
        /// at once and then notifies, so every UI edit is saved with no separate save step.
        /// </summary>
        public int FirstReminderDurationThreshold
        {
            get
            {
                // Convert.ToInt32 turns the stored minutes value into the int the view binds to.
                return Convert.ToInt32(Settings.MinimizeSendingByDurationThreshold_minute);
            }
            set
            {
                Settings.MinimizeSendingByDurationThreshold_minute = value;
                SaveReminderSettings();
                Notify("FirstReminderDurationThreshold");
            }
        }
        public bool ActivConfirmation
        {
            get
            {
                return (Settings.ActivConfirmation);
            }
            set
            {
                Settings.ActivConfirmation = value;
                SaveReminderSettings();
                Notify("ActivConfirmation");
            }
        }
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
        public PractitionerSettings Settings
        {
            get
            {
                // Lazily creates a default instance, so Settings never returns null even after
                // null was assigned.
                _settings = _settings ?? new PractitionerSettings();
                return (_settings);
            }
            set
            {
                _settings = value;
                // The three reminder properties read through Settings, so each of them is notified
                // as well; otherwise bindings would keep showing values from the previous settings
                // object.
                Notify("Settings");
                Notify("ActivConfirmation");
                Notify("FirstReminderDurationThreshold");
                Notify("SecondReminderDelay");
            }
        }
        private void BuildMainInfo(Sender sender)
        {
            Name = sender.Name;
            FirstName = sender.FirstName;
        }
        /// <summary>
        /// A credit value marks the web service reachable. A missing credit is stored as -1 and
        /// marks the web site down, which disables the account commands.
        /// </summary>
        private void BuildAuthenticationInfo(PeltaTro.Sms.Authentication authentication)
        {
            if (authentication.Credit != null)
            {
                Credit = authentication.Credit.Value;
                WebStatus = EWebStatus.WS_ALIVE;
            }
            else
            {
                Credit = -1;
                WebStatus = EWebStatus.WEB_KO;
            }
            WebAccountLogin = authentication.Login;
        }

        public string Name { get => _name
            ; private set
            {
                _name = value;
                Notify("Name");
            }
        }
        public string FirstName { get => _firstName; private set { _firstName = value; Notify("FirstName"); } }
        public int Credit { get => _credit; private set { _credit = value; Notify("Credit"); } }
        public string WebAccountLogin { get => _webAccountLogin; private set { _webAccountLogin = value; Notify("WebAccountLogin"); } }
        public int DurationThreshold { get => _durationThreshold; set { _durationThreshold = value; Notify("DurationThreshold"); } }
        /// <summary>
        /// Every status change re-queries CanExecute on the edit and reload commands, both of which
        /// are enabled only while the status is WS_ALIVE.
        /// </summary>
        public EWebStatus WebStatus { get => _webStatus; set { _webStatus = value; RaiseCanExecuteCommands(); Notify("WebStatus"); } }
        public bool NetworkConfigurationStatus { get => _networkConfigurationStatus; set { _networkConfigurationStatus = value; Notify("NetworkConfigurationStatus"); } }
        public ICommand EditNameCommand { get; private set; }
        public ICommand EditAccountCommand { get; private set; }
        public ICommand ReloadAccountCommand { get; private set; }
        private void EditName()
        {
            RouteManager.ToPage(Page.AccountEditor, null);
        }
        private void EditAccount()
        {
            RouteManager.AskForLogin(true);
        }
        private bool CanEditAccount(object o)
        {
            return WebStatus == EWebStatus.WS_ALIVE;
        }
        /// <summary>
        /// Both commands are created as RelayCommand in the constructor, which the casts depend on.
        /// </summary>
        private void RaiseCanExecuteCommands()
        {
            (ReloadAccountCommand as RelayCommand).RaiseCanExecuteChanged();
            (EditAccountCommand as RelayCommand).RaiseCanExecuteChanged();
        }
        private void ReloadAccount()
        {
            Flash.Info("Connexion à votre espace en ligne");
            RouteManager.ReloadSmsAccount();
        }
        private bool CanReloadAccount(object o)
        {
            return WebStatus == EWebStatus.WS_ALIVE;
        }
    }
    /// <summary>
    /// Resolves view models for XAML bindings. The static constructor runs once, before first use,
    /// and does all the registration.
    /// </summary>
    public class ViewModelLocator
    {
        static ViewModelLocator()
        {
            SetCulture();

            // Points the common service locator at SimpleIoc.Default, so the properties below
            // resolve from the same container that is filled here.
            CommonServiceLocator.ServiceLocator.SetLocatorProvider(() => GalaSoft.MvvmLight.Ioc.SimpleIoc.Default);

            // True inside the XAML designer, where design-time service implementations are
            // registered instead of the networked ones.
            if (GalaSoft.MvvmLight.ViewModelBase.IsInDesignModeStatic)
            {
                // Each registration is guarded by IsRegistered, so a type registered earlier
                // elsewhere keeps its existing registration.
                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<CalbeVo.Diagnostic.ILogManager>())                
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<CalbeVo.Diagnostic.ILogManager>(() => new CalbeVo.Diagnostic.ConsoleLogManager());                    
                
                if ( !GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.IRecallEnvironmentService>() )
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.IRecallEnvironmentService, OblaDor.RecallManager.Design.DesignRecallEnvironmentService>();

                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.IProxyConfiguration>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.IProxyConfiguration>(() => new Cyvelix.WebApi.Client.OblaDorProxyConfiguration()
                    {
                        Uri = new Uri("http://localhost:8097"),
                    });
                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.IPractitionerService>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.IPractitionerService, Cyvelix.WebApi.Client.Design.DesignPractitionerService>();
                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.IRecallService>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.IRecallService, OblaDor.RecallManager.Design.DesignRecallService>();                
                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.IIndicatorService>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.IIndicatorService, Cyvelix.WebApi.Client.Design.DesignIndicatorService>();
                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.ISmsService>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.ISmsService, OblaDor.Sms.Presentation.Design.DesignSmsService>();

                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.IRecallHubClient>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.IRecallHubClient, OblaDor.Sms.Presentation.Design.DesignRecallHubClient>();
            }
            else
            {
                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<CalbeVo.Diagnostic.ILogManager>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<CalbeVo.Diagnostic.ILogManager>(() => Sms.Framework.SmsLogManager.Log);

                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.IRecallEnvironmentService>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.IRecallEnvironmentService, Cyvelix.WebApi.Client.Services.RecallEnvironmentService>();

                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.IProxyConfiguration>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.IProxyConfiguration>(() => {
                        var fder = new CalbeVo.Net.ServiceFinder();
                        var serviceDescription = fder.FindFromCyvelixData("OBLADOR");
                        return new Cyvelix.WebApi.Client.OblaDorProxyConfiguration()
                        {
                            Uri = serviceDescription?.Uri,
                        };
                    });

                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.IPractitionerService>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.IPractitionerService, Cyvelix.WebApi.Client.Services.PractitionerService>();
                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<CalbeVo.Net.IRestClient>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<CalbeVo.Net.IRestClient, CalbeVo.Net.RestClient>();
                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.IRecallService>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.IRecallService, Cyvelix.WebApi.Client.Services.RecallService>();
                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.IIndicatorService>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.IIndicatorService, Cyvelix.WebApi.Client.Services.IndicatorService>();
                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.ISmsService>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.ISmsService, Cyvelix.WebApi.Client.Services.SmsService>();


                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.IRecallRelay>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.IRecallRelay, RecallRelay>();
                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.IRecallService>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.IRecallService, Cyvelix.WebApi.Client.Services.RecallService>();
                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.IRecallHubClient>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.IRecallHubClient, Cyvelix.WebApi.Client.RecallHubClient>();

                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.ICyvelixRdvService>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.ICyvelixRdvService, Cyvelix.WebApi.Client.Services.CyvelixRdvService>();
            }

            // ViewModel

            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<ContainerViewModel>();
            // These registrations have no IsRegistered guard; they rely on the static constructor
            // running only once.
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<FlashViewModel>();
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<SignInViewModel>();
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<MessageStatusViewModel>();
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<HistoryViewModel>();
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<ModelEditorViewModel>();
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<SendSmsViewModel>();
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<ContactsViewModel>();
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<ContactConflictViewModel>();
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<SmsSettingsViewModel>();
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<RecallViewModel>();
        }

        /// <summary>
        /// SimpleIoc creates the view model on its first request and returns that same instance
        /// after that, so every binding to a property here shares one object.
        /// </summary>
        public RecallViewModel RecallViewModel
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<RecallViewModel>();
            }
        }

        public ContainerViewModel ContainerViewModel
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<ContainerViewModel>();
            }
        }

        public FlashViewModel FlashViewModel
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<FlashViewModel>();
            }
        }

        public SignInViewModel SignInViewModel
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<SignInViewModel>();
            }
        }

        public MessageStatusViewModel MessageStatusViewModel
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<MessageStatusViewModel>();
            }
        }

        public HistoryViewModel HistoryViewModel
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<HistoryViewModel>();
            }
        }

        public ModelEditorViewModel ModelEditorViewModel
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<ModelEditorViewModel>();
            }
        }

        public SendSmsViewModel SendSmsViewModel
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<SendSmsViewModel>();
            }
        }
        
        public ContactsViewModel ContactsViewModel
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<ContactsViewModel>();
            }
        }
        
        public ContactConflictViewModel ContactConflictViewModel
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<ContactConflictViewModel>();
            }
        }
        
        public SmsSettingsViewModel SmsSettingsViewModel
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<SmsSettingsViewModel>();
            }
        }
        
        /// <summary>
        /// Sets the culture only for the thread running the static constructor. The
        /// LanguageProperty override makes WPF bindings format dates and numbers with that culture
        /// instead of their default language.
        /// </summary>
        private static void SetCulture(string culture = "fr-FR")
        {
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);

                // OverrideMetadata throws if FrameworkElement's metadata was already overridden;
                // the empty catch swallows that and any other failure, so culture setup cannot
                // stop the locator from loading.
                System.Windows.FrameworkElement.LanguageProperty.OverrideMetadata(
                    typeof(System.Windows.FrameworkElement),
                    new System.Windows.FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));

            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Backs a waiting screen with progress text only, following the same contract as the splash
    /// screen but without an image.
    /// </summary>
    public class WaitViewModel : Notifier, IWaitingScreenViewModel
    {
        private string _progressionText = "";

        public string ProgressionText
        {
            get
            {
                return _progressionText;
            }
            set
            {
                _progressionText = value;
                Notify("ProgressionText");
            }
        }
    }
}
