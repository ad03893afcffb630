// Stand-in for Silverlight 5 (System.Windows): UIElement and FrameworkElement, the element tree,
// routed input and focus. Plain: no layout or rendering, so sizes stay 0, TransformToVisual is the
// identity and LayoutUpdated and SizeChanged are never raised.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Portable.Xaml.Markup;

namespace System.Windows
{
    public sealed class RoutedEvent
    {
        internal RoutedEvent(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }
    }

    public class RoutedEventArgs : EventArgs
    {
        internal bool IsHandled;

        public object OriginalSource { get; internal set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; private set; }

        public T NewValue { get; private set; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public sealed class SizeChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public abstract class UIElement : DependencyObject
    {
        public static readonly RoutedEvent KeyDownEvent = new RoutedEvent("KeyDown");
        public static readonly RoutedEvent MouseLeftButtonDownEvent = new RoutedEvent("MouseLeftButtonDown");
        internal static readonly RoutedEvent MouseLeftButtonUpEvent = new RoutedEvent("MouseLeftButtonUp");
        internal static readonly DependencyProperty OpacityProperty = DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));

        internal static UIElement focusedElement;

        private readonly List<Tuple<RoutedEvent, Delegate, bool>> handlers = new List<Tuple<RoutedEvent, Delegate, bool>>();

        /// <summary>The element this one is a child of (panel, border, content control, window).</summary>
        internal UIElement parent;

        /// <summary>Set on a template's root: the control the template was applied to.</summary>
        internal Control templatedParent;

        internal bool isLive;
        private bool loadedRaised;

        /// <summary>
        /// Visibility is a plain property in this stub, unlike Silverlight's VisibilityProperty
        /// dependency property. It cannot be bound, and changing it notifies nothing.
        /// </summary>
        public Visibility Visibility { get; set; }

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }

        public Geometry Clip { get; set; }

        public Size RenderSize
        {
            get { return new Size(0, 0); }
        }

        public event KeyEventHandler KeyDown
        {
            add { AddHandler(KeyDownEvent, value, false); }
            remove { RemoveHandler(KeyDownEvent, value); }
        }

        public event MouseButtonEventHandler MouseLeftButtonDown
        {
            add { AddHandler(MouseLeftButtonDownEvent, value, false); }
            remove { RemoveHandler(MouseLeftButtonDownEvent, value); }
        }

        public event MouseButtonEventHandler MouseLeftButtonUp
        {
            add { AddHandler(MouseLeftButtonUpEvent, value, false); }
            remove { RemoveHandler(MouseLeftButtonUpEvent, value); }
        }

        /// <summary>Never raised: the wheel scrolls by sizes from layout, which there is none of here.</summary>
        public event MouseWheelEventHandler MouseWheel
        {
            add { }
            remove { }
        }

        /// <summary>Never raised: nothing hovers here.</summary>
        public event MouseEventHandler MouseEnter
        {
            add { }
            remove { }
        }

        /// <summary>Never raised: nothing hovers here.</summary>
        public event MouseEventHandler MouseLeave
        {
            add { }
            remove { }
        }

        /// <summary>
        /// GotFocus and LostFocus are raised only on the element that gains or loses focus. In
        /// Silverlight they are routed events that bubble up to its parents.
        /// </summary>
        public event RoutedEventHandler GotFocus;

        public event RoutedEventHandler LostFocus;

        public void AddHandler(RoutedEvent routedEvent, Delegate handler, bool handledEventsToo)
        {
            handlers.Add(Tuple.Create(routedEvent, handler, handledEventsToo));
        }

        public void RemoveHandler(RoutedEvent routedEvent, Delegate handler)
        {
            int i = handlers.FindIndex(h => h.Item1 == routedEvent && Equals(h.Item2, handler));
            if (i >= 0)
            {
                handlers.RemoveAt(i);
            }
        }

        public GeneralTransform TransformToVisual(UIElement visual)
        {
            return new MatrixTransform();
        }

