// Stand-in for Telerik UI for WPF: the flow document model (document, paragraphs, spans and merge
// fields, written in XAML), its mail merge over the items of MailMergeDataSource, the XAML import
// and a PDF export of the document's text (one line a paragraph, Helvetica on A4 pages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Markup;
using System.Windows.Media;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.Model
{
    public abstract class DocumentElement
    {
        internal virtual IEnumerable<DocumentElement> Children
        {
            get { return Enumerable.Empty<DocumentElement>(); }
        }

        /// <summary>
        /// Every element of type T below this one, in document order.
        /// </summary>
        public IEnumerable<T> EnumerateChildrenOfType<T>() where T : DocumentElement
        {
            foreach (DocumentElement child in Children)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T descendant in child.EnumerateChildrenOfType<T>())
                    yield return descendant;
            }
        }
    }

    [ContentProperty("Blocks")]
    public class RadDocument : DocumentElement
    {
        public Collection<Paragraph> Blocks { get; } = new Collection<Paragraph>();

        public MailMergeDataSource MailMergeDataSource { get; } = new MailMergeDataSource();

        internal override IEnumerable<DocumentElement> Children
        {
            get { return Blocks; }
        }

        /// <summary>
        /// A new document holding this one once for each item of the data source, each field
        /// replaced by its result for that item.
        /// </summary>
        public RadDocument MailMerge()
        {
            var merged = new RadDocument();
            foreach (object item in MailMergeDataSource.ItemsSource ?? new object[0])
            {
                MailMergeDataSource.CurrentItem = item;
                foreach (Paragraph block in Blocks)
                {
                    var paragraph = new Paragraph();
                    foreach (DocumentElement inline in block.Inlines)
                    {
                        var field = inline as Field;
                        if (field == null)
                        {
                            var span = (Span)inline;
                            paragraph.Inlines.Add(new Span(span.Text) { FontFamily = span.FontFamily });
                            continue;
                        }
                        field.Document = this;
                        DocumentFragment result = field.Evaluate();
                        if (result != null)
                        {
                            foreach (Span span in result.Spans)
                                paragraph.Inlines.Add(span);
                        }
                    }
                    merged.Blocks.Add(paragraph);
                }
            }
            MailMergeDataSource.CurrentItem = null;
            return merged;
        }
    }

    [ContentProperty("Inlines")]
    public class Paragraph : DocumentElement
    {
        public Collection<DocumentElement> Inlines { get; } = new Collection<DocumentElement>();

        internal override IEnumerable<DocumentElement> Children
        {
            get { return Inlines; }
        }

        internal string Text
        {
            get { return string.Concat(Inlines.OfType<Span>().Select(s => s.Text)); }
        }
    }

    [ContentProperty("Text")]
    public class Span : DocumentElement
    {
        public Span()
        {
        }

        public Span(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public FontFamily FontFamily { get; set; }
    }

    /// <summary>
    /// A piece of document: the spans a field gives as its result.
    /// </summary>
    public class DocumentFragment : DocumentElement
    {
        internal DocumentFragment(IEnumerable<Span> spans)
        {
            Spans = spans.ToList();
        }

        internal List<Span> Spans { get; private set; }

        internal override IEnumerable<DocumentElement> Children
        {
            get { return Spans; }
        }
    }

    public class MailMergeDataSource
    {
        public IEnumerable ItemsSource { get; set; }

        /// <summary>
        /// The item being merged, while MailMerge runs.
        /// </summary>
        public object CurrentItem { get; internal set; }
    }

    /// <summary>
    /// A field written in a paragraph: MailMerge puts its result in its place.
    /// </summary>
    public abstract class Field : DocumentElement
    {
        public RadDocument Document { get; internal set; }

        public abstract string FieldTypeName { get; }

        public abstract Field CreateInstance();

        protected virtual DocumentFragment GetDisplayNameFragment()
        {
            return CreateFragmentFromText("{" + FieldTypeName + "}");
        }

        protected abstract DocumentFragment GetResultFragment();

        protected DocumentFragment CreateFragmentFromText(string text)
        {
            return new DocumentFragment(new[] { new Span(text ?? string.Empty) });
        }

        internal DocumentFragment Evaluate()
        {
            return GetResultFragment();
        }
    }

    /// <summary>
    /// Field giving the value of the PropertyPath property of the item being merged.
    /// </summary>
    public class MergeField : Field
    {
        public string PropertyPath { get; set; }

        public override string FieldTypeName
        {
            get { return "MERGEFIELD"; }
        }

        public override Field CreateInstance()
        {
            return new MergeField();
        }

        protected override DocumentFragment GetDisplayNameFragment()
        {
            return CreateFragmentFromText("«" + PropertyPath + "»");
        }

        protected override DocumentFragment GetResultFragment()
        {
            object item = Document == null ? null : Document.MailMergeDataSource.CurrentItem;
            // A property that a derived class hides with "new" is read from the most derived one.
            System.Reflection.PropertyInfo property = null;
            for (Type type = item == null ? null : item.GetType(); type != null && property == null; type = type.BaseType)
                property = type.GetProperty(PropertyPath ?? string.Empty, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
            if (property == null)
                return GetDisplayNameFragment();
            return CreateFragmentFromText(Convert.ToString(property.GetValue(item), CultureInfo.CurrentCulture));
        }
    }

    /// <summary>
    /// The field types by name (FieldTypeName), each with the way to create one.
    /// </summary>
    public static class CodeBasedFieldFactory
    {
        private static readonly Dictionary<string, Func<Field>> _types = new Dictionary<string, Func<Field>>
        {
            { "MERGEFIELD", () => new MergeField() }
        };

        public static void RegisterFieldType(string fieldTypeName, Func<Field> create)
        {
            _types[fieldTypeName] = create;
        }
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Xaml
{
    public class XamlFormatProvider
    {
        /// <summary>
        /// Reads a document written in XAML (a RadDocument of paragraphs, spans and fields).
        /// </summary>
        public RadDocument Import(Stream input)
        {
            return (RadDocument)XamlReader.Load(input);
        }
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Pdf
{
    public class PdfFormatProvider
    {
        private const int LinesPerPage = 52, CharsPerLine = 95;

        /// <summary>
        /// Writes the text of the document as a PDF: one line a paragraph, long ones wrapped.
        /// </summary>
        public void Export(RadDocument document, Stream output)
        {
            var lines = new List<string>();
            foreach (Paragraph paragraph in document.Blocks)
            {
                string text = paragraph.Text;
                do
                {
                    lines.Add(text.Length > CharsPerLine ? text.Substring(0, CharsPerLine) : text);
                    text = text.Length > CharsPerLine ? text.Substring(CharsPerLine) : string.Empty;
                } while (text.Length > 0);
            }
            var pages = new List<List<string>>();
            for (int i = 0; i < Math.Max(lines.Count, 1); i += LinesPerPage)
                pages.Add(lines.Skip(i).Take(LinesPerPage).ToList());

            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            for (int i = 0; i < pages.Count; i++)
            {
                var content = new StringBuilder("BT /F1 10 Tf 14 TL 50 792 Td\n");
                foreach (string line in pages[i])
                    content.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
                content.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }

            Encoding latin1 = Encoding.GetEncoding("iso-8859-1");
            var pdf = new MemoryStream();
            var offsets = new List<long>();
            Action<string> write = s =>
            {
                byte[] bytes = latin1.GetBytes(s);
                pdf.Write(bytes, 0, bytes.Length);
            };
            write("%PDF-1.4\n");
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                write((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            long xref = pdf.Length;
            write("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long offset in offsets)
                write(offset.ToString("0000000000") + " 00000 n \n");
            write("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            pdf.Position = 0;
            pdf.CopyTo(output);
        }
    }
}
