/*
 * Composes the application. Constructing the locator sets French culture, captures the UI
 * dispatcher and points CommonServiceLocator at SimpleIoc.Default. It then registers loggers,
 * web-API clients, data-access services and finally view models in that container. Service
 * registrations are guarded by IsRegistered, so a mapping made earlier keeps precedence; the view
 * model registrations are not guarded. Factories run at first resolution, but three services are
 * resolved mid-constructor and captured by later factories, so registration order matters there.
 * The properties hand out container-cached view models, and Cleanup drops some of them.
 */
using AssistantBiblioCCAMLib;
using AssistantBiblioCCAMLib.Datas;
using AssistantContext;
using BridgeToolLib.Data;
using CaldelixNetDAL.Services;
using CaldelixNetDAL.Services.Abstract;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;
using CommonServiceLocator;
using CalbeVo;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using Cyvelix.WebApi.Client.Services.DMP;
using Cyvelix.WebApi.Client.Services.Devis;
using Cyvelix.WebApi.Client.Services.Cyvelix;
using BeldaZo.Manager;
using BeldaZo.Manager.Managers.Abstract;
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using LordaLin.Services;
using LordaLin.Services.Feedji;
using LordaLin.ViewModel.DMP;
using LordaLin.ViewModel.Handicap;
using LordaLin.ViewModel.PEC;
using IBtrieveService = CaldelixNetDAL.Services.Abstract.IBtrieveService;
using BtrieveService = CaldelixNetDAL.Services.BtrieveService;
using IDevisService = Cyvelix.WebApi.Client.Services.IDevisService;
using DevisService = Cyvelix.WebApi.Client.Services.DevisService;
using ICabinetService = Cyvelix.WebApi.Client.Services.Cyvelix.ICabinetService;
using CabinetService = Cyvelix.WebApi.Client.Services.Cyvelix.CabinetService;

namespace LordaLin.ViewModel
{
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            // This runs first so that any formatting done during construction, and the WPF
            // Language default set inside, use the French culture.
            SetCulture("fr-FR");
            // Captures the dispatcher of the calling thread, so the locator must be built on the
            // UI thread for DispatcherHelper calls to reach it.
            DispatcherHelper.Initialize();
            // This must come before every ServiceLocator.Current call below, which otherwise has
            // no provider to resolve from.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            ContextNames.CONTEXT_DB01.ToString();

            // In the designer a console logger stands in, so no log file is created.
            if (ViewModelBase.IsInDesignModeStatic)
            {
                if (!SimpleIoc.Default.IsRegistered<ILogManager>())
                {
                    SimpleIoc.Default.Register<ILogManager>(() => new ConsoleLogManager());
                }
            }
            else if (!SimpleIoc.Default.IsRegistered<ILogManager>())
            {
                // The factory runs when ILogManager is first resolved, at the GetInstance call
                // further down, and the file name records that moment: a first resolution at
                // 09:05:03 gives a name ending in __09_05_03.log under the common application-data
                // folder.
                SimpleIoc.Default.Register<ILogManager>(() =>
                {
                    return new LogManager(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                              + @"\Cyvelix Software\CybeNo\log\LordaLin_" + DateTime.Now.ToString("yyyy_MM_dd__HH_mm_ss") + ".log", true, true);
                });
            }

            if (!SimpleIoc.Default.IsRegistered<IProxyConfiguration>())
            {
                // The server address is looked up when the configuration is first resolved; if the
                // lookup returns null, a fixed local address is used instead.
                SimpleIoc.Default.Register<IProxyConfiguration>(() =>
                {
                    var serviceDescription = new ServiceFinder().FindFromCyvelixData(ECyvelixServerRegister.WebApi);
                    return new OblaDorProxyConfiguration
                    {
                        Uri = serviceDescription != null ? serviceDescription.Uri : new Uri("http://localhost:8097")
                    };
                });
            }

            if (!SimpleIoc.Default.IsRegistered<IRestClient>())
            {
                // Mapped by type, so SimpleIoc builds RestClient on first request, with its
                // constructor arguments resolved from this container.
                SimpleIoc.Default.Register<IRestClient, RestClient>();
            }

