using System.Windows.Controls;
using System.Windows;
using OblaDor.Sms.Presentation.Utils;
using OblaDor.Sms.Framework;
namespace OblaDor.Sms.Presentation {
    public partial class ModelSettingsResources : System.Windows.ResourceDictionary {
    }
}
