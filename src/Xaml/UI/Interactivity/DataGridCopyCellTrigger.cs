/*
 * Narrows a DataGrid copy to the current cell. While attached, it handles each row's clipboard
 * event, clears the row's content and adds only the current column's value. That value comes from
 * the column's clipboard binding. It is read by binding a detached ContentControl to the row item
 * and reading back its Content. The helper control is created on first use, reused for every copy
 * and cleared on detach.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace CALNOREN.Xaml.UI.Interactivity
{
    public sealed class DataGridCopyCellTrigger : System.Windows.Interactivity.TriggerBase<DataGrid>
    {
        private ContentControl _clipboardContentControl;

        protected override void OnAttached()
        {
            base.OnAttached();

            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.CopyingRowClipboardContent += new EventHandler<DataGridRowClipboardEventArgs>(DataGrid_CopyingRowClipboardContent);
            }
        }

        protected override void OnDetaching()
        {
            // Detaching expects the grid to still be attached, because AssociatedObject is used
            // without a check.
            this.AssociatedObject.CopyingRowClipboardContent -= new EventHandler<DataGridRowClipboardEventArgs>(DataGrid_CopyingRowClipboardContent);

            if (_clipboardContentControl != null)
            {
                _clipboardContentControl.ClearValue(ContentControl.ContentProperty);
                _clipboardContentControl = null;
            }

            base.OnDetaching();
        }

        private void DataGrid_CopyingRowClipboardContent(object sender, DataGridRowClipboardEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;

            // With no current cell the whole row is copied, as the grid gives it.
            if (dataGrid.CurrentColumn == null)
            {
                return;
            }

            // When several rows are selected, each row is cut down to its current-column cell.
            e.ClipboardRowContent.Clear();

            DataGridColumn column = dataGrid.CurrentColumn;
            object cellValue = this.GetCellValue(e.Item, column.ClipboardContentBinding);

            e.ClipboardRowContent.Add(new DataGridClipboardCellContent(e.Item, dataGrid.CurrentColumn, cellValue));
        }

        private ContentControl ClipboardContentControl
        {
            get
            {
                if (_clipboardContentControl == null)
                {
                    _clipboardContentControl = new ContentControl();
                }
                return _clipboardContentControl;
            }
        }

        private object GetCellValue(object item, Binding binding)
        {
            object cellValue = null;
            if (binding != null)
            {
                // DataContext is set before the binding so that a path binding resolves against
                // this row's item. Setting the binding also replaces the one left from the
                // previous copy.
                this.ClipboardContentControl.DataContext = item;

                this.ClipboardContentControl.SetBinding(ContentControl.ContentProperty, binding);
                cellValue = this.ClipboardContentControl.GetValue(ContentControl.ContentProperty);
            }

            // A column with no clipboard binding gives null.
            return cellValue;
        }
    }
}
