/*
 * Wires up the library's dependency container once, in a static constructor. It points
 * CommonServiceLocator at SimpleIoc.Default and then registers loggers, network settings, the REST
 * client, the context, the nomenclature, the business services, data access, settings and view
 * models. Each registration is guarded by IsRegistered, so anything a host registered first under
 * the same type and key is kept. Several services are resolved straight away and captured by later
 * factories, so the order matters: logger and context come before data access, and data access
 * comes before settings and the view models. Each instance property resolves one of these
 * registrations by the same type and key.
 */
using CalbeVo.Diagnostic;
using AssistantContext;
using AssistantBiblioCCAMLib.Datas;
using AssistantBiblioCCAMLib.ViewModel;
using Cyvelix.WebApi.Client;
using System;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using SchemaDentaireVectoriel.ViewModel;
using Cyvelix.WebApi.Client.Services;
using Cyvelix.WebApi.Client.Services.Devis;
using CalbeVo.Net;
using BeldaZo.Manager;
using BeldaZo.Manager.Managers.Abstract;

namespace AssistantBiblioCCAMLib.ViewModel
{
    /// <summary>
    /// Locator de pour les view models
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initialise un nouvelle instance de la classe AssistantBiblioCCAMLib.ViewModel.ViewModelLocator
        /// </summary>
        static ViewModelLocator()
        {
            // DispatcherHelper.Initialize captures the dispatcher of the calling thread, so the
            // first use of this class has to happen on the UI thread.
            GalaSoft.MvvmLight.Threading.DispatcherHelper.Initialize();
            // Every ServiceLocator.Current call below depends on this line running first.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            
            // This string is the key for the named logger and the named context. The same key must
            // be used wherever those two are resolved.
            var OblaDorEnvironment = (ContextNames.OblaDorRefund).ToString();

            // Logger
            if( SimpleIoc.Default.IsRegistered<ILogManager>()==false)
                SimpleIoc.Default.Register<ILogManager>(() => new LogManager("" + System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\Cyvelix Software" + @"\AssistantBiblioCCAM\ServicesLog" + @"\" + DateTime.Now.ToString("yyyy_MM_dd__HH_mm_ss") + ".log", true, true));
            // A second, keyed logger that writes to another folder. This keyed instance, not the
            // unkeyed one, is the one handed to every service below. The timestamp in the file
            // name is taken when the instance is created, so each process start writes to a new
            // file.
            if (SimpleIoc.Default.IsRegistered<ILogManager>(OblaDorEnvironment) == false) 
                SimpleIoc.Default.Register<ILogManager>(() => new LogManager("" + System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\Cyvelix Software" + @"\AssistantBiblioCCAM" + @"\Log" + @"\" + DateTime.Now.ToString("yyyy_MM_dd__HH_mm_ss") + ".log", true, true), OblaDorEnvironment);

            // Network configuration
            if (SimpleIoc.Default.IsRegistered<IProxyConfiguration>() == false)
                SimpleIoc.Default.Register<IProxyConfiguration>(() =>
                {
                    // When the lookup returns null, the proxy falls back to a fixed local address.
                    var service = new ServiceFinder().FindFromCyvelixData("OBLADOR");
                    return new OblaDorProxyConfiguration()
                    {
                        Uri = service != null ? service.Uri : new Uri("http://localhost:8097")
                    };
                });

            // Resolving here runs the factory above at once, so the service lookup happens during
            // static construction rather than on first use.
            var proxy = ServiceLocator.Current.GetInstance<IProxyConfiguration>();

            // Registered by type, so SimpleIoc builds RestClient through constructor injection
            // when it is first resolved.
            if (SimpleIoc.Default.IsRegistered<IRestClient>() == false)
                SimpleIoc.Default.Register<IRestClient, RestClient>();

            // Resolved once and captured by every factory closure below, so all of them share one
            // logger instance.
            var logger = ServiceLocator.Current.GetInstance<ILogManager>(OblaDorEnvironment);
            // Context
            if (SimpleIoc.Default.IsRegistered<IContext>(OblaDorEnvironment) == false)
                SimpleIoc.Default.Register<IContext>(() => new ContextLib(logger), OblaDorEnvironment);
            // Resolved now so that the same context instance can be passed to data access and to
            // the view models.
            var context = ServiceLocator.Current.GetInstance<IContext>(OblaDorEnvironment);


            //Nomenclature
            if (SimpleIoc.Default.IsRegistered<INomenclatureCCAM>() == false)
                SimpleIoc.Default.Register<INomenclatureCCAM>(() => new NomenclatureCCAM(logger));

            // Dependances
            if (SimpleIoc.Default.IsRegistered<ISoinService>() == false)
                SimpleIoc.Default.Register<ISoinService, SoinService>();

            // The assistant service interface is mapped to the favourites implementation.
            if (SimpleIoc.Default.IsRegistered<IAssistantCCAMService>() == false)
                SimpleIoc.Default.Register<IAssistantCCAMService, AssistantCCAMFavorisService>();

            if (SimpleIoc.Default.IsRegistered<IActeParamService>() == false)
                SimpleIoc.Default.Register<IActeParamService, ActeParamService>();

            if (SimpleIoc.Default.IsRegistered<IPatientService>() == false)
                SimpleIoc.Default.Register<IPatientService, PatientService>();

            if (SimpleIoc.Default.IsRegistered<ITablePyxVitalManager>() == false)
                SimpleIoc.Default.Register<ITablePyxVitalManager, TablePyxVitalManager>();

            if (SimpleIoc.Default.IsRegistered<IAgreement2018Service>() == false)
                SimpleIoc.Default.Register<IAgreement2018Service, Agreement2018Service>();

            if (SimpleIoc.Default.IsRegistered<IAssistantCCAMSettingsService>() == false)
                SimpleIoc.Default.Register<IAssistantCCAMSettingsService, AssistantCCAMSettingsService>();

            if (SimpleIoc.Default.IsRegistered<IDevisExtraInfo>() == false)
                SimpleIoc.Default.Register<IDevisExtraInfo, DevisExtrasInfoService>();

            if (SimpleIoc.Default.IsRegistered<IDevisService>() == false)
                SimpleIoc.Default.Register<IDevisService, DevisService>();

            if (SimpleIoc.Default.IsRegistered<ICcamSRTService>() == false)
                SimpleIoc.Default.Register<ICcamSRTService, CcamSRTService>();

            // Resolving these creates the service instances now. SimpleIoc returns the same
            // instance per type and key, so CyvelixDataAccess receives the same objects that other
            // consumers resolve.
            var soinService = ServiceLocator.Current.GetInstance<ISoinService>();
            var nomenclature = ServiceLocator.Current.GetInstance<INomenclatureCCAM>();
            var assistantService = ServiceLocator.Current.GetInstance<IAssistantCCAMService>();
            var acteParamService = ServiceLocator.Current.GetInstance<IActeParamService>();
            var patientService = ServiceLocator.Current.GetInstance<IPatientService>();
            var tablepyxManager = ServiceLocator.Current.GetInstance<ITablePyxVitalManager>();
            var agreementService = ServiceLocator.Current.GetInstance<IAgreement2018Service>();
            var assistantSettingsService = ServiceLocator.Current.GetInstance<IAssistantCCAMSettingsService>();
            var devisService = ServiceLocator.Current.GetInstance<IDevisService>();
            var ccamService = ServiceLocator.Current.GetInstance<ICcamSRTService>();

            // Data access
            if (SimpleIoc.Default.IsRegistered<IDataAccess>("DataAccessLib") == false)
                SimpleIoc.Default.Register<IDataAccess>(() => new CyvelixDataAccess(logger, context, soinService, assistantService, acteParamService, nomenclature, patientService, tablepyxManager, agreementService, assistantSettingsService, devisService, ccamService), "DataAccessLib");
            // This single data access instance is shared by settings, the main view model, the
            // library window, favourites editing and SchemaDentaireElements.
            var dataAccess = ServiceLocator.Current.GetInstance<IDataAccess>("DataAccessLib");

            // Settings
            if (SimpleIoc.Default.IsRegistered<IAssistantSettingsAccessService>("AssistantSettingsVMLib") == false)
                SimpleIoc.Default.Register<IAssistantSettingsAccessService>(() => new AssistantSettingsViewModel(logger, dataAccess), "AssistantSettingsVMLib");
            // Registered under the interface. AssistantSettingsVMLib casts it back to the concrete
            // view model.
            var settingsService = ServiceLocator.Current.GetInstance<IAssistantSettingsAccessService>("AssistantSettingsVMLib");

            // Lièe à la boucle principale
            if (SimpleIoc.Default.IsRegistered<ABCLibMainVM>("ABCLibMainVM") == false)
                SimpleIoc.Default.Register<ABCLibMainVM>(() => new ABCLibMainVM(logger, context, dataAccess, settingsService), "ABCLibMainVM");

            // Fenêtre de notre lib
            if (SimpleIoc.Default.IsRegistered<BiblioActesViewModel>("BiblioActesLib") == false)
                SimpleIoc.Default.Register<BiblioActesViewModel>(() => new BiblioActesViewModel(logger, context, dataAccess, settingsService), "BiblioActesLib");

            if (SimpleIoc.Default.IsRegistered<FavorisEditionViewModel>("FavorisEditVMLib") == false)
                SimpleIoc.Default.Register<FavorisEditionViewModel>(() => new FavorisEditionViewModel(logger, context, dataAccess), "FavorisEditVMLib");

            // Registered without a key, which matches the unkeyed lookup in SchemaDest.
            if (SimpleIoc.Default.IsRegistered<SchemaDentaireElements>() == false)
                SimpleIoc.Default.Register<SchemaDentaireElements>(() => new SchemaDentaireElements(dataAccess));

            // WindowProperty's constructor loads user preferences from the context, which happens
            // the first time WinProp is read.
            if (SimpleIoc.Default.IsRegistered<WindowProperty>("WindowPropertyLib")==false)
                SimpleIoc.Default.Register<WindowProperty>(() => new WindowProperty(context,logger),"WindowPropertyLib");

            // This registration and the next one share a type and differ only by key and
            // constructor arguments, so each key yields its own instance.
            if (SimpleIoc.Default.IsRegistered<SchemaDentaireVectoriel.ViewModel.SchemaDentaireViewModel>("SchemaDLib") == false)
                SimpleIoc.Default.Register<SchemaDentaireVectoriel.ViewModel.SchemaDentaireViewModel>(() => new SchemaDentaireVectoriel.ViewModel.SchemaDentaireViewModel(context, true, false, true, "SchemaNASA"),"SchemaDLib");

            if (SimpleIoc.Default.IsRegistered<SchemaDentaireVectoriel.ViewModel.SchemaDentaireViewModel>("SchemaDEmbeddedLibFixed") == false)
                SimpleIoc.Default.Register<SchemaDentaireVectoriel.ViewModel.SchemaDentaireViewModel>(() => new SchemaDentaireVectoriel.ViewModel.SchemaDentaireViewModel(context, false, true, true, "SchemaBridges"), "SchemaDEmbeddedLibFixed");

            // Messenger test
            if (SimpleIoc.Default.IsRegistered<MessengerViewModel>("MessengerVMLib") == false)
                SimpleIoc.Default.Register<MessengerViewModel>(() => new MessengerViewModel(logger, context), "MessengerVMLib");
            
            // The bridge tool gets its own data access, built from the shared context, logger and
            // act parameter service.
            if (SimpleIoc.Default.IsRegistered<BridgeToolLib.Data.IDataAccess>("BridgeToolDataAccess") == false)
                SimpleIoc.Default.Register<BridgeToolLib.Data.IDataAccess>(() => new BridgeToolLib.Data.DataAccess(context, logger, acteParamService), "BridgeToolDataAccess");

            var dataAccessBridges = ServiceLocator.Current.GetInstance<BridgeToolLib.Data.IDataAccess>("BridgeToolDataAccess");

            #region BridgeTool
            // Uses dataAccessBridges, resolved just above, so that instance has to exist before
            // this factory runs.
            if (SimpleIoc.Default.IsRegistered<BridgeToolLib.ViewModel.BridgeToolViewModel>("BridgeToolIntegratedVM") == false)
                SimpleIoc.Default.Register<BridgeToolLib.ViewModel.BridgeToolViewModel>(() => new BridgeToolLib.ViewModel.BridgeToolViewModel(context, dataAccessBridges, logger), "BridgeToolIntegratedVM");
            
            // Resolving here creates the bridge view model during static construction and sets
            // IntegratedMode on it. SimpleIoc then hands this same instance to
            // BridgeToolIntegratedVM.
            ServiceLocator.Current.GetInstance<BridgeToolLib.ViewModel.BridgeToolViewModel>("BridgeToolIntegratedVM").IntegratedMode = true;

            #endregion
        }

        /// <summary>
        /// Accéder aux propriétés de la fenêtre 
        /// </summary>
        public WindowProperty WinProp
        {
            get
            {
                // Resolved on each read; SimpleIoc returns the cached instance for this key.
                return ServiceLocator.Current.GetInstance<WindowProperty>("WindowPropertyLib");
            }
        }
        /// <summary>
        /// Accéder à la vue modele de travail de la lib
        /// </summary>
        public ABCLibMainVM ABCLibMain
        {
            get
            {
                // This is the same keyed instance that SchemaDentaireElements.SetSchemaActif
                // fetches to read the calling module.
                return ServiceLocator.Current.GetInstance<ABCLibMainVM>("ABCLibMainVM");
            }
        }
        public SchemaDentaireElements SchemaDest
        {
            get
            {
                // Unkeyed lookup, matching the unkeyed registration made in the static
                // constructor.
                return ServiceLocator.Current.GetInstance<SchemaDentaireElements>();
            }
        }
        /// <summary>
        /// Accéder à la vue modele principale de la lib biblio actes
        /// </summary>
        public BiblioActesViewModel BiblioActesLib
        {
            get
            {
                return ServiceLocator.Current.GetInstance<BiblioActesViewModel>("BiblioActesLib");
            }
        }
        public FavorisEditionViewModel FavorisEditVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<FavorisEditionViewModel>("FavorisEditVMLib");
            }
        }
        public SchemaDentaireViewModel SchemaDLib
        {
            get
            {
                return ServiceLocator.Current.GetInstance<SchemaDentaireViewModel>("SchemaDLib");
            }
        }
        public MessengerViewModel MessengerVMLib
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MessengerViewModel>("MessengerVMLib");
            }
        }
        public AssistantSettingsViewModel AssistantSettingsVMLib
        {
            get
            {
                // The cast holds only while the registration under this key is an
                // AssistantSettingsViewModel. A host that registers another implementation first
                // makes this getter throw InvalidCastException.
                return (AssistantSettingsViewModel)(ServiceLocator.Current.GetInstance<IAssistantSettingsAccessService>("AssistantSettingsVMLib"));
            }
        }
        public BridgeToolLib.ViewModel.BridgeToolViewModel BridgeToolIntegratedVM
        {
            get
            {
                // Returns the instance whose IntegratedMode was set during static construction.
                return ServiceLocator.Current.GetInstance<BridgeToolLib.ViewModel.BridgeToolViewModel>("BridgeToolIntegratedVM");
            }
        }

        public static void Cleanup()
        {
        }
    }
}
