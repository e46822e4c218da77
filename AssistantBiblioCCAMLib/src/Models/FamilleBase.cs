namespace AssistantBiblioCCAMLib.Models
{
    /// <summary>
    /// What a family and a sub-family of the CCAM_TRI sort share: identifier, three label lines,
    /// icon and colour (read by CCAMElementsExtensions.Deserialize).
    /// </summary>
    public class FamilleBase
    {
        public int? ID { get; set; }

        public string Libelle1 { get; set; }

        public string Libelle2 { get; set; }

        public string Libelle3 { get; set; }

        public string IconName { get; set; }

        public string Color { get; set; }

        public FamilleBase() { }
    }
}
