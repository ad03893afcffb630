using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using CALNOREN.ComponentModel;
using CALNOREN.Resources;
using CALNOREN.Xaml.UI.Media;

namespace CALNOREN.Xaml.UI.Controls
{
	/// <summary>
	/// Represents a unintrusive Property Grid.
	/// </summary>
	[TemplatePart(Name = PART_MainGrid, Type = typeof(Grid))]
	[TemplatePart(Name = PART_MainScrollBar, Type = typeof(ScrollBar))]
	[TemplatePart(Name = PART_SelectedPropertyDescription, Type = typeof(TextBlock))]
	[TemplatePart(Name = PART_SelectedPropertyName, Type = typeof(TextBlock))]
	[TemplatePart(Name = PART_ToolbarSortButton, Type = typeof(ToggleButton))]
	[TemplatePart(Name = PART_ToolBar, Type = typeof(Border))]
	[TemplatePart(Name = PART_ViewPort, Type = typeof(Grid))]
	[TemplatePart(Name = PART_ToolbarCategorizeButton, Type = typeof(ToggleButton))]
	[TemplatePart(Name = PART_MainBorder, Type = typeof(Border))]
	[TemplatePart(Name = PART_ToolbarFilterTextBox, Type = typeof(TextBox))]
	[TemplatePart(Name = PART_ToolbarClearButton, Type = typeof(Button))]
    public sealed class PropertyGrid : ContentControl
	{
		#region PART DECLARATIONS

		public const string PART_ToolBar = "Toolbar";
		public const string PART_MainBorder = "MainBorder";
		public const string PART_ViewPort = "ViewPort";
		public const string PART_ToolbarCategorizeButton = "ToolbarCategorizeButton";
		public const string PART_ToolbarSortButton = "ToolbarSortButton";		
		public const string PART_ToolbarFilterTextBox = "ToolbarFilterTextBox";
		public const string PART_ToolbarClearButton = "ToolbarClearButton";
		public const string PART_MainGrid = "MainGrid";
		public const string PART_MainScrollBar = "MainScrollBar";
		public const string PART_SelectedPropertyName = "SelectedPropertyName";
		public const string PART_SelectedPropertyDescription = "SelectedPropertyDescription";
		private const string PART_MainDescription = "MainDescription";
		private const string PART_MainDescriptionRow = "MainDescriptionRow";
		private const string PART_MainSplitter = "MainSplitter";
		private const string PART_MainSplitterRow = "MainSplitterRow";
		private const int rowHeight = 21;

		#endregion PART DECLARATIONS

		#region EVENTS

		/// <summary>
		/// Occurs when a value has changed
		/// </summary>
		public event EventHandler<EventArgs> ValueChanged;
		private void OnValueChanged(object sender, EventArgs e)
		{
			EventHandler<EventArgs> handler = ValueChanged;
			if (handler != null) { handler(sender, e); }
		}

		#endregion EVENTS

		#region VARIABLES

		private Dictionary<int, IPropertyGridItem> gridItems = new Dictionary<int, IPropertyGridItem>();

		private IPropertyGridItem selectedItem;

		private System.Windows.Media.RectangleGeometry viewPortClip;
		private GridSplitter mainGridSplitter;
		private CALNOREN.ComponentModel.PropertyDescriptorCollection propertyList;
		private bool sortAZ;
		private bool isSorted = false;
		private bool isViewPortClipSet = false;
        private bool templateApplied = false;
		private int selectedIndex = 0;
		private Border MainDescription;
		private RowDefinition MainDescriptionRow;
		private GridSplitter MainSplitter;
		private RowDefinition MainSplitterRow;
		private ColumnDefinition gridLabelColumnDefinition;

		private string currentFilter = string.Empty;

		#endregion VARIABLES
	
		#region CONSTRUCTORS

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyGrid"/> class.
		/// </summary>
		public PropertyGrid()
		{
			DefaultStyleKey = typeof(PropertyGrid);
			// Inside a design tool no Loaded or Unloaded wiring is done, and the part setters skip
			// their event subscriptions.
			if (DesignerProperties.IsInDesignTool) { return; }
			Loaded += new RoutedEventHandler(PropertyGrid_Loaded);
			Unloaded += new RoutedEventHandler(PropertyGrid_Unloaded);
		}

		#endregion CONSTRUCTORS

		#region DEPENDENCY PROPERTIES

		#region SelectedObject

		/// <summary>
		/// Gets or sets the object whose properties are to be seen in the grid.
		/// </summary>
		/// <value>The entity.</value>
		[Description("Gets or sets the Object whose properties are to be viewed."), Category("Common")]
		public object SelectedObject
		{
			get { return GetValue(SelectedObjectProperty); }
			set { SetValue(SelectedObjectProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="SelectedObject"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register("SelectedObject", typeof(object), typeof(PropertyGrid), new PropertyMetadata(null, OnSelectedObjectChanged));
		private static void OnSelectedObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PropertyGrid control = d as PropertyGrid;
			if (control != null)
			{
				INotifyPropertyChanged oldObject = e.OldValue as INotifyPropertyChanged;
				if (oldObject != null) { oldObject.PropertyChanged -= control.Object_PropertyChanged; }

				INotifyPropertyChanged newObject = e.NewValue as INotifyPropertyChanged;
				if (newObject != null) { newObject.PropertyChanged += control.Object_PropertyChanged; }

                // Before OnApplyTemplate there are no parts to fill. OnApplyTemplate calls
                // ResetObject itself.
                if (!control.templateApplied) { return; }

				bool sameType = false;
				if (e.NewValue != null && e.OldValue != null)
				{
					sameType = e.NewValue.GetType() == e.OldValue.GetType();
				}

				// If the new object has the same runtime type as the old one, the selection row
				// and scroll position are kept, because the row layout should match. Otherwise the
				// grid restarts at row 0. The scroll value is passed through even when the type
				// changes.
				control.ResetObject(sameType ? control.selectedIndex : 0, control.MainScrollBar.Value);
			}
		}

		private void Object_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			IPropertyGridItem item = gridItems.Values.FirstOrDefault(p => p.Name == e.PropertyName);
			if (item != null)
			{
				item.Refresh();
			}
		}

