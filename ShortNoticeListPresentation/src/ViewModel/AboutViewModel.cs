using System;
using System.IO;
using System.Reflection;
using GalaSoft.MvvmLight;

namespace ShortNoticeList.ViewModel
{
    /// <summary>
    /// What the about window shows: the version of the short-notice list and where it runs from.
    /// </summary>
    public class AboutViewModel : ViewModelBase
    {
        public AboutViewModel()
        {
            var assembly = typeof(AboutViewModel).Assembly;
            ClientVersion = assembly.GetName().Version?.ToString();
            ClientPath = Path.GetDirectoryName(assembly.Location);
        }

        public string ClientVersion { get; private set; }

        public string ClientPath { get; private set; }
    }
}
