// Stand-in for Silverlight 5 (System.Windows.Controls, .Controls.Primitives): Control with its
// templates and focus, and the core controls. A control's default style comes from the
// themes/generic.xaml embedded in the assembly of its DefaultStyleKey type; without one it has no
// template. Nothing is measured or drawn.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Portable.Xaml.Markup;

namespace System.Windows.Controls
{
    public enum Orientation
    {
        Vertical,
        Horizontal
    }

    public enum ScrollBarVisibility
    {
        Disabled,
        Auto,
        Hidden,
        Visible
    }

    public enum SelectionMode
    {
        Single,
        Multiple,
        Extended
    }

    public class Control : FrameworkElement
    {
        internal static readonly DependencyProperty TemplateProperty = DependencyProperty.Register("Template", typeof(ControlTemplate), typeof(Control), null);

        internal FrameworkElement templateRoot;
        private bool themeStyleApplied;

        public Control()
        {
            IsTabStop = true;
            IsEnabled = true;
            FontSize = 11;
            FontFamily = new FontFamily("Portable User Interface");
            FontWeight = FontWeights.Normal;
            FontStyle = FontStyles.Normal;
        }

        public ControlTemplate Template
        {
            get { return (ControlTemplate)GetValue(TemplateProperty); }
            set { SetValue(TemplateProperty, value); }
        }

        public bool IsTabStop { get; set; }

        public bool IsEnabled { get; set; }

        public KeyboardNavigationMode TabNavigation { get; set; }

        public Brush Background { get; set; }

        public Brush Foreground { get; set; }

        public Brush BorderBrush { get; set; }

        public Thickness BorderThickness { get; set; }

        public Thickness Padding { get; set; }

        public double FontSize { get; set; }

        public FontFamily FontFamily { get; set; }

        public FontWeight FontWeight { get; set; }

        public FontStyle FontStyle { get; set; }

        public HorizontalAlignment HorizontalContentAlignment { get; set; }

        protected object DefaultStyleKey { get; set; }

        /// <summary>Builds the template's tree, once; returns whether a template was applied.</summary>
        public bool ApplyTemplate()
        {
            if (!themeStyleApplied)
            {
                themeStyleApplied = true;
                Style style = Themes.Find(DefaultStyleKey as Type);
                if (style != null)
                {
                    style.ApplyTo(this, true);
                }
            }

            if (templateRoot != null || Template == null)
            {
                return false;
            }

            FrameworkElement root = Template.Build(this);
            templateRoot = root;
            root.ChangeParent(() => root.templatedParent = this);
            OnApplyTemplate();
            if (isLive && !root.isLive)
            {
                root.JoinLiveTree();
            }

            return true;
        }

        protected DependencyObject GetTemplateChild(string childName)
        {
            return templateRoot == null ? null : templateRoot.nameScope.FindName(childName) as DependencyObject;
        }

        /// <summary>Succeeds for a live, enabled, visible tab stop, which then raises GotFocus.</summary>
        public bool Focus()
        {
            if (!isLive || !IsTabStop || !IsEnabled || !IsShown)
            {
                return false;
            }

            return TakeFocus();
        }

        protected virtual void OnGotFocus(RoutedEventArgs e)
        {
        }

        protected virtual void OnLostFocus(RoutedEventArgs e)
        {
        }

        protected virtual void OnKeyDown(KeyEventArgs e)
        {
        }

        protected virtual void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
        }

