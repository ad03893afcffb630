// Stand-in for Silverlight 5 (System.Windows.Media, .Imaging, .Animation, .Shapes): colours,
// brushes, transforms, geometry, images and storyboards. Plain: nothing is drawn, and a
// storyboard sets its animations' To values at once and reports completion through the dispatcher.
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Animation;
using Portable.Xaml.Markup;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public static bool operator ==(Color color1, Color color2)
        {
            return color1.Equals(color2);
        }

        public static bool operator !=(Color color1, Color color2)
        {
            return !color1.Equals(color2);
        }

        public override bool Equals(object obj)
        {
            return obj is Color && ((Color)obj).ToUInt32() == ToUInt32();
        }

        public override int GetHashCode()
        {
            return (int)ToUInt32();
        }

        public override string ToString()
        {
            return "#" + ToUInt32().ToString("X8", CultureInfo.InvariantCulture);
        }

        private uint ToUInt32()
        {
            return ((uint)A << 24) | ((uint)R << 16) | ((uint)G << 8) | B;
        }
    }

    public static class Colors
    {
        public static Color Black
        {
            get { return Color.FromArgb(255, 0, 0, 0); }
        }

        public static Color White
        {
            get { return Color.FromArgb(255, 255, 255, 255); }
        }

        public static Color Transparent
        {
            get { return Color.FromArgb(0, 255, 255, 255); }
        }
    }

    /// <summary>Reads XAML colour text: a name of <see cref="Colors"/> or #RRGGBB / #AARRGGBB.</summary>
    internal sealed class ColorTextConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = ((string)value).Trim();
            if (text.StartsWith("#", StringComparison.Ordinal))
            {
                uint argb = uint.Parse(text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                if (text.Length == 7)
                {
                    argb |= 0xFF000000;
                }

                return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
            }

            // Only Black, White and Transparent exist on Colors here, so any other colour name
            // makes GetProperty return null and the GetValue call then throws
            // NullReferenceException. Silverlight XAML accepts the full set of named colours.
            return typeof(Colors).GetProperty(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase).GetValue(null, null);
        }
    }

    internal sealed class BrushTextConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return new SolidColorBrush((Color)new ColorTextConverter().ConvertFrom(value));
        }
    }

    [TypeConverter(typeof(BrushTextConverter))]
    public abstract class Brush : DependencyObject
    {
        public Transform RelativeTransform { get; set; }
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public sealed class GradientStop : DependencyObject
    {
        public Color Color { get; set; }

        public double Offset { get; set; }
    }

    public sealed class GradientStopCollection : List<GradientStop>
    {
    }

    [ContentProperty("GradientStops")]
    public abstract class GradientBrush : Brush
    {
        protected GradientBrush()
        {
            GradientStops = new GradientStopCollection();
        }

        public GradientStopCollection GradientStops { get; set; }
    }

    public sealed class RadialGradientBrush : GradientBrush
    {
        public RadialGradientBrush()
        {
            Center = GradientOrigin = new Point(0.5, 0.5);
        }

        public Point Center { get; set; }

        public Point GradientOrigin { get; set; }
    }

    public abstract class GeneralTransform : DependencyObject
    {
        /// <summary>
        /// Every transform here, scale, rotate and translate included, returns the point unchanged,
        /// since none of them overrides this method. In Silverlight each transform maps the point
        /// through its own matrix.
        /// </summary>
        public virtual Point Transform(Point point)
        {
            return point;
        }
    }

    public abstract class Transform : GeneralTransform
    {
    }

    /// <summary>The identity: TransformToVisual gives one, as no layout places elements here.</summary>
    public sealed class MatrixTransform : Transform
    {
    }

    [ContentProperty("Children")]
    public sealed class TransformGroup : Transform
    {
        public TransformGroup()
        {
            Children = new List<Transform>();
        }

        public List<Transform> Children { get; set; }
    }

    public sealed class ScaleTransform : Transform
    {
        public ScaleTransform()
        {
            ScaleX = ScaleY = 1;
        }

        public double CenterX { get; set; }

        public double CenterY { get; set; }

        public double ScaleX { get; set; }

        public double ScaleY { get; set; }
    }

    public sealed class SkewTransform : Transform
    {
        public double CenterX { get; set; }

        public double CenterY { get; set; }
    }

    public sealed class RotateTransform : Transform
    {
        public double CenterX { get; set; }

        public double CenterY { get; set; }
    }

    public sealed class TranslateTransform : Transform
    {
        public double X { get; set; }

        public double Y { get; set; }
    }

    public abstract class Geometry : DependencyObject
    {
    }

    public sealed class RectangleGeometry : Geometry
    {
        public Rect Rect { get; set; }
    }

    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            Source = familyName;
        }

        public string Source { get; private set; }
    }

    public abstract class ImageSource : DependencyObject
    {
    }

    public static class VisualTreeHelper
    {
        /// <summary>The element's parent; a template's root has the templated control as parent.</summary>
        public static DependencyObject GetParent(DependencyObject reference)
        {
            var element = reference as UIElement;
            if (element == null)
            {
                return null;
            }

            return (DependencyObject)element.parent ?? element.templatedParent;
        }
    }
}

