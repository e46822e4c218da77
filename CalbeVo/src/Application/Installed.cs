namespace CalbeVo.Application
{
    /// <summary>
    /// An installed application as the Windows uninstall register lists it: Guid is its product
    /// code ("{...}"), DisplayVersion its version text.
    /// </summary>
    public class Installed
    {
        public string Guid { get; set; }

        public string DisplayVersion { get; set; }
    }
}
