/*
 * Looks an application up by display name under the LocalMachine uninstall keys of the local or a
 * remote machine. The first subkey whose DisplayName matches, ignoring case, is returned as an
 * Installed, and null means none matched.
 */
using System;
using Microsoft.Win32;

namespace CalbeVo.Application
{
    /// <summary>
    /// Looks an application up by its display name in the uninstall register of a machine.
    /// </summary>
    public static class InstalledUtils
    {
        /// <summary>
        /// On 64-bit Windows, 32-bit installers register under Wow6432Node, so both keys are
        /// searched.
        /// </summary>
        private static readonly string[] UninstallKeys =
        {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
            @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
        };

        /// <summary>
        /// The application whose DisplayName is displayName, or null when none is installed.
        /// </summary>
        public static Installed IsAppInstalled(string machineName, string displayName)
        {
            // The local machine is opened directly and any other name through the remote registry;
            // the name comparison ignores case, so "pc1" counts as local on PC1.
            using (var root = string.Equals(machineName, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                ? RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default)
                : RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, machineName))
            {
                foreach (var uninstallKey in UninstallKeys)
                {
                    using (var key = root.OpenSubKey(uninstallKey))
                    {
                        // A key this machine lacks is skipped, such as Wow6432Node on 32-bit
                        // Windows.
                        if (key == null)
                            continue;
                        foreach (var name in key.GetSubKeyNames())
                        {
                            using (var app = key.OpenSubKey(name))
                            {
                                // The subkey name becomes Guid; a subkey without DisplayVersion
                                // gives a null version.
                                if (app != null && string.Equals(app.GetValue("DisplayName") as string, displayName, StringComparison.OrdinalIgnoreCase))
                                    return new Installed { Guid = name, DisplayVersion = app.GetValue("DisplayVersion") as string };
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
