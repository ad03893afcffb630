/*
 * Edits a property by choosing from a fixed drop-down whose items each derived editor supplies.
 * The first read of the inline control creates it, fills it from GetListItems and selects the item
 * equal to the current value, and later values are matched the same way. Closing the drop-down
 * during an edit ends the edit, which commits the selected item's wrapped value.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using CALNOREN.ComponentModel;

namespace CALNOREN.Xaml.UI.Controls {
	/// <summary>
	/// The ComboBox editor base class.
	/// </summary>
	public abstract class ComboBoxEditorBase : PropertyGridEditor {
		#region Constructors

		protected ComboBoxEditorBase(CALNORENPropertyDescriptor descriptor)
			: base(descriptor) {
		}
		#endregion Constructors

		protected abstract IEnumerable<object> GetListItems() ;

		protected ComboBox Control {
			get { return (ComboBox)InlineEditControl; }
		}

		protected override FrameworkElement CreateInlineEditControl() {
			ComboBox comboBox = new ComboBox();
			comboBox.ItemTemplate = ControlUtil.CreateDataTemplate(typeof(TextBlock), "ObjectDisplay");
			return comboBox;
		}

		protected override void InitializeInlineEditControl() {
			base.InitializeInlineEditControl();

			IEnumerable<object> items = GetListItems();
			LoadItems(items);

			SyncValue(Object);
		}

        protected override void UpdateInlineEditControl(object newValue)
        {
            SyncValue(newValue);
        } 

		protected override object GetControlValue() {
			// With nothing selected, the commit passes null as the new property value.
			if (Control.SelectedItem == null) return null;

			return ((ComboBoxItemObject)Control.SelectedItem).ObjectValue;
		}

		protected override void OnBeginEdit() {
			base.OnBeginEdit();
			Control.DropDownClosed += new EventHandler(Control_DropDownClosed);
		}

		protected override void OnEndEdit() {
			base.OnEndEdit();
			Control.DropDownClosed -= new EventHandler(Control_DropDownClosed);
		}

		protected void SyncValue(object value) {
			// Selects the first item equal to value, and if none matches, including a null value,
			// the current selection is left unchanged.
			for (int i = 0; i < Control.Items.Count; i++) {
				object itemObject = ((ComboBoxItemObject)Control.Items[i]).ObjectValue;
				if (SyncValueEquals(itemObject, value)) {
					Control.SelectedIndex = i;
					break;
				}
			}
		}

		/// <summary>
		/// Item values are the receiver, so a null list item is rejected while a null value just
		/// fails to match.
		/// </summary>
		protected virtual bool SyncValueEquals(object value1, object value2) {
            Guard.ArgumentNotNull(value1, "value1");
			return value1.Equals(value2);
		}

		protected virtual void LoadItems(IEnumerable<Object> items) {
            Guard.ArgumentNotNull(items, "items");

			List<ComboBoxItemObject> itemObjects = new List<ComboBoxItemObject>();
			foreach (var value in items) {
				itemObjects.Add(new ComboBoxItemObject(value.ToString(), value));
			}

			Control.ItemsSource = itemObjects;
		}

		private void Control_DropDownClosed(object sender, EventArgs e) {
			base.EndEdit();
		}
	}
}
