namespace AssistantContext
{
    /// <summary>
    /// Préférences utilisateurs
    /// </summary>
    public interface IPrefUtilisateur
    {
        /// <summary>
        /// Id utilisateur courant
        /// </summary>
        int IDUtilisateur { get; set; }
        /// <summary>
        /// Dernière position observée à laquelle l'utilisateur a laissé la fenêtre
        /// </summary>
        double OriginXPosition { get; set; }
        /// <summary>
        /// Dernière position observée à laquelle l'utilisateur a laissé la fenêtre
        /// </summary>
        double OriginYPosition { get; set; }
        /// <summary>
        /// Dernière position du spliter horizontal entre la grid de test et l'arbre
        /// </summary>
        double HorizontalGridSplitterPosition { get; set; }
        /// <summary>
        /// Dernière position du spliter vertical entre le schéma dentaire et l'arbre
        /// </summary>
        double VerticalGridSplitterPosition { get; set; }
        /// <summary>
        /// Dernière position du spliter horizontal entre la combobox "GRoupe" et le tree
        /// </summary>
        double HorizontalTopSplitterPosition { get; set; }
        /// <summary>
        /// Dernière position du splitter vertical entre le schéma dentaire et la grid de test
        /// </summary>
        double VerticalRightSplitterPosition { get; set; }
        /// <summary>
        /// Advanced options window : mode épinglé
        /// </summary>
        bool PinWindow { get; set; }
        /// <summary>
        /// Option de désactivation de l'assistant
        /// </summary>
        bool CanDisableAssistant { get; set; }
    }
}
