/*
 * A TextBoxWithToolTip subclass that looks up its own default style.
 */
using System.Windows;

namespace CALNOREN.Xaml.UI.Controls
{
    public class LabelTextBox : TextBoxWithToolTip
    {
        public LabelTextBox()
        {
            DefaultStyleKey = typeof(LabelTextBox);
        }
    }
}
