/*
 * These tests check the colour conversion of the media library's ColorConverter and KnownColor
 * helpers against fixed cases. Parsing trims the text and ignores the case of names, and it reads
 * hex with 3, 4, 6 or 8 digits. Writing gives a known colour's name, or else #AARRGGBB. Malformed
 * text must throw FormatException.
 */
using System;
using System.Windows.Media;
using CALNOREN.Xaml.UI.Media;
using Xunit;
using ColorConverter = CALNOREN.Xaml.UI.Media.ColorConverter;

namespace BELVIRIO.Tests
{
    public class ColorTests
    {
        // Names and the four hex forms are read; known colours write their name.
        [Theory]
        [InlineData("Red", 0xFFFF0000u, "Red")]
        [InlineData(" cornflowerBLUE ", 0xFF6495EDu, "CornflowerBlue")]
        [InlineData("Transparent", 0x00FFFFFFu, "Transparent")]
        [InlineData("#0f0", 0xFF00FF00u, "Lime")]
        [InlineData("#8A3C", 0x88AA33CCu, "#88AA33CC")]
        [InlineData("#123456", 0xFF123456u, "#FF123456")]
        [InlineData("#80ff0000", 0x80FF0000u, "#80FF0000")]
        [InlineData("#00000000", 0x00000000u, "#00000000")]
        public void ColorConverterReadsNamesAndHexAndWritesNameOrHex(string text, uint argb, string written)
        {
            var converter = new ColorConverter();
            // Unpacks the expected ARGB word one byte at a time, and the byte casts keep only the
            // low eight bits of each shift. For example, 0x88AA33CC gives alpha 0x88, red 0xAA,
            // green 0x33 and blue 0xCC.
            var color = Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);

            Assert.Equal(color, converter.ConvertFromString(text));
            Assert.Equal(written, converter.ConvertToString(color));
        }

        /// <summary>
        /// The bad inputs cover empty text, unknown or partial names, a name with an inner space,
        /// hex with 2 or 10 digits, and non-hex digits.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("Reddish")]
        [InlineData("UnknownColor")]
        [InlineData("Light Blue")]
        [InlineData("#12")]
        [InlineData("#GG0000")]
        [InlineData("#1234567890")]
        public void ColorConverterRejectsBadTextWithFormatException(string text)
        {
            Assert.Throws<FormatException>(() => new ColorConverter().ConvertFromString(text));
        }

        [Fact]
        public void KnownColorConvertsToAndFromColor()
        {
            var converter = new ColorConverter();
            Color gold = KnownColor.Gold;
            var odd = Color.FromArgb(255, 1, 2, 3);

            Assert.Equal(Color.FromArgb(255, 255, 215, 0), gold);
            Assert.Equal(KnownColor.Gold, KnownColors.KnownColorFromColor(gold));
            Assert.Equal(KnownColor.Gold, converter.ConvertTo(gold, typeof(KnownColor)));
            // A colour that matches no named entry converts to UnknownColor, while converting it
            // to Color returns the same value.
            Assert.Equal(KnownColor.UnknownColor, converter.ConvertTo(odd, typeof(KnownColor)));
            Assert.Equal(odd, converter.ConvertTo(odd, typeof(Color)));
            Assert.Equal(KnownColor.Gold, KnownColors.ColorStringToKnownColor("gold"));
            Assert.Equal("Gold", KnownColor.Gold.ToString());
            Assert.Equal("#FFFFD700", KnownColor.Gold.ToHexString());
        }
    }
}
