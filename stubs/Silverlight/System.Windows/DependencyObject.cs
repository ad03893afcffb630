// Stand-in for Silverlight 5 (System.Windows): the property system. Plain: no animation layer,
// no coercion; the effective value is the local value, else a style's, else the inherited or
// default value.
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; private set; }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
            : this(defaultValue, null)
        {
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }

        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public sealed class DependencyProperty
    {
        private static readonly Dictionary<Tuple<Type, string>, DependencyProperty> registered = new Dictionary<Tuple<Type, string>, DependencyProperty>();

        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
            Metadata = metadata;
        }

        internal string Name { get; private set; }

        internal Type PropertyType { get; private set; }

        internal Type OwnerType { get; private set; }

        internal PropertyMetadata Metadata { get; private set; }

        internal object DefaultValue
        {
            get
            {
                if (Metadata != null && Metadata.DefaultValue != null)
                {
                    return Metadata.DefaultValue;
                }

                return PropertyType.IsValueType ? Activator.CreateInstance(PropertyType) : null;
            }
        }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            var dp = new DependencyProperty(name, propertyType, ownerType, typeMetadata);
            registered[Tuple.Create(ownerType, name)] = dp;
            return dp;
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Register(name, propertyType, ownerType, defaultMetadata);
        }

        /// <summary>A property known by name only, until a style resolves it against its target.</summary>
        internal static DependencyProperty Unresolved(string name)
        {
            return new DependencyProperty(name, null, null, null);
        }

        /// <summary>The property of that name registered by the type or one of its bases.</summary>
        internal static DependencyProperty Find(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                DependencyProperty dp;
                if (registered.TryGetValue(Tuple.Create(t, name), out dp))
                {
                    return dp;
                }
            }

            return null;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> localValues = new Dictionary<DependencyProperty, object>();
        private readonly Dictionary<DependencyProperty, object> styleValues = new Dictionary<DependencyProperty, object>();
        private readonly Dictionary<DependencyProperty, object> themeValues = new Dictionary<DependencyProperty, object>();
        private readonly Dictionary<DependencyProperty, Binding> bindings = new Dictionary<DependencyProperty, Binding>();

        /// <summary>Raised after the effective value of any property changed (TemplateBinding listens).</summary>
        internal event Action<DependencyProperty> EffectiveValueChanged;

        public Dispatcher Dispatcher
        {
            // Every object gives the one shared dispatcher, whereas Silverlight gives the
            // dispatcher of the thread the object belongs to.
            get { return Dispatcher.Current; }
        }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            if (localValues.TryGetValue(dp, out value) || styleValues.TryGetValue(dp, out value) || themeValues.TryGetValue(dp, out value))
            {
                return value;
            }

            return GetDefaultValue(dp);
        }

        /// <summary>
        /// Unlike Silverlight, where a local value replaces a one-way binding, a binding set
        /// earlier stays registered here, so UpdateBindings evaluates it again when the DataContext
        /// changes and overwrites this value.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value)
        {
            ChangeLayer(localValues, dp, value, true);
        }

        public void ClearValue(DependencyProperty dp)
        {
            bindings.Remove(dp);
            ChangeLayer(localValues, dp, null, false);
        }

        internal void SetStyleValue(DependencyProperty dp, object value, bool fromTheme)
        {
            ChangeLayer(fromTheme ? themeValues : styleValues, dp, value, true);
        }

        /// <summary>The value when no layer holds one; FrameworkElement inherits DataContext.</summary>
        internal virtual object GetDefaultValue(DependencyProperty dp)
        {
            return dp.DefaultValue;
        }

        internal void SetBindingCore(DependencyProperty dp, Binding binding)
        {
            bindings[dp] = binding;
            UpdateBinding(dp, binding);
        }

        /// <summary>Evaluates every binding of this object again (its DataContext changed).</summary>
        internal void UpdateBindings()
        {
            foreach (var pair in new List<KeyValuePair<DependencyProperty, Binding>>(bindings))
            {
                UpdateBinding(pair.Key, pair.Value);
            }
        }

        internal virtual object BindingSource
        {
            get { return null; }
        }

        /// <summary>Raises the callback of a property whose default (inherited) value changed.</summary>
        internal void OnInheritedValueChanged(DependencyProperty dp, object oldValue)
        {
            if (!localValues.ContainsKey(dp) && !styleValues.ContainsKey(dp) && !themeValues.ContainsKey(dp))
            {
                Changed(dp, oldValue, GetValue(dp));
            }
        }

        private void UpdateBinding(DependencyProperty dp, Binding binding)
        {
            object source = binding.Source ?? BindingSource;
            ChangeLayer(localValues, dp, binding.Evaluate(source, dp.PropertyType), true);
        }

        private void ChangeLayer(Dictionary<DependencyProperty, object> layer, DependencyProperty dp, object value, bool set)
        {
            object oldValue = GetValue(dp);
            if (set)
            {
                layer[dp] = value;
            }
            else
            {
                layer.Remove(dp);
            }

            Changed(dp, oldValue, GetValue(dp));
        }

        private void Changed(DependencyProperty dp, object oldValue, object newValue)
        {
            if (Equals(oldValue, newValue))
            {
                return;
            }

            if (dp.Metadata != null && dp.Metadata.PropertyChangedCallback != null)
            {
                dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(dp, oldValue, newValue));
            }

            OnEffectiveValueChanged(dp, oldValue, newValue);
            var handler = EffectiveValueChanged;
            if (handler != null)
            {
                handler(dp);
            }
        }

        internal virtual void OnEffectiveValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
        }
    }
}

namespace System.Windows.Threading
{
    /// <summary>The one UI dispatcher: BeginInvoke queues, the host's loop runs the queue in order.</summary>
    public sealed class Dispatcher
    {
        internal static readonly Dispatcher Current = new Dispatcher();

        private readonly Queue<Action> queue = new Queue<Action>();

        private Dispatcher()
        {
        }

        /// <summary>
        /// Returns nothing, unlike Silverlight's BeginInvoke, which returns a DispatcherOperation;
        /// the action runs only when the host calls Run, not on a message loop of its own.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            queue.Enqueue(a);
        }

        /// <summary>Runs queued actions, and those they queue, until none is left.</summary>
        internal void Run()
        {
            while (queue.Count > 0)
            {
                queue.Dequeue()();
            }
        }

        internal void Clear()
        {
            queue.Clear();
        }
    }
}
