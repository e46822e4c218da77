using System.Windows;

namespace ShortNoticeList.Styles
{
    public partial class Converters : ResourceDictionary
    {
    }
}
