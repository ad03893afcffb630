/*
 * Edits a property by picking from a filterable drop-down list whose items each derived editor
 * supplies. When the grid first reads the inline control, it is built with optional filters and
 * filled from GetListItems, and the property value reaches it only as typed text. Opening an edit
 * session hooks the drop-down's close event, so closing the list ends the edit and the grid then
 * commits the picked item's wrapped value.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using CALNOREN.ComponentModel;

namespace CALNOREN.Xaml.UI.Controls {
    /// <summary>
    /// The AutoCompleteBox editor base class.
    /// </summary>
    public abstract class AutoCompleteBoxEditorBase : PropertyGridEditor
    {
        #region Constructors

        protected AutoCompleteBoxEditorBase(CALNORENPropertyDescriptor descriptor)
            : base(descriptor)
        {
        }
        #endregion Constructors

        /// <summary>
        /// Called once, when the inline control is first created, and the returned sequence is
        /// wrapped item by item in LoadItems.
        /// </summary>
        protected abstract IEnumerable<object> GetListItems();
        
        public AutoCompleteComboBox Control
        {
            get { return (AutoCompleteComboBox)InlineEditControl; }
        }

        /// <summary>
        /// A null from either filter hook leaves that AutoCompleteBox filter at its default.
        /// </summary>
        protected override FrameworkElement CreateInlineEditControl() {
            AutoCompleteComboBox comboBox = new AutoCompleteComboBox();
            comboBox.ItemTemplate = ControlUtil.CreateDataTemplate(typeof(TextBlock), "ObjectDisplay");

            // if the editor has an item filter, set it. Otherwise, leave the default.
            AutoCompleteFilterPredicate<Object> itemFilter = this.GetItemFilter();
            if (itemFilter != null)
            {
                comboBox.ItemFilter = itemFilter;
            }

            AutoCompleteFilterPredicate<string> textFilter = this.GetTextFilter();
            if (textFilter != null)
            {
                comboBox.TextFilter = textFilter;
            }

            return comboBox;
        }

        protected override void InitializeInlineEditControl()
        {
            base.InitializeInlineEditControl();

            IEnumerable<object> items = GetListItems();
            LoadItems(items);
        }

        protected override void UpdateInlineEditControl(object newValue)
        {
            // The typed text is set but no item is selected, so GetControlValue keeps the current
            // value until the user picks from the list. A null value shows as empty text.
            Control.Text = Convert.ToString(newValue);
        }

        /// <summary>
        /// The cast holds because LoadItems fills ItemsSource with ComboBoxItemObject wrappers, so
        /// an override of LoadItems must keep that item type.
        /// </summary>
        protected override object GetControlValue() {
            // Free text with no selected item keeps the current value.
            if (Control.SelectedItem == null) return Object;

            return ((ComboBoxItemObject)Control.SelectedItem).ObjectValue;
        }

        protected override void OnBeginEdit() {
            base.OnBeginEdit();
            // Attached per edit session and detached in OnEndEdit, which EndEdit reaches before it
            // commits, so the handler is already gone when the commit runs.
            Control.DropDownClosed += new RoutedPropertyChangedEventHandler<bool>(Control_DropDownClosed);
        }

        protected override void OnEndEdit() {
            base.OnEndEdit();
            Control.DropDownClosed -= new RoutedPropertyChangedEventHandler<bool>(Control_DropDownClosed);
        }

        protected virtual void LoadItems(IEnumerable<Object> items) {
            Guard.ArgumentNotNull(items, "items");

            List<ComboBoxItemObject> itemObjects = new List<ComboBoxItemObject>();
            foreach (var item in items) {
                // Each item's ToString becomes its label, for example true shows as "True", and
                // the item itself is kept as the value to commit.
                itemObjects.Add(new ComboBoxItemObject(item.ToString(), item));
            }

            Control.ItemsSource = itemObjects;
        }

        protected virtual AutoCompleteFilterPredicate<Object> GetItemFilter()
        {
            return null;
        }

        protected virtual AutoCompleteFilterPredicate<string> GetTextFilter()
        {
            return null;
        }

        private void Control_DropDownClosed(object sender, RoutedPropertyChangedEventArgs<bool> e) {
            EndEdit();
        }
    }
}
