// Stand-in for Silverlight 5 (System.Windows): styles, templates, resources, visual states and
// the markup extensions that templates use. Templates are read by Portable.Xaml and built anew
// for each control, each instance with its own name scope.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using Portable.Xaml;
using Portable.Xaml.Markup;

namespace System.Windows
{
    [ContentProperty("Setters")]
    public sealed class Style
    {
        public Style()
        {
            Setters = new List<Setter>();
        }

        public Type TargetType { get; set; }

        public List<Setter> Setters { get; private set; }

        /// <summary>Gives the target the setters' values (as style values, below local ones).</summary>
        internal void ApplyTo(FrameworkElement target, bool fromTheme)
        {
            foreach (Setter setter in Setters)
            {
                DependencyProperty dp = DependencyProperty.Find(target.GetType(), setter.Property.Name);
                if (dp != null)
                {
                    target.SetStyleValue(dp, ConvertValue(setter.Value, dp.PropertyType), fromTheme);
                }
                else
                {
                    // A name that is not a dependency property of the target is set here through
                    // the CLR property by reflection, whereas in Silverlight a Setter must name a
                    // dependency property.
                    PropertyInfo property = target.GetType().GetProperty(setter.Property.Name);
                    property.SetValue(target, ConvertValue(setter.Value, property.PropertyType), null);
                }
            }
        }

        private static object ConvertValue(object value, Type type)
        {
            string text = value as string;
            if (text == null || type == typeof(string) || type == typeof(object))
            {
                return value;
            }

            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }
    }

    public sealed class Setter
    {
        /// <summary>Named in XAML; resolved against the styled element's type when the style applies.</summary>
        [TypeConverter(typeof(PropertyNameConverter))]
        public DependencyProperty Property { get; set; }

        public object Value { get; set; }

