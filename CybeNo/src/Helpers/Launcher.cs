using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace CybeNo.Helpers
{
    /// <summary>
    /// Sert à lancer un process suite à un évènement de CyvelixService
    /// </summary>
    public static class Launcher
    {
        #region Methodes

        /// <summary>
        ///  function qui runn un executable 
        /// </summary>
        public static Process RunProcess(string path, string parameters = null)
        {
            // A missing file returns null instead of throwing. Callers must check for null.
            if (!File.Exists(path)) return null;

            // UseShellExecute = false with CreateNoWindow starts the executable directly and
            // without a console window.
            var proc = new Process {
                StartInfo = {
                    UseShellExecute = false,
                    FileName = path,
                    Arguments = parameters ?? string.Empty,
                    CreateNoWindow = true
                }
            };

            proc.Start();

            // Exited is raised only when EnableRaisingEvents is true. This handler is attached
            // after Start, so a process that exits very quickly may already be gone when it is
            // attached.
            proc.Exited += delegate (object sender, EventArgs args)
            {
                proc.Dispose();
            };

            return proc;
        }

        /// <summary>
        /// Lance CyvelixWebApp.exe et renvoie le process.
        /// Si le process existe déjà, return le process existant.
        /// </summary>
        public static Process RunCyvelixWebApp()
        {
            // Only one instance is wanted. If several processes share the name, the first one
            // returned is reused.
            var processes = Process.GetProcessesByName("CyvelixWebApp");
            if (processes.Length > 0)
                return processes.First();

            // On a 64-bit OS this uses the native Program Files folder. A 32-bit process there may
            // still see the x86 folder, depending on the platform's folder mapping.
            var CommonPath = Environment.GetFolderPath(Environment.Is64BitOperatingSystem ? Environment.SpecialFolder.ProgramFiles : Environment.SpecialFolder.ProgramFilesX86);
            var path = Path.Combine(CommonPath, @"Cyvelix Software\CyvelixLinkService\CyvelixWebApp.exe");

            return RunProcess(path);
        }

        #endregion Methodes
    }
}
