/*
 * Points the common service locator at the default SimpleIoc container and registers
 * MainViewModel, which Main resolves from it.
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace BridgeToolModel.ViewModel
{
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            // Must run before Main is read, since ServiceLocator.Current depends on this provider.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<MainViewModel>();
        }

        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();

        public static void Cleanup()
        {
        }
    }
}
