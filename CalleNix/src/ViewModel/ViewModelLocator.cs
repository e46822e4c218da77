/*
 * Registers the services in MVVM Light's SimpleIoc container and makes it the global service
 * locator. WindowSearchAMC's Closed handler calls Cleanup, which unregisters SearchAMCViewModel.
 */
using CalbeVo.Diagnostic;

using BeldaZo.Manager;
using BeldaZo.Manager.Managers.Abstract;

using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;

using System;

namespace CalleNix.ViewModel
{
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // At design time a console logger is used. At run time a file logger is used, with one
            // log file per day named CalleNix_ plus the date in yyyy_MM_dd form.
            if (ViewModelBase.IsInDesignModeStatic)
            {
                if (!SimpleIoc.Default.IsRegistered<ILogManager>())
                {
                    SimpleIoc.Default.Register(() => new ConsoleLogManager() as ILogManager);
                }
            }
            else
            {
                if (!SimpleIoc.Default.IsRegistered<ILogManager>())
                {
                    SimpleIoc.Default.Register(() => new LogManager(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Cyvelix Software\\JCompoV3Net\\Log" +
                        "\\CalleNix_" + DateTime.Now.ToString("yyyy_MM_dd") + ".log", true, true) as ILogManager
                    );
                }
            }

            SimpleIoc.Default.Register<IAMCPyxManager, AMCPyxManager>();
            // SimpleIoc returns one cached instance, so every read of the SearchAMCViewModel
            // property gives the same view model until Cleanup.
            SimpleIoc.Default.Register<SearchAMCViewModel>();
        }

        public SearchAMCViewModel SearchAMCViewModel
        {
            get { return ServiceLocator.Current.GetInstance<SearchAMCViewModel>(); }
        }

        public static void Cleanup()
        {
            SimpleIoc.Default.Unregister<SearchAMCViewModel>();
        }
    }
}
