/*
 * Sets up the dependency container for the questionnaire. The locator points the common service
 * locator at the default SimpleIoc container. Outside the designer it also registers the log
 * manager and data services. It registers the view model that windows bind through the
 * QMedicalViewModel property. Cleanup removes that view model registration when a window closes.
 */
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetDAL.Services;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using CalbeVo.Diagnostic;
using CommonServiceLocator;
using System;

namespace QMedicalLib.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            // The QMedicalViewModel property resolves through ServiceLocator.Current, which works
            // only after this provider is set.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            if (!ViewModelBase.IsInDesignModeStatic)
            {
                // The log manager is registered only when none exists, so an earlier one is kept.
                // Its file sits in the common application data folder and is named after the date
                // the first locator was built.
                if (!SimpleIoc.Default.IsRegistered<ILogManager>())
                {
                    SimpleIoc.Default.Register<ILogManager>(
                        () => new LogManager(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Cyvelix Software\\JCompoV3Net\\Log\\" + $"QMedical_{DateTime.Now.ToString("yyyy_MM_dd")}.log", true, true));
                }

                SimpleIoc.Default.Register<IBtrieveService, BtrieveService>();
                SimpleIoc.Default.Register<IQMService, QMService>();
                SimpleIoc.Default.Register<INewQMService, NewQMService>();
                SimpleIoc.Default.Register<IClientService, ClientService>();
                SimpleIoc.Default.Register<IClient2Service, Client2Service>();
                SimpleIoc.Default.Register<IEtatPhysioPathoService, EtatPhysioPathoService>();
                SimpleIoc.Default.Register<IMedicamentQMService, MedicamentQMService>();
                SimpleIoc.Default.Register<IIntoleranceQMService, IntoleranceQMService>();

            }

            // Registered in design mode too, unlike the services above.
            SimpleIoc.Default.Register<QMedicalViewModel>();
        }

        public QMedicalViewModel QMedicalViewModel
        {
            get
            {
                // SimpleIoc returns the same cached instance on each call until Cleanup
                // unregisters it.
                return ServiceLocator.Current.GetInstance<QMedicalViewModel>();
            }
        }

        public static void Cleanup()
        {
            SimpleIoc.Default.Unregister<QMedicalViewModel>();
        }
    }
}