            // Two libraries each define IPatientService; this fully qualified pair is the web-API
            // client, distinct from the data-access one registered further down.
            if (!SimpleIoc.Default.IsRegistered<Cyvelix.WebApi.Client.Services.IPatientService>())
            {
                SimpleIoc.Default.Register<Cyvelix.WebApi.Client.Services.IPatientService, Cyvelix.WebApi.Client.Services.PatientService>();
            }

            if (!SimpleIoc.Default.IsRegistered<ICarteVitaleService>())
            {
                SimpleIoc.Default.Register<ICarteVitaleService, CarteVitaleService>();
            }

            if (!SimpleIoc.Default.IsRegistered<ICyvelixServerRelay>())
            {
                SimpleIoc.Default.Register<ICyvelixServerRelay, CyvelixServerRelay>();
            }

            if (!SimpleIoc.Default.IsRegistered<ICyvelixHubClient>())
            {
                SimpleIoc.Default.Register<ICyvelixHubClient, CyvelixHubClient>();
            }

            if (!SimpleIoc.Default.IsRegistered<IDossierConflictSynchronisationService>())
            {
                SimpleIoc.Default.Register<IDossierConflictSynchronisationService, DossierConflictSynchronisationService>();
            }

            if (!SimpleIoc.Default.IsRegistered<IFamillePayeurService>())
            {
                SimpleIoc.Default.Register<IFamillePayeurService, FamillePayeurService>();
            }

            if (!SimpleIoc.Default.IsRegistered<IThirdPartyService>())
            {
                SimpleIoc.Default.Register<IThirdPartyService, ThirdPartyService>();
            }

            // This is the default ILoginService; a second, keyed registration of the same
            // interface follows once the shared services are resolved.
            if (!SimpleIoc.Default.IsRegistered<ILoginService>())
            {
                SimpleIoc.Default.Register<ILoginService, FeedjiLoginService>();
            }

            // AssistantBiblioCCAMLib and BridgeToolLib each define an IDataAccess, so each gets
            // its own mapping.
            if (!SimpleIoc.Default.IsRegistered<AssistantBiblioCCAMLib.Datas.IDataAccess>())
            {
                SimpleIoc.Default.Register<AssistantBiblioCCAMLib.Datas.IDataAccess, CyvelixDataAccess>();
            }

            if (!SimpleIoc.Default.IsRegistered<BridgeToolLib.Data.IDataAccess>())
            {
                SimpleIoc.Default.Register<BridgeToolLib.Data.IDataAccess, BridgeToolLib.Data.DataAccess>();
            }

            if (!SimpleIoc.Default.IsRegistered<IBtrieveService>())
            {
                SimpleIoc.Default.Register<IBtrieveService, BtrieveService>();
            }

            // Resolving these three now creates them, so the logger's file name is fixed here. The
            // factories below capture these exact instances instead of resolving on use, so the
            // registrations of these three must come before this point.
            var caldelix = ServiceLocator.Current.GetInstance<IBtrieveService>();
            var log = ServiceLocator.Current.GetInstance<ILogManager>();
            var thParty = ServiceLocator.Current.GetInstance<IThirdPartyService>();

            // IsRegistered with a key checks only that key, so this keyed entry coexists with the
            // default ILoginService; it is built by hand from the captured logger and third-party
            // service.
            if (!SimpleIoc.Default.IsRegistered<ILoginService>("FEEDJI"))
            {
                SimpleIoc.Default.Register<ILoginService>(() => new FeedjiLoginService(log, thParty), "FEEDJI");
            }

            if (!SimpleIoc.Default.IsRegistered<CaldelixNetDAL.Services.Abstract.IPatientService>())
            {
                // Built from the captured Btrieve service and logger rather than by constructor
                // injection.
                SimpleIoc.Default.Register<CaldelixNetDAL.Services.Abstract.IPatientService>(() => new CaldelixNetDAL.Services.PatientService(caldelix, log));
            }

            if (!SimpleIoc.Default.IsRegistered<IWebApiShunterService>())
            {
                SimpleIoc.Default.Register<IWebApiShunterService, WebApiShunterService>();
            }

            if (!SimpleIoc.Default.IsRegistered<IWindowInteropHelperService>())
            {
                SimpleIoc.Default.Register<IWindowInteropHelperService, WindowInteropHelperService>();
            }

