namespace CybeNo
{
    /// <summary>
    /// Réglages spécifiques de l'ancien devis (maintenant appelé Devis Praticien)
    /// </summary>
    public class DevisPratSettings
    {
        /// <summary>
        /// Ajouter l'écran de nomasge, à la fin de la création d'un devis
        /// </summary>
        public bool OpenDevisNameDialogAfterCreation
        {
            // Defaults to true, so the naming screen is shown after creation unless a setting
            // turns it off.
            get; set;
        } = true;

        /// <summary>
        /// Texte personnalisé pour les devis / affiché en haut du devis
        /// </summary>
        public string CustomTextForDevis
        {
            // Null until set; nothing here gives it a default value.
            get; set;
        }

        /// <summary>
        /// Chemin de l'image de signature du praticien, pour les devis
        /// </summary>
        public string PathForSignatureImage
        {
            // Only a path is stored here; nothing in this class checks that the file exists.
            get; set;
        }
    }
}
