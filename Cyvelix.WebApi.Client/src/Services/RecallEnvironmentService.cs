/*
 * Holds the practitioner position chosen at startup, read from the first command-line element, and
 * lets callers change it afterwards.
 */
using CalbeVo.Diagnostic;
using System;
using System.Linq;

namespace Cyvelix.WebApi.Client.Services
{
    public class RecallEnvironmentService : IRecallEnvironmentService
    {
        private int _practitionerPositionAtStartup;

        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        public RecallEnvironmentService()
        {
            // When the first element is missing or not an integer, position 1 is used.
            if (!int.TryParse(Environment.GetCommandLineArgs().FirstOrDefault(), out _practitionerPositionAtStartup))
                _practitionerPositionAtStartup = 1;

        }

        #region Propriétés
        public int PractitionerPositionAtStartup { get => _practitionerPositionAtStartup; set => _practitionerPositionAtStartup = value; }
        #endregion
    }
}
