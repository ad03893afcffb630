/*
 * A property-grid editor for object-valued properties. It shows the value inline as read-only text
 * and offers a "..." button that opens a child window holding a nested PropertyGrid bound to the
 * current value. Closing that window ends the edit, or cancels it when the property cannot be
 * written. Each editor keeps at most one such window in its dialog field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CALNOREN.ComponentModel;

namespace CALNOREN.Xaml.UI.Controls
{
    public class ObjectValueEditor : PropertyGridEditor
    {
        private ChildWindow dialog;
        private Button button;
        private bool isReadOnly;
        private bool _supportsEditDialog;


        public ObjectValueEditor(CALNORENPropertyDescriptor descriptor) : base(descriptor)
        {
            Guard.ArgumentNotNull(descriptor, "descriptor");

            // The property counts as read-only if the descriptor says so or it cannot be written,
            // and dialog_Closed uses this to choose between cancelling and committing.
            isReadOnly = descriptor.IsReadOnly || !descriptor.CanWrite;

            button = new Button()
                         {
                             Margin = new Thickness(0.0),
                             Padding = new Thickness(4.0, 1.0, 4.0, 1.0),
                             Content = "..."
                         };
            // The dialog is offered only when the property's declared type has at least one public
            // property for the nested grid to show.
            _supportsEditDialog = descriptor.Property.PropertyType.GetProperties().Length > 0;

        }

        private LabelTextBox Control
        {
            get { return (LabelTextBox) InlineEditControl; }
        }

        public override Button GetDialogEditButton()
        {
            return button;
        }

        public override bool SupportsEditDialog
        {
            // A null current value disables the dialog, because the nested grid would have no
            // object to select.
            get { return _supportsEditDialog && null != PropertyEntry.CurrentValue; }
        }

        protected override void ShowEditDialogInternal()
        {
            // The nested grid's read-only flag comes from the descriptor's IsReadOnly alone.
            PropertyGrid grid = new PropertyGrid
                                    {
                                        ForceReadOnly = PropertyEntry.Descriptor.IsReadOnly,
                                        MinWidth = 500,
                                        MinHeight = 400

                                    };

            // Any window left from an earlier call is closed before a new one replaces it.
            if(dialog != null)
            {
                dialog.Close();
            }

            dialog = new ChildWindow
                         {
                             Title = PropertyEntry.Name + " - " + PropertyEntry.CurrentValue,
                             Content = grid
                         };
            // The handler is attached before Show, and it detaches itself when the window closes.
            dialog.Closed += dialog_Closed;
            grid.SelectedObject = PropertyEntry.CurrentValue;
            dialog.Show();
        }

        void dialog_Closed(object sender, EventArgs e)
        {
            // Unhooking the handler and clearing the field lets the next ShowEditDialogInternal
            // start from a fresh window.
            dialog.Closed -= dialog_Closed;
            dialog = null;

            if(isReadOnly)
            {
                CancelEdit();
            }
            else
            {
                EndEdit();
            }
        }

        protected override object GetControlValue()
        {
            return PropertyEntry.CurrentValue;
        }

        protected override void UpdateInlineEditControl(object newValue)
        {
            // Strings are shown as they are, and any other value goes through ValueToString.
            if(newValue is string)
            {
                Control.Text = newValue as string;
            }
            else
            {
                Control.Text = ValueToString(newValue);
            }
        }

        protected override FrameworkElement CreateInlineEditControl()
        {
            // The inline box is read-only, so edits happen only through the dialog.
            return new LabelTextBox()
                                   {
                                       Margin = new Thickness(0.0), 
                                       BorderThickness = new Thickness(0.0),
                                       HorizontalAlignment = HorizontalAlignment.Stretch,
                                       IsReadOnly = true
                                   };
        }
    }
}
