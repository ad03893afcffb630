using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.ComponentModel;


namespace CALNOREN.Xaml.UI.Controls
{
    /// <summary>
    /// PropertyGridHeader represents the clickable element in the property
    /// grid that allows for hiding and showing categories. This class cannot be inherited.
    /// </summary>
    [TemplateVisualState(GroupName = STATEGROUP_SelectionStates, Name = STATE_SelectedInactive)]
    [TemplateVisualState(GroupName = STATEGROUP_SelectionStates, Name = STATE_Unselected)]
    [TemplateVisualState(GroupName = STATEGROUP_ExpansionStates, Name = STATE_Expanded)]
    [TemplateVisualState(GroupName = STATEGROUP_ExpansionStates, Name = STATE_Collapsed)]
    [TemplatePart(Name = PART_CollapseImage, Type = typeof(Image))]
    [TemplatePart(Name = PART_ExpandImage, Type = typeof(Image))]
    [TemplatePart(Name = PART_HeaderLabel, Type = typeof(TextBlock))]
    [TemplateVisualState(GroupName = STATEGROUP_SelectionStates, Name = STATE_SelectedActive)]
    public sealed class PropertyGridHeader : ContentControl, IPropertyGridHeader, IPropertyGridItem
    {
        #region Template Parts
        public const string PART_CollapseImage = "CollapseImage";
        public const string PART_ExpandImage = "ExpandImage";
        public const string PART_HeaderLabel = "HeaderLabel";
        #endregion

        #region VisualStates
        public const string STATEGROUP_SelectionStates = "SelectionStates";
        public const string STATE_SelectedActive = "SelectedActive";
        public const string STATE_SelectedInactive = "SelectedInactive";
        public const string STATE_Unselected = "Unselected";

        public const string STATEGROUP_ExpansionStates = "ExpansionStates";
        public const string STATE_Expanded = "Expanded";
        public const string STATE_Collapsed = "Collapsed";
        #endregion

        //used to allow double clicks to expand / collapse the header.
        private DoubleClickDetection doubleClickDetection;
        //indicates whether the header has been removed from the grid.
        private bool isRemoved;

        /// <summary>
        /// The is expanded property
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(PropertyGridHeader), new PropertyMetadata(true, new PropertyChangedCallback(IsExpandedPropertyChanged)));

        /// <summary>
        /// The collapse image source property
        /// </summary>
        public static readonly DependencyProperty CollapseImageSourceProperty =
            DependencyProperty.Register("CollapseImageSource", typeof(ImageSource), typeof(PropertyGridHeader), new PropertyMetadata(null));

        /// <summary>
        /// The Expand image source property
        /// </summary>
        public static readonly DependencyProperty ExpandImageSourceProperty =
            DependencyProperty.Register("ExpandImageSource", typeof(ImageSource), typeof(PropertyGridHeader), new PropertyMetadata(null));

        /// <summary>
        /// The header label text property.
        /// </summary>
        public static readonly DependencyProperty HeaderLabelTextProperty =
            DependencyProperty.Register("HeaderLabelText", typeof(string), typeof(PropertyGridHeader), new PropertyMetadata(String.Empty));

        /// <summary>
        /// instance object used to distingush multiple clicks on the grid
        /// </summary>
        private readonly object key = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyGridHeader"/> class.
        /// </summary>
        public PropertyGridHeader()
        {
            // Tracks clicks on the header label so that a double click toggles expansion.
            doubleClickDetection = new DoubleClickDetection();
            MouseLeftButtonUp += new MouseButtonEventHandler(PropertyGridHeader_MouseLeftButtonUp);
            DefaultStyleKey = typeof(PropertyGridHeader);
            Unloaded += new RoutedEventHandler(PropertyGridHeader_Unloaded);
        }

        private void PropertyGridHeader_Unloaded(object sender, RoutedEventArgs e)
        {
            // Handlers on the template parts are detached here as well as in the part setters, so
            // an unloaded header no longer reacts to clicks.
            Unloaded -= new RoutedEventHandler(PropertyGridHeader_Unloaded);
            MouseLeftButtonUp -= new MouseButtonEventHandler(PropertyGridHeader_MouseLeftButtonUp);
            if (_headerLabel != null)
            {
                _headerLabel.MouseLeftButtonUp -= new MouseButtonEventHandler(HeaderLabel_MouseLeftButtonUp);
            }
            if (_collapseImage != null)
            {
                _collapseImage.MouseLeftButtonUp -= new MouseButtonEventHandler(CollapseImage_MouseLeftButtonUp);
            }
            if (_expandImage != null)
            {
                _expandImage.MouseLeftButtonUp -= new MouseButtonEventHandler(ExpandImage_MouseLeftButtonUp);
            }
        }

        #region Properties
        /// <summary>
        /// property that allows the PropertyGridHeader to access the properties on the PropertyGrid
        /// </summary>
        internal PropertyGrid PropertyGrid { get; set; }

