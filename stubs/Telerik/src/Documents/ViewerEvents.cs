// Stand-in for Telerik's fixed-document viewer events.
using System;
using Telerik.Windows.Documents.Fixed.Model;

namespace Telerik.Windows.Documents.Fixed
{
    public class DocumentChangedEventArgs : EventArgs
    {
        public RadFixedDocument OldDocument { get; private set; }
        public RadFixedDocument NewDocument { get; private set; }

        public DocumentChangedEventArgs(RadFixedDocument oldDocument, RadFixedDocument newDocument)
        {
            OldDocument = oldDocument;
            NewDocument = newDocument;
        }
    }

    public class CurrentPageChangedEventArgs : EventArgs
    {
        public int NewPageNumber { get; private set; }

        public CurrentPageChangedEventArgs(int newPageNumber)
        {
            NewPageNumber = newPageNumber;
        }
    }
}
