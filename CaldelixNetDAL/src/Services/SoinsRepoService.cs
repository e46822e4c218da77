/*
 * Keeps a short-lived in-memory cache of SoinV3 lists per patient id. UpdatePatientSoins stores or
 * replaces a list and stamps it with the current time. GetPatientSoins returns the list only while
 * that stamp is under two seconds old, and null otherwise. Entries are refreshed, never removed.
 */
using CaldelixNetDAL.Services.Abstract;
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;

namespace CaldelixNetDAL.Services
{
    public class SoinsRepoService : ISoinsRepoService
    {
        private class SoinsRepoData {
            public SoinsRepoData(uint id)
            {
                patientId = id;
            }
            public uint patientId { get; private set; }
            public List<SoinV3> soins { get; set; } = new List<SoinV3>();
            public DateTime UpdatedDate { get; set; } = DateTime.MinValue;
        }

        /// <summary>
        /// Two seconds, compared strictly: a list stored at t = 0 s is returned at t = 1.5 s but
        /// not at t = 2.0 s.
        /// </summary>
        private readonly TimeSpan RepoValidityDuration = new TimeSpan(0, 0, 0, 2, 0);
        List<SoinsRepoData> SoinsPatient { get; set; } = new List<SoinsRepoData>();
        #region Public Methods
        public List<SoinV3> GetPatientSoins(uint id)
        {
            // Linear search; an unknown id and an expired entry both give null.
            var data = SoinsPatient.Find(d => d.patientId == id);

            if (data != null &&  DateTime.Now - data.UpdatedDate < RepoValidityDuration) {
                return data.soins;
            }
            return null;
        }
        
        public void UpdatePatientSoins(List<SoinV3> soins, uint id)
        {
            var data = SoinsPatient.Find(d => d.patientId == id);

            if (data == null) {
                data = new SoinsRepoData(id);
                SoinsPatient.Add(data);
            }

            // The list reference itself is stored, so later changes to it by the caller show up in
            // cached reads.
            data.soins = soins;
            data.UpdatedDate = DateTime.Now;
        }
        #endregion
    }
}
