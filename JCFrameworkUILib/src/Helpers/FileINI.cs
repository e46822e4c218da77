/*
 * Wraps the Win32 private-profile functions from kernel32 to read and write key values in one INI
 * file, whose path is fixed when the object is built.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace JCFrameworkUILib.Helpers
{
    public class FileINI
    {
        [DllImport("kernel32")]
        protected static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        protected static extern int GetPrivateProfileString(
            string section,
            string key,
            string def,
            StringBuilder retVal,
            int size,
            string filePath
        );
            
        protected string path;

        public FileINI(string PathIni)
        {
            this.path = PathIni;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        public string IniReadValue(string Section, string Key)
        {
            // GetPrivateProfileString copies at most size characters, including the terminating
            // null, so a value longer than 254 characters comes back cut. A missing key returns
            // the empty default.
            StringBuilder sb = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", sb, 255, this.path);
            return sb.ToString();
        }
    }
}
