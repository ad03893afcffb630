using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using CALNOREN.ComponentModel;
using PasswordPropertyTextAttribute = CALNOREN.ComponentModel.PasswordPropertyTextAttribute;

namespace CALNOREN.Xaml.UI.Controls {
	/// <summary>
	/// Base class used for property editors.
	/// </summary>
	public abstract class PropertyGridEditor : ContentControl {

        KeyEventHandler keyDownHandler;
        /// <summary>
        /// True while the controls are being refreshed from a value, so control change events
        /// raised by that refresh do not write back to the property.
        /// </summary>
        bool skipCommitControlValue;
        /// <summary>
        /// When set, committing skips reading the control and only refreshes the display from the
        /// property.
        /// </summary>
        private bool skipSetValue;
        object _object;

        /// <summary>
        /// Gets the value from the control.
        /// </summary>
        protected abstract object GetControlValue();

        protected bool SkipSetValue
        {
            get { return skipSetValue; }
            set { skipSetValue = value; }
        }


        FrameworkElement _inlineEditControl;


        protected PropertyGridEditor(CALNORENPropertyDescriptor descriptor)
        {
			// Every other member dereferences Descriptor, so a null descriptor is rejected here.
			if (descriptor == null) throw new ArgumentNullException("descriptor");

			this.Descriptor = descriptor;
            // The handler is kept in one field so that AddHandler and RemoveHandler see the same
            // delegate instance.
            this.keyDownHandler = new KeyEventHandler(EditControl_KeyDown);
        }

		internal PropertyGridEntry PropertyEntry { get; set; }


