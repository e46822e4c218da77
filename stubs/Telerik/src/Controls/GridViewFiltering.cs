// Stand-in for Telerik UI for WPF: what the grid view adds to the WPF DataGrid beside its rows:
// columns found by unique name, the combo box column, filter descriptors applied to the items,
// the current cell, and the DataLoaded and CellLoaded events.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public partial class RadGridView
    {
        private GridViewColumnCollection _columns;
        private ObservableFilterDescriptors _filterDescriptors;

        /// <summary>
        /// Raised once the items are shown.
        /// </summary>
        public event EventHandler<EventArgs> DataLoaded;

        /// <summary>
        /// Raised each time a cell is shown.
        /// </summary>
        public event EventHandler<CellEventArgs> CellLoaded;

        /// <summary>
        /// The grid's columns; a column is also found by its unique name.
        /// </summary>
        public new GridViewColumnCollection Columns
        {
            get { return _columns ?? (_columns = new GridViewColumnCollection(base.Columns)); }
        }

        /// <summary>
        /// Every descriptor must pass for an item to be shown.
        /// </summary>
        public FilterDescriptorCollection FilterDescriptors
        {
            get
            {
                if (_filterDescriptors == null)
                {
                    _filterDescriptors = new ObservableFilterDescriptors();
                    _filterDescriptors.Changed += (s, e) =>
                        Items.Filter = _filterDescriptors.Count == 0 ? null : new Predicate<object>(item => _filterDescriptors.All(d => d.PassesFilter(item)));
                }
                return _filterDescriptors;
            }
        }

        /// <summary>
        /// The cell that has the focus, or null.
        /// </summary>
        public new GridViewCell CurrentCell
        {
            get
            {
                var info = base.CurrentCell;
                if (info.Column == null || info.Item == null)
                    return null;
                var cell = info.Column.GetCellContent(info.Item)?.Parent as DataGridCell;
                return cell == null ? null : new GridViewCell(cell);
            }
        }

        static RadGridView()
        {
            EventManager.RegisterClassHandler(typeof(DataGridCell), LoadedEvent, new RoutedEventHandler((s, e) =>
            {
                var cell = (DataGridCell)s;
                ParentOfTypeExtensions.ParentOfType<RadGridView>(cell)?.CellLoaded?.Invoke(cell, new CellEventArgs(new GridViewCell(cell)));
            }));
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            DataLoaded?.Invoke(this, EventArgs.Empty);
        }

        private class ObservableFilterDescriptors : FilterDescriptorCollection
        {
            public event EventHandler Changed;

            protected override void InsertItem(int index, IFilterDescriptor item)
            {
                base.InsertItem(index, item);
                Changed?.Invoke(this, EventArgs.Empty);
            }

            protected override void RemoveItem(int index)
            {
                base.RemoveItem(index);
                Changed?.Invoke(this, EventArgs.Empty);
            }

            protected override void ClearItems()
            {
                base.ClearItems();
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class GridViewColumnCollection : Collection<DataGridColumn>
    {
        public GridViewColumnCollection(ObservableCollection<DataGridColumn> columns) : base(columns)
        {
        }

        /// <summary>
        /// The column with this unique name, or null.
        /// </summary>
        public DataGridColumn this[string uniqueName]
        {
            get { return this.FirstOrDefault(c => GridViewBoundColumnBase.GetUniqueName(c) == uniqueName); }
        }
    }

    public partial class GridViewDataColumn
    {
        private string _uniqueName;

        public bool IsFilterable { get; set; }

        public bool IsSortable
        {
            get { return CanUserSort; }
            set { CanUserSort = value; }
        }

        public string DataFormatString
        {
            get { return (Binding as Binding)?.StringFormat; }
            set
            {
                var binding = Binding as Binding;
                if (binding != null)
                    binding.StringFormat = value;
            }
        }

        /// <summary>
        /// The unique name given, else the path of the bound member.
        /// </summary>
        public string UniqueName
        {
            get { return _uniqueName ?? (Binding as Binding)?.Path?.Path; }
            set { _uniqueName = value; }
        }

        /// <summary>
        /// When set, the cell shows this template instead of the bound text.
        /// </summary>
        public DataTemplate CellTemplate { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (CellTemplate == null)
                return base.GenerateElement(cell, dataItem);
            return new ContentPresenter { ContentTemplate = CellTemplate, Content = dataItem };
        }
    }

    public class GridViewComboBoxColumn : DataGridComboBoxColumn
    {
        private string _uniqueName;

        public BindingBase DataMemberBinding
        {
            get { return SelectedItemBinding; }
            set { SelectedItemBinding = value; }
        }

        public string UniqueName
        {
            get { return _uniqueName ?? (SelectedItemBinding as Binding)?.Path?.Path; }
            set { _uniqueName = value; }
        }
    }

    internal static class GridViewBoundColumnBase
    {
        public static string GetUniqueName(DataGridColumn column)
        {
            var data = column as GridViewDataColumn;
            if (data != null)
                return data.UniqueName;
            var combo = column as GridViewComboBoxColumn;
            return combo != null ? combo.UniqueName : column.SortMemberPath;
        }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>
    /// A cell of the grid view: its row, its column and its background.
    /// </summary>
    public class GridViewCell
    {
        private readonly DataGridCell _cell;

        public GridViewCell(DataGridCell cell)
        {
            _cell = cell;
        }

        public GridViewRow ParentRow
        {
            get { return ParentOfTypeExtensions.ParentOfType<GridViewRow>(_cell); }
        }

        /// <summary>
        /// The cell's column when it is a bound data column, else null.
        /// </summary>
        public GridViewDataColumn DataColumn
        {
            get { return _cell.Column as GridViewDataColumn; }
        }

        public Brush Background
        {
            get { return _cell.Background; }
            set { _cell.Background = value; }
        }
    }

    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(GridViewCell cell)
        {
            Cell = cell;
        }

        public GridViewCell Cell { get; private set; }
    }
}
