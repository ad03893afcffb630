// Stand-in for Silverlight 5 (System.Windows.Data): bindings and value converters. A binding is
// evaluated against the inherited DataContext when it is set and again when the DataContext
// changes; it does not follow the source's own change notifications.
using System.Globalization;
using System.Reflection;
using Portable.Xaml.Markup;

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class Binding : MarkupExtension
    {
        public Binding()
        {
        }

        public Binding(string path)
        {
            Path = new PropertyPath(path);
        }

        public PropertyPath Path { get; set; }

        public IValueConverter Converter { get; set; }

        public object ConverterParameter { get; set; }

        public object Source { get; set; }

        /// <summary>In XAML on a dependency property the binding is set there; elsewhere it is the value.</summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var target = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
            var element = target.TargetObject as DependencyObject;
            var property = target.TargetProperty as PropertyInfo;
            DependencyProperty dp = element == null || property == null ? null : DependencyProperty.Find(element.GetType(), property.Name);
            if (dp == null)
            {
                return this;
            }

            element.SetBindingCore(dp, this);
            return element.GetValue(dp);
        }

        /// <summary>The value for a target of that type: the path read from the source, then converted.</summary>
        internal object Evaluate(object source, Type targetType)
        {
            object value = source;
            string path = Path == null ? string.Empty : Path.Path;
            foreach (string part in path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (value == null)
                {
                    break;
                }

                value = value.GetType().GetProperty(part).GetValue(value, null);
            }

            if (Converter != null)
            {
                value = Converter.Convert(value, targetType, ConverterParameter, CultureInfo.CurrentCulture);
            }
            else if (targetType == typeof(string) && value != null)
            {
                value = value.ToString();
            }

            if (value == null && targetType.IsValueType)
            {
                return Activator.CreateInstance(targetType);
            }

            return value;
        }
    }
}
