/*
 * Shows the value area of one property grid row. Its template supplies an indicator slot for
 * optional custom content and an action slot that holds the editor's "..." dialog button while the
 * button is shown. Initialize must give it its PropertyGridEntry before any mouse or button call,
 * because those calls read the entry without a check. A click on the dialog button opens the
 * entry's edit dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace CALNOREN.Xaml.UI.Controls
{
    [TemplatePart(Name = PART_ValueActionControl, Type = typeof(ContentControl))]
    [TemplatePart(Name = PART_ValueIndicatorControl, Type = typeof(ContentControl))]
    public class PropertyGridValueControl : ContentControl
    {
        public const string PART_ValueIndicatorControl = "ValueIndicatorControl";
        public const string PART_ValueActionControl = "ValueActionControl";

        private ContentControl valueIndicatorControl = null;
        private ContentControl valueActionControl = null;
        private PropertyGridEntry propertyEntry = null;

        private PropertyGrid _propertyGrid = null;
        internal PropertyGrid PropertyGrid { get { return _propertyGrid; } set { _propertyGrid = value; } }

        /// <summary>
        /// Content for the indicator slot. It is read only in OnApplyTemplate, so it must be set
        /// before the template is applied.
        /// </summary>
        internal object CustomContent { get; set; }

        public PropertyGridValueControl()
        {
            base.DefaultStyleKey = typeof(PropertyGridValueControl);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.IsTabStop = false;

            // The template must supply this part as a ContentControl, because it is used without a
            // null check. When there is no custom content, the part collapses and takes no space.
            valueIndicatorControl = GetTemplateChild(PART_ValueIndicatorControl) as ContentControl;
            valueIndicatorControl.Content = CustomContent;
            if (CustomContent == null)
            {
                valueIndicatorControl.Visibility = System.Windows.Visibility.Collapsed;
            }

            // This part may be absent; ShowDialogEditButton checks it before use.
            valueActionControl = GetTemplateChild(PART_ValueActionControl) as ContentControl;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // A writable row marks its editor focused before Activate. A read-only row is
            // activated first, and then its display control gets focus.
            if (!propertyEntry.Descriptor.IsReadOnly)
                propertyEntry.IsEditorFocused = true;
            propertyEntry.Activate();
            if (propertyEntry.Descriptor.IsReadOnly)
                propertyEntry.Editor.FocusDisplayControl();
        }

        internal void Initialize(PropertyGridEntry item)
        {
            propertyEntry = item;
        }

        private void HidePreviousEditor()
        {
            // Takes the dialog button off the row of the grid's active editor, if there is one.
            PropertyGridEditor activeEditor = this.PropertyGrid.ActiveEditor;
            if (activeEditor != null)
            {
                activeEditor.PropertyEntry.ValueControl.ShowDialogEditButton(false);
            }
        }
        internal void ShowDialogEditButton(bool show)
        {
            // The editor may return the same button instance every time. A null means the editor
            // has no dialog, so nothing changes.
            Button button = propertyEntry.Editor.GetDialogEditButton();
            if (button == null)
            {
                return;
            }
            if (show)
            {
                // Each show adds one Click subscription and each hide removes one. Removal works
                // because the new delegate names the same method on the same instance.
                button.Click += new RoutedEventHandler(ValueActionButton_Click);

                if (valueActionControl != null)
                {
                    valueActionControl.Content = button;
                }
            }
            else
            {
                button.Click -= new RoutedEventHandler(ValueActionButton_Click);

                if (valueActionControl != null)
                {
                    valueActionControl.Content = null;
                }
            }
        }

        private void ValueActionButton_Click(object sender, RoutedEventArgs e)
        {
            propertyEntry.Editor.ShowEditDialog();
        }
    }
}
