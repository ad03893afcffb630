/*
 * Calls each value converter directly, using en-US unless a case needs another culture, and checks
 * its output for typical, empty and invalid input. The enums, INamed and Named exist only as
 * inputs: a flags enum, a plain enum, and a property that is implemented only explicitly and so is
 * not public on its class.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using CALNOREN.Xaml.UI.Data;
using CALNOREN.Xaml.UI.Media;
using Xunit;

namespace BELVIRIO.Tests
{
    public class ValueConverterTests
    {
        /// <summary>
        /// A fixed culture keeps separators in expected strings independent of the machine's
        /// settings.
        /// </summary>
        private static readonly CultureInfo English = CultureInfo.GetCultureInfo("en-US");

        [Flags]
        public enum Sides
        {
            Left = 1,
            Top = 2,
            Right = 4
        }

        public enum Mode
        {
            Off,
            On
        }

        public interface INamed
        {
            string Name { get; }
        }

        [Fact]
        public void BoolVisibilityConverterMapsBothWaysAndCollapsedInverts()
        {
            var converter = new BoolVisibilityConverter();

            // True maps to Visible, and false or null to Collapsed. The parameter "Collapsed"
            // inverts the mapping in both directions and "Visible" keeps it. Any other parameter
            // throws FormatException with the exact message asserted.
            Assert.Equal(Visibility.Visible, converter.Convert(true, typeof(Visibility), null, English));
            Assert.Equal(Visibility.Collapsed, converter.Convert(false, typeof(Visibility), "Visible", English));
            Assert.Equal(Visibility.Collapsed, converter.Convert(null, typeof(Visibility), null, English));
            Assert.Equal(Visibility.Visible, converter.Convert((bool?)true, typeof(Visibility), null, English));
            Assert.Equal(Visibility.Visible, converter.Convert(false, typeof(Visibility), "Collapsed", English));
            Assert.Equal(true, converter.ConvertBack(Visibility.Visible, typeof(bool?), null, English));
            Assert.Equal(false, converter.ConvertBack(Visibility.Collapsed, typeof(bool), null, English));
            Assert.Equal(true, converter.ConvertBack(Visibility.Collapsed, typeof(bool), "Collapsed", English));

            var e = Assert.Throws<FormatException>(() => converter.Convert(true, typeof(Visibility), "Hidden", English));
            Assert.Equal("Invalid Visibility specified as the ConverterParameter.  Use Visible or Collapsed.", e.Message);
        }

        [Theory]
        [InlineData(0L, "en-US", "0 bytes")]
        [InlineData(1023L, "en-US", "1,023 bytes")]
        [InlineData(1536L, "en-US", "1.5 KB")]
        [InlineData(5L * 1024 * 1024, "de-DE", "5,0 MB")]
        [InlineData(3L * 1024 * 1024 * 1024, "en-US", "3.0 GB")]
        [InlineData(null, "en-US", "0 KB")]
        [InlineData("many", "en-US", "0 KB")]
        public void ByteValueConverterNamesTheUnitInTheCulture(object bytes, string culture, string expected)
        {
            Assert.Equal(expected, new ByteValueConverter().Convert(bytes, typeof(string), null, CultureInfo.GetCultureInfo(culture)));
        }

        [Fact]
        public void EnumValueConverterGivesTextAndSplitFlagsAndReadsTextBack()
        {
            var converter = new EnumValueConverter();

            // For a string target, flags join as comma-separated names. For an Enum[] target, a
            // flags value splits into its set members and a plain value becomes a one-element
            // array. ConvertBack parses names regardless of case, so "on" gives Mode.On.
            Assert.Equal("Left, Right", converter.Convert(Sides.Left | Sides.Right, typeof(string), null, English));
            Assert.Equal(new Enum[] { Sides.Left, Sides.Right }, (Enum[])converter.Convert(Sides.Left | Sides.Right, typeof(Enum[]), null, English));
            Assert.Equal(new Enum[] { Mode.On }, (Enum[])converter.Convert(Mode.On, typeof(Enum[]), null, English));
            Assert.Equal(Sides.Left | Sides.Top, converter.ConvertBack("Left, Top", typeof(Sides), null, English));
            Assert.Equal(Mode.On, converter.ConvertBack("on", typeof(Mode), null, English));
        }

        [Fact]
        public void ExplicitPropertyConverterReadsAnExplicitlyImplementedProperty()
        {
            var converter = new ExplicitPropertyConverter();

            // The parameter names the property to read. Named implements Name only through INamed,
            // and it is still read. An unknown name or a null source gives null.
            Assert.Equal("hidden", converter.Convert(new Named(), typeof(object), "Name", English));
            Assert.Null(converter.Convert(new Named(), typeof(object), "Title", English));
            Assert.Null(converter.Convert(null, typeof(object), "Name", English));
        }

        [Fact]
        public void KnownColorValueConverterGivesTextColorOrBrushAndPassesOthersThrough()
        {
            var converter = new KnownColorValueConverter();
            Color red = Color.FromArgb(255, 255, 0, 0);

            // A KnownColor becomes its name as text, and a Color becomes #AARRGGBB text. Both can
            // become a Color or a SolidColorBrush, and input that is neither, such as the int 7,
            // comes back unchanged.
            Assert.Equal("Red", converter.Convert(KnownColor.Red, typeof(string), null, English));
            Assert.Equal("#FFFF0000", converter.Convert(red, typeof(string), null, English));
            Assert.Equal(red, converter.Convert(KnownColor.Red, typeof(Color), null, English));
            Assert.Equal(red, Assert.IsType<SolidColorBrush>(converter.Convert(KnownColor.Red, typeof(Brush), null, English)).Color);
            Assert.Equal(red, Assert.IsType<SolidColorBrush>(converter.Convert(red, typeof(Brush), null, English)).Color);
            Assert.Equal(7, converter.Convert(7, typeof(Brush), null, English));
        }

        [Fact]
        public void ListCountVisibilityValueConverterShowsListsLongerThanTheParameter()
        {
            var converter = new ListCountVisibilityValueConverter();
            Func<object, object, object> convert = (list, parameter) => converter.Convert(list, typeof(Visibility), parameter, English);

            // Visible only when the item count exceeds the parameter, so 2 > 1 shows and 2 > 2
            // hides. A missing or unparsable parameter acts as 0, so one item shows and none
            // hides. A null or non-list source is Collapsed.
            Assert.Equal(Visibility.Visible, convert(new int[2], "1"));
            Assert.Equal(Visibility.Collapsed, convert(new int[2], "2"));
            Assert.Equal(Visibility.Visible, convert(new int[1], null));
            Assert.Equal(Visibility.Collapsed, convert(new int[0], null));
            Assert.Equal(Visibility.Visible, convert(new int[1], "many"));
            Assert.Equal(Visibility.Collapsed, convert(null, null));
            Assert.Equal(Visibility.Collapsed, convert("not a list", null));
        }

        [Fact]
        public void BackgroundColorToRadialGradientFadesTheColourToTranslucentWhite()
        {
            Color blue = Color.FromArgb(255, 0, 0, 255);

            var brush = Assert.IsType<RadialGradientBrush>(new BackgroundColorToRadialGradient().Convert(blue, typeof(Brush), null, English));

            // Two stops: the given color at offset 0.75, then white with alpha 159 at offset 1.0.
            Assert.Equal(2, brush.GradientStops.Count);
            Assert.Equal(blue, brush.GradientStops[0].Color);
            Assert.Equal(0.75, brush.GradientStops[0].Offset);
            Assert.Equal(Color.FromArgb(159, 255, 255, 255), brush.GradientStops[1].Color);
            Assert.Equal(1.0, brush.GradientStops[1].Offset);
        }

        /// <summary>
        /// Name is reachable only through INamed, which is the case the explicit-property converter
        /// has to handle.
        /// </summary>
        private sealed class Named : INamed
        {
            string INamed.Name
            {
                get { return "hidden"; }
            }
        }
    }
}
