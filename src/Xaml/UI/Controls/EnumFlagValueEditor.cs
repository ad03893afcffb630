using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CALNOREN.ComponentModel;
using CALNOREN.Xaml.UI.Data;

namespace CALNOREN.Xaml.UI.Controls
{
    /// <summary>
    /// Provides editing capabilities for an enum type property
    /// that is marked with the FlagsAttribute.
    /// </summary>
    public class EnumFlagValueEditor : AutoCompleteBoxEditorBase
    {
        public EnumFlagValueEditor(CALNORENPropertyDescriptor descriptor) : base(descriptor)
        {
        }

        protected override System.Collections.Generic.IEnumerable<object> GetListItems()
        {
            return EnumHelper.GetValues(Descriptor.PropertyType );
        }

        protected override FrameworkElement CreateInlineEditControl()
        {
            var combo = (AutoCompleteComboBox)base.CreateInlineEditControl();
            combo.ValueMemberBinding = new Binding("ObjectValue")
            {
                Converter = new EnumValueConverter()
            };
            
            // do not automatically complete the text
            combo.IsTextCompletionEnabled = false;

            //show the items all the time
            combo.MinimumPrefixLength = 0;
            combo.MinimumPopulateDelay = 0;

            //do not filter the items
            combo.FilterMode = AutoCompleteFilterMode.None;

            return combo;
        }

        protected override object GetControlValue()
        {
            // The raw text is returned, so combined flags are passed on as a string for conversion
            // later.
            return this.Control.Text;
        }
    }
}
