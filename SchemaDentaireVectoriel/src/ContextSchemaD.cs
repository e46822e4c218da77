/*
 * Holds the user, patient and ceiling-disable state that the SchemaD context exposes through
 * IContext, as plain settable properties.
 */
using AssistantContext;
using System;

namespace SchemaDentaireVectoriel
{
    public class ContextSchemaD : IContext
    {
        private int _IDUtilisateur;
        private bool _IsDesactivePlafond;
        private int _IDPatient;

        public event ContextChangedEventHandler OnIDUtilisateurChanged;
        public event ContextChangedEventHandler OnIDPatientChanged;

        public int IDUtilisateur { get => _IDUtilisateur; set { _IDUtilisateur = value; } }

        public bool IsDesactivePlafond { get => _IsDesactivePlafond; set { _IsDesactivePlafond = value; } }

        public int IDPatient { get => _IDPatient; set { _IDPatient = value; } }

        /// <summary>
        /// Always yields null, so callers reading user preferences through this context get no
        /// preference object.
        /// </summary>
        public IPrefUtilisateur CurrentUserPrefs => null;

        /// <summary>
        /// Set once per instance from the SchemaD member's name and has no setter.
        /// </summary>
        public string ContextName { get; } = ContextNames.SchemaD.ToString();
        public PatientStatus PatientStatus { get; set; }
        public DateTime? PatientDateNaissance { get; set; }
    }
}
