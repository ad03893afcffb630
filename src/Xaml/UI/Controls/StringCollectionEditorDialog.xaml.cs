/*
 * Edits a string-list property as text, one item per line. The constructor loads the entry's
 * current list into the text box, or a fresh instance of the property type when the value is null.
 * EndEdit splits the text back into items. An existing list is cleared and refilled in place,
 * while a new list is filled and then assigned through the entry. The OK and Cancel buttons only
 * set DialogResult, which the interface exposes read-only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CALNOREN.Xaml.UI.Controls
{
    public partial class StringCollectionEditorDialog : PropertyGridDialog, ICancellableEditorDialog, IEditorDialog
    {
        PropertyGridEntry _propertyGridEntry = null;
        IList originalTarget = null;
        bool isNew = false;

        public StringCollectionEditorDialog()
        {
            // Outside a design tool the parameterless constructor refuses to run; real use needs
            // the entry.
            if (!DesignerProperties.IsInDesignTool)
            {
                throw new Exception();
            }

            InitializeComponent();
        }

        public StringCollectionEditorDialog(PropertyGridEntry propertyGridEntry)
        {
            InitializeComponent();

            _propertyGridEntry = propertyGridEntry;
            this.Title = "Edit - " + propertyGridEntry.Name;

            if (propertyGridEntry.CurrentValue == null)
            {
                isNew = true;
                // The property type needs a public parameterless constructor, and the new instance
                // is used as an IList.
                originalTarget = Activator.CreateInstance(propertyGridEntry.Descriptor.PropertyType) as System.Collections.IList;
            }
            else
            {
                originalTarget = propertyGridEntry.CurrentValue as System.Collections.IList;
            }

            // Every element is cast to string, so a list that holds other types throws here.
            foreach (string item in originalTarget)
            {
                txtStrings.Text += item + Environment.NewLine;
            }

            // Removes the trailing line break, and any trailing empty items with it.
            txtStrings.Text = txtStrings.Text.TrimEnd(Environment.NewLine.ToCharArray());
        }

        public void EndEdit()
        {
            if (!isNew)
            {
                originalTarget.Clear();

                // Splits on carriage return and line feed separately and drops empty entries, so
                // blank lines vanish. For example, "a\r\n\r\nb" gives ["a", "b"].
                string[] items = txtStrings.Text.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                foreach (string item in items)
                {
                    originalTarget.Add(item);
                }
            }
            else
            {
                // new collection
                string[] items = txtStrings.Text.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                foreach (string item in items)
                {
                    originalTarget.Add(item);
                }

                _propertyGridEntry.SetPropertyValue(originalTarget);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        #region ICancellableEditorDialog Members

        bool? ICancellableEditorDialog.DialogResult
        {
            get { return this.DialogResult; }
        }

        #endregion

        #region IEditorDialog Members

        void IEditorDialog.Show()
        {
            this.Show();
        }

        void IEditorDialog.Close()
        {
            this.Close();
        }

        event EventHandler IEditorDialog.Closed
        {
            add { Closed += value; }
            remove { Closed -= value; }
        }

        #endregion
    }
}