            if (!SimpleIoc.Default.IsRegistered<IContext>())
            {
                SimpleIoc.Default.Register<IContext, ContextLib>();
            }

            if (!SimpleIoc.Default.IsRegistered<INomenclatureCCAM>())
            {
                SimpleIoc.Default.Register<INomenclatureCCAM, NomenclatureCCAM>();
            }

            if (!SimpleIoc.Default.IsRegistered<INomenclatureCCAM>())
            {
                SimpleIoc.Default.Register<INomenclatureCCAM, NomenclatureCCAM>();
            }
            
            if (!SimpleIoc.Default.IsRegistered<ISoinService>())
            {
                SimpleIoc.Default.Register<ISoinService, SoinService>();
            }

            if (!SimpleIoc.Default.IsRegistered<IAssistantCCAMService>())
            {
                SimpleIoc.Default.Register<IAssistantCCAMService, AssistantCCAMFavorisService>();
            }

            if (!SimpleIoc.Default.IsRegistered<IActeParamService>())
            {
                SimpleIoc.Default.Register<IActeParamService, ActeParamService>();
            }

            if (!SimpleIoc.Default.IsRegistered<ITablePyxVitalManager>())
            {
                SimpleIoc.Default.Register<ITablePyxVitalManager, TablePyxVitalManager>();
            }

            if (!SimpleIoc.Default.IsRegistered<IAgreement2018Service>())
            {
                SimpleIoc.Default.Register<IAgreement2018Service, Agreement2018Service>();
            }

            if (!SimpleIoc.Default.IsRegistered<IAssistantCCAMSettingsService>())
            {
                SimpleIoc.Default.Register<IAssistantCCAMSettingsService, AssistantCCAMSettingsService>();
            }

            if (!SimpleIoc.Default.IsRegistered<IDevisService>())
            {
                SimpleIoc.Default.Register<IDevisService, DevisService>();
            }

            if (!SimpleIoc.Default.IsRegistered<IDevisExtraInfo>())
            {
                SimpleIoc.Default.Register<IDevisExtraInfo, DevisExtrasInfoService>();
            }

            if (!SimpleIoc.Default.IsRegistered<ICcamSRTService>())
            {
                SimpleIoc.Default.Register<ICcamSRTService, CcamSRTService>();
            }

            if (!SimpleIoc.Default.IsRegistered<ICabinetService>())
            {
                SimpleIoc.Default.Register<ICabinetService, CabinetService>();
            }

            #region Registered Services

            if (!SimpleIoc.Default.IsRegistered<IPrintDevis2020Service>())
            {
                SimpleIoc.Default.Register<IPrintDevis2020Service, PrintDevis2020Service>();
            }

            if (!SimpleIoc.Default.IsRegistered<IJDocumentService>())
            {
                SimpleIoc.Default.Register<IJDocumentService, JDocumentService>();
            }

            if (!SimpleIoc.Default.IsRegistered<IPrintFormulaireHandicapService>())
            {
                SimpleIoc.Default.Register<IPrintFormulaireHandicapService, PrintFormulaireHandicapService>();
            }

