/*
 * Property-grid editor for collection-valued properties: it shows a read-only summary of element
 * type name and item count, and a "..." button that opens a dialog to edit the collection. The
 * element type comes from an array's element type or from the return type of the collection's Item
 * indexer; string elements get StringCollectionEditorDialog, all others CollectionEditorDialog.
 * The dialog writes the property itself, so this editor reports no control value and, on close,
 * either has the dialog commit and then ends its own edit, or cancels.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using CALNOREN.ComponentModel;
using CALNOREN.Resources;

namespace CALNOREN.Xaml.UI.Controls
{
    /// <summary>
    /// Provides editing capabilities through a <see cref="CollectionEditorDialog"/>.
    /// Supports all collection type whose element type has a default constructor.
    /// <remarks>
    /// Subclasses of the following classes are verified to work
    /// List&lt;&gt;, Collection&lt;&gt;, ObservableCollection&lt;&gt;.
    /// </remarks>
    /// </summary>
    public class CollectionValueEditor : PropertyGridEditor
    {
        /// <summary>
        /// At most one dialog is tracked; opening another closes the previous one first.
        /// </summary>
        private IEditorDialog dialog;
        private Button button;
        /// <summary>
        /// Captured once at construction; a read-only property always cancels when the dialog
        /// closes.
        /// </summary>
        private bool isReadOnly;

        public CollectionValueEditor(CALNORENPropertyDescriptor descriptor)
            : base(descriptor)
        {
            Guard.ArgumentNotNull(descriptor, "descriptor");

            isReadOnly = descriptor.IsReadOnly;
            button = new Button();
            button.Margin = new Thickness(0);
            button.Padding = new Thickness(4 , 1 , 4 , 1 );
            button.Content = "...";
            // The collection is written by the dialog through the property entry, and
            // GetControlValue returns null, so the base editor's own value write is turned off.
            base.SkipSetValue = true;     // always won't setValue
        }

        protected override System.Windows.FrameworkElement CreateInlineEditControl()
        {
            // Read-only, since the text is only the summary set by UpdateInlineEditControl.
            return new LabelTextBox()
            {
                Margin = new Thickness( 0 ),
                BorderThickness = new Thickness( 0 ),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                IsReadOnly = true
            };

        }

        public override Button GetDialogEditButton()
        {
            return button;
        }

        public override bool SupportsEditDialog
        {
            get { return true; }
        }

        protected override void ShowEditDialogInternal()
        {
            if (dialog != null)
            {
                dialog.Close();
            }

            Type collectionPropertyType = PropertyEntry.Descriptor.Property.PropertyType;
            Type elementType = null;
            
            // True for arrays, so int[] yields int; a List<Point> has no element type and falls to
            // the indexer, whose return type is Point, so a property named Item is required.
            if ( collectionPropertyType.HasElementType )
            {
                elementType = collectionPropertyType.GetElementType();
            }
            else
            {
                // Alternatively, we can use the item indexer property's return type as the element type.
                elementType = collectionPropertyType.GetProperty("Item").PropertyType;
            }

            if ( elementType == typeof(string) )
            {
                dialog = new StringCollectionEditorDialog(PropertyEntry);
            }
            else
            {
                dialog = new CollectionEditorDialog(PropertyEntry , elementType);
            }
            // Subscribed before Show so the close is always observed.
            dialog.Closed += CollectionEditorDialog_Closed;

            dialog.Show();
        }

        protected override object GetControlValue()
        {
            return null;
        }

        protected override void UpdateDisplayControl(object newValue)
        {
            Type collectionPropertyType = PropertyEntry.Descriptor.Property.PropertyType;
            Type elementType = null;

            if ( collectionPropertyType.HasElementType )
            {
                elementType = collectionPropertyType.GetElementType();
            }
            else
            {
                // Alternatively, we can use the item indexer property's return type as the element type.
                elementType = collectionPropertyType.GetProperty("Item").PropertyType;
            }

            // A null collection counts as 0; otherwise the value is read as IList, so a three-item
            // Point list formats the resource string with "Point" and 3.
            int count = newValue == null ? 0 : ((IList)newValue).Count;
            string text = ResourceProvider.GetString(StringKeys.CollectionValueEditor_TitleFormat , elementType.Name , count);
            
            base.UpdateDisplayControl(text);
        }

        protected override void UpdateInlineEditControl(object newValue)
        {	
            Type collectionPropertyType = PropertyEntry.Descriptor.Property.PropertyType;
            Type elementType = null;

            if ( collectionPropertyType.HasElementType )
            {
                elementType = collectionPropertyType.GetElementType();
            }
            else
            {
                // Alternatively, we can use the item indexer property's return type as the element type.
                elementType = collectionPropertyType.GetProperty("Item").PropertyType;
            }

            int count = newValue == null ? 0 : ((IList)newValue).Count;
            string text = ResourceProvider.GetString(StringKeys.CollectionValueEditor_TitleFormat , elementType.Name , count);

            ((TextBox)InlineEditControl).Text = text;
        }

        private void CollectionEditorDialog_Closed( object sender, EventArgs e )
        {
            // Unhooked and the field cleared first, so a later ShowEditDialogInternal does not
            // close this finished dialog again.
            dialog.Closed -= CollectionEditorDialog_Closed;
            ICancellableEditorDialog cancellable = dialog as ICancellableEditorDialog;
            dialog = null;

            if ( cancellable != null )
            {
                if ( isReadOnly )
                {
                    // readonly properties should not call EndEdit (Abort instead)
                    CancelEdit();
                    return;
                }

                // DialogResult is nullable, so only an explicit true commits; false or null
                // cancel.
                if ( cancellable.DialogResult == true )
                {
                    cancellable.EndEdit();
                    this.EndEdit();
                }
                else
                {
                    CancelEdit();
                }
            }
            else
            {
                // A dialog without a cancel result always commits unless the property is
                // read-only.
                var editorDialog = sender as IEditorDialog;

                if ( isReadOnly )
                {
                    // readonly properties should not call EndEdit (Abort instead)
                    CancelEdit();
                    return;
                }

                editorDialog.EndEdit();
                this.EndEdit();
            }
        }
    }
}
