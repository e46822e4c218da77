/*
 * Implements IContext with plain settable user, patient and plafond properties; CurrentUserPrefs
 * always returns null and ContextName is fixed to the MainWindow name, which the view models use
 * as their messenger token.
 */
using System;
using AssistantContext;

namespace BridgeToolLib
{
    public class BridgeToolContext : IContext
    {
        public event ContextChangedEventHandler OnIDUtilisateurChanged;

        public event ContextChangedEventHandler OnIDPatientChanged;

        public int IDUtilisateur { get; set; }

        public bool IsDesactivePlafond { get; set; }

        public int IDPatient { get; set; }

        public DateTime? PatientDateNaissance { get; set; }

        public string ContextName { get; } = ContextNames.MainWindow.ToString();

        public IPrefUtilisateur CurrentUserPrefs => null;

        public PatientStatus PatientStatus { get; set; }
    }
}
