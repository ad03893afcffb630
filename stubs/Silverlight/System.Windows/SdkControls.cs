// Stand-in for the Silverlight 5 SDK controls (DataGrid, DatePicker) and the Silverlight
// Toolkit's AutoCompleteBox, in System.Windows.Controls. Plain: no popups or cells are drawn; the
// data grid makes one row per item while it is live.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace System.Windows.Controls
{
    public enum DataGridHeadersVisibility
    {
        None,
        Column,
        Row,
        All
    }

    public enum DataGridSelectionMode
    {
        Single,
        Extended
    }

    public enum AutoCompleteFilterMode
    {
        None,
        StartsWith,
        Contains
    }

    public delegate bool AutoCompleteFilterPredicate<T>(string search, T item);

    public class DatePicker : Control
    {
        private bool isDropDownOpen;

        public DateTime? SelectedDate { get; set; }

        /// <summary>Closing the calendar raises CalendarClosed.</summary>
        public bool IsDropDownOpen
        {
            get
            {
                return isDropDownOpen;
            }

            set
            {
                bool closing = isDropDownOpen && !value;
                isDropDownOpen = value;
                if (closing && CalendarClosed != null)
                {
                    CalendarClosed(this, new RoutedEventArgs { OriginalSource = this });
                }
            }
        }

        public event RoutedEventHandler CalendarClosed;
    }

    /// <summary>
    /// A text box with a list: choosing an item puts its text (through ValueMemberBinding) in Text;
    /// a text equal to an item's text selects that item, any other text selects none.
    /// </summary>
    public class AutoCompleteBox : Control
    {
        private string text = string.Empty;
        private object selectedItem;
        private bool isDropDownOpen;

        public string Text
        {
            get
            {
                return text;
            }

            set
            {
                text = value ?? string.Empty;
                // SearchText follows Text at once. MinimumPrefixLength, MinimumPopulateDelay,
                // FilterMode, ItemFilter and TextFilter are stored but never read, and no filtered
                // list is built. In the toolkit these settings control when and how the drop-down
                // gets its items.
                SearchText = text;
                selectedItem = ItemsSource == null ? null : ItemsSource.Cast<object>().FirstOrDefault(i => ItemText(i) == text);
            }
        }

        public string SearchText { get; private set; }

        public IEnumerable ItemsSource { get; set; }

        public object SelectedItem
        {
            get
            {
                return selectedItem;
            }

            set
            {
                selectedItem = value;
                text = value == null ? string.Empty : ItemText(value);
            }
        }

        public Binding ValueMemberBinding { get; set; }

        public DataTemplate ItemTemplate { get; set; }

        public AutoCompleteFilterPredicate<object> ItemFilter { get; set; }

        public AutoCompleteFilterPredicate<string> TextFilter { get; set; }

        public bool IsTextCompletionEnabled { get; set; }

        public int MinimumPrefixLength { get; set; }

        public int MinimumPopulateDelay { get; set; }

        public AutoCompleteFilterMode FilterMode { get; set; }

        /// <summary>Closing the drop-down raises DropDownClosed.</summary>
        public bool IsDropDownOpen
        {
            get
            {
                return isDropDownOpen;
            }

            set
            {
                bool closing = isDropDownOpen && !value;
                isDropDownOpen = value;
                if (closing && DropDownClosed != null)
                {
                    DropDownClosed(this, new RoutedPropertyChangedEventArgs<bool>(true, false));
                }
            }
        }

        public event RoutedPropertyChangedEventHandler<bool> DropDownClosed;

        private string ItemText(object item)
        {
            return ValueMemberBinding == null ? item.ToString() : (string)ValueMemberBinding.Evaluate(item, typeof(string));
        }
    }

    public class DataGridRowEventArgs : EventArgs
    {
        public DataGridRowEventArgs(DataGridRow dataGridRow)
        {
            Row = dataGridRow;
        }

        public DataGridRow Row { get; private set; }
    }

    public struct DataGridClipboardCellContent
    {
        public DataGridClipboardCellContent(object item, DataGridColumn column, object content)
            : this()
        {
            Item = item;
            Column = column;
            Content = content;
        }

        public object Item { get; private set; }

        public DataGridColumn Column { get; private set; }

        public object Content { get; private set; }
    }

    public class DataGridRowClipboardEventArgs : EventArgs
    {
        internal DataGridRowClipboardEventArgs(object item)
        {
            Item = item;
            ClipboardRowContent = new List<DataGridClipboardCellContent>();
        }

        public object Item { get; private set; }

        public List<DataGridClipboardCellContent> ClipboardRowContent { get; private set; }
    }

    /// <summary>One row of a DataGrid: its DataContext is the item, and it holds a cell per column.</summary>
    public class DataGridRow : Control
    {
        internal readonly Dictionary<DataGridColumn, FrameworkElement> Cells = new Dictionary<DataGridColumn, FrameworkElement>();
        internal int Index;

        public object Header { get; set; }

        public int GetIndex()
        {
            return Index;
        }

        internal override IEnumerable<UIElement> LogicalChildren
        {
            get { return Cells.Values; }
        }
    }

    public abstract class DataGridColumn : DependencyObject
    {
        private Binding clipboardContentBinding;

        public object Header { get; set; }

        public GridLength Width { get; set; }

        /// <summary>The binding that copying reads; a bound column's own binding unless set.</summary>
        public virtual Binding ClipboardContentBinding
        {
            get
            {
                var bound = this as DataGridBoundColumn;
                return clipboardContentBinding ?? (bound == null ? null : bound.Binding);
            }

            set
            {
                clipboardContentBinding = value;
            }
        }

        public FrameworkElement GetCellContent(DataGridRow dataGridRow)
        {
            FrameworkElement cell;
            return dataGridRow.Cells.TryGetValue(this, out cell) ? cell : null;
        }

        internal abstract FrameworkElement GenerateElement();
    }

    public abstract class DataGridBoundColumn : DataGridColumn
    {
        public Binding Binding { get; set; }
    }

    public class DataGridTextColumn : DataGridBoundColumn
    {
        internal override FrameworkElement GenerateElement()
        {
            var text = new TextBlock();
            if (Binding != null)
            {
                text.SetBinding(TextBlock.TextProperty, Binding);
            }

            return text;
        }
    }

    /// <summary>While live, makes a row per item (raising LoadingRow) and drops them (UnloadingRow).</summary>
    public class DataGrid : Selector
    {
        private readonly List<DataGridRow> rows = new List<DataGridRow>();

        public DataGrid()
        {
            Columns = new ObservableCollection<DataGridColumn>();
        }

        public ObservableCollection<DataGridColumn> Columns { get; private set; }

        /// <summary>
        /// This setting is stored but never read, so only the columns in Columns ever appear. It is
        /// also false by default here, whereas Silverlight's DataGrid defaults to true and builds a
        /// column for each property of the item.
        /// </summary>
        public bool AutoGenerateColumns { get; set; }

        public bool IsReadOnly { get; set; }

        public DataGridHeadersVisibility HeadersVisibility { get; set; }

        public DataGridSelectionMode SelectionMode { get; set; }

        public DataGridColumn CurrentColumn { get; set; }

        public event EventHandler<DataGridRowEventArgs> LoadingRow;

        public event EventHandler<DataGridRowEventArgs> UnloadingRow;

        public event EventHandler<DataGridRowClipboardEventArgs> CopyingRowClipboardContent;

        internal override IEnumerable<UIElement> LogicalChildren
        {
            get { return rows; }
        }

        internal override void OnItemsChanged()
        {
            base.OnItemsChanged();
            if (isLive)
            {
                MakeRows();
            }
        }

        internal override void OnJoinedLiveTree()
        {
            MakeRows();
        }

        /// <summary>Raises CopyingRowClipboardContent for the selected row, each column's value first in it.</summary>
        internal List<DataGridClipboardCellContent> CopySelectedRow()
        {
            object item = SelectedItem;
            var e = new DataGridRowClipboardEventArgs(item);
            foreach (DataGridColumn column in Columns)
            {
                Binding binding = column.ClipboardContentBinding;
                e.ClipboardRowContent.Add(new DataGridClipboardCellContent(item, column, binding == null ? null : binding.Evaluate(item, typeof(object))));
            }

            var handler = CopyingRowClipboardContent;
            if (handler != null)
            {
                handler(this, e);
            }

            return e.ClipboardRowContent;
        }

        private void MakeRows()
        {
            foreach (DataGridRow row in rows.ToList())
            {
                var unloading = UnloadingRow;
                if (unloading != null)
                {
                    unloading(this, new DataGridRowEventArgs(row));
                }

                rows.Remove(row);
                DetachChild(row);
            }

            List<object> items = Items.Cast<object>().ToList();
            // Every item gets a row, and LoadingRow is raised for each, on every change to the
            // items. Silverlight virtualises rows, raising LoadingRow only for rows brought into
            // view and reusing rows as it scrolls.
            for (int i = 0; i < items.Count; i++)
            {
                var row = new DataGridRow { DataContext = items[i], Index = i };
                foreach (DataGridColumn column in Columns)
                {
                    FrameworkElement cell = column.GenerateElement();
                    row.Cells[column] = cell;
                    row.AttachChild(cell);
                }

                rows.Add(row);
                AttachChild(row);
                var loading = LoadingRow;
                if (loading != null)
                {
                    loading(this, new DataGridRowEventArgs(row));
                }
            }
        }
    }
}