        /// <summary>
        /// Gets the property descriptor associated with this editor.
        /// </summary>
        public CALNORENPropertyDescriptor Descriptor { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this editor is in edit mode.
        /// </summary>
        public bool IsEditing { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether text should be selected when the control enters edit mode.
        /// </summary>
        public bool ShouldSelectAllText { get; set; }

        /// <summary>
        /// Gets or sets the value of the property.
        /// </summary>
        public object Object { 
			get { return _object; }
            set {
                object oldValue = _object;
                _object = value;
                // Setting Object refreshes both controls but does not write to the property; only
                // committing does that.
                OnObjectPropertyChanged(oldValue, value);
            }
        }

        private PropertyGrid PropertyGrid
        {
            get
            {
                // Throws NullReferenceException if PropertyEntry has not been assigned.
                return PropertyEntry.PropertyGrid;
            }
        }

        /// <summary>
        /// Specifies the control to display when not editing.
        /// </summary>
        protected FrameworkElement DisplayControl { get; set; }

        /// <summary>
        /// Specifies the control to display when editing.
        /// </summary>
        protected FrameworkElement InlineEditControl 
        {
			get {
				// The edit control is created on first access, and the InitializeInlineEditControl
				// hook runs once per creation.
				if (_inlineEditControl == null) LoadInlineEditControl();
				return _inlineEditControl;
			}
		}

        /// <summary>
        /// Gets a value indicating whether to show the ellipsis button to launch
        /// a dropdown or propertygrid editor dialog.
        /// </summary>
        public virtual bool SupportsEditDialog
        {
            get { return false; }
        }

        /// <summary>
        /// Applies the template and resets the layout of the editor.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.BorderThickness = new Thickness(0);
            this.Margin = new Thickness(0);
            this.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            // Fixed row height. The grid rows assume an editor 18 units high.
            this.Height = 18;
            
        }

		/// <summary>
		/// Initializes the editor with the given property.
		/// </summary>
		/// <param name="value"></param>
		public void Initialize(object value) { 
			// PropertyEntry must be set before Initialize is called, otherwise this line throws.
			PropertyEntry.ValueControl.Content = this;

			DisplayControl = CreateDisplayControl();
			// The backing field is set directly so that OnObjectPropertyChanged does not run
			// before the display control is in place.
			_object = value;

			OnInitialized();

            this.Content = DisplayControl;

			// service update
			UpdateDisplayControl(value);
        }

        /// <summary>
        /// Determines whether to use the text box as the default mode or launch a builtin editor dialog.
        /// </summary>
        public virtual void PrepareExecuteDefaultAction()
        {
        }

        /// <summary>
        /// Shows the editor dialog if supports by the editor
        /// </summary>
        public virtual void ExecuteDefaultAction()
        {
        }

        /// <summary>
        /// Gets the ButtonBase to launch a dropdown or propertygrid editor dialog.
        /// </summary>
        public virtual Button GetDialogEditButton()
        {
            return null;
        }


		#region virtual methods
        /// <summary>
        /// Called after initialization is complete.
        /// </summary>
        protected virtual void OnInitialized() { }
        /// <summary>
		/// Creates the edit control instance.
		/// </summary>
		/// <returns></returns>
		protected virtual FrameworkElement CreateInlineEditControl() {
			return new LabelTextBox() {
				Margin = new Thickness(0), 
				BorderThickness = new Thickness(0),
				HorizontalAlignment = HorizontalAlignment.Stretch,
				IsReadOnly = false
            };
		}

        /// <summary>
        /// Initialize the inline edit control
        /// </summary>
        /// <returns></returns>
		protected virtual void InitializeInlineEditControl() {
		}

        protected virtual void UpdateInlineEditControl(object newValue)
        {
            // A null value, which OnShowEditControl passes on when the property has none, shows as
            // empty text.
            if (_inlineEditControl != null)
            {
                if (_inlineEditControl is TextBox)
                {
                    ((TextBox)_inlineEditControl).Text = Convert.ToString(newValue);
                }
                else if (_inlineEditControl is TextBlock)
                {
                    ((TextBlock)_inlineEditControl).Text = Convert.ToString(newValue);
                }
            }
        }

        /// <summary>
        /// Creates the display control instance.
        /// </summary>
        /// <returns></returns>
        protected virtual FrameworkElement CreateDisplayControl()
        {
            return new LabelTextBox()
            {
                Margin = new Thickness(0,0,0,0), 
                BorderThickness = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Stretch, 
                IsTabStop = false,
                IsReadOnly = true
            };
        }

        protected virtual void UpdateDisplayControl(object newValue)
        {
            ((TextBox)DisplayControl).Text = ValueToString(newValue);
        }

        protected virtual void OnObjectPropertyChanged(object oldValue, object newValue)
        {
            UpdateControlInternal(newValue);
        }
		
		/// <summary>
		/// Returns a string representation of the property value.
		/// </summary>
		/// <param name="value">The value to use.</param>
		/// <returns></returns>
		protected virtual string ValueToString(object value) 
        {
            // Null shows as empty text rather than going to the converter.
            if (value == null) return string.Empty;

            string str = string.Empty;
            if (value != null)
            {
                try
                {
                    PasswordPropertyTextAttribute passwordAttribute = Descriptor.GetAttribute<PasswordPropertyTextAttribute>();
                    if (passwordAttribute != null && passwordAttribute.Password)
                    {
                        // A password property always shows eight bullets, so the length of the
                        // real value is never shown.
                        str = new string('•', 8); // Unicode 2022
                    }
                    else
                    {
                        if (value is string)
                        {
                            // strings don't need to be converted and
                            // shouldn't display enclosing quotes
                            return (string)value;
                        }

                        TypeConverter converter = this.Descriptor.Converter;

                        if (converter != null)
                        {
                            // Descriptor.Converter is used so the display matches how the value is
                            // parsed back.
                            str = converter.ConvertToString(value);
                        }
                        else
                        {
                            str = value.ToString();
                        }
                    }
                }
                catch (Exception)
                {
                    // Go On
                }
            }

            return str;
        }

        protected virtual void OnShowEditControl()
		{
            // update the edit value with the object property
            UpdateInlineEditControl(Object);

			Control inlineEditControl = InlineEditControl as Control;

			if (inlineEditControl != null)
			{
				inlineEditControl.Focus();
			}
		}

        protected virtual void ShowEditDialogInternal()
        {
        }

		/// <summary>
		/// Called when the editor enters edit mode.
		/// </summary>
		protected virtual void OnBeginEdit() {
			IsEditing = true;
		}

		/// <summary>
		/// Called when the editor leaves edit mode.
		/// </summary>
		protected virtual void OnEndEdit() {
			IsEditing = false;
            PropertyEntry.EndEdit();
		}


        #endregion virtual methods


        #region Internal
		private void LoadInlineEditControl() {
			// if the InlineEditControl was created
			_inlineEditControl = this.CreateInlineEditControl();
			
			if (_inlineEditControl != null) {
                // initialize the edit content
                this.InitializeInlineEditControl();
            }
		}

        private void HookEditControl(FrameworkElement editControl, bool hook)
        {
            if (hook)
            {
                // handledEventsToo is true, so Enter, Escape and Tab are still seen when the edit
                // control has already marked them handled.
                editControl.AddHandler(UIElement.KeyDownEvent, this.keyDownHandler, true);
                editControl.Loaded += new RoutedEventHandler(EditControl_Loaded);
            }
            else
            {
                editControl.RemoveHandler(UIElement.KeyDownEvent, this.keyDownHandler);
                editControl.Loaded -= new RoutedEventHandler(EditControl_Loaded);
            }
        }

        private void CommitValueInternal()
        {
            object newValue = null;

            try
            {
                // The control value is only read when SkipSetValue is false; the property is
                // re-read after this block either way.
                if (!SkipSetValue)
                {
                    // set the value from the control to the property
                    newValue = GetControlValue();

                    this.PropertyEntry.SetPropertyValue(newValue);
                } // else ignore the control value, simply refresh from the binding

                // ensure that the displayed text and PropertyDescriptor.GetValue() are consistent
                newValue = this.PropertyEntry.GetPropertyValue();

                UpdateDisplayControl(newValue);
                this._object = newValue;
            }
            catch (Exception ex)
            {
                try
                {
                    // restore the object value from the PropertyEntry
                    newValue = this.PropertyEntry.GetPropertyValue();
                    UpdateDisplayControl(newValue);
                    UpdateControlInternal(newValue);
                    this._object = newValue;
                }
                catch { }

                ShowError(ex);
            }
        }

        private void UpdateControlInternal(object newValue)
        {
            // The flag is reset in finally, so an exception during the update cannot leave commits
            // blocked.
            this.skipCommitControlValue = true;

            try
            {
                if (newValue != null)
                {
                    UpdateInlineEditControl(newValue);
                }
                UpdateDisplayControl(newValue);
            }
            finally
            {
                this.skipCommitControlValue = false;
            }
        }
        
		protected void CommitControlValue()
        {
            if (!this.skipCommitControlValue)
            {
                CommitValueInternal();
            }
        }

        internal bool HasFocus()
        {
			// Walks up the visual tree from the focused element. The result is true when focus is
			// on this editor or anything inside it.
			DependencyObject obj = FocusManager.GetFocusedElement() as DependencyObject;
			while (obj != null) {
				if (Object.ReferenceEquals(obj, this)) return true;

				obj = VisualTreeHelper.GetParent(obj);
			}

			return false;
		}

		internal void ShowError(Exception ex) {
			if (ex == null) return;

			// The innermost exception is used because reflection-based setters wrap the real
			// error, and the message shown should be that inner one.
			while (ex.InnerException != null) {
				ex = ex.InnerException;
			}

			new PropertyGridError(ex.Message){
				Title = PropertyEntry.Descriptor.DisplayName 
			}.Show();
		}

		internal void ShowEditDialog() {
			this.ShowEditDialogInternal();
		}

		internal void FocusDisplayControl()
        {
			TextBox displayControl = this.DisplayControl as TextBox;
			// The display box is normally skipped by Tab. It is made focusable only for this focus
			// and reverts when focus leaves.
			if (displayControl != null && !displayControl.IsTabStop) {
				displayControl.IsTabStop = true;
				displayControl.Focus();
				displayControl.SelectAll();

				// remove IsTabStop when the TextBox loses focus
				displayControl.LostFocus += 
					new RoutedEventHandler(DisplayControl_LostFocus);
			} 
		}

        #endregion Internal


        #region Public Methods


        /// <summary>
		/// Switches the editor into edit mode.
		/// </summary>
		public void BeginEdit() {
			// Calling this again while editing does nothing, so handlers are not hooked twice.
			if (this.IsEditing) return;
			
			try {

				// enable TAB during editing
				Control control = this.DisplayControl as Control;
				if (control != null) {
					control.IsTabStop = false;
				}
				
				if (this.InlineEditControl != null) {
					// performance: RemoveHandler/AddHandler is faster than -=/+=
					this.HookEditControl(this._inlineEditControl, false);
					this.HookEditControl(this._inlineEditControl, true);
					this.Content = this.InlineEditControl;
				}
				
				if (this.PropertyGrid.ActiveEditor != null) {
					// Only one editor edits at a time. The previous one commits its value before
					// this one becomes active.
					this.PropertyGrid.ActiveEditor.EndEdit();
				}

				this.PropertyGrid.ActiveEditor = this;

				// the control that opens the editor always has focus
				this.PropertyEntry.IsEditorFocused = true;

				this.OnBeginEdit();
            }
            catch (Exception ex)
            {
                this.ShowError(ex);
            }
        }

		/// <summary>
		/// Cancels editing, doesn't commit any changes.
		/// </summary>
		public void CancelEdit() {
			EndEditInternal();
		}

        /// <summary>
        /// Ends editing, commits any changes.
        /// </summary>
        public void EndEdit()
        {
			// Leaving edit mode happens before the commit, so a commit error is shown while the
			// display control is back in place.
			EndEditInternal();

			// service update
			CommitControlValue();
        }

		private void EndEditInternal() {
			// performance: RemoveHandler/AddHandler is faster than -=/+=
			if (this.InlineEditControl != null) {
				this.HookEditControl(this._inlineEditControl, false);
			}
			this.Content = this.DisplayControl;

			this.PropertyGrid.ActiveEditor = null;

			this.OnEndEdit();
		}
		

		#endregion Public Methods


		#region Event Handlers

		/// <summary>
		/// Edit control Loaded event handler.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">Event data.</param>
		private void EditControl_Loaded(object sender, RoutedEventArgs e) {
			// Loaded fires each time the control enters the tree, so the handler detaches itself
			// here and is added again by BeginEdit.
			this.InlineEditControl.Loaded -= new RoutedEventHandler(EditControl_Loaded);
			OnShowEditControl();
		}

        /// <summary>
        /// Edit control KeyDown event handler.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event data.</param>
        private void EditControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Any modifier key such as Shift+Tab or Ctrl+Enter is ignored here and left to the
            // control's default handling.
            if (Keyboard.Modifiers == ModifierKeys.None)
            {
                switch (e.Key)
                {
                    case Key.Enter:
						EndEdit();
						e.Handled = true;
						break;
                    
                    case Key.Escape:
                        CancelEdit();
                        e.Handled = true;
						break;

                    case Key.Tab:
						// Tab commits like Enter. Handling it keeps focus from moving before the
						// commit.
						EndEdit();
						e.Handled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Display control LostFocus event handler.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event data.</param>
        private void DisplayControl_LostFocus(object sender, RoutedEventArgs e) {
            LabelTextBox ctrl = sender as LabelTextBox;
            if (ctrl != null) {
                ctrl.LostFocus -= new RoutedEventHandler(DisplayControl_LostFocus);
                ctrl.IsTabStop = false;
            }
        }
        #endregion Event Handlers
    }
}
