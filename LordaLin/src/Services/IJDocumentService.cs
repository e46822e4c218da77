namespace LordaLin.Services
{
    // Ne pas modifier le nom de l'interface 
    public interface IJDocumentService
    {
        /// <summary>
        /// The file travels with a PrintDataIdentifier that names the kind of printed document.
        /// </summary>
        void SendPdfToCyvelix(string file, PrintDataIdentifier dataIdentifier);
    }
}
