using SchemaDentaireVectoriel.ViewModel;

namespace AssistantBiblioCCAMLib.ViewModel
{
    /// <summary>
    /// Display masks a practitioner's choice sends to the tooth chart (SchemaDMessageArgs.DisplayMode):
    /// the act's own teeth while it waits for a selection, the natural chart otherwise.
    /// </summary>
    public static class DentDisplayMode
    {
        public const byte DENTLIST = (byte)DisplayMode.Bridges;

        public const byte SCHEMA = (byte)DisplayMode.Naturel;
    }
}
