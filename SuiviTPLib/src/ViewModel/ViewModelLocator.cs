/*
 * Sets up culture and the MvvmLight container for the views. The constructor applies French
 * culture, points ServiceLocator at SimpleIoc and registers the data and manager services (outside
 * design mode) plus MainViewModel. The MainViewModel property then resolves the view model from
 * that container, and the static Cleanup releases the Btrieve service and drops the cached view
 * model.
 */
using System.Windows;
using CaldelixNetDAL.Services;
using CaldelixNetDAL.Services.Abstract;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using Cyvelix;
using CalbeVo.Diagnostic;
using BeldaZo.Manager;
using BeldaZo.Manager.Abstract;
using BeldaZo.Manager.Managers;
using BeldaZo.Manager.Managers.Abstract;
using CommonServiceLocator;

namespace SuiviTPLib.ViewModel
{
    /// <summary>
    /// This class contains references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            // Culture is set before anything is registered or resolved, so services and the view
            // model are created under it.
            SetCulture();
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            if (!ViewModelBase.IsInDesignModeStatic)
            {
                // A log manager registered earlier by the host is kept rather than replaced by the
                // console one.
                if (!SimpleIoc.Default.IsRegistered<ILogManager>())
                {
                    SimpleIoc.Default.Register<ILogManager>(() => new ConsoleLogManager() );
                }

                // These only map types; SimpleIoc builds each instance on its first GetInstance
                // and reuses it after that.
                SimpleIoc.Default.Register<IBtrieveService, BtrieveService>();
                SimpleIoc.Default.Register<IRSPManager, RSPManager>();
                SimpleIoc.Default.Register<IFSEManager, FSEManager>();

                SimpleIoc.Default.Register<IAMCPyxManager, AMCPyxManager>();
                SimpleIoc.Default.Register<ITablePyxVitalManager, TablePyxVitalManager>();

                SimpleIoc.Default.Register<IClient3Service, Client3Service>();
                SimpleIoc.Default.Register<ISoin1Service, Soin1Service>();
                SimpleIoc.Default.Register<ISoinObsService, SoinObsService>();
            }
            SimpleIoc.Default.Register<MainViewModel>();

        }

        public MainViewModel MainViewModel
        {
            get
            {
                // Returns the same cached instance on every read until Cleanup unregisters it; the
                // next read then builds a new one.
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        public static void Cleanup()
        {
            // If the service was registered but never requested, this call creates it just before
            // disposal.
            var btrieveService = SimpleIoc.Default.GetInstance<IBtrieveService>();
            if(btrieveService!=null)
                btrieveService.DisposeBtrieve();
            
            SimpleIoc.Default.Unregister<MainViewModel>();
        }
        
        /// <summary>
        /// Met en place le contexte de langue
        /// </summary>
        private static void SetCulture(string culture = "fr-FR")
        {
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);

                // WPF formats bound dates and numbers with this Language value, not the thread
                // culture. The catch below absorbs a second override of this metadata or an
                // unknown culture name.
                FrameworkElement.LanguageProperty.OverrideMetadata(
                        typeof(FrameworkElement),
                        new FrameworkPropertyMetadata(
                                System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));
            }
            catch { }
        }
    }
}
