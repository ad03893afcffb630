// Stand-in for Silverlight 5 (System.Windows): the value types and enumerations the library and
// its XAML use, with the text converters XAML attributes need.
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Stretch
    }

    public enum TextWrapping
    {
        NoWrap,
        Wrap
    }

    public enum GridUnitType
    {
        Auto,
        Pixel,
        Star
    }

    [TypeConverter(typeof(ThicknessConverter))]
    public struct Thickness
    {
        public Thickness(double uniformLength)
            : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
            : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }
    }

    [TypeConverter(typeof(CornerRadiusConverter))]
    public struct CornerRadius
    {
        private readonly double radius;

        /// <summary>
        /// Here a CornerRadius holds a single radius for all four corners. Silverlight's
        /// CornerRadius keeps separate TopLeft, TopRight, BottomRight and BottomLeft values.
        /// </summary>
        public CornerRadius(double uniformRadius)
        {
            radius = uniformRadius;
        }
    }

    [TypeConverter(typeof(GridLengthConverter))]
    public struct GridLength
    {
        public GridLength(double pixels)
            : this(pixels, GridUnitType.Pixel)
        {
        }

        public GridLength(double value, GridUnitType type)
            : this()
        {
            Value = value;
            GridUnitType = type;
        }

        public static GridLength Auto
        {
            get { return new GridLength(1, GridUnitType.Auto); }
        }

        public double Value { get; private set; }

        public GridUnitType GridUnitType { get; private set; }
    }

    public struct Point
    {
        public Point(double x, double y)
            : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height)
            : this()
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    public struct Rect
    {
        /// <summary>
        /// Negative widths and heights are stored as they are here. Silverlight's Rect constructor
        /// rejects them with an ArgumentException.
        /// </summary>
        public Rect(double x, double y, double width, double height)
            : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public Rect(Point location, Size size)
            : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public double Left
        {
            get { return X; }
        }

        public double Top
        {
            get { return Y; }
        }

        public double Right
        {
            get { return X + Width; }
        }

        public double Bottom
        {
            get { return Y + Height; }
        }
    }

    public struct FontStyle
    {
        internal string Name;

        public override string ToString()
        {
            return Name;
        }
    }

    public static class FontStyles
    {
        public static FontStyle Normal
        {
            get { return new FontStyle { Name = "Normal" }; }
        }

        public static FontStyle Italic
        {
            get { return new FontStyle { Name = "Italic" }; }
        }
    }

    public struct FontWeight
    {
        internal int Weight;
    }

    public static class FontWeights
    {
        public static FontWeight Normal
        {
            get { return new FontWeight { Weight = 400 }; }
        }

        public static FontWeight Bold
        {
            get { return new FontWeight { Weight = 700 }; }
        }
    }

    /// <summary>Reads XAML text such as "4" or "1,2,3,4" into a value.</summary>
    internal abstract class NumbersConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string[] parts = ((string)value).Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return FromNumbers(parts.Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray());
        }

        protected abstract object FromNumbers(double[] n);
    }

    internal sealed class ThicknessConverter : NumbersConverter
    {
        protected override object FromNumbers(double[] n)
        {
            return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1], n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
        }
    }

    internal sealed class CornerRadiusConverter : NumbersConverter
    {
        protected override object FromNumbers(double[] n)
        {
            // Only the first number is kept, so "1,2,3,4" gives a radius of 1 on every corner.
            // Silverlight would give each corner its own value.
            return new CornerRadius(n[0]);
        }
    }

    internal sealed class GridLengthConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = ((string)value).Trim();
            if (string.Equals(text, "Auto", StringComparison.OrdinalIgnoreCase))
            {
                return GridLength.Auto;
            }

            if (text.EndsWith("*", StringComparison.Ordinal))
            {
                return new GridLength(text.Length == 1 ? 1 : double.Parse(text.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
            }

            return new GridLength(double.Parse(text, CultureInfo.InvariantCulture));
        }
    }
}
