/*
 * Edits a boolean property through a two-item drop-down, and its default action flips the value
 * and commits it at once.
 */
using System;
using System.Collections.Generic;

using CALNOREN.ComponentModel;
using CALNOREN.Xaml.UI.Controls;

namespace CALNOREN.Xaml.UI.Controls
{
    public class BooleanValueEditor : ComboBoxEditorBase
    {
        public BooleanValueEditor(CALNORENPropertyDescriptor descriptor) : base(descriptor) { }
        
        protected override IEnumerable<object> GetListItems() {
            return new object[] { true, false };
        }

        public override void ExecuteDefaultAction()
        {
            if( Object != null && !Descriptor.IsReadOnly )
            {
                bool oldValue = (bool) Object;
                if( oldValue )
                {
                    Object = false;
                }
                else
                {
                    Object = true;
                }
                // Selects the flipped value, for example false at index 1, so EndEdit commits it
                // through GetControlValue.
                this.SyncValue(Object);
                this.EndEdit();
            }
        }

    }
}
