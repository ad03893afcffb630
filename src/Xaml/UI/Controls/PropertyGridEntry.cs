using CALNOREN.ComponentModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using ParenthesizePropertyNameAttribute = CALNOREN.ComponentModel.ParenthesizePropertyNameAttribute;

namespace CALNOREN.Xaml.UI.Controls
{
    /// <summary>
    /// Represents an entry of the <see cref="PropertyGrid"/> control. This entry
    /// is internal to the implementation of the Property Grid.
    /// </summary>
    public sealed class PropertyGridEntry : DependencyObject, IPropertyGridItem
    {
        /// <summary>
        /// Set only while Descriptor.SetValue runs. When this entry's own write raises
        /// PropertyChanged, Value_PropertyChanged sees the flag and skips refreshing it.
        /// </summary>
        private bool IsInPropertySet;
        private PropertyGrid _propertyGrid;
        private object _currentValue = null;
        /// <summary>
        /// Value_PropertyChanged looks up child entries here by descriptor name, to refresh the one
        /// whose property changed.
        /// </summary>
        private Collection<PropertyGridEntry> children = new Collection<PropertyGridEntry>();
        private bool _isVisible = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyGridEntry"/> class.
        /// </summary>
        public PropertyGridEntry()
        {
        }

        /// <summary>
        /// Gets the descriptor.
        /// </summary>
        /// <value>The descriptor.</value>
        internal CALNORENPropertyDescriptor Descriptor { get; set; }
        /// <summary>
        /// Gets or sets the control containing the <see cref="PropertyGridEntry"/>.
        /// </summary>
        /// <value>The parent property grid.</value>
        internal PropertyGrid PropertyGrid
        {
            get
            {
                return _propertyGrid;
            }
            set
            {
                _propertyGrid = value;
            }
        }

        /// <summary>
        /// Gets the current value.
        /// </summary>
        /// <value>The current value.</value>
        internal object CurrentValue
        {
            get
            {
                return _currentValue;
            }
            private set
            {
                // Hooks PropertyChanged on the owning instance and on the value, so a change
                // raised by either can refresh the matching child entry. The old value is unhooked
                // and the instance's handler replaced, so each keeps one handler from this entry.
                var instance = _currentValue as INotifyPropertyChanged;
                if (instance != null)
                {
                    instance.PropertyChanged -= new PropertyChangedEventHandler(Value_PropertyChanged);
                }
                _currentValue = value;
                instance = Instance as INotifyPropertyChanged;
                if (instance != null)
                {
                    instance.PropertyChanged -= new PropertyChangedEventHandler(Value_PropertyChanged);
                    instance.PropertyChanged += new PropertyChangedEventHandler(Value_PropertyChanged);
                }
                instance = value as INotifyPropertyChanged;
                if (instance != null)
                {
                    instance.PropertyChanged += new PropertyChangedEventHandler(Value_PropertyChanged);
                }
            }
        }


        /// <summary>
        /// Gets or sets the margin column.
        /// </summary>
        /// <value>The margin column.</value>
        internal Border MarginColumn { get; private set; }

        /// <summary>
        /// Gets or sets the label control.
        /// </summary>
        /// <value>The label control.</value>
        internal PropertyGridLabelControl LabelControl { get; private set; }
        /// <summary>
        /// Gets or sets the value control.
        /// </summary>
        /// <value>The value control.</value>
        internal PropertyGridValueControl ValueControl { get; private set; }

        /// <summary>
        /// Gets or sets the editor.
        /// </summary>
        internal PropertyGridEditor Editor { get; private set; }