namespace System.Windows.Media.Imaging
{
    /// <summary>An image read from a stream; keeps the bytes it was given (nothing is decoded).</summary>
    public abstract class BitmapSource : ImageSource
    {
        internal byte[] Bytes { get; private set; }

        public void SetSource(Stream streamSource)
        {
            var copy = new MemoryStream();
            streamSource.CopyTo(copy);
            Bytes = copy.ToArray();
        }
    }

    public sealed class BitmapImage : BitmapSource
    {
    }
}

namespace System.Windows.Media.Animation
{
    public struct Duration
    {
        public Duration(TimeSpan timeSpan)
            : this()
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; private set; }

        public static implicit operator Duration(TimeSpan timeSpan)
        {
            return new Duration(timeSpan);
        }
    }

    public abstract class Timeline : DependencyObject
    {
        internal DependencyObject Target;
        internal PropertyPath TargetProperty;

        public Duration Duration { get; set; }
    }

    public sealed class DoubleAnimation : Timeline
    {
        public double? From { get; set; }

        public double? To { get; set; }
    }

    [ContentProperty("Children")]
    public sealed class Storyboard : Timeline
    {
        private readonly List<Action> restore = new List<Action>();
        private int run;

        public Storyboard()
        {
            Children = new List<Timeline>();
        }

        public List<Timeline> Children { get; private set; }

        public event EventHandler Completed;

        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
            timeline.Target = target;
        }

        public static void SetTargetProperty(Timeline element, PropertyPath path)
        {
            element.TargetProperty = path;
        }

        /// <summary>Sets each animation's target property to its To value and queues Completed.</summary>
        public void Begin()
        {
            // Duration and From are ignored. The value jumps straight to To, and Completed fires
            // on the next dispatcher turn. In Silverlight the value runs from From, or from the
            // current value, over the Duration, and Completed fires only when that time is up.
            int thisRun = ++run;
            foreach (DoubleAnimation animation in Children.OfType<DoubleAnimation>())
            {
                DependencyObject target = animation.Target;
                DependencyProperty dp = DependencyProperty.Find(target.GetType(), animation.TargetProperty.Path);
                object before = target.GetValue(dp);
                restore.Add(() => target.SetValue(dp, before));
                // Without a To value the property keeps its current value here. In Silverlight an
                // animation with no To runs towards the property's base value.
                if (animation.To.HasValue)
                {
                    target.SetValue(dp, animation.To.Value);
                }
            }

            Dispatcher.BeginInvoke(() =>
            {
                EventHandler handler = Completed;
                // A later Begin or Stop increments run, so a Completed queued by an earlier Begin
                // is dropped.
                if (run == thisRun && handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            });
        }

        /// <summary>Stops the storyboard: the animated values go back and Completed is not raised.</summary>
        public void Stop()
        {
            run++;
            restore.Reverse();
            restore.ForEach(a => a());
            restore.Clear();
        }
    }
}

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        internal static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Media.Brush), typeof(Shape), null);

        public Media.Brush Fill
        {
            get { return (Media.Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

    }

    public sealed class Rectangle : Shape
    {
    }
}
