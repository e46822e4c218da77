// Stand-in for Telerik Reporting (not served by any registry): a report definition read from a
// plain XML template (<Report Name="..."><Table Name="..."/>...</Report>), bound to one data
// object, and rendered to a one-page PDF listing the data object's values, one "Name : value"
// line each. No layout engine: only what the parts call to fill a template and file the result.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Telerik.Reporting
{
    public class ReportItemBase
    {
        public string Name { get; set; }

        public List<ReportItemBase> Items { get; } = new List<ReportItemBase>();
    }

    public class Table : ReportItemBase
    {
        public object DataSource { get; set; }
    }

    public class Report : ReportItemBase
    {
        public object DataSource { get; set; }

        public string DocumentName { get; set; }
    }

    public abstract class ReportSource
    {
    }

    public class InstanceReportSource : ReportSource
    {
        public Report ReportDocument { get; set; }
    }

    public class ReportPackager
    {
        /// <summary>Reads a report template; a missing stream (no such template) fails.</summary>
        public Report UnpackageDocument(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            var root = XDocument.Load(stream).Root;
            var report = new Report { Name = (string)root.Attribute("Name") };
            report.DocumentName = report.Name;
            Read(root, report);
            return report;
        }

        private static void Read(XElement element, ReportItemBase item)
        {
            foreach (var child in element.Elements())
            {
                var childItem = child.Name.LocalName == "Table" ? new Table() : new ReportItemBase();
                childItem.Name = (string)child.Attribute("Name");
                item.Items.Add(childItem);
                Read(child, childItem);
            }
        }
    }
}

namespace Telerik.Reporting.Processing
{
    public class RenderingResult
    {
        public string DocumentName { get; set; }
        public string Extension { get; set; }
        public byte[] DocumentBytes { get; set; }
    }

    public class ReportProcessor
    {
        /// <summary>
        /// This stub accepts only "PDF" and ignores deviceInfo, whereas Telerik renders many
        /// formats, such as DOCX or XLSX, and reads rendering settings from deviceInfo.
        /// </summary>
        public RenderingResult RenderReport(string format, ReportSource reportSource, Hashtable deviceInfo)
        {
            if (!string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException(format);

            // Only an InstanceReportSource works here, whereas Telerik also takes other sources,
            // such as TypeReportSource or UriReportSource.
            var report = (reportSource as InstanceReportSource)?.ReportDocument ?? throw new ArgumentException(nameof(reportSource));
            var lines = new List<string> { report.DocumentName };
            // This stub ignores the report items and every Table's DataSource, whereas Telerik
            // lays out the items instead of listing the report's data.
            Describe(report.DataSource, lines, 0);

            return new RenderingResult { DocumentName = report.DocumentName, Extension = "pdf", DocumentBytes = Pdf(lines) };
        }

        private static void Describe(object data, List<string> lines, int depth)
        {
            if (data == null || depth > 2)
                return;

            foreach (var property in data.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var value = property.GetValue(data);
                if (value is IEnumerable list && !(value is string))
                {
                    lines.Add(property.Name + " :");
                    foreach (var entry in list)
                        Describe(entry, lines, depth + 1);
                }
                else
                {
                    lines.Add(new string(' ', depth * 2) + property.Name + " : " + Convert.ToString(value, CultureInfo.CurrentCulture));
                }
            }
        }

        private static byte[] Pdf(List<string> lines)
        {
            var text = new StringBuilder("BT /F1 9 Tf 40 800 Td 11 TL\n");
            foreach (var line in lines)
                text.Append('(').Append((line ?? string.Empty).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
            text.Append("ET");

            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                $"<< /Length {Encoding.GetEncoding(1252).GetByteCount(text.ToString())} >>\nstream\n{text}\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            var encoding = Encoding.GetEncoding(1252);
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(encoding.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = encoding.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return encoding.GetBytes(pdf.ToString());
        }
    }
}
