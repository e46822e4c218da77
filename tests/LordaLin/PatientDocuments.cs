using System;
using System.Collections.Generic;
using System.IO;
using CalbeVo;
using Microsoft.Win32;

namespace Tests.LordaLin
{
    /// <summary>
    /// A practice's folders as Cyvelix lays them out: the local data folder named in the Cyvelix
    /// registry key, and the patients' documents folder (DOCPATIENT) beside it. The registry value
    /// is restored and the folders deleted when the test ends.
    /// </summary>
    public sealed class PatientDocuments : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "lordalin_" + Guid.NewGuid().ToString("N"));
        private readonly object _savedLocalData;
        private readonly string _key = @"HKEY_LOCAL_MACHINE\" + Juliew.Registries.KRoot;

        public string Folder => Path.Combine(_root, "DOCPATIENT");

        public PatientDocuments()
        {
            Directory.CreateDirectory(Path.Combine(_root, "datas"));
            Directory.CreateDirectory(Folder);
            _savedLocalData = Registry.GetValue(_key, Juliew.Registries.VDatasLocal, null);
            Registry.SetValue(_key, Juliew.Registries.VDatasLocal, Path.Combine(_root, "datas"));
        }

        public string[] FilesOf(int patientId, string pattern)
        {
            var folder = Path.Combine(Folder, patientId.ToString());
            return Directory.Exists(folder) ? Directory.GetFiles(folder, pattern) : new string[0];
        }

        public void Dispose()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(Juliew.Registries.KRoot, true))
            {
                if (_savedLocalData == null)
                    key?.DeleteValue(Juliew.Registries.VDatasLocal, false);
                else
                    key?.SetValue(Juliew.Registries.VDatasLocal, _savedLocalData);
            }
            Directory.Delete(_root, true);
        }
    }
}
