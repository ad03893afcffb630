/*
 * Measures the rendered size of a string in a given font. It sets the text on a new TextBlock and
 * reads back the actual width and height.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace CALNOREN.Xaml.UI.Controls
{
    public static class StringExtensions
    {
        public static Size Measure(this string text, double fontSize, FontFamily fontFamily, FontWeight fontWeight)
        {
            TextBlock textBlock = new TextBlock(); 
            // A size of zero or less, or a null family, keeps the TextBlock default.
            if (fontSize > 0) textBlock.FontSize = fontSize;
            if (fontFamily != null) textBlock.FontFamily = fontFamily;
            textBlock.FontWeight = fontWeight;
            // The appended space makes the measured width include one trailing space.
            textBlock.Text = text + " ";
            return new Size(textBlock.ActualWidth, textBlock.ActualHeight);
        }
    }
}
