/*
 * Edits a collection property of a property grid entry on a working copy, so the grid and buttons
 * never touch the real value until EndEdit. The constructor copies the entry's list, or a new
 * empty array or list when the value is null, into an ObservableCollection bound to the data grid,
 * wrapping value-type elements in ValueTypeItem<T> so the inner property grid has a Value property
 * to edit. Add, remove and move buttons change only the copy and then rebind through ResetList.
 * EndEdit writes the copy back, and currentInstances lets ValueTypeCategoryAttribute name the
 * value category after the most recently opened dialog's element type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using CALNOREN.ComponentModel;

namespace CALNOREN.Xaml.UI.Controls
{
    public partial class CollectionEditorDialog : PropertyGridDialog, IEditorDialog
    {
        /// <summary>
        /// Shared by every dialog: the constructor adds the instance, Unloaded removes it, and
        /// ValueTypeCategoryAttribute reads the last entry.
        /// </summary>
        internal static List<CollectionEditorDialog> currentInstances = new List<CollectionEditorDialog>();
        internal Type elementType;
        private PropertyGridEntry _propertyGridEntry;
        /// <summary>
        /// The list being edited, or the new empty array or list when the property was null; for
        /// arrays it only supplies the starting items, because EndEdit builds a new array.
        /// </summary>
        private IList originalTarget;
        /// <summary>
        /// True when the entry had no value, which makes EndEdit assign the filled list to the
        /// property instead of refilling an existing one.
        /// </summary>
        private bool isNew;
        private bool isArray;
        /// <summary>
        /// Working copy bound to the grid: ValueTypeItem&lt;T&gt; wrappers for value types,
        /// otherwise the same element references as the original, so property edits on a reference
        /// element reach the original object at once.
        /// </summary>
        private IList InternalList;

        /// <summary>
        /// Parameterless form exists only for the designer; outside design mode it throws.
        /// </summary>
        public CollectionEditorDialog()
        {
            if ( ! DesignerProperties.IsInDesignTool )
            {
                throw new Exception();
            }
        }

        public CollectionEditorDialog(PropertyGridEntry propertyGridEntry, Type targetElementType)
        {
            Guard.ArgumentNotNull(targetElementType, "targetElementType");

            // Registered before InitializeComponent, so while this dialog is open it is the last
            // entry ValueTypeCategoryAttribute finds.
            currentInstances.Add(this);
            Unloaded += CollectionEditorDialog_Unloaded;
            InitializeComponent();

            PropertyGrid.ValueChanged += Descriptor_ValueChanged;
            elementType = targetElementType;
            _propertyGridEntry = propertyGridEntry;
            Title = "Edit - " + propertyGridEntry.Name;
            
            isNew = null == propertyGridEntry.CurrentValue;
            isArray = propertyGridEntry.Descriptor.PropertyType.IsArray;
            
            if ( isNew )
            {
                if ( isArray )
                {
                    // A zero-length array gives the copy loop below nothing to add.
                    originalTarget = Array.CreateInstance(elementType, 0);
                }
                else
                {
                    // Needs a public parameterless constructor on the property type; a result that
                    // is not an IList becomes null.
                    originalTarget = Activator.CreateInstance(propertyGridEntry.Descriptor.PropertyType) as IList;
                }
            }
            else
            {
                originalTarget = propertyGridEntry.CurrentValue as IList;
            }

            Type generic = typeof(ObservableCollection<>);
            // A boxed value has nothing the inner grid can edit, so each value is wrapped; for
            // example int[] {3, 5} becomes an ObservableCollection<ValueTypeItem<int>> whose items
            // hold Value 3 and Value 5.
            if ( elementType.IsValueType )
            {
                PropertyGrid.IsDescriptionVisible =  false ;
                Type itemType = typeof(ValueTypeItem<>);
                Type closedItemType = itemType.MakeGenericType(new Type[] { elementType });
                Type collectionType = generic.MakeGenericType(new Type[] { closedItemType });
                InternalList = (IList)Activator.CreateInstance(collectionType);
                dtgCollection.ItemsSource = InternalList;

                foreach ( object item in originalTarget )
                {
                    object valueTypeObject = CreateValueTypeItem();
                    SetValueTypeValue(valueTypeObject, item);
                    InternalList.Add(valueTypeObject);
                }
            }
            else
            {
                PropertyGrid.DefaultLabelWidth = new GridLength(150);
                Type collectionType = generic.MakeGenericType(new Type[] { elementType });
                InternalList = (IList)Activator.CreateInstance(collectionType);
                dtgCollection.ItemsSource = InternalList;

                // Reference elements are copied by reference, not cloned.
                foreach ( object item in originalTarget )
                {
                    InternalList.Add(item);
                }
            }
        }

        /// <summary>
        /// Commits the working copy; CollectionValueEditor calls it when the dialog closes with a
        /// result to keep, followed by its own EndEdit.
        /// </summary>
        public void EndEdit()
        {
            if ( isArray )
            {
                int count = InternalList.Count;
                // Built at the copy's current length, so adds and removals show: three rows give a
                // three-element array, unwrapped from ValueTypeItem when needed.
                Array array = Array.CreateInstance(elementType, count);
                for ( int i = 0 ; i < count ; ++i )
                {
                    if ( elementType.IsValueType )
                    {
                        array.SetValue(GetValueTypeValue(InternalList[i]), i);
                    }
                    else
                    {
                        array.SetValue(InternalList[i], i);
                    }
                }
                _propertyGridEntry.SetPropertyValue(array);
            }
            else
            {
                // An existing list is cleared and refilled in place, so the property keeps the
                // same instance and no SetPropertyValue is needed.
                if ( ! isNew )
                {
                    originalTarget.Clear();
                    foreach ( object item in InternalList )
                    {
                        if ( elementType.IsValueType )
                        {
                            originalTarget.Add(GetValueTypeValue(item));
                        }
                        else
                        {
                            originalTarget.Add(item);
                        }
                    }
                }
                else
                {
                    foreach ( object item in InternalList )
                    {
                        if ( elementType.IsValueType )
                        {
                            originalTarget.Add(GetValueTypeValue(item));
                        }
                        else
                        {
                            originalTarget.Add(item);
                        }
                    }
                    // Only a newly created list has to be assigned to the property.
                    _propertyGridEntry.SetPropertyValue(originalTarget);
                }
            }
        }

        /// <summary>
        /// The element type is known only at run time, so the wrapper type is closed by reflection;
        /// its Value starts at default(T).
        /// </summary>
        private object CreateValueTypeItem()
        {
            Type itemType = typeof(ValueTypeItem<>);
            Type closedItemType = itemType.MakeGenericType(new Type[] { elementType });
            return Activator.CreateInstance(closedItemType);
        }

        /// <summary>
        /// Reads and writes go through the property named Value found by reflection, so the value
        /// must be assignable to T.
        /// </summary>
        private static void SetValueTypeValue(object valueTypeInstance, object value)
        {
            PropertyInfo valueProperty = valueTypeInstance.GetType().GetProperty("Value");
            valueProperty.SetValue(valueTypeInstance, value, null);
        }

        private static object GetValueTypeValue(object valueTypeInstance)
        {
            PropertyInfo valueProperty = valueTypeInstance.GetType().GetProperty("Value");
            return valueProperty.GetValue(valueTypeInstance, null);
        }

        /// <summary>
        /// Setting ItemsSource to null and back forces every row to regenerate, refreshing row
        /// index headers and ToString tooltips from LoadingRow; the selection is saved first
        /// because rebinding clears it.
        /// </summary>
        private void ResetList()
        {
            object selectedItem = dtgCollection.SelectedItem;
            dtgCollection.ItemsSource = null;
            dtgCollection.ItemsSource = InternalList;
            dtgCollection.SelectedItem = selectedItem;
        }

        /// <summary>
        /// Any edit in the inner property grid rebuilds the list, because member text comes from
        /// ToString and is not bound to change notification. The rebuild waits until the edit has
        /// been committed, as it replaces the inner grid's rows.
        /// </summary>
        private void Descriptor_ValueChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(ResetList);
        }

        private void CollectionEditorDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            currentInstances.Remove(this);
        }

        /// <summary>
        /// The first newly selected row becomes the inner property grid's object; with no selection
        /// the grid is cleared.
        /// </summary>
        private void dtgCollection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ( e.AddedItems.Count > 0 )
            {
                PropertyGrid.SelectedObject = e.AddedItems[ 0 ];
            }
            else
            {
                PropertyGrid.SelectedObject = null;
            }
        }

        private void dtgCollection_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            DataGridRow row = e.Row;

            // The header shows the zero-based row index from GetIndex, which is why reordering
            // needs ResetList.
            row.Header = new TextBlock() { 
                Text = e.Row.GetIndex().ToString(System.Globalization.CultureInfo.CurrentCulture),
                Margin = new Thickness(-1,0,2,0),
            };

            // Expects the first column's cell content to be a TextBlock.
            TextBlock cell = dtgCollection.Columns[0].GetCellContent(row) as TextBlock;
            cell.SetValue(ToolTipService.ToolTipProperty, row.DataContext.ToString());
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Only OK sets DialogResult to true, the value a closing editor can test before
            // committing.
            DialogResult = true;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                object item = null;
                if ( elementType.IsValueType )
                {
                    item = CreateValueTypeItem();
                }
                else
                {
                    // Reference elements need a public parameterless constructor; without one the
                    // message below is shown and nothing is added.
                    ConstructorInfo info = elementType.GetConstructor(Type.EmptyTypes);
                    if ( info == null )
                    {
                        throw new Exception("No default constructor found.");
                    }
                    item = info.Invoke(null);
                }

                InternalList.Add(item);
                ResetList();
                dtgCollection.SelectedItem = item;
            }
            catch(Exception ex )
            {
                // ConstructorInfo.Invoke wraps a throwing constructor in a
                // TargetInvocationException, so the inner message is the one that explains the
                // failure.
                if ( ex.InnerException != null )
                {
                    new PropertyGridError(ex.InnerException.Message).Show();
                }
                else
                { 
                    new PropertyGridError(ex.Message).Show();
                }
            }
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if ( dtgCollection.SelectedIndex >= 0 )
                {
                    // After removal the first remaining item is selected, so the inner grid keeps
                    // showing an element while any are left.
                    InternalList.Remove(dtgCollection.SelectedItem);
                    ResetList();
                    if ( InternalList.Count > 0 )
                    {
                        dtgCollection.SelectedItem = InternalList[ 0 ];
                    }
                }
            }
            catch(Exception ex )
            {
                if ( ex.InnerException != null )
                {
                    new PropertyGridError(ex.InnerException.Message).Show();
                }
                else
                {
                    new PropertyGridError(ex.Message).Show();
                }
            }
        }

        private void MoveUpButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Index 0 is excluded, as the first row cannot move up; for example the item at 2
                // is removed and reinserted at 1, then reselected after rebinding.
                if ( dtgCollection.SelectedIndex > 0 )
                {
                    object selectedItem = dtgCollection.SelectedItem;
                    int selectedIndex = InternalList.IndexOf(selectedItem);
                    InternalList.Remove(selectedItem);
                    selectedIndex -= 1;
                    InternalList.Insert(selectedIndex, selectedItem);
                    ResetList();
                    dtgCollection.SelectedItem = selectedItem;
                }
            }
            catch(Exception ex )
            {
                if ( ex.InnerException != null )
                {
                    new PropertyGridError(ex.InnerException.Message).Show();
                }
                else
                {
                    new PropertyGridError(ex.Message).Show();
                }
            }
        }

        private void MoveDownButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The last row is excluded; in a four-item list the item at 1 is removed, leaving
                // three, and reinserted at 2.
                if ( dtgCollection.SelectedIndex >= 0 && dtgCollection.SelectedIndex < InternalList.Count - 1 )
                {
                    object selectedItem = dtgCollection.SelectedItem;
                    int selectedIndex = InternalList.IndexOf(selectedItem);
                    InternalList.Remove(selectedItem);
                    selectedIndex += 1;
                    InternalList.Insert(selectedIndex, selectedItem);
                    ResetList();
                    dtgCollection.SelectedItem = selectedItem;
                }
            }
            catch(Exception ex )
            {
                if ( ex.InnerException != null )
                {
                    new PropertyGridError(ex.InnerException.Message).Show();
                }
                else
                {
                    new PropertyGridError(ex.Message).Show();
                }
            }
        }

        /// <summary>
        /// Forwards IEditorDialog.Closed to the base dialog's Closed event, so interface
        /// subscribers hear the real close.
        /// </summary>
        event EventHandler IEditorDialog.Closed
        {
            add
            {
                base.Closed += value;
            }
            remove
            {
                base.Closed -= value;
            }
        }

        void IEditorDialog.Show()
        {
            Show();
        }

        void IEditorDialog.Close()
        {
            Close();
        }
    }

    #region ValueTypeItem CategoryAttribute
    /// <summary>
    /// This sealed class defines an wrapper for "value types" inside of CollectionEditorDialog.
    /// The .Value carries a category attribute whose category result is dynamically determined 
    /// by the elementType of the most recently opened CollectionEditorDialog.
    /// </summary>
    internal sealed class ValueTypeItem<T> : NotifiableObject
    {
        private T _value;

        public ValueTypeItem()
            : base()
        {
        }

        [Browsable(false)]
        public int Index{ get; set; }

        /// <summary>
        /// The attribute makes this property's category read as the element type name of the open
        /// dialog.
        /// </summary>
        [ValueTypeCategory("ValueType")]
        public T Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                OnPropertyChanged(() => Value);
            }
        }

        /// <summary>
        /// Supplies the row text and tooltip shown for wrapped values.
        /// </summary>
        public override string ToString()
        {
            return Value.ToString();
        }
    }

    /// <summary>
    /// This sealed class defines a category attribute that reports the element type name of the current collection editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class ValueTypeCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// The given category is the fallback used when no dialog is open.
        /// </summary>
        public ValueTypeCategoryAttribute(string category)
            : base(category)
        {
        }

        // Overrides the default CategoryAttribute behavior to use the element type name of the open dialog.
        protected override string GetLocalizedString(string value)
        {
            // The last registered instance is the most recently constructed dialog still loaded;
            // with none the passed category, such as "ValueType", is returned.
            CollectionEditorDialog dialog = CollectionEditorDialog.currentInstances.LastOrDefault();
            if ( dialog != null )
            {
                return dialog.elementType.Name;
            }
            return value;
        }
    }
    #endregion
}
