using System;
using CALNOREN.ComponentModel;

namespace CALNOREN.Xaml.UI.Controls
{
	/// <summary>
	/// Provides editing capabilities for an enum type property.
	/// </summary>
	public class EnumValueEditor : ComboBoxEditorBase
	{
		public EnumValueEditor( CALNORENPropertyDescriptor descriptor) : base(descriptor)
		{
		}

		protected override System.Collections.Generic.IEnumerable<object> GetListItems()
		{
			return EnumHelper.GetValues(Descriptor.PropertyType);
		}

		// ExecuteDefaultAction cycles through the enumeration. Because of the nature of the enum (no concept of min/max),
		// the beginning of the enum list is selected after it has selected the last item.
		public override void ExecuteDefaultAction()
		{
            if ( Control.Items.Count > 0 && !Descriptor.IsReadOnly )
			{
				// The control is synced to the current value first, so SelectedIndex reflects it
				// before advancing.
				SyncValue(base.Object);

				int newIndex;

				// The selection wraps around, so from the last item, or when nothing is selected
				// with a single item, it goes back to index 0.
				if (Control.SelectedIndex >= (Control.Items.Count - 1))
				{
					// This is the last item in the enum, deselect and select the first one
					newIndex = 0;
				}
				else
				{
					// This is not the last item in the enum, deselect and select the next one
					newIndex = Control.SelectedIndex + 1;
				}

				// This assumes ItemsSource is a List of ComboBoxItemObject. Any other source gives
				// null, and indexing it throws.
				var items = Control.ItemsSource as System.Collections.Generic.List<ComboBoxItemObject>;
				
				base.Object = items[newIndex].ObjectValue;

				EndEdit();
			}
		}
	}
}