        protected virtual void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
        }

        internal override void OnFocusChange(bool got, RoutedEventArgs e)
        {
            if (got)
            {
                OnGotFocus(e);
            }
            else
            {
                OnLostFocus(e);
            }
        }

        internal override void OnRoutedEvent(RoutedEvent routedEvent, RoutedEventArgs e)
        {
            if (routedEvent == KeyDownEvent)
            {
                OnKeyDown((KeyEventArgs)e);
            }
            else if (routedEvent == MouseLeftButtonDownEvent)
            {
                OnMouseLeftButtonDown((MouseButtonEventArgs)e);
            }
            else if (routedEvent == MouseLeftButtonUpEvent)
            {
                OnMouseLeftButtonUp((MouseButtonEventArgs)e);
            }
        }
    }

    /// <summary>The default styles: themes/generic.xaml of the assembly that declares the style key.</summary>
    internal static class Themes
    {
        private static readonly Dictionary<Assembly, ResourceDictionary> loaded = new Dictionary<Assembly, ResourceDictionary>();

        internal static Style Find(Type key)
        {
            if (key == null)
            {
                return null;
            }

            ResourceDictionary generic;
            if (!loaded.TryGetValue(key.Assembly, out generic))
            {
                System.IO.Stream stream = Application.OpenResource(key.Assembly, "themes/generic.xaml");
                if (stream != null)
                {
                    using (var reader = new System.IO.StreamReader(stream))
                    {
                        generic = (ResourceDictionary)XamlLoader.Load(reader, key.Assembly, null);
                    }
                }

                loaded[key.Assembly] = generic;
            }

            return generic == null ? null : generic[key] as Style;
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), new PropertyMetadata(null, OnContentChanged));

        /// <summary>An element given as content becomes a child of this control.</summary>
        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        internal override IEnumerable<UIElement> LogicalChildren
        {
            get
            {
                var child = Content as UIElement;
                return child == null ? Enumerable.Empty<UIElement>() : new[] { child };
            }
        }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ContentControl)d;
            control.DetachChild(e.OldValue as UIElement);
            control.AttachChild(e.NewValue as UIElement);
        }
    }

    /// <summary>Shows a content control's content inside its template (the content keeps its parent).</summary>
    public class ContentPresenter : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class ScrollViewer : ContentControl
    {
    }

    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            owner.AttachChild(item);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            UIElement item = this[index];
            base.RemoveItem(index);
            owner.DetachChild(item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            List<UIElement> items = this.ToList();
            base.ClearItems();
            items.ForEach(owner.DetachChild);
        }
    }

    [ContentProperty("Children")]
    public abstract class Panel : FrameworkElement
    {
        protected Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        public Brush Background { get; set; }

        internal override IEnumerable<UIElement> LogicalChildren
        {
            get { return Children; }
        }
    }

    public sealed class RowDefinition : DependencyObject
    {
        public RowDefinition()
        {
            Height = new GridLength(1, GridUnitType.Star);
        }

        public GridLength Height { get; set; }

        public double MinHeight { get; set; }

        /// <summary>
        /// ActualHeight is always 0 in this stub, because nothing is laid out; in Silverlight it is
        /// the height the row gets from layout.
        /// </summary>
        public double ActualHeight
        {
            get { return 0; }
        }
    }

    public sealed class ColumnDefinition : DependencyObject
    {
        public ColumnDefinition()
        {
            Width = new GridLength(1, GridUnitType.Star);
        }

        public GridLength Width { get; set; }

        public double MinWidth { get; set; }

        /// <summary>
        /// ActualWidth is always 0 in this stub, because nothing is laid out; in Silverlight it is
        /// the width the column gets from layout.
        /// </summary>
        public double ActualWidth
        {
            get { return 0; }
        }
    }

    public sealed class RowDefinitionCollection : List<RowDefinition>
    {
    }

    public sealed class ColumnDefinitionCollection : List<ColumnDefinition>
    {
    }

    public class Grid : Panel
    {
        private static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), null);
        private static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), null);
        private static readonly DependencyProperty RowSpanProperty = DependencyProperty.RegisterAttached("RowSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));
        private static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.RegisterAttached("ColumnSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));

        public Grid()
        {
            RowDefinitions = new RowDefinitionCollection();
            ColumnDefinitions = new ColumnDefinitionCollection();
        }

        public RowDefinitionCollection RowDefinitions { get; private set; }

        public ColumnDefinitionCollection ColumnDefinitions { get; private set; }

        public static int GetRow(FrameworkElement element)
        {
            return (int)element.GetValue(RowProperty);
        }

        public static void SetRow(FrameworkElement element, int value)
        {
            element.SetValue(RowProperty, value);
        }

        public static void SetColumn(FrameworkElement element, int value)
        {
            element.SetValue(ColumnProperty, value);
        }

        public static void SetRowSpan(FrameworkElement element, int value)
        {
            if (value < 1)
            {
                throw new ArgumentException("A row span is at least 1.", "value");
            }

            element.SetValue(RowSpanProperty, value);
        }

        public static void SetColumnSpan(FrameworkElement element, int value)
        {
            element.SetValue(ColumnSpanProperty, value);
        }
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        private UIElement child;

        public UIElement Child
        {
            get
            {
                return child;
            }

            set
            {
                DetachChild(child);
                child = value;
                AttachChild(value);
            }
        }

        public Brush Background { get; set; }

        public Brush BorderBrush { get; set; }

        public Thickness BorderThickness { get; set; }

        public CornerRadius CornerRadius { get; set; }

        public Thickness Padding { get; set; }

        internal override IEnumerable<UIElement> LogicalChildren
        {
            get { return child == null ? Enumerable.Empty<UIElement>() : new[] { child }; }
        }
    }

    [ContentProperty("Text")]
    public class TextBlock : FrameworkElement
    {
        internal static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(string.Empty));

        public TextBlock()
        {
            FontSize = 11;
            FontWeight = FontWeights.Normal;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public double FontSize { get; set; }

        public FontFamily FontFamily { get; set; }

        public FontWeight FontWeight { get; set; }

        public FontStyle FontStyle { get; set; }

        public Brush Foreground { get; set; }

        public TextWrapping TextWrapping { get; set; }
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        internal static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata(string.Empty, OnTextChanged));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value ?? string.Empty); }
        }

        public bool IsReadOnly { get; set; }

        public bool AcceptsReturn { get; set; }

        public TextWrapping TextWrapping { get; set; }

        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }

        public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; }

        public event TextChangedEventHandler TextChanged;

        /// <summary>Nothing reads the selection back here.</summary>
        public void SelectAll()
        {
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            Focus();
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (TextBox)d;
            var handler = box.TextChanged;
            if (handler != null)
            {
                handler(box, new TextChangedEventArgs { OriginalSource = box });
            }
        }
    }

    public class Button : ButtonBase
    {
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class GridSplitter : Control
    {
        public bool ShowsPreview { get; set; }
    }

    public class ItemCollection : IEnumerable
    {
        private readonly ItemsControl owner;
        private readonly List<object> items = new List<object>();

        internal ItemCollection(ItemsControl owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return View.Count; }
        }

        private List<object> View
        {
            get { return owner.ItemsSource == null ? items : owner.ItemsSource.Cast<object>().ToList(); }
        }

        public object this[int index]
        {
            get { return View[index]; }
        }

        /// <summary>
        /// While ItemsSource is set, this stub still stores the added item, but Count, the indexer
        /// and enumeration show only the source. Silverlight throws InvalidOperationException for
        /// Add while ItemsSource is in use.
        /// </summary>
        public void Add(object value)
        {
            items.Add(value);
            owner.AttachChild(value as UIElement);
        }

        public int IndexOf(object value)
        {
            return View.IndexOf(value);
        }

        public IEnumerator GetEnumerator()
        {
            return View.GetEnumerator();
        }
    }

    /// <summary>Items mirror ItemsSource when it is set.</summary>
    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        private IEnumerable itemsSource;

        public ItemsControl()
        {
            Items = new ItemCollection(this);
        }

        public ItemCollection Items { get; private set; }

        public IEnumerable ItemsSource
        {
            get
            {
                return itemsSource;
            }

            set
            {
                itemsSource = value;
                OnItemsChanged();
            }
        }

        public DataTemplate ItemTemplate { get; set; }

        /// <summary>Items that are elements are shown as they are, as children of the control.</summary>
        internal override IEnumerable<UIElement> LogicalChildren
        {
            get { return Items.OfType<UIElement>(); }
        }

        internal virtual void OnItemsChanged()
        {
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList AddedItems { get; private set; }

        public IList RemovedItems { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ComboBox : Selector
    {
        private bool isDropDownOpen;

        public bool IsDropDownOpen
        {
            get
            {
                return isDropDownOpen;
            }

            set
            {
                if (isDropDownOpen == value)
                {
                    return;
                }

                isDropDownOpen = value;
                EventHandler handler = value ? DropDownOpened : DropDownClosed;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler DropDownOpened;

        public event EventHandler DropDownClosed;
    }

    public class ListBox : Selector
    {
        public SelectionMode SelectionMode { get; set; }
    }

    /// <summary>
    /// An item of a ListBox. It handles the press on it, so the list's own handlers do not see it.
    /// </summary>
    public class ListBoxItem : ContentControl
    {
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }

    /// <summary>A window over the page: Show puts it among the host's open windows and makes it live.</summary>
    public class ChildWindow : ContentControl
    {
        internal static readonly List<ChildWindow> OpenWindows = new List<ChildWindow>();

        private bool? dialogResult;

        public object Title { get; set; }

        /// <summary>Setting it closes the window.</summary>
        public bool? DialogResult
        {
            get
            {
                return dialogResult;
            }

            set
            {
                dialogResult = value;
                Close();
            }
        }

        public event EventHandler Closed;

        public void Show()
        {
            if (!OpenWindows.Contains(this))
            {
                OpenWindows.Add(this);
                JoinLiveTree();
            }
        }

        /// <summary>
        /// No Closing event is raised first here, so a close cannot be cancelled. Silverlight's
        /// ChildWindow raises Closing, which can cancel, before Closed.
        /// </summary>
        public void Close()
        {
            if (OpenWindows.Remove(this))
            {
                LeaveLiveTree();
                EventHandler handler = Closed;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }
    }

    public static class ToolTipService
    {
        public static readonly DependencyProperty ToolTipProperty = DependencyProperty.RegisterAttached("ToolTip", typeof(object), typeof(ToolTipService), null);

    }
}

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>A click raises Click on release.</summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            e.Handled = true;
            if (IsEnabled)
            {
                OnClick();
            }
        }

        protected virtual void OnClick()
        {
            RoutedEventHandler handler = Click;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs { OriginalSource = this });
            }
        }
    }

    public class ToggleButton : ButtonBase
    {
        public ToggleButton()
        {
            IsChecked = false;
        }

        public bool? IsChecked { get; set; }

        protected override void OnClick()
        {
            IsChecked = IsChecked != true;
            base.OnClick();
        }
    }

    public abstract class RangeBase : Control
    {
        private double value;

        protected RangeBase()
        {
            Maximum = 1;
            SmallChange = 0.1;
            LargeChange = 1;
        }

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public double SmallChange { get; set; }

        public double LargeChange { get; set; }

        /// <summary>Kept between Minimum and Maximum; a change raises ValueChanged.</summary>
        public double Value
        {
            get
            {
                return value;
            }

            set
            {
                double old = this.value;
                this.value = Math.Max(Minimum, Math.Min(Maximum, value));
                var handler = ValueChanged;
                if (old != this.value && handler != null)
                {
                    handler(this, new RoutedPropertyChangedEventArgs<double>(old, this.value));
                }
            }
        }

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;
    }

    public class ScrollBar : RangeBase
    {
        public double ViewportSize { get; set; }

        public Orientation Orientation { get; set; }
    }

    /// <summary>SelectedIndex and SelectedItem agree; a change raises SelectionChanged.</summary>
    public abstract class Selector : ItemsControl
    {
        private object selectedItem;

        public object SelectedItem
        {
            get
            {
                return selectedItem;
            }

            set
            {
                if (value != null && Items.IndexOf(value) < 0)
                {
                    return;
                }

                object old = selectedItem;
                selectedItem = value;
                var handler = SelectionChanged;
                if (!Equals(old, value) && handler != null)
                {
                    handler(this, new SelectionChangedEventArgs(old == null ? new object[0] : new[] { old }, value == null ? new object[0] : new[] { value }));
                }
            }
        }

        public int SelectedIndex
        {
            get { return selectedItem == null ? -1 : Items.IndexOf(selectedItem); }
            set { SelectedItem = value < 0 || value >= Items.Count ? null : Items[value]; }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        internal override void OnItemsChanged()
        {
            if (selectedItem != null && Items.IndexOf(selectedItem) < 0)
            {
                SelectedItem = null;
            }
        }
    }
}
