/*
 * A text box that switches between the TooLong and NotTooLong visual states in the
 * TextTooLongStates group. The choice depends on whether its text, measured in its own font, is
 * wider than its rendered width, so a template can react when text is clipped.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CALNOREN.ComponentModel;

namespace CALNOREN.Xaml.UI.Controls
{
    [TemplateVisualState(Name = TooLongState, GroupName = TextTooLongStates)]
    [TemplateVisualState(Name = NotTooLongState, GroupName = TextTooLongStates)]
    public class TextBoxWithToolTip : TextBox
    {
        public const string TextTooLongStates = "TextTooLongStates";

        public const string TooLongState = "TooLong";

        public const string NotTooLongState = "NotTooLong";

        public TextBoxWithToolTip()
        {
            DefaultStyleKey = typeof(TextBoxWithToolTip);
            // The size and text handlers are attached only once Loaded fires, when ActualWidth has
            // a value, and one measurement runs at that point.
            Loaded += delegate
                          {
                              SizeChanged += (s1, e1) => MeasureText();
                              TextChanged += (s2, e2) => MeasureText();
                              MeasureText();
                          };
        }

        private void MeasureText()
        {
            Size size = StringExtensions.Measure(Text, FontSize, FontFamily, FontWeight);
            // A text width equal to ActualWidth counts as fitting, and both state changes skip
            // transitions.
            if (size.Width > ActualWidth)
            {
                VisualStateManager.GoToState(this, TooLongState, false);
            }
            else
            {
                VisualStateManager.GoToState(this, NotTooLongState, false);
            }
        }
    }
}
