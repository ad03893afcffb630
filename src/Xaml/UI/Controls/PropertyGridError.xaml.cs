/*
 * Shows an error text in a dialog that closes with a true result on OK; outside a design tool the
 * parameterless constructor throws, so the message constructor must be used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
namespace CALNOREN.Xaml.UI.Controls
{
    public partial class PropertyGridError : PropertyGridDialog
    {
        public PropertyGridError()
        {
            if (!DesignerProperties.IsInDesignTool)
                throw new Exception();
        }

        public PropertyGridError(string error)
        {
            // Loads the XAML, which assigns txbMessage, so it must run before the text is set.
            InitializeComponent();
            txbMessage.Text = error;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
