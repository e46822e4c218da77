/*
 * Empty view model with no properties or commands, resolved through ViewModelLocator.
 */
using GalaSoft.MvvmLight;

namespace BridgeToolModel.ViewModel
{
    public class MainViewModel : ViewModelBase
    {

        public MainViewModel()
        {

        }
    }
}