        internal virtual IEnumerable<UIElement> LogicalChildren
        {
            get { return Enumerable.Empty<UIElement>(); }
        }

        internal IEnumerable<UIElement> VisualChildren
        {
            get
            {
                var control = this as Control;
                var children = LogicalChildren.ToList();
                if (control != null && control.templateRoot != null)
                {
                    children.Add(control.templateRoot);
                }

                return children;
            }
        }

        /// <summary>Visible, as are all the elements above it.</summary>
        internal bool IsShown
        {
            get
            {
                for (DependencyObject e = this; e != null; e = VisualTreeHelper.GetParent(e))
                {
                    if (((UIElement)e).Visibility != Visibility.Visible)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>Makes the element a child of this one; an element has one parent only.</summary>
        internal void AttachChild(UIElement child)
        {
            if (child == null)
            {
                return;
            }

            if (child.parent != null)
            {
                throw new InvalidOperationException("Element is already the child of another element.");
            }

            child.ChangeParent(() => child.parent = this);
            if (isLive)
            {
                child.JoinLiveTree();
            }
        }

        internal void DetachChild(UIElement child)
        {
            if (child == null || child.parent != this)
            {
                return;
            }

            child.ChangeParent(() => child.parent = null);
            if (child.isLive)
            {
                child.LeaveLiveTree();
            }
        }

        /// <summary>Changes the element's parent; the DataContext it inherits may change with it.</summary>
        internal void ChangeParent(Action change)
        {
            var element = this as FrameworkElement;
            object oldContext = element == null ? null : element.DataContext;
            change();
            if (element != null)
            {
                element.OnInheritedValueChanged(FrameworkElement.DataContextProperty, oldContext);
            }
        }

        /// <summary>The element joins a tree that hangs from the root visual or an open window.</summary>
        internal void JoinLiveTree()
        {
            isLive = true;
            var control = this as Control;
            if (control != null)
            {
                control.ApplyTemplate();
            }

            foreach (UIElement child in VisualChildren)
            {
                if (!child.isLive)
                {
                    child.JoinLiveTree();
                }
            }

            OnJoinedLiveTree();
            Dispatcher.BeginInvoke(() =>
            {
                if (isLive && !loadedRaised)
                {
                    loadedRaised = true;
                    RaiseLoaded(true);
                }
            });
        }

        internal void LeaveLiveTree()
        {
            isLive = false;
            if (focusedElement == this)
            {
                focusedElement = null;
                RaiseFocusChange(false);
            }

            foreach (UIElement child in VisualChildren)
            {
                if (child.isLive)
                {
                    child.LeaveLiveTree();
                }
            }

            OnLeftLiveTree();
            if (loadedRaised)
            {
                loadedRaised = false;
                Dispatcher.BeginInvoke(() => RaiseLoaded(false));
            }
        }

        internal virtual void OnJoinedLiveTree()
        {
        }

        internal virtual void OnLeftLiveTree()
        {
        }

        internal virtual void RaiseLoaded(bool loaded)
        {
        }

        /// <summary>Gives focus to this element, taking it from the one that had it.</summary>
        internal bool TakeFocus()
        {
            if (focusedElement == this)
            {
                return true;
            }

            UIElement old = focusedElement;
            focusedElement = this;
            if (old != null)
            {
                old.RaiseFocusChange(false);
            }

            RaiseFocusChange(true);
            return true;
        }

        private void RaiseFocusChange(bool got)
        {
            var e = new RoutedEventArgs { OriginalSource = this };
            OnFocusChange(got, e);
            var handler = got ? GotFocus : LostFocus;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        internal virtual void OnFocusChange(bool got, RoutedEventArgs e)
        {
        }

        /// <summary>Raises a routed event from this element up its parents.</summary>
        internal void RaiseRoutedEvent(RoutedEvent routedEvent, RoutedEventArgs e)
        {
            e.OriginalSource = this;
            for (DependencyObject o = this; o != null; o = VisualTreeHelper.GetParent(o))
            {
                var element = (UIElement)o;
                if (!e.IsHandled)
                {
                    element.OnRoutedEvent(routedEvent, e);
                }

                foreach (var h in element.handlers.Where(h => h.Item1 == routedEvent).ToList())
                {
                    if (!e.IsHandled || h.Item3)
                    {
                        h.Item2.DynamicInvoke(element, e);
                    }
                }
            }
        }

        internal virtual void OnRoutedEvent(RoutedEvent routedEvent, RoutedEventArgs e)
        {
        }
    }

    [RuntimeNameProperty("Name")]
    public class FrameworkElement : UIElement
    {
        internal static readonly DependencyProperty DataContextProperty = DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), null);

        internal NameScope nameScope;
        private Style style;

        public FrameworkElement()
        {
            Width = double.NaN;
            Height = double.NaN;
            Resources = new ResourceDictionary();
        }

        public string Name { get; set; }

        public DependencyObject Parent
        {
            get { return parent; }
        }

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        [Ambient]
        public ResourceDictionary Resources { get; set; }

        public Style Style
        {
            get
            {
                return style;
            }

            set
            {
                // Assigning a new Style or null here keeps the values the old style gave.
                // Silverlight instead clears an old style's values when the Style changes.
                style = value;
                if (value != null)
                {
                    value.ApplyTo(this, false);
                }
            }
        }

        public double Width { get; set; }

        public double Height { get; set; }

        public double MinWidth { get; set; }

        public double MinHeight { get; set; }

        public double ActualWidth
        {
            get { return 0; }
        }

        public double ActualHeight
        {
            get { return 0; }
        }

        public Thickness Margin { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public event RoutedEventHandler Loaded;

        public event RoutedEventHandler Unloaded;

        /// <summary>Never raised: nothing is laid out here.</summary>
        public event EventHandler LayoutUpdated
        {
            add { }
            remove { }
        }

        /// <summary>Never raised: sizes stay 0 here.</summary>
        public event SizeChangedEventHandler SizeChanged
        {
            add { }
            remove { }
        }

        /// <summary>Finds a named element in the name scope (XAML file or template) this element belongs to.</summary>
        public object FindName(string name)
        {
            for (UIElement e = this; e != null; e = e.parent)
            {
                var element = e as FrameworkElement;
                if (element != null && element.nameScope != null)
                {
                    return element.nameScope.FindName(name);
                }
            }

            return null;
        }

        public void SetBinding(DependencyProperty dp, Binding binding)
        {
            SetBindingCore(dp, binding);
        }

        public virtual void OnApplyTemplate()
        {
        }

        internal override object BindingSource
        {
            get { return DataContext; }
        }

        internal override object GetDefaultValue(DependencyProperty dp)
        {
            if (dp == DataContextProperty)
            {
                var inherited = VisualTreeHelper.GetParent(this) as FrameworkElement;
                return inherited == null ? null : inherited.DataContext;
            }

            return base.GetDefaultValue(dp);
        }

        internal override void OnEffectiveValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp == DataContextProperty)
            {
                UpdateBindings();
                foreach (var child in VisualChildren.OfType<FrameworkElement>())
                {
                    child.OnInheritedValueChanged(DataContextProperty, oldValue);
                }
            }
        }

        internal override void RaiseLoaded(bool loaded)
        {
            var handler = loaded ? Loaded : Unloaded;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs { OriginalSource = this });
            }
        }
    }

    /// <summary>The names registered while one XAML file or one template instance was loaded.</summary>
    internal sealed class NameScope : INameScope
    {
        private readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public object FindName(string name)
        {
            object value;
            return names.TryGetValue(name, out value) ? value : null;
        }

        public void RegisterName(string name, object scopedElement)
        {
            names[name] = scopedElement;
        }

        public void UnregisterName(string name)
        {
            names.Remove(name);
        }
    }
}
