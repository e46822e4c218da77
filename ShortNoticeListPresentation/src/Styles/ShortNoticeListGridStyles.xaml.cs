using System.Windows;

namespace ShortNoticeList.Styles
{
    public partial class ShortNoticeListGridStyle : ResourceDictionary
    {
    }
}