		#endregion SelectedObject

		#region DefaultLabelWidth

		/// <summary>
		/// Gets or sets the default width of the entry label.
		/// </summary>
		public GridLength DefaultLabelWidth
		{
			get { return (GridLength)GetValue(DefaultLabelWidthProperty); }
			set { SetValue(DefaultLabelWidthProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="DefaultLabelWidth"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty DefaultLabelWidthProperty = DependencyProperty.Register("DefaultLabelWidth", typeof(GridLength), typeof(PropertyGrid), new PropertyMetadata(new GridLength(100), OnDefaultLabelWidthChanged));
		private static void OnDefaultLabelWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PropertyGrid control = d as PropertyGrid;
			if (control != null) { control.UpdateDefaultLabelWidth((GridLength)e.NewValue); }
		}
		private void UpdateDefaultLabelWidth(GridLength newValue)
		{
			if (gridLabelColumnDefinition != null)
			{
				gridLabelColumnDefinition.Width = newValue;
			}
		}

		#endregion DefaultLabelWidth

		#region DescriptionBorderThickness

		/// <summary>
		/// Gets or sets the description border thickness.
		/// </summary>
		/// <value>The description border thickness.</value>
		public Thickness DescriptionBorderThickness
		{
			get { return (Thickness)GetValue(DescriptionBorderThicknessProperty); }
			set { SetValue(DescriptionBorderThicknessProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="DescriptionBorderThickness"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty DescriptionBorderThicknessProperty = DependencyProperty.Register("DescriptionBorderThickness", typeof(Thickness), typeof(PropertyGrid), new PropertyMetadata(new Thickness(1, 1, 1, 1)));

		#endregion DescriptionBorderThickness

		#region ToolbarBorderThickness

		/// <summary>
		/// Gets or sets the toolbar border thickness.
		/// </summary>
		/// <value>The toolbar border thickness.</value>
		public Thickness ToolbarBorderThickness
		{
			get { return (Thickness)GetValue(ToolbarBorderThicknessProperty); }
			set { SetValue(ToolbarBorderThicknessProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="ToolbarBorderThickness"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ToolbarBorderThicknessProperty = DependencyProperty.Register("ToolbarBorderThickness", typeof(Thickness), typeof(PropertyGrid), new PropertyMetadata(new Thickness(1, 1, 1, 0)));

		#endregion ToolbarBorderThickness

		#region Part:Toolbar

		private Border _toolbar;
		/// <summary>
		/// Gets or sets the toolbar.
		/// </summary>
		/// <value>The toolbar.</value>
		public Border Toolbar
		{
			get { return _toolbar; }
			private set
			{
				_toolbar = value;
			}
		}

		#endregion Part:Toolbar

		#region Part:MainBorder

		private Border _mainBorder;
		/// <summary>
		/// Gets or sets the main border.
		/// </summary>
		/// <value>The main border.</value>
		public Border MainBorder
		{
			get { return _mainBorder; }
			private set
			{
				if (_mainBorder != null) { _mainBorder.SizeChanged -= MainBorder_SizeChanged; }
				_mainBorder = value;
				if (DesignerProperties.IsInDesignTool) { return; }
				if (_mainBorder != null) { _mainBorder.SizeChanged += MainBorder_SizeChanged; }
			}
		}

		#endregion Part:MainBorder

		#region Part:ViewPort

		private Grid _viewPort;
		/// <summary>
		/// Gets or sets the view port.
		/// </summary>
		/// <value>The view port.</value>
		public Grid ViewPort
		{
			get { return _viewPort; }
			private set
			{
				_viewPort = value;
			}
		}

		#endregion Part:ViewPort

		#region Part:MainGrid

		private Grid _mainGrid;
		/// <summary>
		/// Gets or sets the main grid.
		/// </summary>
		/// <value>The main grid.</value>
		public Grid MainGrid
		{
			get { return _mainGrid; }
			private set
			{
				if (_mainGrid != null) { _mainGrid.LayoutUpdated -= MainGrid_LayoutUpdated; }
				_mainGrid = value;
				if (DesignerProperties.IsInDesignTool) { return; }
				if (_mainGrid != null) { _mainGrid.LayoutUpdated += MainGrid_LayoutUpdated; }
			}
		}

		#endregion Part:MainGrid

		#region Part:CategorizeButton

		private ToggleButton _categorizeButton;
		/// <summary>
		/// Gets or sets the categorize button.
		/// </summary>
		/// <value>The categorize button.</value>
		public ToggleButton CategorizeButton
		{
			get { return _categorizeButton; }
			private set
			{
				if (_categorizeButton != null) { _categorizeButton.Click -= CategorizeButton_Click; }
				_categorizeButton = value;
				if (DesignerProperties.IsInDesignTool) { return; }
				if (_categorizeButton != null) { _categorizeButton.Click += CategorizeButton_Click; }
			}
		}

		#endregion Part:CategorizeButton

		#region Part:SortButton

		private ToggleButton _sortButton;
		/// <summary>
		/// Gets or sets the sort button.
		/// </summary>
		/// <value>The sort button.</value>
		public ToggleButton SortButton
		{
			get { return _sortButton; }
			private set
			{
				if (_sortButton != null) { _sortButton.Click -= SortButton_Click; }
				_sortButton = value;
				if (DesignerProperties.IsInDesignTool) { return; }
				if (_sortButton != null) { _sortButton.Click += SortButton_Click; }
			}
		}

		#endregion Part:SortButton

		#region Part:FilterTextBox

		private TextBox _filterTextBox;
		/// <summary>
		/// Gets or sets the filter text box.
		/// </summary>
		/// <value>The filter text box.</value>
		public TextBox FilterTextBox
		{
			get { return _filterTextBox; }
			private set
			{
				if (_filterTextBox != null) { _filterTextBox.MouseLeftButtonDown -= FilterTextBox_MouseLeftButtonDown; }
				_filterTextBox = value;
				if (DesignerProperties.IsInDesignTool) { return; }
				if (_filterTextBox != null) { _filterTextBox.MouseLeftButtonDown += FilterTextBox_MouseLeftButtonDown; }
			}
		}

		#endregion Part:FilterTextBox

		#region Part:ClearButton

		private Button _clearButton;
		/// <summary>
		/// Gets or sets the clear button.
		/// </summary>
		/// <value>The clear button.</value>
		public Button ClearButton
		{
			get { return _clearButton; }
			private set
			{
				if (_clearButton != null) { _clearButton.Click -= ClearButton_Click; }
				_clearButton = value;
				if (DesignerProperties.IsInDesignTool) { return; }
				if (_clearButton != null) { _clearButton.Click += ClearButton_Click; }
			}
		}

		#endregion Part:ClearButton

		#region Part:MainScrollBar

		private ScrollBar _mainScrollBar;

		/// <summary>
		/// Gets or sets the main scroll bar.
		/// </summary>
		/// <value>The main scroll bar.</value>
		public ScrollBar MainScrollBar
		{
			get { return _mainScrollBar; }
			private set
			{
				if (_mainScrollBar != null) { _mainScrollBar.ValueChanged -= MainScrollBar_ValueChanged; }
				_mainScrollBar = value;
				if (_mainScrollBar != null)
				{
					// The template's scroll bar width is always overridden to 5.
					_mainScrollBar.Width = 5;
					if (DesignerProperties.IsInDesignTool) { return; }
					_mainScrollBar.ValueChanged += MainScrollBar_ValueChanged;
				}
			}
		}

		#endregion Part:MainScrollBar

		#region Part:SelectedPropertyName

		private TextBlock _selectedPropertyName;
		/// <summary>
		/// Gets or sets the selected property name.
		/// </summary>
		/// <value>The selected property name.</value>
		public TextBlock SelectedPropertyName
		{
			get { return _selectedPropertyName; }
			private set
			{
				_selectedPropertyName = value;
			}
		}

		#endregion Part:SelectedPropertyName

		#region Part:SelectedPropertyDescription

		private TextBlock _selectedPropertyDescription;
		/// <summary>
		/// Gets or sets the selected property description.
		/// </summary>
		/// <value>The selected property description.</value>
		public TextBlock SelectedPropertyDescription
		{
			get { return _selectedPropertyDescription; }
			private set
			{
				_selectedPropertyDescription = value;
			}
		}

		#endregion Part:SelectedPropertyDescription

		#region IsDescriptionVisible

		/// <summary>
		/// Gets or sets a value indicating whether the description panel is visible.
		/// </summary>
		/// <value><c>true</c> if description panel is visible; otherwise, <c>false</c>.</value>
		public bool IsDescriptionVisible
		{
			get { return (bool)GetValue(IsDescriptionVisibleProperty); }
			set { SetValue(IsDescriptionVisibleProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="IsDescriptionVisible"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsDescriptionVisibleProperty = DependencyProperty.Register("IsDescriptionVisible", typeof(bool), typeof(PropertyGrid), new PropertyMetadata(true, OnIsDescriptionVisibleChanged));
		private static void OnIsDescriptionVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PropertyGrid control = d as PropertyGrid;
			if (control != null && e.NewValue != null) { control.UpdateIsDescriptionVisible((bool)e.NewValue); }
		}
		private void UpdateIsDescriptionVisible(bool isVisible)
		{
			if (MainDescription == null) { return; }
			if (MainDescriptionRow == null) { return; }
			// The description row gets a fixed height of 60 with a matching MinHeight, so that the
			// splitter cannot shrink it to nothing while it is shown.
			MainDescriptionRow.MinHeight = isVisible ? 60 : 0;
			MainDescriptionRow.Height = isVisible ? new GridLength(60) : new GridLength(0);
			MainDescription.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
			if (MainSplitter != null) { MainSplitter.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed; }
			if (MainSplitterRow != null) { MainSplitterRow.Height = isVisible ? new GridLength(3) : new GridLength(0); }
		}

		#endregion IsDescriptionVisible

		#region ActiveEditor

		/// <summary>
		/// Gets or sets the active editor.
		/// </summary>
		/// <value>The active editor.</value>
		[Browsable(false)]
		internal PropertyGridEditor ActiveEditor { get; set; }

		#endregion ActiveEditor

		#region ForceReadOnly

		/// <summary>
		/// Gets or sets a value indicating whether the property grid is read only.
		/// </summary>
		/// <value><c>true</c> if the grid is read only; otherwise, <c>false</c>.</value>
		[Browsable(false)]
		internal bool ForceReadOnly { get; set; }

		#endregion ForceReadOnly

		#endregion DEPENDENCY PROPERTIES

		#region OVERRIDES

		/// <summary>
		/// Builds the visual tree for this control when a new template is applied.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			TabNavigation = KeyboardNavigationMode.Cycle;

			Toolbar = GetTemplateChild(PART_ToolBar) as Border;
			MainBorder = GetTemplateChild(PART_MainBorder) as Border;
			ViewPort = GetTemplateChild(PART_ViewPort) as Grid;
			CategorizeButton = GetTemplateChild(PART_ToolbarCategorizeButton) as ToggleButton;
			SortButton = GetTemplateChild(PART_ToolbarSortButton) as ToggleButton;
			FilterTextBox = GetTemplateChild(PART_ToolbarFilterTextBox) as TextBox;
			ClearButton = GetTemplateChild(PART_ToolbarClearButton) as Button;
			MainGrid = GetTemplateChild(PART_MainGrid) as Grid;
			MainScrollBar = GetTemplateChild(PART_MainScrollBar) as ScrollBar;
			SelectedPropertyName = GetTemplateChild(PART_SelectedPropertyName) as TextBlock;
			SelectedPropertyDescription = GetTemplateChild(PART_SelectedPropertyDescription) as TextBlock;

			MainDescription = GetTemplateChild(PART_MainDescription) as Border;
			MainDescriptionRow = GetTemplateChild(PART_MainDescriptionRow) as RowDefinition;
			MainSplitter = GetTemplateChild(PART_MainSplitter) as GridSplitter;
			MainSplitterRow = GetTemplateChild(PART_MainSplitterRow) as RowDefinition;

			UpdateIsDescriptionVisible(IsDescriptionVisible);

			gridLabelColumnDefinition = GetTemplateChild("gridLabelColumnDefinition") as ColumnDefinition;
			UpdateDefaultLabelWidth(DefaultLabelWidth);

            // This is set before the design-tool check, so that changes to SelectedObject are
            // ignored until the template has been applied.
            templateApplied = true;
			if (DesignerProperties.IsInDesignTool) { return; }
			ResetObject(0, 0);
		}

		/// <summary>
		/// Occurs when an unhandled key down event bubbles up through the element.
		/// </summary>
		/// <param name="e">Event data for the event.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			Guard.ArgumentNotNull(e, "e");

			// While an editor has focus, the arrow keys belong to the editor and are not used for
			// grid navigation.
			if (selectedItem != null && selectedItem.IsEditorFocused) { return; }

			// Ctrl+Left and Ctrl+Right resize the label column in steps of 10 pixels. The lower
			// bound is the column's MinWidth. The upper bound leaves at least 50 pixels, or the
			// value column's MinWidth if that is larger, for the value column. Example: with a 300
			// pixel viewport and a MinWidth of 50, the label can be at most 250 pixels. Column 0
			// is the margin column.
			if (Keyboard.Modifiers == ModifierKeys.Control)
			{
				// Label Size
				double labelWidth = MainGrid.ColumnDefinitions[1].ActualWidth;
				double minLabelWidth = MainGrid.ColumnDefinitions[1].MinWidth;
				double minValueWidth = MainGrid.ColumnDefinitions[2].MinWidth;
				if (minValueWidth < 50) { minValueWidth = 50; }

				if (e.Key == Key.Left)
				{
					labelWidth -= 10;
					if (labelWidth < minLabelWidth) { labelWidth = minLabelWidth; }
					MainGrid.ColumnDefinitions[1].Width = new GridLength(labelWidth);
				}

				if (e.Key == Key.Right)
				{
					labelWidth += 10;
					// The width is clamped against the viewport clip. This assumes ResetViewPort
					// has already created viewPortClip.
					if (labelWidth > viewPortClip.Rect.Width - minValueWidth) { labelWidth = viewPortClip.Rect.Width - minValueWidth; }
					MainGrid.ColumnDefinitions[1].Width = new GridLength(labelWidth);
				}
			}
			else if (e.Key == Key.Up && selectedIndex >= 0)
			{
				ActivateItem(true);
				e.Handled = true;
			}
			else if (e.Key == Key.Left && selectedIndex >= 0)
			{
				ActivateOrToggleIfHeader(true);
				e.Handled = true;
			}
			else if (e.Key == Key.Down && selectedIndex < gridItems.Count)
			{
				ActivateItem(false);
				e.Handled = true;
			}
			else if (e.Key == Key.Right && selectedIndex < gridItems.Count)
			{
				ActivateOrToggleIfHeader(false);
				e.Handled = true;
			}
			else
			{
				base.OnKeyDown(e);
			}
		}

		#endregion OVERRIDES

		#region METHODS

		/// <summary>
		/// Resets the property grid with a new selected object
		/// </summary>
		private void ResetObject(int currentIndex, double scrollValue)
		{
			currentFilter = string.Empty;
			selectedIndex = -1;
			selectedItem = null;

			if (propertyList != null)
			{
				propertyList.Clear();
				propertyList = null;
			}

			ResetMainGrid();

			object newValue = this.SelectedObject;
			if (newValue == null)
			{
				FilterTextBox.IsEnabled = false;
				ClearButton.IsEnabled = false;
				return;
			}

			propertyList = CALNOREN.ComponentModel.TypeDescriptor.GetProperties(newValue);
			if (isSorted) { propertyList = propertyList.Sort(CALNORENPropertyDescriptor.Comparer); }
			int rowCount = RenderProperties();

			// The ghost row alone gives a count of 1; the splitter spans entry rows only.
			if (rowCount > 1)
			{
				AddGridSplitter(rowCount);
				FilterTextBox.IsEnabled = true;
				ClearButton.IsEnabled = true;
			}

			// Selection and scrolling are deferred until after the new rows have gone through
			// layout. EnsureVisible and the scroll bar Maximum depend on the actual positions and
			// heights of the rows.
			Dispatcher.BeginInvoke(() =>
			{
				SelectItem(GetItem(currentIndex));
				MainScrollBar.Value = scrollValue;
				// Filtering restarts from the placeholder text. currentFilter was cleared above,
				// and the TextChanged handler is detached so the placeholder is not treated as a
				// filter.
				ResetFilterTextBox();
			});
		}


		/// <summary>
		/// Resets the main grid.
		/// </summary>
		private void ResetMainGrid()
		{
			if (gridItems != null)
			{
				foreach (var item in gridItems)
				{
					item.Value.OnRemoved();
				}
				gridItems.Clear();
				gridItems = null;
			}

			gridItems = new Dictionary<int, IPropertyGridItem>();
			
			if (MainGrid != null)
			{
				MainGrid.Children.Clear();
				MainGrid.RowDefinitions.Clear();
			}
		}

		/// <summary>
		/// Resets the filter text box.
		/// </summary>
		private void ResetFilterTextBox()
		{
			// TextChanged is detached before the placeholder text is written. Otherwise FilterList
			// would hide every property whose name does not contain the placeholder.
			// FilterTextBox_MouseLeftButtonDown attaches the handler again.
			FilterTextBox.TextChanged -= FilterTextBox_TextChanged;
			FilterTextBox.Text = ResourceProvider.GetString(StringKeys.Search);
			FilterTextBox.Foreground = new SolidColorBrush(KnownColor.DimGray);
			FilterTextBox.FontStyle = FontStyles.Italic;
			FilterTextBox.IsTabStop = false;
		}

		/// <summary>
		/// Resets the view port.
		/// </summary>
		private void ResetViewPort()
		{
			try
			{
				if (!isViewPortClipSet)
				{
					viewPortClip = new System.Windows.Media.RectangleGeometry();
					ViewPort.Clip = viewPortClip;
					isViewPortClipSet = true;
				}
				viewPortClip.Rect = new Rect(0, 0, MainBorder.RenderSize.Width, MainBorder.RenderSize.Height);
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Renders the properties.
		/// </summary>
		private int RenderProperties()
		{
			// The count starts at -1 because each Add* method increments before it uses the value,
			// so the first row lands at index 0. Row indices are also the keys of gridItems and
			// the indices into MainGrid.RowDefinitions, and all three must stay in step.
			int rowCount = -1;

			if (isSorted)
			{
				foreach (CALNORENPropertyDescriptor descriptor in propertyList)
				{
					if (ForceReadOnly) { descriptor.ForceSetReadOnly(true); }
					AddEntryItem(descriptor, ref rowCount);
				}
			}
			else
			{
				var categories = propertyList.OrderBy(p => p.Category).Select(p => p.Category).Distinct(StringComparer.OrdinalIgnoreCase);
				foreach (string category in categories)
				{
					var categoryProperties = propertyList.Where(p => string.Equals(p.Category, category, StringComparison.OrdinalIgnoreCase)).OrderBy(p => p.Name);

					if (categoryProperties.Count() > 0)
					{
						AddHeaderItem(category, ref rowCount);

						foreach (CALNORENPropertyDescriptor descriptor in categoryProperties)
						{
							if (ForceReadOnly) { descriptor.ForceSetReadOnly(true); }
							AddEntryItem(descriptor, ref rowCount);
						}
					}
				}
			}

			AddGhostBottomItem(ref rowCount);

			return rowCount;
		}

		/// <summary>
		/// Adds the header item.
		/// </summary>
		/// <param name="category">The category.</param>
		/// <param name="rowIndex">Index of the row.</param>
		private void AddHeaderItem(string category, ref int rowIndex)
		{
			PropertyGridHeader header = new PropertyGridHeader
			{
				HeaderLabelText = category,
				ExpandImageSource = ResourceProvider.GetBitmap("assets/plus.png", "SLG50"),
				CollapseImageSource = ResourceProvider.GetBitmap("assets/minus.png", "SLG50"),
				IsSelected = false,
				IsVisible = !isSorted,
				PropertyGrid = this
			};

			Border headerBorder = new Border
			{
				Background = Background,
				Child = header
			};

			rowIndex++;
			MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(rowHeight) });
			header.RowIndex = rowIndex;
			gridItems.Add(rowIndex, header);
			MainGrid.Children.Add(headerBorder);
			Grid.SetRow(headerBorder, rowIndex);
			Grid.SetColumn(headerBorder, 0);
			Grid.SetColumnSpan(headerBorder, 3);
		}

		/// <summary>
		/// Adds the entry item.
		/// </summary>
		/// <param name="descriptor">The descriptor.</param>
		/// <param name="rowIndex">Index of the row.</param>
		private void AddEntryItem(CALNORENPropertyDescriptor descriptor, ref int rowIndex)
		{
			Guard.ArgumentNotNull(descriptor, "descriptor");

			PropertyGridEntry item = new PropertyGridEntry
			{
				Descriptor = descriptor,
				Name = descriptor.Name,
				DisplayName = descriptor.DisplayName,
				Description = descriptor.Description,
				Category = descriptor.Category,
				Instance = SelectedObject,
				PropertyGrid = this
			};

			// An entry that fails to initialize is dropped before rowIndex is incremented.
			// Dropping it leaves no gap, so the keys of gridItems stay contiguous from 0. The
			// previous and next lookups rely on that.
			if (!item.Initialize())
			{
				item.OnRemoved();
				return;
			}

			item.LabelControl.DoubleClick += PropertyGridLabel_DoubleClick;

			rowIndex++;
			MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
			item.RowIndex = rowIndex;
			gridItems.Add(rowIndex, item);
			MainGrid.Children.Add(item.MarginColumn);
			Grid.SetRow(item.MarginColumn, rowIndex);
			Grid.SetColumn(item.MarginColumn, 0);
			MainGrid.Children.Add(item.LabelControl);
			Grid.SetRow(item.LabelControl, rowIndex);
			Grid.SetColumn(item.LabelControl, 1);
			MainGrid.Children.Add(item.ValueControl);
			Grid.SetRow(item.ValueControl, rowIndex);
			Grid.SetColumn(item.ValueControl, 2);
		}

		/// <summary>
		/// Adds the ghost bottom item.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		private void AddGhostBottomItem(ref int rowCount)
		{
			rowCount++;
			MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(rowHeight) });
			Border ghostItem = new Border
			{
				Margin = new Thickness(0),
				BorderThickness = new Thickness(0),
				Background = new SolidColorBrush(Colors.Transparent),
			};
			MainGrid.Children.Add(ghostItem);
			Grid.SetRow(ghostItem, rowCount);
			Grid.SetColumnSpan(ghostItem, 2);
			rowCount++;
		}

		/// <summary>
		/// Adds the grid splitter.
		/// </summary>
		/// <param name="rowCount">The row count.</param>
		private void AddGridSplitter(int rowCount)
		{
			// MainGrid.Children was already cleared in ResetMainGrid, so dropping the reference is
			// enough.
			if (mainGridSplitter != null) { mainGridSplitter = null; }
			mainGridSplitter = new GridSplitter
			{
				IsTabStop = false,
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Stretch,
				Background = new SolidColorBrush(Colors.Transparent),
				ShowsPreview = false,
				Width = 2
			};
			Grid.SetColumn(mainGridSplitter, 2);
			// rowCount is one past the ghost row, so rowCount - 1 spans every row from 0 through
			// the last entry. The ghost row is not covered by the splitter. Example: rowCount 5
			// gives a span of 4, covering rows 0..3.
			Grid.SetRowSpan(mainGridSplitter, rowCount - 1);
			MainGrid.Children.Add(mainGridSplitter);
		}

		/// <summary>
		/// Gets the item.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		private IPropertyGridItem GetItem(int index)
		{
			IPropertyGridItem item;
			gridItems.TryGetValue(index, out item);
			return item;
		}

		/// <summary>
		/// Gets the previous visible item.
		/// </summary>
		/// <returns></returns>
		private IPropertyGridItem GetPreviousVisibleItem()
		{
			IPropertyGridItem item = null;
			int i = selectedIndex - 1;
			while (i >= 0)
			{
				// GetItem relies on the keys being contiguous. The ghost row is never stored in
				// gridItems, so i stays below Count and an item is always found.
				item = GetItem(i);
				if (!item.IsVisible)
				{
					i--;
				}
				else
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the next visible item.
		/// </summary>
		/// <returns></returns>
		private IPropertyGridItem GetNextVisibleItem()
		{
			IPropertyGridItem item = null;
			int i = selectedIndex + 1;
			// This stops at gridItems.Count. The ghost row is outside the dictionary and is never
			// selectable.
			while (i < gridItems.Count)
			{
				item = GetItem(i);
				if (!item.IsVisible)
				{
					i++;
				}
				else
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Toggles the visibility.
		/// </summary>
		/// <param name="show">if set to <c>true</c> [show].</param>
		/// <param name="category">The category.</param>
		internal void ToggleVisibility(bool show, string category)
		{
			var itemsToTrigger = gridItems.Values.Where(item => item.Category == category && !(item is IPropertyGridHeader));

			// With an active filter, expanding a category shows only the entries whose display
			// name contains the filter, compared case-insensitively. Collapsing hides every entry
			// in the category.
			if (currentFilter.Length > 0)
			{
				if (show)
				{
					foreach (IPropertyGridItem item in itemsToTrigger)
					{
						if (item.DisplayName.ToUpperInvariant().Contains(currentFilter.ToUpperInvariant()))
						{
							item.IsVisible = true;
						}
						else
						{
							item.IsVisible = false;
						}
					}
				}
				else
				{
					foreach (IPropertyGridItem item in itemsToTrigger)
					{
						item.IsVisible = false;
					}
				}
			}
			else
			{
				foreach (IPropertyGridItem item in itemsToTrigger)
				{
					item.IsVisible = show;
				}
			}
		}
		
		internal void SelectItem(IPropertyGridItem item)
		{
			if (item == null) { return; }
			PropertyGridEntry propertyItem = item as PropertyGridEntry;
			if (selectedItem != null)
			{
				if (selectedItem != item) { selectedItem.Deselect(); }
				// The descriptor of the item being deselected is unsubscribed.
				PropertyGridEntry oldItem = selectedItem as PropertyGridEntry;
				if (oldItem != null) { oldItem.Descriptor.ValueChanged -= OnValueChanged; }
			}
			selectedIndex = item.RowIndex;
			selectedItem = item;
			SelectedPropertyName.Text = item.DisplayName;
			SelectedPropertyDescription.Text = item.Description;
			EnsureVisible();
			if (propertyItem != null) { propertyItem.Descriptor.ValueChanged += OnValueChanged; }
				
			item.Select();
		}

		/// <summary>
		/// Activates the item.
		/// </summary>
		/// <param name="up">if set to <c>true</c> [up].</param>
		private void ActivateItem(bool up)
		{
			IPropertyGridItem item = null;
			if (up)
			{
				item = GetPreviousVisibleItem();
			}
			else
			{
				item = GetNextVisibleItem();
			}
			ActivateItem(item);
		}

		/// <summary>
		/// Activates the item using index.
		/// </summary>
		/// <param name="index">The index.</param>
		private void ActivateItem(int index)
		{
			// lock(this) only guards against reentry on the same thread. Every call here arrives
			// on the UI thread.
			lock (this)
			{
				IPropertyGridItem item = GetItem(index);
				ActivateItem(item);
			}
		}

		/// <summary>
		/// Activates the item.
		/// </summary>
		/// <param name="item">The item.</param>
		private void ActivateItem(IPropertyGridItem item)
		{
			if (item == null)
			{
				EnsureVisible();
				return;
			}
			item.Activate();
		}


		/// <summary>
		/// Activates the or toggle if header.
		/// </summary>
		/// <param name="up">if set to <c>true</c> [up].</param>
		private void ActivateOrToggleIfHeader(bool up)
		{
			if (selectedItem == null)
			{
				ActivateItem(0);
				return;
			}

			if (selectedItem is PropertyGridEntry)
			{
				ActivateItem(up);
				return;
			}

			if (selectedItem is PropertyGridHeader)
			{
				IPropertyGridHeader header = selectedItem as PropertyGridHeader;
				// In this method, Left (up == true) collapses an expanded header, and Right
				// expands a collapsed one. Any other case moves the selection to the neighbouring
				// row instead.
				bool collapse = up;
				bool expand = !up;
				if (collapse && header.IsExpanded)
				{
					header.IsExpanded = false;
					return;
				}

				if (expand && !header.IsExpanded)
				{
					header.IsExpanded = true;
					return;
				}

				ActivateItem(up);
				return;
			}
		}

		/// <summary>
		/// Sets the scroll bar.
		/// </summary>
		private void SetScrollBar()
		{
			double totalHeight = 0;
			RowDefinition rd;
			foreach (IPropertyGridItem item in gridItems.Values)
			{
				if (item.IsVisible)
				{
					rd = MainGrid.RowDefinitions[item.RowIndex];
					totalHeight += rd.ActualHeight;
				}
			}

			// If everything fits, the scroll bar is hidden and the Value is set back to 0. The
			// ValueChanged handler then moves the grid margin back to the top.
			if (totalHeight > MainBorder.ActualHeight)
			{
				if (!isViewPortClipSet) { ResetViewPort(); }
				// The scroll range is the extra height of the content beyond the viewport.
				// Example: 500 pixels of content in a 300 pixel clip gives a Maximum of 200. The
				// bar's settings are only rewritten when it appears or the range changes, because
				// this method runs on every LayoutUpdated.
				if (MainScrollBar.Visibility == Visibility.Collapsed || MainScrollBar.Maximum != MainGrid.ActualHeight - viewPortClip.Rect.Height)
				{
					MainScrollBar.Visibility = Visibility.Visible;
					MainScrollBar.ViewportSize = MainBorder.ActualHeight;
					MainScrollBar.Maximum = MainGrid.ActualHeight - viewPortClip.Rect.Height;
					MainScrollBar.Minimum = 0;
					MainScrollBar.SmallChange = rowHeight;
					MainScrollBar.LargeChange = rowHeight * 6;
				}
			}
			else
			{
				MainScrollBar.Visibility = Visibility.Collapsed;
				MainScrollBar.Value = 0;
			}
		}

		/// <summary>
		/// Ensures visible.
		/// </summary>
		private void EnsureVisible()
		{
			if (selectedItem == null) { return; }
			try
			{
				FrameworkElement element = null;
				// Headers are FrameworkElements themselves. Entries are measured by their label
				// control.
				if (selectedItem is PropertyGridHeader) { element = selectedItem as PropertyGridHeader; }
				if (selectedItem is PropertyGridEntry) { element = ((PropertyGridEntry)selectedItem).LabelControl; }
				if (element == null) { return; }

				if (!isViewPortClipSet) { ResetViewPort(); }
				double buffer = 3;
				double top, bottom;
				GetElementTopBottom(element, out top, out bottom);
				double viewTop, viewBottom;
				GetViewPortTopBottom(out viewTop, out viewBottom);

				// Only the combinations where exactly one flag is set lead to scrolling.
				bool itemIsBelowViewTop = false;
				if (top > viewTop)
				{
					itemIsBelowViewTop = true;
				}

				bool itemIsAboveViewBottom = false;
				if ((bottom + buffer) < viewBottom)
				{
					itemIsAboveViewBottom = true;
				}

				if (itemIsBelowViewTop == false && itemIsAboveViewBottom == true)
				{
					// ABOVE: Item is above the view port, calculate the space between the item and the view port.
					double diff = viewTop - top;
					if (bottom < 0)
					{
						diff = viewTop - top;
					}
					else
					{
						diff = viewTop - top;
						// Scrolling up moves at most one SmallChange at a time, because the
						// element is expected to be about one row away after keyboard navigation.
						if (diff > MainScrollBar.SmallChange) { diff = MainScrollBar.SmallChange; }
					}
					MainScrollBar.Value -= diff;
				}

				if (itemIsBelowViewTop == true && itemIsAboveViewBottom == false)
				{
					double diff = bottom - viewBottom;
					if (top > viewBottom)
					{
						diff = bottom - viewBottom;
						diff += MainScrollBar.SmallChange;
					}
					else
					{
						diff = bottom - viewBottom;
						if (diff > MainScrollBar.SmallChange) { diff = MainScrollBar.SmallChange; }
						// Scrolling down always adds one extra SmallChange beyond the overshoot.
						// The extra step leaves room for the next row.
						diff += MainScrollBar.SmallChange;
					}
					MainScrollBar.Value += diff;
				}
			}
			catch { }
		}

		/// <summary>
		/// Toggles the sort.
		/// </summary>
        private void ToggleSort()
        {
            ResetObject(0, 0);
        }

		/// <summary>
		/// Filters the list.
		/// </summary>
		/// <param name="filter">The filter.</param>
		private void FilterList(string filter)
		{
			currentFilter = filter;

			bool isInCategory = false;
			foreach (IPropertyGridItem item in gridItems.Values)
			{
				IPropertyGridHeader header = item as IPropertyGridHeader;
				if (header != null)
				{
					// Rows are enumerated in insertion order, so each header comes before its own
					// entries. A matching entry is shown again only when its header is expanded or
					// the list is alphabetical.
					isInCategory = header.IsExpanded;
					continue;
				}

				if (!item.DisplayName.ToUpperInvariant().Contains(filter.ToUpperInvariant()))
				{
					item.IsVisible = false;
					continue;
				}

				// Entries that match and are already visible are left unchanged.
				if (!item.IsVisible)
				{
					if (isInCategory || isSorted)
					{
						item.IsVisible = true;
						continue;
					}
				}
			}
		}

		/// <summary>
		/// Gets the view port top bottom.
		/// </summary>
		/// <param name="top">The top.</param>
		/// <param name="bottom">The bottom.</param>
		private void GetViewPortTopBottom(out double top, out double bottom)
		{
			top = bottom = 0;

			try
			{
				Rect rect = viewPortClip.Rect;
				GeneralTransform xform = ViewPort.TransformToVisual(MainBorder);
				Point pt = xform.Transform(new Point(0, 0));
				rect.Y = pt.Y;
				rect.X = pt.X;

				top = rect.Top;
				bottom = rect.Bottom;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Gets the element top bottom.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="top">The top.</param>
		/// <param name="bottom">The bottom.</param>
		private void GetElementTopBottom(FrameworkElement element, out double top, out double bottom)
		{
			top = bottom = 0;

			try
			{
				GeneralTransform xform = element.TransformToVisual(MainBorder);
				Point pt = xform.Transform(new Point(0, 0));
				Rect rect = new Rect(pt, element.RenderSize);
				top = rect.Top;
				bottom = rect.Bottom;
			}
			catch
			{
			}
		}

		#endregion METHODS

		#region EVENT HANDLERS

		/// <summary>
		/// Handles the Loaded event of the PropertyGrid control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void PropertyGrid_Loaded(object sender, RoutedEventArgs e)
		{
			MouseWheel += new MouseWheelEventHandler(PropertyGrid_MouseWheel);
		}
		/// <summary>
		/// Handles the Unloaded event of the PropertyGrid control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void PropertyGrid_Unloaded(object sender, RoutedEventArgs e)
		{
			MouseWheel -= new MouseWheelEventHandler(PropertyGrid_MouseWheel);
			// The rows are released below, so the selected object no longer needs to hold the grid.
			INotifyPropertyChanged selected = SelectedObject as INotifyPropertyChanged;
			if (selected != null) { selected.PropertyChanged -= Object_PropertyChanged; }
			if (gridItems != null)
			{
				foreach (IPropertyGridItem item in gridItems.Values)
				{
					try
					{
						item.OnRemoved();
					}
					catch { }
				}
			}
		}

		/// <summary>
		/// Handles the MouseWheel event of the PropertyGrid control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Input.MouseWheelEventArgs"/> instance containing the event data.</param>
		private void PropertyGrid_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			Dispatcher.BeginInvoke(() =>
			{
				// Each wheel notch moves one SmallChange (one row height) whatever the size of the
				// delta. A positive delta scrolls up. The ScrollBar clamps the value to its range.
				MainScrollBar.Value -= Math.Sign(e.Delta) * MainScrollBar.SmallChange;
			});
		}

		/// <summary>
		/// Handles the DoubleClick event of the PropertyGridLabel control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void PropertyGridLabel_DoubleClick(object sender, RoutedEventArgs e)
		{
			// This assumes a row is selected. The double-click comes from a label row, so a
			// selection normally exists.
			selectedItem.ExecuteDefaultAction();
		}

		/// <summary>
		/// Handles the SizeChanged event of the MainBorder control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.SizeChangedEventArgs"/> instance containing the event data.</param>
		private void MainBorder_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			SetScrollBar();
			ResetViewPort();
		}

		/// <summary>
		/// Handles the ValueChanged event of the MainScrollBar control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedPropertyChangedEventArgs&lt;System.Double&gt;"/> instance containing the event data.</param>
		private void MainScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			Thickness newMargin = MainGrid.Margin;
			// Scrolling is done by moving MainGrid up with a negative top margin. The viewport
			// clip hides the part that has moved out of view.
			newMargin.Top = e.NewValue * -1;
			MainGrid.Margin = newMargin;
		}

		/// <summary>
		/// Handles the LayoutUpdated event of the MainGrid control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void MainGrid_LayoutUpdated(object sender, EventArgs e)
		{
			if (DesignerProperties.IsInDesignTool) { return; }
			SetScrollBar();
		}

		/// <summary>
		/// Handles the Click event of the CategorizeButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void CategorizeButton_Click(object sender, RoutedEventArgs e)
		{
			isSorted = false;
			if (sortAZ)
			{
				sortAZ = false;
				CategorizeButton.IsChecked = true;
				SortButton.IsChecked = false;
				ToggleSort();
			}
			else
			{
				CategorizeButton.IsChecked = true;
			}
			
			if (selectedItem == null)
			{
				ActivateItem(0);
			}
			else
			{
				selectedItem.Activate();
			}
		}

		/// <summary>
		/// Handles the Click event of the SortButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void SortButton_Click(object sender, RoutedEventArgs e)
		{
			isSorted = true;

			if (!sortAZ)
			{
				sortAZ = true;
				CategorizeButton.IsChecked = false;
				SortButton.IsChecked = true;
				ToggleSort();
			}
			else
			{
				SortButton.IsChecked = true;
			}
			
			if (selectedItem == null)
			{
				ActivateItem(0);
			}
			else
			{
				selectedItem.Activate();
			}
		}

		/// <summary>
		/// Handles the TextChanged event of the FilterTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
		private void FilterTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			FilterList(FilterTextBox.Text);
		}

		/// <summary>
		/// Handles the MouseLeftButtonDown event of the FilterTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
		private void FilterTextBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// A click does nothing when no row is visible. This covers the case where no object is
			// shown.
			if (gridItems.FirstOrDefault(p => p.Value.IsVisible).Value == null) { return; }

			// Only the placeholder is cleared. IsTabStop is false while it shows, and a filter the
			// user typed stays in the box.
			if (!FilterTextBox.IsTabStop) { FilterTextBox.Text = string.Empty; }
			FilterTextBox.IsTabStop = true;
			FilterTextBox.FontStyle = FontStyles.Normal;
			FilterTextBox.Foreground = new SolidColorBrush(KnownColor.Black);
			// The handlers are removed before they are added, so repeated clicks leave one
			// subscription each, which ResetFilterTextBox removes again.
			FilterTextBox.TextChanged -= FilterTextBox_TextChanged;
			FilterTextBox.TextChanged += FilterTextBox_TextChanged;
			FilterTextBox.GotFocus -= FilterTextBox_GotFocus;
			FilterTextBox.GotFocus += new RoutedEventHandler(FilterTextBox_GotFocus);
			FilterTextBox.Focus();
		}
		/// <summary>
		/// Handles the GotFocus event of the FilterTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void FilterTextBox_GotFocus(object sender, RoutedEventArgs e)
		{
			FilterTextBox.GotFocus -= FilterTextBox_GotFocus;
			FilterTextBox.Focus();
			FilterTextBox.LostFocus += FilterTextBox_LostFocus;
		}
		private void FilterTextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			FilterTextBox.LostFocus -= FilterTextBox_LostFocus;
			// If the box is empty when it loses focus, the placeholder returns.
			if (FilterTextBox.Text.Length == 0) { ResetFilterTextBox(); }
		}

		/// <summary>
		/// Handles the Click event of the ClearButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void ClearButton_Click(object sender, RoutedEventArgs e)
		{
			FilterTextBox.Text = string.Empty;
			Dispatcher.BeginInvoke(() =>
			{
				ResetFilterTextBox();
				ActivateItem(0);
			});
		}

		#endregion EVENT HANDLERS
	}
}