        private sealed class PropertyNameConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                return DependencyProperty.Unresolved((string)value);
            }
        }
    }

    /// <summary>Keys an entry without x:Key (a style) by its target type, as Silverlight does.</summary>
    public sealed class ResourceDictionary : IDictionary
    {
        private readonly Dictionary<object, object> entries = new Dictionary<object, object>();

        public int Count
        {
            get { return entries.Count; }
        }

        public ICollection Keys
        {
            get { return entries.Keys; }
        }

        public ICollection Values
        {
            get { return entries.Values; }
        }

        bool IDictionary.IsFixedSize
        {
            get { return false; }
        }

        bool IDictionary.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return entries; }
        }

        public object this[object key]
        {
            get
            {
                object value;
                return entries.TryGetValue(key, out value) ? value : null;
            }

            set
            {
                entries[key] = value;
            }
        }

        public void Add(object key, object value)
        {
            entries.Add(key ?? ((Style)value).TargetType, value);
        }

        public bool Contains(object key)
        {
            return entries.ContainsKey(key);
        }

        public void Remove(object key)
        {
            entries.Remove(key);
        }

        public void Clear()
        {
            entries.Clear();
        }

        public IDictionaryEnumerator GetEnumerator()
        {
            return entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return entries.GetEnumerator();
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)entries).CopyTo(array, index);
        }
    }

    /// <summary>Reads a template's content as nodes, so that each instance is built anew.</summary>
    public sealed class TemplateContentLoader : XamlDeferringLoader
    {
        public override object Load(Portable.Xaml.XamlReader xamlReader, IServiceProvider serviceProvider)
        {
            var nodes = new XamlNodeList(xamlReader.SchemaContext);
            XamlServices.Transform(xamlReader, nodes.Writer);
            return nodes;
        }

        public override Portable.Xaml.XamlReader Save(object value, IServiceProvider serviceProvider)
        {
            throw new NotSupportedException();
        }
    }

    [ContentProperty("Content")]
    public abstract class FrameworkTemplate : DependencyObject
    {
        /// <summary>The template's XAML, kept unread until an instance is built.</summary>
        [XamlDeferLoad(typeof(TemplateContentLoader), typeof(object))]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object Content { get; set; }

        /// <summary>Builds the content; a TemplateBinding in it follows the templated parent.</summary>
        internal FrameworkElement Build(Control templatedParent)
        {
            var nodes = (XamlNodeList)Content;
            var scope = new NameScope();
            var writer = new XamlObjectWriter(nodes.Writer.SchemaContext, new XamlObjectWriterSettings { ExternalNameScope = scope, RegisterNamesOnExternalNamescope = true });
            Control saved = TemplateBindingExtension.TemplatedParent;
            TemplateBindingExtension.TemplatedParent = templatedParent;
            try
            {
                XamlServices.Transform(nodes.GetReader(), writer);
            }
            finally
            {
                TemplateBindingExtension.TemplatedParent = saved;
            }

            var root = (FrameworkElement)writer.Result;
            root.nameScope = scope;
            return root;
        }
    }

    public sealed class ControlTemplate : FrameworkTemplate
    {
        public Type TargetType { get; set; }
    }

    public sealed class DataTemplate : FrameworkTemplate
    {
        public DependencyObject LoadContent()
        {
            return Build(null);
        }
    }

    /// <summary>Keeps a template element's property equal to the templated control's property.</summary>
    public sealed class TemplateBindingExtension : MarkupExtension
    {
        [ThreadStatic]
        internal static Control TemplatedParent;

        public TemplateBindingExtension()
        {
        }

        public TemplateBindingExtension(string path)
        {
            Path = path;
        }

        public string Path { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var target = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
            var property = (PropertyInfo)target.TargetProperty;
            object element = target.TargetObject;
            Control source = TemplatedParent;
            DependencyProperty dp = DependencyProperty.Find(source.GetType(), Path);
            source.EffectiveValueChanged += changed =>
            {
                if (changed == dp)
                {
                    property.SetValue(element, source.GetValue(dp), null);
                }
            };
            return source.GetValue(dp);
        }
    }

    /// <summary>Finds a keyed resource in the enclosing elements' Resources, then the application's.</summary>
    public sealed class StaticResourceExtension : MarkupExtension
    {
        public StaticResourceExtension()
        {
        }

        public StaticResourceExtension(object resourceKey)
        {
            ResourceKey = resourceKey;
        }

        public object ResourceKey { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var ambient = (IAmbientProvider)serviceProvider.GetService(typeof(IAmbientProvider));
            var schema = ((IXamlSchemaContextProvider)serviceProvider.GetService(typeof(IXamlSchemaContextProvider))).SchemaContext;
            XamlMember resources = schema.GetXamlType(typeof(FrameworkElement)).GetMember("Resources");
            foreach (AmbientPropertyValue value in ambient.GetAllAmbientValues(null, false, null, resources))
            {
                var dictionary = value.Value as ResourceDictionary;
                if (dictionary != null && dictionary.Contains(ResourceKey))
                {
                    return dictionary[ResourceKey];
                }
            }

            if (Application.Current != null && Application.Current.Resources.Contains(ResourceKey))
            {
                return Application.Current.Resources[ResourceKey];
            }

            throw new XamlParseException("Cannot find a resource with the name/key " + ResourceKey);
        }
    }

    [TypeConverter(typeof(PropertyPathConverter))]
    public sealed class PropertyPath
    {
        public PropertyPath(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    internal sealed class PropertyPathConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return new PropertyPath((string)value);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplatePartAttribute : Attribute
    {
        public string Name { get; set; }

        public Type Type { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplateVisualStateAttribute : Attribute
    {
        public string Name { get; set; }

        public string GroupName { get; set; }
    }

    [ContentProperty("States")]
    [RuntimeNameProperty("Name")]
    public sealed class VisualStateGroup : DependencyObject
    {
        public VisualStateGroup()
        {
            States = new List<VisualState>();
        }

        public string Name { get; set; }

        public List<VisualState> States { get; private set; }
    }

    [ContentProperty("Storyboard")]
    [RuntimeNameProperty("Name")]
    public sealed class VisualState : DependencyObject
    {
        public string Name { get; set; }

        public Media.Animation.Storyboard Storyboard { get; set; }
    }

    /// <summary>Knows the states a template declares; going to one changes nothing else here.</summary>
    public static class VisualStateManager
    {
        private static readonly ConditionalWeakTable<FrameworkElement, List<VisualStateGroup>> groups = new ConditionalWeakTable<FrameworkElement, List<VisualStateGroup>>();

        public static List<VisualStateGroup> GetVisualStateGroups(FrameworkElement obj)
        {
            return groups.GetOrCreateValue(obj);
        }

        /// <summary>
        /// This stub ignores useTransitions and starts no storyboard, so no property changes. The
        /// result only says whether a group on the template root declares a state with that name.
        /// It is false when no template has been applied.
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            FrameworkElement root = control.templateRoot;
            return root != null && GetVisualStateGroups(root).Any(g => g.States.Any(s => s.Name == stateName));
        }
    }
}

namespace System.ComponentModel
{
    /// <summary>Silverlight's design-time flag: this stand-in never runs inside a design tool.</summary>
    public static class DesignerProperties
    {
        public static bool IsInDesignTool
        {
            get { return false; }
        }
    }
}
