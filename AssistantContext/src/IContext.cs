using System;

namespace AssistantContext
{
    /// <summary>
    /// Notification de changement du contexte
    /// </summary>
    public delegate void ContextChangedEventHandler();

    /// <summary>
    /// Liste des context
    /// </summary>
    public enum ContextNames
    {
        /// <summary>
        /// Members are numbered implicitly, so inserting or reordering one shifts the values of
        /// those after it.
        /// </summary>
        AssistantCCAMContext,
        AssistantCCAMLightContext,
        TestAssistantLightContext,
        BridgeToolContext,
        SchemaDentaireVectorielContext,
        SchemaDTestContext,
        XAssistantContext,
        AssistantBiblioCCAMLight,
        Internal,
        Lib,
        Light,
        HISTORIQUEMEDICAL,
        OblaDorRefund,
        identification,
        biblio,
        Transition,
        Services,
        MainWindow,
        SchemaD,
        ContextSchemaD,
        CONTEXT_DB01,
    }

    /// <summary>
    /// Status des patients
    /// </summary>
    public enum PatientStatus
    {
        /// <summary>
        /// Explicit values keep the numbers exchanged between tools fixed, so new statuses should
        /// get their own unused value. Standard is 0, the default for an unassigned status.
        /// </summary>
        Standard = 0,
        CSS = 10,
        ACS = 20,
        Inconnu = 30,
        Affilie = 40,
        AYD = 50,
    }

    /// <summary>
    /// Context Interface
    /// </summary>
    public interface IContext
    {
        /// <summary>
        /// The handler takes no arguments, so subscribers must read IDUtilisateur from the context
        /// to get the new value.
        /// </summary>
        event ContextChangedEventHandler OnIDUtilisateurChanged;

        /// <summary>
        /// Subscribers must read IDPatient from the context to get the new value.
        /// </summary>
        event ContextChangedEventHandler OnIDPatientChanged;

        /// <summary>
        /// Retourne le nom du context
        /// </summary>
        string ContextName { get; }
        /// <summary>
        /// Retourne ou défini l'id de l'utilisateur en cours
        /// </summary>
        int IDUtilisateur { get; set; }
        /// <summary>
        /// Persistance de l'état de la vignette plafond
        /// </summary>
        bool IsDesactivePlafond { get; set; }
        /// <summary>
        /// Retourne ou défini l'id du patient en cours
        /// </summary>
        int IDPatient { get; set; }

        /// <summary>
        /// Status du patient en cours
        /// </summary>
        PatientStatus PatientStatus { get; set; }

        /// <summary>
        /// Date de naissance du patient en cours
        /// </summary>
        DateTime? PatientDateNaissance { get; set; }

        /// <summary>
        /// Retourne les préférences de l'utilisateur en cours
        /// </summary>
        IPrefUtilisateur CurrentUserPrefs { get; }
    }
}
