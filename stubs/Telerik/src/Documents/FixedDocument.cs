// Stand-in for Telerik's fixed-document (PDF) model and PDF import. It renders nothing: a
// document knows its page count, read from the PDF's page objects.
using System;
using System.IO;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf.Streaming;

namespace Telerik.Windows.Documents.Fixed.Model
{
    public class RadFixedDocument
    {
        public int PagesCount { get; internal set; }
    }
}

namespace Telerik.Windows.Documents.Fixed.FormatProviders
{
    public enum ReadingMode
    {
        AllAtOnce,
        OnDemand
    }

    public class FormatProviderSettings
    {
        public ReadingMode ReadingMode { get; private set; }

        public FormatProviderSettings(ReadingMode readingMode)
        {
            ReadingMode = readingMode;
        }
    }
}

namespace Telerik.Windows.Documents.Fixed.FormatProviders.Pdf
{
    using Telerik.Windows.Documents.Fixed.FormatProviders;
    using Telerik.Windows.Documents.Fixed.Model;

    public class PdfFormatProvider
    {
        private readonly Stream _stream;
        private readonly FormatProviderSettings _settings;

        public PdfFormatProvider(Stream stream, FormatProviderSettings settings)
        {
            _stream = stream;
            _settings = settings;
        }

        /// <summary>
        /// Reads the document from the stream (from its start); a stream that is not a PDF throws.
        /// </summary>
        public RadFixedDocument Import()
        {
            var source = new PdfFileSource(_stream);
            return new RadFixedDocument { PagesCount = source.PagesCount };
        }
    }
}

namespace Telerik.Windows.Documents.Fixed.FormatProviders.Pdf.Streaming
{
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Reads a PDF file: checks its header and counts its page objects.
    /// </summary>
    public class PdfFileSource
    {
        public int PagesCount { get; private set; }

        public PdfFileSource(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            stream.Seek(0, SeekOrigin.Begin);
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(memory.ToArray());
            if (!text.StartsWith("%PDF-", StringComparison.Ordinal))
                throw new InvalidDataException("Not a PDF file.");
            PagesCount = Regex.Matches(text, @"/Type\s*/Page(?![a-zA-Z])").Count;
        }
    }
}
