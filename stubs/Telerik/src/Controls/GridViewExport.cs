// Stand-in for Telerik UI for WPF: what the grid view adds for export and paging: the shown rows
// as a DataItemCollection, sort descriptors, the Filtered event, CSV/XLSX export; the data pager
// and the themed window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public partial class RadGridView
    {
        private ObservableCollection<ColumnSortDescriptor> _sortDescriptors;
        private DataItemCollection _items;

        /// <summary>
        /// Here it is raised only when code sets Items.Filter; Telerik raises it when the user
        /// filters through the column filter controls, which this stub does not have.
        /// </summary>
        public event EventHandler<GridViewFilteredEventArgs> Filtered;

        /// <summary>The rows the grid shows (after its filter), in their shown order.</summary>
        public new DataItemCollection Items => _items ?? (_items = new DataItemCollection(base.Items, () => OnFiltered(new GridViewFilteredEventArgs())));

        /// <summary>
        /// Changing a descriptor's SortDirection after it is added does not re-sort here, because
        /// ApplySort runs only when the collection itself changes.
        /// </summary>
        public ObservableCollection<ColumnSortDescriptor> SortDescriptors
        {
            get
            {
                if (_sortDescriptors == null)
                {
                    _sortDescriptors = new ObservableCollection<ColumnSortDescriptor>();
                    _sortDescriptors.CollectionChanged += (s, e) => ApplySort();
                }
                return _sortDescriptors;
            }
        }

        private void ApplySort()
        {
            base.Items.SortDescriptions.Clear();
            foreach (var descriptor in SortDescriptors)
            {
                var path = descriptor.Column?.SortMemberPath;
                if (!string.IsNullOrEmpty(path))
                    base.Items.SortDescriptions.Add(new SortDescription(path, descriptor.SortDirection));
            }
        }

        protected virtual void OnFiltered(GridViewFilteredEventArgs e) => Filtered?.Invoke(this, e);

        private IEnumerable<string[]> Rows(bool headers)
        {
            var columns = base.Columns.OfType<DataGridBoundColumn>().Where(c => c.Visibility == Visibility.Visible).ToList();
            if (headers)
                yield return columns.Select(c => Convert.ToString(c.Header)).ToArray();

            foreach (var item in base.Items.Cast<object>())
                yield return columns.Select(c => CellText(item, (c.Binding as Binding)?.Path?.Path)).ToArray();
        }

        private static string CellText(object item, string path)
        {
            object value = item;
            if (!string.IsNullOrEmpty(path))
            {
                foreach (var name in path.Split('.'))
                {
                    value = value?.GetType().GetProperty(name)?.GetValue(value);
                }
            }
            return Convert.ToString(value);
        }

        /// <summary>The shown rows as CSV text, column headers first.</summary>
        public string ToCsv()
        {
            var csv = new StringBuilder();
            foreach (var row in Rows(true))
                csv.AppendLine(string.Join(";", row.Select(v => "\"" + (v ?? string.Empty).Replace("\"", "\"\"") + "\"")));
            return csv.ToString();
        }

        /// <summary>Writes the shown rows as a one-sheet XLSX workbook.</summary>
        public void ExportToXlsx(Stream stream, GridViewDocumentExportOptions options)
        {
            // Only ShowColumnHeaders is read here, so ShowColumnFooters and ShowGroupFooters have
            // no effect; Telerik's export writes the footers it is asked for.
            var rows = Rows(options?.ShowColumnHeaders ?? true).ToList();
            const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

            var sheet = new StringBuilder($"<?xml version=\"1.0\" encoding=\"UTF-8\"?><worksheet xmlns=\"{main}\"><sheetData>");
            for (var r = 0; r < rows.Count; r++)
            {
                sheet.Append($"<row r=\"{r + 1}\">");
                foreach (var cell in rows[r])
                    sheet.Append($"<c t=\"inlineStr\"><is><t>{SecurityElement.Escape(cell ?? string.Empty)}</t></is></c>");
                sheet.Append("</row>");
            }
            sheet.Append("</sheetData></worksheet>");

            var workbook = $"<?xml version=\"1.0\" encoding=\"UTF-8\"?><workbook xmlns=\"{main}\" xmlns:r=\"{rel}\"><sheets><sheet name=\"Feuil1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>";

            using (var package = Package.Open(stream, FileMode.Create))
            {
                var workbookPart = package.CreatePart(new Uri("/xl/workbook.xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml");
                Write(workbookPart, workbook);
                package.CreateRelationship(workbookPart.Uri, TargetMode.Internal, rel + "/officeDocument");

                var sheetPart = package.CreatePart(new Uri("/xl/worksheets/sheet1.xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml");
                Write(sheetPart, sheet.ToString());
                workbookPart.CreateRelationship(new Uri("worksheets/sheet1.xml", UriKind.Relative), TargetMode.Internal, rel + "/worksheet", "rId1");
            }
        }

        private static void Write(PackagePart part, string xml)
        {
            using (var writer = new StreamWriter(part.GetStream(FileMode.Create, FileAccess.Write), new UTF8Encoding(false)))
                writer.Write(xml);
        }
    }

    public static class GridViewColumnExtensions
    {
        /// <summary>
        /// The stand-in grid filters through its FilterDescriptors, not through filters held by a
        /// column: a column has none of its own to clear.
        /// </summary>
        public static void ClearFilters(this DataGridColumn column)
        {
        }
    }

    public class GridViewDocumentExportOptions
    {
        public bool ShowColumnFooters { get; set; }
        public bool ShowColumnHeaders { get; set; }
        public bool ShowGroupFooters { get; set; }
    }

    /// <summary>Shows one page of its Source at a time in PagedSource; a PageSize of 0 shows all.</summary>
    public class RadDataPager : Control
    {
        /// <summary>
        /// The stub has no template, so it draws no page buttons and PageIndex changes only when
        /// code sets it; Telerik's pager shows controls for the user to move between pages.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(nameof(Source), typeof(IEnumerable), typeof(RadDataPager), new PropertyMetadata(null, Refresh));
        public static readonly DependencyProperty PageSizeProperty = DependencyProperty.Register(nameof(PageSize), typeof(int), typeof(RadDataPager), new PropertyMetadata(0, Refresh));
        public static readonly DependencyProperty PageIndexProperty = DependencyProperty.Register(nameof(PageIndex), typeof(int), typeof(RadDataPager), new PropertyMetadata(0, Refresh));
        public static readonly DependencyProperty PagedSourceProperty = DependencyProperty.Register(nameof(PagedSource), typeof(IEnumerable), typeof(RadDataPager));

        public IEnumerable Source { get => (IEnumerable)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public int PageSize { get => (int)GetValue(PageSizeProperty); set => SetValue(PageSizeProperty, value); }
        public int PageIndex { get => (int)GetValue(PageIndexProperty); set => SetValue(PageIndexProperty, value); }
        public IEnumerable PagedSource { get => (IEnumerable)GetValue(PagedSourceProperty); private set => SetValue(PagedSourceProperty, value); }

        private static void Refresh(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pager = (RadDataPager)d;
            var items = pager.Source?.Cast<object>();
            if (items != null && pager.PageSize > 0)
                items = items.Skip(Math.Max(0, pager.PageIndex) * pager.PageSize).Take(pager.PageSize);
            pager.PagedSource = items?.ToList();
        }
    }

    /// <summary>Telerik's themed window: a plain WPF window.</summary>
    public class RadWindow : Window
    {
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewFilteredEventArgs : EventArgs
    {
    }

    public class ColumnSortDescriptor
    {
        public DataGridColumn Column { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }
}

namespace Telerik.Windows.Data
{
    /// <summary>
    /// The rows a grid shows, in their shown order: a live view of the grid's items (items put in
    /// the grid in XAML land there too). Setting the filter refilters them and tells the grid
    /// (Filtered).
    /// </summary>
    public class DataItemCollection : IList
    {
        private readonly ItemCollection _items;
        private readonly Action _filtered;

        public DataItemCollection(ItemCollection items, Action filtered)
        {
            _items = items;
            _filtered = filtered;
        }

        public Predicate<object> Filter
        {
            get { return _items.Filter; }
            set
            {
                _items.Filter = value;
                _filtered?.Invoke();
            }
        }

        public int Count => _items.Count;

        public bool Contains(object item) => _items.Contains(item);

        public IEnumerator GetEnumerator() => ((IEnumerable)_items).GetEnumerator();

        public object this[int index] { get => _items[index]; set => _items[index] = value; }
        public bool IsReadOnly => ((IList)_items).IsReadOnly;
        public bool IsFixedSize => ((IList)_items).IsFixedSize;
        public object SyncRoot => ((ICollection)_items).SyncRoot;
        public bool IsSynchronized => ((ICollection)_items).IsSynchronized;
        public int Add(object value) => _items.Add(value);
        public void Clear() => _items.Clear();
        public int IndexOf(object value) => _items.IndexOf(value);
        public void Insert(int index, object value) => _items.Insert(index, value);
        public void Remove(object value) => _items.Remove(value);
        public void RemoveAt(int index) => _items.RemoveAt(index);
        public void CopyTo(Array array, int index) => _items.CopyTo(array, index);
    }
}