        #region IPropertyGridHeader Members
        /// <summary>
        /// Gets the index of the row.
        /// </summary>
        /// <value>The index of the row.</value>
        public int RowIndex { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                // Acts only on a real change, so selecting an already selected header does not
                // take focus again.
                if (_isSelected != value)
                {
                    _isSelected = value;

                    if (_isSelected && !IsActive)
                    {
                        // If we have just been selected, and we aren't active, it means
                        // something else made us selected => folks didn't click on us.
                        // In this case, we don't become active at all, but we do give ourselves focus.
                        Focus();
                    }
                }
            }
        }

        private bool _isSelected;

        /// <summary>
        /// Gets the category of the entry.
        /// </summary>
        /// <value>The category.</value>
        public string Category
        {
            get
            {
                return HeaderLabelText;
            }
        }

        /// <summary>
        /// Gets the display name of the entry.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            get
            {
                return HeaderLabelText;
            }
        }

        /// <summary>
        /// Gets the description of the entry.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return String.Empty;
            }
        }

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
                // Visibility belongs to the parent container, so the whole header row hides or
                // shows. The getter expects a FrameworkElement parent.
                return ((FrameworkElement)Parent).Visibility == Visibility.Visible;
            }

            set
            {
                // Setting visibility before the header is parented is ignored.
                if (Parent == null)
                {
                    return;
                }
                ((FrameworkElement)Parent).Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive
        {
            get;
            private set;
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
            private set;
        }
        #endregion

        #region IPropertyGridItem Members

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public object Instance
        {
            get;
            internal set;
        }
        #endregion

        /// <summary>
        /// boolean that determines whether the PropertyGridHeader should be collapsed or expanded.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsExpanded
        {
            get
            {
                return (bool)GetValue(IsExpandedProperty);
            }
            set
            {
                SetValue(IsExpandedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the collapse image.
        /// </summary>
        /// <value>The collapse image.</value>
        public Image CollapseImage
        {
            get
            {
                return _collapseImage;
            }
            private set
            {
                if (_collapseImage != null)
                {
                    _collapseImage.MouseLeftButtonUp -= CollapseImage_MouseLeftButtonUp;
                }
                _collapseImage = value;
                if (_collapseImage != null)
                {
                    _collapseImage.MouseLeftButtonUp += CollapseImage_MouseLeftButtonUp;
                }
            }
        }

        private Image _collapseImage;

        /// <summary>
        /// Gets or sets the collapse image source.
        /// </summary>
        /// <value>The collapse image source.</value>
        public ImageSource CollapseImageSource
        {
            get
            {
                return (ImageSource)GetValue(CollapseImageSourceProperty);
            }
            set
            {
                SetValue(CollapseImageSourceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the expand image.
        /// </summary>
        /// <value>The expand image.</value>
        public Image ExpandImage
        {
            get
            {
                return _expandImage;
            }
            private set
            {
                if (_expandImage != null)
                {
                    _expandImage.MouseLeftButtonUp -= ExpandImage_MouseLeftButtonUp;
                }
                _expandImage = value;
                if (_expandImage != null)
                {
                    _expandImage.MouseLeftButtonUp += ExpandImage_MouseLeftButtonUp;
                }
            }
        }

        private Image _expandImage;

        /// <summary>
        /// Gets or sets the expand image source.
        /// </summary>
        /// <value>The expand image source.</value>
        public ImageSource ExpandImageSource
        {
            get
            {
                return (ImageSource)GetValue(ExpandImageSourceProperty);
            }
            set
            {
                SetValue(ExpandImageSourceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the header label.
        /// </summary>
        /// <value>The header label.</value>
        public TextBlock HeaderLabel
        {
            get
            {
                return _headerLabel;
            }
            private set
            {
                if (_headerLabel != null)
                {
                    _headerLabel.MouseLeftButtonUp -= new MouseButtonEventHandler(HeaderLabel_MouseLeftButtonUp);
                }
                _headerLabel = value;
                if (_headerLabel != null)
                {
                    _headerLabel.MouseLeftButtonUp += new MouseButtonEventHandler(HeaderLabel_MouseLeftButtonUp);
                }
            }
        }

        private TextBlock _headerLabel;

        /// <summary>
        /// Gets or sets the header label text.
        /// </summary>
        /// <value>The header label text.</value>
        public string HeaderLabelText
        {
            get
            {
                return (string)GetValue(HeaderLabelTextProperty);
            }
            set
            {
                SetValue(HeaderLabelTextProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// handles when the value of isExpanded changes
        /// </summary>
        /// <param name="dp">dependency object that invoked the change</param>
        /// <param name="e">event arguments for the changing event</param>
        private static void IsExpandedPropertyChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            PropertyGridHeader header = dp as PropertyGridHeader;
            bool newIsExpanded = (bool)e.NewValue;
            // we want to update what properties are displayed in the PropertyGrid
            if (newIsExpanded)
            {
                // The category is the header label text. PropertyGrid must be set before
                // IsExpanded changes, including changes made from markup.
                header.PropertyGrid.ToggleVisibility(true, header.Category);
            }
            else
            {
                header.PropertyGrid.ToggleVisibility(false, header.Category);
            }
            header.UpdateVisualState();
        }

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

            // The header stays out of the tab order until a click or Activate puts it back.
            IsTabStop = false;

            // Missing template parts give null. The setters move click handlers from old parts to
            // new ones.
            CollapseImage = GetTemplateChild(PART_CollapseImage) as Image;
            ExpandImage = GetTemplateChild(PART_ExpandImage) as Image;
            HeaderLabel = GetTemplateChild(PART_HeaderLabel) as TextBlock;

            UpdateVisualState();
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.GotFocus"/> event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Getting focus makes the header active and asks the grid to select it. The selection
            // then calls Select, which updates the visual state.
            IsActive = true;
            PropertyGrid.SelectItem(this);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.LostFocus"/> event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            IsActive = false;
            UpdateVisualState();
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.MouseLeftButtonDown"/> routed event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            IsTabStop = true;

            Focus();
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
                    // A plain Tab is swallowed so focus does not leave the header. Tab with
                    // modifiers goes to the base handler.
                    case Key.Tab:
                        e.Handled = true;
                        return;
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Marks the item as selected.
        /// </summary>
        public void Select()
        {
            IsSelected = true;
            UpdateVisualState();
        }

        /// <summary>
        /// Executes the default action of the item.
        /// </summary>
        public void ExecuteDefaultAction()
        {
        }

        /// <summary>
        /// Marks the item as unselected.
        /// </summary>
        public void Deselect()
        {
            IsSelected = false;
            // Deselecting removes the header from the tab order again, matching the state after
            // OnApplyTemplate.
            IsTabStop = false;
            UpdateVisualState();
        }

        /// <summary>
        /// Activates the item.
        /// </summary>
        public void Activate()
        {
            IsTabStop = true;
            if (!IsActive)
            {
                Focus();
            }
        }

        /// <summary>
        /// Updates the editor's value to match the underlying property.
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// Called when item is removed.
        /// </summary>
        public void OnRemoved()
        {
            // Safe to call twice: the second call returns at once.
            if (isRemoved)
            {
                return;
            }
            isRemoved = true;
            // we do not want any cleanup errors to prevent the header from being removed,
            // so we wrap both calls in separate Try/Catch
            try
            {
                Deselect();
            }
            catch
            {
            }
            try
            {
                MouseLeftButtonUp -= PropertyGridHeader_MouseLeftButtonUp;
            }
            catch
            {
            }
        }

        /// <summary>
        /// returns the name of the PropertyGridHeader
        /// </summary>
        string IPropertyGridItem.Name
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// The expansion and selection state groups are set separately. Selected splits into active
        /// and inactive.
        /// </summary>
        private void UpdateVisualState()
        {
            if (IsExpanded)
            {
                VisualStateManager.GoToState(this, STATE_Expanded, false);
            }
            else
            {
                VisualStateManager.GoToState(this, STATE_Collapsed, false);
            }

            if (IsSelected)
            {
                if (IsActive)
                {
                    VisualStateManager.GoToState(this, STATE_SelectedActive, false);
                }
                else
                {
                    VisualStateManager.GoToState(this, STATE_SelectedInactive, false);
                }
            }
            else
            {
                VisualStateManager.GoToState(this, STATE_Unselected, false);
            }
        }

        /// <summary>
        /// PropertyGridHeader receives the focus when the MouseLeftButtonUp event is triggered
        /// </summary>
        /// <param name="sender">object that triggered the event</param>
        /// <param name="e">mouse click event arguments</param>
        private void PropertyGridHeader_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Focus();
        }

        /// <summary>
        /// when the header label is clicked it is determined if the click is a single click or double click
        /// if it is a double click the header is collapsed or expanded
        /// </summary>
        /// <param name="sender">object triggered the event</param>
        /// <param name="e">mouse click event arguments</param>
        private void HeaderLabel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a click that DoubleClickDetection reports as a double click toggles expansion.
            // A single click on the label changes nothing here.
            if (doubleClickDetection.ProcessClick(key))
            {
                IsExpanded = !IsExpanded;
            }
        }

        /// <summary>
        /// when the collapse image is clicked the header is collapsed
        /// </summary>
        /// <param name="sender">object triggered the event</param>
        /// <param name="e">mouse click event arguments</param>
        private void CollapseImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsExpanded = false;
        }

        /// <summary>
        /// when the expand image is clicked the header is expanded
        /// </summary>
        /// <param name="sender">object triggered the event</param>
        /// <param name="e">mouse click event arguments</param>
        private void ExpandImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsExpanded = true;
        }
    }
}
