/*
 * Property grid editor for string-like values. It provides an inline LabelTextBox and, for string
 * properties, a multiline dialog opened from a shared "..." button. The dialog starts from the
 * inline text or from the current object. When it closes, OK writes the dialog's text inline and
 * ends the edit, while Cancel, or any close on a read-only property, cancels it.
 * PrepareExecuteDefaultAction makes the next inline update select all the text.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using CALNOREN.ComponentModel;

namespace CALNOREN.Xaml.UI.Controls
{
    public class StringValueEditor : PropertyGridEditor
    {
        LabelTextBox inlineEditor = null;
        ChildWindow dialog = null;
        Button button = null;
        /// <summary>
        /// True when the descriptor is read-only or not writable. The dialog then opens read-only
        /// and its result is discarded.
        /// </summary>
        private bool isReadOnly = false;

        public StringValueEditor(CALNORENPropertyDescriptor descriptor)
            : base(descriptor)
        {
            isReadOnly = descriptor.IsReadOnly || !descriptor.CanWrite;
            // Each editor has one button, and GetDialogEditButton returns it every time. The value
            // control therefore adds and removes its handlers on this same instance.
            button = new Button();
            button.Margin = new Thickness(0);
            button.Padding = new Thickness(4, 1, 4, 1);
            button.Content = "...";
        }

        public override Button GetDialogEditButton()
        {
            return button;
        }

        public override bool SupportsEditDialog
        {
            get
            {
                // Only properties of type string get the dialog; every other type is edited inline
                // only.
                return Descriptor.PropertyType == typeof(string);
            }
        }

        /// <summary>
        /// Closes any open dialog first so only one exists, then starts from the inline text while
        /// the row is being edited inline and from the current object otherwise.
        /// </summary>
        protected override void ShowEditDialogInternal()
        {
            if (dialog != null) dialog.Close();

            if (inlineEditor == null || !IsEditing)
            {
                // A null Object shows as empty text.
                dialog = new MultilineStringEditorDialog(Convert.ToString(Object))
                    {
                        Title = "Edit - " + Descriptor.Name,
                        ReadOnly = isReadOnly
                    };
            }
            else
            {
                dialog = new MultilineStringEditorDialog(inlineEditor.Text)
                {
                    Title = "Edit - " + Descriptor.Name,
                    ReadOnly = isReadOnly
                };
            }

            dialog.Closed += new EventHandler(dialog_Closed);
            dialog.Show();
        }

        public override void PrepareExecuteDefaultAction()
        {
            ShouldSelectAllText = true;
        }

        protected override FrameworkElement CreateInlineEditControl()
        {
            if (Descriptor.PropertyType == typeof(string))
            {
                // For string properties the inline box accepts Enter as a newline; other types get
                // a single-line box.
                inlineEditor = new LabelTextBox() { AcceptsReturn = true };
            }
            else
            {
                inlineEditor = new LabelTextBox();
            }

            return inlineEditor;
        }

        protected override void InitializeInlineEditControl()
        {
            // When Object is null, the new box stays empty.
            if (Object != null) inlineEditor.Text = Object.ToString();
        }

        protected override object GetControlValue()
        {
            // Returns the raw text, with no conversion done here.
            return inlineEditor.Text;
        }

        protected override void UpdateInlineEditControl(object newValue)
        {
            // Before the first edit there is no inline editor to update; it starts from Object.
            if (inlineEditor == null) return;

            // A char value of '\0' is shown as empty text, and any other char is shown as itself.
            // Values that are neither char nor string go through ValueToString.
            if (newValue is char)
            {
                if ((char)newValue == '\0')
                {
                    inlineEditor.Text = string.Empty;
                }
                else
                {
                    inlineEditor.Text = newValue.ToString();
                }
            }
            else if (newValue is string)
            {
                inlineEditor.Text = (string)newValue;
            }
            else
            {
                inlineEditor.Text = ValueToString(newValue);
            }

            // The select-all request is used up by the first update after it is set.
            if (ShouldSelectAllText)
            {
                inlineEditor.SelectAll();
                ShouldSelectAllText = false;
            }
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // The handler is detached and the field is cleared before the edit ends. A later
            // ShowEditDialog then starts a fresh dialog and does not close this one again.
            dialog.Closed -= new EventHandler(dialog_Closed);

            MultilineStringEditorDialog stringDialog = dialog as MultilineStringEditorDialog;
            dialog = null;

            if (isReadOnly)
            {
                this.CancelEdit();
                return;
            }

            if (stringDialog.DialogResult == true)
            {
                // The inline text is updated first, since EndEdit reads the value back from the
                // inline editor, which is made here if the row was never edited inline.
                ((TextBox)InlineEditControl).Text = stringDialog.Value;
                EndEdit();
            }
            else
            {
                this.CancelEdit();
            }
        }
    }
}
