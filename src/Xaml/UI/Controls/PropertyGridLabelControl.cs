using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CALNOREN.Xaml.UI.Controls
{
    /// <summary>
    /// The label cell of an entry row. Tab opens its editor, and clicks activate the row, end
    /// editing, or raise DoubleClick.
    /// </summary>
    [TemplateVisualState(GroupName = STATES_selectionStates, Name = STATE_SelectedActiveReadOnly)]
    [TemplateVisualState(GroupName = STATES_selectionStates, Name = STATE_SelectedInactive)]
    [TemplatePart(Name = PART_LabelTextBlock, Type = typeof(TextBox))]
    [TemplateVisualState(GroupName = STATES_selectionStates, Name = STATE_SelectedInactiveReadOnly)]
    [TemplateVisualState(GroupName = STATES_selectionStates, Name = STATE_UnselectedReadOnly)]
    [TemplateVisualState(GroupName = STATES_selectionStates, Name = STATE_SelectedActive)]
    [TemplateVisualState(GroupName = STATES_selectionStates, Name = STATE_Unselected)]
    public sealed class PropertyGridLabelControl : Control
    {
        public const string PART_LabelTextBlock = "LabelTextBlock";

        public const string STATES_selectionStates = "SelectionStates";
        public const string STATE_SelectedActiveReadOnly = "SelectedActiveReadOnly";
        public const string STATE_SelectedInactiveReadOnly = "SelectedInactiveReadOnly";
        public const string STATE_UnselectedReadOnly = "UnselectedReadOnly";
        public const string STATE_SelectedActive = "SelectedActive";
        public const string STATE_SelectedInactive = "SelectedInactive";
        public const string STATE_Unselected = "Unselected";

        /// <summary>
        /// The label text property
        /// </summary>
        public static readonly DependencyProperty LabelTextProperty =
            DependencyProperty.Register("LabelText", typeof(string), typeof(PropertyGridLabelControl), new PropertyMetadata(String.Empty));


        /// <summary>
        /// Occurs when [double click].
        /// </summary>
        public event RoutedEventHandler DoubleClick;

        /// <summary>
        /// Copied from the descriptor in Initialize. OnApplyTemplate uses it because it has no
        /// entry state of its own to pass.
        /// </summary>
        private bool isReadOnly;
        private DoubleClickDetection doubleClickDetection;

        /// <summary>
        /// instance object used to distingush multiple clicks on the grid
        /// </summary>
        private readonly object key = new object();

        /// <summary>
        /// Raises the <see cref="E:DoubleClick"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnDoubleClick(MouseButtonEventArgs e)
        {
            RoutedEventHandler handler = DoubleClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyGridLabelControl"/> class.
        /// </summary>
        public PropertyGridLabelControl()
        {
            DefaultStyleKey = typeof(PropertyGridLabelControl);
            doubleClickDetection = new DoubleClickDetection();
        }

        #region Properties
        internal PropertyGridEntry PropertyEntry
        {
            get;
            set;
        }
        #endregion

        #region Label Accessors
        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        public string LabelText
        {
            get
            {
                return (string)GetValue(LabelTextProperty);
            }

            set
            {
                SetValue(LabelTextProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application 
        /// code or internal processes (such as a rebuilding layout pass) call
        /// <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. 
        /// In simplest terms, this means the method is called just before a UI 
        /// element displays in an application. For more information, see
        /// Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            IsTabStop = false;
            // The template always starts unselected and inactive. The entry sets the real state
            // later through UpdateVisualState.
            UpdateVisualState(false, false, isReadOnly);
        }

        /// <summary>
        /// Called before the <see cref="E:System.Windows.UIElement.KeyDown"/> event occurs.
        /// </summary>
        /// <param name="e">The data for the event.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            Guard.ArgumentNotNull(e, "e");

            if (Keyboard.Modifiers == ModifierKeys.None)
            {
                switch (e.Key)
                {
                    // A plain Tab moves into the value editor instead of moving focus to the next
                    // control.
                    case Key.Tab:
                        e.Handled = true;
                        OnToggleEditor();
                        return;
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.LostFocus"/> event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // Losing focus to the row's own editor keeps the entry active and the label in the tab
            // order.
            if (!PropertyEntry.IsEditorFocused)
            {
                PropertyEntry.IsActive = false;
                IsTabStop = false;
            }

            base.OnLostFocus(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.MouseLeftButtonUp"/> routed event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            IsTabStop = true;

            // A double click is checked first. The second click of a pair raises DoubleClick and
            // neither ends editing nor activates the entry.
            if (doubleClickDetection.ProcessClick(key))
            {
                OnDoubleClick(e);
            }
            else if (PropertyEntry.IsEditorFocused)
            {
                PropertyEntry.Editor.EndEdit();
            }
            else if (!PropertyEntry.IsActive)
            {
                PropertyEntry.Activate();
            }

            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Must run before the label is focused or clicked. The entry's Descriptor must not be
        /// null.
        /// </summary>
        internal void Initialize(PropertyGridEntry entry)
        {
            this.PropertyEntry = entry;
            this.isReadOnly = entry.Descriptor.IsReadOnly;
        }

        private void OnToggleEditor()
        {
            // Select-all is requested for read-only properties as well, whose display control only
            // gets focus.
            PropertyEntry.Editor.ShouldSelectAllText = true;

            if (!PropertyEntry.Descriptor.IsReadOnly)
            {
                // The flag is set before Select so that Select can start editing when the entry is
                // already active.
                PropertyEntry.IsEditorFocused = true;
                PropertyEntry.Select();
            }
            else
            {
                PropertyEntry.Editor.FocusDisplayControl();
            }
        }

        /// <summary>
        /// Sets the visual state.
        /// </summary>
        /// <param name="selected">if set to <c>true</c> [selected].</param>
        /// <param name="active">if set to <c>true</c> [active].</param>
        /// <param name="readOnly">if set to <c>true</c> [read only].</param>
        internal void UpdateVisualState(bool selected, bool active, bool readOnly)
        {
            if (selected)
            {
                if (active)
                {
                    if (readOnly)
                    {
                        VisualStateManager.GoToState(this, STATE_SelectedActiveReadOnly, false);
                    }
                    else
                    {
                        VisualStateManager.GoToState(this, STATE_SelectedActive, false);
                    }
                }
                else
                {
                    if (readOnly)
                    {
                        VisualStateManager.GoToState(this, STATE_SelectedInactiveReadOnly, false);
                    }
                    else
                    {
                        VisualStateManager.GoToState(this, STATE_SelectedInactive, false);
                    }
                }
            }
            else
            {
                if (readOnly)
                {
                    VisualStateManager.GoToState(this, STATE_UnselectedReadOnly, false);
                }
                else
                {
                    VisualStateManager.GoToState(this, STATE_Unselected, false);
                }
            }
        }
    }
}
