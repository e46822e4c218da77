// Stand-in for Telerik's fixed-document print settings.
namespace Telerik.Windows.Documents.Fixed.Print
{
    public class PrintSettings
    {
        public string DocumentName { get; set; }
        public bool UseDefaultPrinter { get; set; }

        public PrintSettings(string documentName, bool useDefaultPrinter)
        {
            DocumentName = documentName;
            UseDefaultPrinter = useDefaultPrinter;
        }
    }
}