            if (!SimpleIoc.Default.IsRegistered<IDMPSessionService>())
            {
                // ICabinetService is resolved inside the factory, only when IDMPSessionService is
                // first requested, so its registration above must exist by then. The session gets
                // its own LogManager, which writes to a separate DMP log folder instead of the
                // shared ILogManager, and a fixed WebSocket endpoint.
                SimpleIoc.Default.Register<IDMPSessionService>(() =>
                {
                    return new DMPSessionClientService(ServiceLocator.Current.GetInstance<ICabinetService>(),
                        new OblaDorProxyConfiguration
                        {
                            Uri = new Uri("wss://localhost.icanopee.net:9980")
                        },
                        new LogManager(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                                  + @"\Cyvelix Software\DMP\Log\" + DateTime.Now.ToString("yyyy_MM_dd__HH_mm_ss") + ".log", true, true));
                });
            }

            if (!SimpleIoc.Default.IsRegistered<IPractitionerService>())
            {
                SimpleIoc.Default.Register<IPractitionerService, PractitionerService>();
            }

            if (!SimpleIoc.Default.IsRegistered<IValidationService>())
            {
                SimpleIoc.Default.Register<IValidationService, AttributeValidationService>();
            }
            
            if (!SimpleIoc.Default.IsRegistered<IDMPNotifyService>())
            {
                SimpleIoc.Default.Register<IDMPNotifyService, DMPErrorsService>();
            }

            #endregion

            #region Registration des ViewModels
            // These registrations have no IsRegistered guard. SimpleIoc creates each view model
            // lazily at its first GetInstance and fills its constructor parameters from the
            // services registered above.
            SimpleIoc.Default.Register<CarteVitaleViewModel>();
            SimpleIoc.Default.Register<AlternativesDevisViewModel>();
            SimpleIoc.Default.Register<HomonymeSelectionViewModel>();
            SimpleIoc.Default.Register<PayeurSelectionViewModel>();
            SimpleIoc.Default.Register<SaisieFsePECViewModel>();
            SimpleIoc.Default.Register<DevisExtraInfoVM>();
            SimpleIoc.Default.Register<HandicapViewModel>();
            SimpleIoc.Default.Register<DMPDataContextViewModel>();
            SimpleIoc.Default.Register<DMPErrorsViewModel>();
            SimpleIoc.Default.Register<MulticritAgendaRdvViewModel>();
            #endregion
        }

        /// <summary>
        /// Each read asks the container, which returns its cached default instance, so bindings to
        /// the same property share one view model until it is unregistered.
        /// </summary>
        public CarteVitaleViewModel CarteVitaleVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<CarteVitaleViewModel>();
            }
        }

        public MulticritAgendaRdvViewModel MulticritAgendaVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MulticritAgendaRdvViewModel>();
            }
        }

        public AlternativesDevisViewModel AlternativesVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<AlternativesDevisViewModel>();
            }
        }

        public HomonymeSelectionViewModel HomonymeSelVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<HomonymeSelectionViewModel>();
            }
        }

        public PayeurSelectionViewModel PayeurSelVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PayeurSelectionViewModel>();
            }
        }

        public SaisieFsePECViewModel SaisieFsePecVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<SaisieFsePECViewModel>();
            }
        }

        public HandicapViewModel HandicapVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<HandicapViewModel>();
            }
        }

        public DMPDataContextViewModel DMPVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<DMPDataContextViewModel>();
            }
        }

        public DMPErrorsViewModel DMPErrorsVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<DMPErrorsViewModel>();
            }
        }

        public DevisExtraInfoVM DevisExtraInfoVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<DevisExtraInfoVM>();
            }
        }

        /// <summary>
        /// Unregisters six of the ten view models along with their cached instances;
        /// PayeurSelectionViewModel, DMPDataContextViewModel, DMPErrorsViewModel and
        /// MulticritAgendaRdvViewModel stay registered and keep their instances.
        /// </summary>
        public virtual void Cleanup()
        {
            // Clear the ViewModels
            SimpleIoc.Default.Unregister<CarteVitaleViewModel>();
            SimpleIoc.Default.Unregister<AlternativesDevisViewModel>();
            SimpleIoc.Default.Unregister<HomonymeSelectionViewModel>();
            SimpleIoc.Default.Unregister<SaisieFsePECViewModel>();
            SimpleIoc.Default.Unregister<DevisExtraInfoVM>();
            SimpleIoc.Default.Unregister<HandicapViewModel>();
        }

        /// <summary>
        /// Changes the current thread only: CurrentCulture drives number and date formatting,
        /// CurrentUICulture drives resource lookup, and the Language metadata default makes WPF
        /// elements format bound values in the same culture.
        /// </summary>
        private static void SetCulture(string culture = "fr-FR")
        {
            // The empty catch swallows failures such as an unknown culture name; if the override
            // throws, both thread cultures are already set but the WPF default is not.
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                // The tag comes from the culture just set, "fr-FR" by default, and the same tag is
                // requested again inside the override.
                var language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
                // Metadata for a type can be overridden once, so the override is skipped when the
                // default is already that same language object.
                if (FrameworkElement.LanguageProperty.GetMetadata(typeof(FrameworkElement)).DefaultValue != (object)language)
                {
                    FrameworkElement.LanguageProperty.OverrideMetadata(
                        typeof(FrameworkElement),
                        new FrameworkPropertyMetadata(
                            XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
                }
            }
            catch (Exception) { }
        }
    }
}
