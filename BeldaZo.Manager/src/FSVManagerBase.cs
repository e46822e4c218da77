/*
 * Reads the local machine registry to find the install directory of the highest numbered installed
 * version. From that directory it builds a lib folder path and an ini file path under the common
 * application data folder. Both are cached in fields after the first lookup that finds them.
 */
namespace BeldaZo.Manager
{
    using System;
    using System.IO;
    using Microsoft.Win32;

    public class FSVManagerBase
    {
        private string _pathFSVLib;
        private string _pathSesamIni;

        protected string GetFSVPath(string version = null)
        {
            if (_pathFSVLib is not null)
            {
                return _pathFSVLib;
            }

            // On a 64-bit OS the lookup goes under Wow6432Node. When a version is passed, no
            // search is made, and the result is null unless a path is already cached.
            RegistryKey clef = Registry.LocalMachine.OpenSubKey(@"Software\" + (Environment.Is64BitOperatingSystem ? "Wow6432Node\\" : "") + @"GIE SESAM VITALE\FSV");
            if (clef is not null && version is null)
            {
                var lstver = clef.GetSubKeyNames();

                // On recherche la dernière version
                var verMax = "0.0";
                // Names that do not parse as a Version are skipped by the empty catch. Comparing
                // as Version ranks 10.1 above 9.2, which a plain string comparison would not.
                foreach (var item in lstver)
                {
                    try
                    {
                        var num = new Version(item);
                        if (num > new Version(verMax))
                        {
                            verMax = item;
                        }
                    }
                    catch
                    {
                        // Non traité
                    }
                }

                // A value of 0.0 means no usable version was found, so both paths stay null and
                // the next call searches again.
                if (verMax != "0.0")
                {
                    var value = clef.OpenSubKey(verMax).GetValue("InstallDir");

                    if (value is not null)
                    {
                        _pathFSVLib = Path.Combine(value.ToString(), "lib");
                        // The ini path keeps the install directory from the marker onward. For an
                        // install directory of X\marker\sub, it becomes
                        // CommonApplicationData\marker\sub\conf\sesam.ini. Without the marker, the
                        // ini path stays null.
                        var index = value.ToString().IndexOf("santesocial", StringComparison.OrdinalIgnoreCase);
                        if (index >= 0)
                        {
                            var path = value.ToString().Substring(index);
                            path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), path);
                            _pathSesamIni = Path.Combine(path, @"conf\sesam.ini");
                        }
                    }
                }
            }

            return _pathFSVLib;
        }

        protected string GetSesamIniPath(string version = null)
        {
            // If the lib path is already cached but no ini path was derived, GetFSVPath returns
            // early and this method keeps returning null.
            if (_pathSesamIni is null)
            {
                _ = GetFSVPath(version);
            }

            return _pathSesamIni;
        }
    }
}
