/*
 * Fills the SimpleIoc container once, in the static constructor, with a log manager, proxy and
 * REST settings, a shared context, the data services, a data-access object built from them, and
 * then the view models. Each registration is guarded by IsRegistered, so a registration already
 * made in SimpleIoc.Default by other code is kept and reused. Services are resolved right after
 * registration so that their instances can be passed into the data-access and view-model
 * factories. The instance properties only resolve view models by key for XAML bindings, so they
 * depend on the registrations made outside design mode.
 */
using AssistantBiblioCCAMLib.Datas;
using AssistantBiblioCCAMLib.ViewModel;
using AssistantContext;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using BeldaZo.Manager;
using BeldaZo.Manager.Managers.Abstract;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using SchemaDentaireVectoriel.ViewModel;
using CommonServiceLocator;

namespace AssistantBiblioCCAMLight.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        static ViewModelLocator()
        {
            IDataAccess dataAccess;
            // Points CommonServiceLocator at SimpleIoc.Default, so every ServiceLocator.Current
            // call below and in the properties reads that same container.
            ServiceLocator.SetLocatorProvider( () => SimpleIoc.Default );

            // The same key, the name of ContextNames.Internal, is used for both the log manager
            // and the context registrations and lookups, so changing it affects both.
            string ctxkey = ContextNames.Internal.ToString();
            if ( !SimpleIoc.Default.IsRegistered<ILogManager>( ctxkey ) )
            {
                // The log goes under a fixed subfolder of the common application data folder. Its
                // file name comes from the local time when the factory runs, which is when the
                // next line first resolves it.
                SimpleIoc.Default.Register<ILogManager>( () => new LogManager( System.IO.Path.Combine( System.Environment.GetFolderPath( System.Environment.SpecialFolder.CommonApplicationData ), "Cyvelix Software", "AssistantBiblioCCAM", "Light", "ServiceLog", $"{System.DateTime.Now.ToString( "yyyy_MM_dd__HH_mm_ss" )}.log" ), true, true ), ctxkey );
            }
            // This is resolved before the context because ContextLight and the data-access and
            // view-model factories all take this logger.
            var logger = ServiceLocator.Current.GetInstance<ILogManager>( ctxkey );

            if ( !SimpleIoc.Default.IsRegistered<IProxyConfiguration>() )
            {
                SimpleIoc.Default.Register<IProxyConfiguration> ( () =>
                {
                    // If the lookup returns null, the proxy configuration falls back to a fixed
                    // local URI instead of failing.
                    var service = new ServiceFinder().FindFromCyvelixData( "OBLADOR" );
                    return new OblaDorProxyConfiguration { Uri = service != null ? service.Uri : new System.Uri( "http://localhost:8097" ) };
                } );
            }

            if ( !SimpleIoc.Default.IsRegistered<IRestClient>() )
            {
                SimpleIoc.Default.Register<IRestClient, RestClient>();
            }

            if ( !SimpleIoc.Default.IsRegistered<IContext>( ctxkey ) )
            {
                SimpleIoc.Default.Register<IContext>( () => new ContextLight( logger ), ctxkey );
            }
            // The context is resolved once here, and that one instance is passed to every factory
            // below.
            var context = ServiceLocator.Current.GetInstance<IContext>( ctxkey );

            if ( !SimpleIoc.Default.IsRegistered<INomenclatureCCAM>() )
            {
                SimpleIoc.Default.Register<INomenclatureCCAM, NomenclatureCCAM>();
            }
            if ( !SimpleIoc.Default.IsRegistered<ISoinService>() )
            {
                SimpleIoc.Default.Register<ISoinService, SoinService>();
            }
            if ( !SimpleIoc.Default.IsRegistered<IAssistantCCAMService>() )
            {
                SimpleIoc.Default.Register<IAssistantCCAMService, AssistantCCAMFavorisService>();
            }
            if ( !SimpleIoc.Default.IsRegistered<IActeParamService>() )
            {
                SimpleIoc.Default.Register<IActeParamService, ActeParamService>();
            }
            if ( !SimpleIoc.Default.IsRegistered<ITablePyxVitalManager>() )
            {
                SimpleIoc.Default.Register<ITablePyxVitalManager, TablePyxVitalManager>();
            }
            if(!SimpleIoc.Default.IsRegistered<IAgreement2018Service>())
            {
                SimpleIoc.Default.Register<IAgreement2018Service, Agreement2018Service>();
            }
            if ( !SimpleIoc.Default.IsRegistered<IAssistantCCAMSettingsService>() )
            {
                SimpleIoc.Default.Register<IAssistantCCAMSettingsService, AssistantCCAMSettingsService>();
            }

            // These are resolved now, before the data-access registration, so the factory lambda
            // captures these instances instead of resolving them when it runs.
            var soinService = ServiceLocator.Current.GetInstance<ISoinService>();
            var nomenclature = ServiceLocator.Current.GetInstance<INomenclatureCCAM>();
            var assistantService = ServiceLocator.Current.GetInstance<IAssistantCCAMService>();
            var acteParamService = ServiceLocator.Current.GetInstance<IActeParamService>();
            var patientService = ServiceLocator.Current.GetInstance<IPatientService>();
            var tablepyxManager = ServiceLocator.Current.GetInstance<ITablePyxVitalManager>();
            var agreementService = ServiceLocator.Current.GetInstance<IAgreement2018Service>();
            var assistantSettingsService = ServiceLocator.Current.GetInstance<IAssistantCCAMSettingsService>();
            var devisService = ServiceLocator.Current.GetInstance<IDevisService>();
            if ( !SimpleIoc.Default.IsRegistered<ICcamSRTService>() )
            {
                SimpleIoc.Default.Register<ICcamSRTService, CcamSRTService>();
            }
            var ccamService = ServiceLocator.Current.GetInstance<ICcamSRTService>();
            // If an IDataAccess is already registered under "DataAccessLib", that one is reused.
            // Otherwise a CyvelixDataAccess is registered under "DataAccessLight" and resolved at
            // once.
            if ( !SimpleIoc.Default.IsRegistered<IDataAccess>( "DataAccessLib" ) )
            {
                SimpleIoc.Default.Register<IDataAccess>( () => new CyvelixDataAccess( logger, context, soinService, assistantService, acteParamService, nomenclature, patientService, tablepyxManager, agreementService, assistantSettingsService, devisService, ccamService
                                                                                  ), "DataAccessLight" );
                // Resolving right away runs the factory, so dataAccess holds a concrete instance
                // before the view-model factories capture it.
                dataAccess = ServiceLocator.Current.GetInstance<IDataAccess>( "DataAccessLight" );
            }
            else
            {
                dataAccess = ServiceLocator.Current.GetInstance<IDataAccess>( "DataAccessLib" );
            }

            // In design mode, this constructor registers none of the view-model keys that the
            // properties below resolve.
            if ( !ViewModelBase.IsInDesignModeStatic )
            {
                if ( !SimpleIoc.Default.IsRegistered<ABCLightMainVM>( "ABCLightMainVM" ) )
                {
                    SimpleIoc.Default.Register<ABCLightMainVM>( () => new ABCLightMainVM( logger, dataAccess, context ), "ABCLightMainVM" );
                }
                if ( !SimpleIoc.Default.IsRegistered<BiblioActesViewModel>( "BiblioActesLight" ) )
                {
                    // Casting null to IAssistantSettingsAccessService gives the argument a type,
                    // so the compiler binds the constructor overload that takes that interface.
                    SimpleIoc.Default.Register<BiblioActesViewModel>( () => new BiblioActesViewModel( logger, context, dataAccess, (IAssistantSettingsAccessService)null ), "BiblioActesLight" );
                }
                if ( !SimpleIoc.Default.IsRegistered<SchemaDentaireViewModel>( "SchemaDLight" ) )
                {
                    // The two SchemaDentaireViewModel registrations differ only in the third
                    // constructor argument, which is false here and true for
                    // "SchemaDEmbeddedLight".
                    SimpleIoc.Default.Register<SchemaDentaireViewModel>( () => new SchemaDentaireViewModel( context, true, false, true, string.Empty ), "SchemaDLight" );
                }
                if ( !SimpleIoc.Default.IsRegistered<SchemaDentaireViewModel>( "SchemaDEmbeddedLight" ) )
                {
                    SimpleIoc.Default.Register<SchemaDentaireViewModel>( () => new SchemaDentaireViewModel( context, true, true, true, string.Empty ), "SchemaDEmbeddedLight" );
                }
                if ( !SimpleIoc.Default.IsRegistered<MessengerViewModel>( "MessengerLight" ) )
                {
                    SimpleIoc.Default.Register<MessengerViewModel>( () => new MessengerViewModel( logger, context ), "MessengerLight" );
                }
                if ( !SimpleIoc.Default.IsRegistered<FavorisEditionViewModel>( "FavEditLight" ) )
                {
                    SimpleIoc.Default.Register<FavorisEditionViewModel>( () => new FavorisEditionViewModel( logger, context, dataAccess ), "FavEditLight" );
                }
            }
        }

        /// <summary>
        /// Gets the Main property.
        /// </summary>
        public ABCLightMainVM ABCLightMain
        {
            get
            {
                // SimpleIoc builds the instance on the first request and returns the same one for
                // this key afterwards, so every binding to this property shares one view model.
                return ServiceLocator.Current.GetInstance<ABCLightMainVM>( "ABCLightMainVM" );
            }
        }

        /// <summary>
        /// Gets the BiblioActes property.
        /// </summary>
        public BiblioActesViewModel BiblioActesLight
        {
            get
            {
                return ServiceLocator.Current.GetInstance<BiblioActesViewModel>( "BiblioActesLight" );
            }
        }

        /// <summary>
        /// Gets the SchemaDentaire property.
        /// </summary>
        public SchemaDentaireViewModel SchemaDL
        {
            get
            {
                // This resolves the "SchemaDEmbeddedLight" registration, not "SchemaDLight", even
                // though the property is named SchemaDL.
                return ServiceLocator.Current.GetInstance<SchemaDentaireViewModel>( "SchemaDEmbeddedLight" );
            }
        }

        /// <summary>
        /// Gets the Messenger property.
        /// </summary>
        public MessengerViewModel MessengerLight
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MessengerViewModel>( "MessengerLight" );
            }
        }

        /// <summary>
        /// Gets the FavorisEdition property.
        /// </summary>
        public FavorisEditionViewModel FavEditLight
        {
            get
            {
                // As with the other properties, the key must match the one registered in the
                // static constructor, or no factory is found for it.
                return ServiceLocator.Current.GetInstance<FavorisEditionViewModel>( "FavEditLight" );
            }
        }

        /// <summary>
        /// Cleans up all the resources.
        /// </summary>
        public static void Cleanup()
        {
        }
    }
}
