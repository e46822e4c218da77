using System.Windows.Controls;

namespace LordaLin.Controls
{
    /// <summary>
    /// Button of the Cyvelix screens (save, quit...), styled by the screens' resources.
    /// </summary>
    public class CyvelixButton : Button
    {
    }
}