        #region IPropertyGridEntry Members
        /// <summary>
        /// Gets the index of the row.
        /// </summary>
        /// <value>The index of the row.</value>
        public int RowIndex { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets the category of the entry.
        /// </summary>
        /// <value>The category.</value>
        public string Category { get; set; }

        /// <summary>
        /// Gets the name of the entry.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets the display name of the entry.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets the description of the entry.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }

        /// <summary>
        /// Gets a value indicating whether this item is visible.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this item is visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            set
            {
                // Needs MarginColumn, LabelControl and ValueControl, so set it only after
                // Initialize has returned true.
                _isVisible = value;
                if (_isVisible)
                {
                    MarginColumn.Visibility = Visibility.Visible;
                    LabelControl.Visibility = Visibility.Visible;
                    ValueControl.Visibility = Visibility.Visible;
                }
                else
                {
                    MarginColumn.Visibility = Visibility.Collapsed;
                    LabelControl.Visibility = Visibility.Collapsed;
                    ValueControl.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is editor focused.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is editor focused; otherwise, <c>false</c>.
        /// </value>
        public bool IsEditorFocused
        {
            get;
            set;
        }
        #endregion

        #region IPropertyGridItem Members

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public object Instance { get; set; }
 
        /// <summary>
        /// Executes the default action of the entry.
        /// </summary>
        public void ExecuteDefaultAction()
        {
            // Read-only entries ignore the default action. For editable ones the editor is
            // prepared, put into edit mode, then runs its action, in that order.
            if (!Descriptor.IsReadOnly)
            {
                Editor.PrepareExecuteDefaultAction();
                Editor.BeginEdit();
                Editor.ExecuteDefaultAction();
            }
        }

        /// <summary>
        /// Marks the item as selected.
        /// </summary>
        public void Select()
        {
            IsSelected = true;
            UpdateLabelState();

            // Edit mode starts on selection only when the entry is active and the label asked for
            // the editor. OnToggleEditor sets IsEditorFocused before it calls Select.
            if (IsActive && IsEditorFocused && !Descriptor.IsReadOnly)
            {
                Editor.BeginEdit();
            }
        }

        /// <summary>
        /// Marks the item as unselected.
        /// </summary>
        public void Deselect()
        {
            IsSelected = false;

            // Null checks let Deselect run after OnRemoved has cleared the label and the editor.
            if (LabelControl != null)
            {
                LabelControl.IsTabStop = false;
                UpdateLabelState();
            }

            if (Editor != null)
            {
                if (Editor.SupportsEditDialog)
                {
                    // Hides the dialog button that Activate shows for editors that support an edit
                    // dialog.
                    ValueControl.ShowDialogEditButton(false);
                }

                if (Editor.IsEditing)
                {
                    Editor.EndEdit();
                }
            }

            IsActive = false;
        }

        /// <summary>
        /// Activates the item.
        /// </summary>
        public void Activate()
        {
            // The guard keeps a repeated Activate from refocusing the label. The grid is told to
            // select this entry every time.
            if (!IsActive)
            {
                IsActive = true;
                LabelControl.IsTabStop = true;
                LabelControl.Focus();

                if (Editor.SupportsEditDialog)
                {
                    ValueControl.ShowDialogEditButton(true);
                }
            }

            PropertyGrid.SelectItem(this);
        }

        /// <summary>
        /// Called when entry is removed.
        /// </summary>
        public void OnRemoved()
        {
            // Deselect has its own try so that if it fails, the editor is still released and
            // ValueError is still unsubscribed.
            try
            {
                Deselect();
            }
            catch (Exception)
            {
                //we need to be able to cleanup if an exception is thrown
            }
            
            try
            {
                // The handlers hooked by CurrentValue come off, so the objects shown no longer
                // keep this entry alive.
                CurrentValue = null;
                INotifyPropertyChanged instance = Instance as INotifyPropertyChanged;
                if (instance != null)
                {
                    instance.PropertyChanged -= new PropertyChangedEventHandler(Value_PropertyChanged);
                }

                Editor = null;
                LabelControl = null;

                if (Descriptor != null)
                {
                    // Detaching stops the descriptor from calling Descriptor_ValueError, which
                    // uses Editor, after Editor is null.
                    Descriptor.ValueError -= Descriptor_ValueError; 
                    Descriptor = null;
                }
            }
            catch (Exception)
            {
                //errors at this point should not prevent the user from continuing
                //to work
            }
        }

        /// <summary>
        /// Initializes the entry..
        /// </summary>
        public bool Initialize()
        {
            //no descriptor is available to create the editor.
            if (Descriptor == null)
            {
                // Returns false when there is no descriptor, no editor, or no label. A caller
                // should not show an entry that returned false.
                return false;
            }

            Descriptor.ValueError += Descriptor_ValueError;

            Editor = Descriptor.GetEditor() as PropertyGridEditor;

            //no editor was able to be created
            if (Editor == null)
            {
                return false;
            }

            // The value is read once and used both as CurrentValue and for Editor.Initialize, so
            // both start from the same value.
            object propValue = Descriptor.GetValue(Instance);
            //assign current value
            CurrentValue = propValue;

            // PropertyGrid must be set before Initialize: the value control receives it, and the
            // margin copies its Background.
            CreateValueControl();
            MarginColumn = new Border() { Background = PropertyGrid.Background };

            // PropertyEntry is assigned before Editor.Initialize so the editor can reach this
            // entry while it sets itself up.
            Editor.PropertyEntry = this;

            //Setup the editor, called after all contructor initialization steps have been completed. 
            Editor.Initialize(propValue);

            // The label comes last. It reads Descriptor.IsReadOnly and the parenthesize attribute
            // through the entry.
            CreateLabel();

            if (LabelControl == null)
            {
                //destroy the editor because label control was not able to be created.
                Editor = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates the editor's value to match the underlying property.
        /// </summary>
        public void Refresh()
        {
            // Does nothing before Initialize succeeds or after OnRemoved has cleared the
            // descriptor.
            if (Descriptor == null || Editor == null)
            {
                return;
            }

            object newValue = GetPropertyValue();
            // The editor is updated only when ControlUtil.AreValuesEqual reports a change, which
            // avoids redundant pushes into the editor.
            if (IsDifferentValue(newValue))
            {
                CurrentValue = newValue;
                Editor.Object = newValue;
            }
        }
        #endregion

        /// <summary>
        /// Leaving the editor returns focus to the label, so keyboard navigation continues from the
        /// row.
        /// </summary>
        internal void EndEdit()
        {
            IsEditorFocused = false;
            if (LabelControl != null)
            {
                LabelControl.Focus();
            }
        }

        #region Value Property Accessors
        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <returns>returns the value of the property</returns>
        internal object GetPropertyValue()
        {
            return Descriptor.GetValue(Instance);
        }

        /// <summary>
        /// Reloads the current value from the property and schedules a refresh.
        /// </summary>
        internal void ResetPropertyValue()
        {
            // CurrentValue and the editor are updated at once. The deferred Refresh changes the
            // editor once more only if the property has moved by the time it runs.
            object newValue = GetPropertyValue();
            CurrentValue = newValue;
            Editor.Object = newValue;
            Dispatcher.BeginInvoke(() => Refresh());
        }

        /// <summary>
        /// Performs a set back to the property
        /// </summary>
        internal void SetPropertyValue(object value)
        {
            // if the value is unchanged, we don't need to set it.

            if (!ControlUtil.AreValuesEqual(CurrentValue, value))
            {
                // A read-only property is not written, but the refresh below still runs, so the
                // editor goes back to the actual value.
                if (!Descriptor.IsReadOnly)
                {
                    IsInPropertySet = true;
                    try
                    {
                        Descriptor.SetValue(Instance, value);
                    }
                    finally
                    {
                        // Cleared in finally, so a throwing setter cannot leave later change
                        // notifications suppressed.
                        IsInPropertySet = false;
                    }
                }

                // We want the displayed value to always match the actual value,
                // so we'll refresh on any attempted set. This handles custom editors
                // that may modify the value 
                Dispatcher.BeginInvoke(() => Refresh());
            }
        }
        #endregion

        /// <summary>
        /// Updates the label visual state.
        /// </summary>
        private void UpdateLabelState()
        {
            // Requires LabelControl and Descriptor to be set.
            LabelControl.UpdateVisualState(IsSelected, IsActive, Descriptor.IsReadOnly);
        }

        private bool IsDifferentValue(object newValue)
        {
            return !ControlUtil.AreValuesEqual(CurrentValue, newValue);
        }


        private void CreateValueControl()
        {
            var valueControl = new PropertyGridValueControl()
            {
                PropertyGrid = PropertyGrid
            };

            valueControl.Initialize(this);
            ValueControl = valueControl;
        }

        /// <summary>
        /// Creates the label control.
        /// </summary>
        private void CreateLabel()
        {
            String displayName = Descriptor.DisplayName;

            var parenthesizeAttribute = Descriptor.GetAttribute<ParenthesizePropertyNameAttribute>(); 
            if(parenthesizeAttribute !=null && parenthesizeAttribute.NeedParenthesis){

                // For example, a display name of Name shows as (Name).
                displayName = "(" + displayName + ")";
            }

            LabelControl = new PropertyGridLabelControl()
            {
                LabelText = displayName
            };

            LabelControl.Initialize(this);
        }

        private void Descriptor_ValueError(object sender, ExceptionEventArgs e)
        {
            // Value errors from the descriptor are shown through the editor.
            Editor.ShowError(e.Exception);
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Value control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Value_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (children != null)
            {
                // Takes the first child whose descriptor name equals the changed property name. A
                // notification that names no child refreshes nothing.
                PropertyGridEntry child = children.FirstOrDefault(entry => entry.Descriptor.Name == e.PropertyName);
                if (child != null && !child.IsInPropertySet)
                {
                    child.Refresh();
                }
            }
        }
    }
}
