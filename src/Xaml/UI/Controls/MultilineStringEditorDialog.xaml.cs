/*
 * A dialog for viewing or editing a multi-line string. The caller passes the starting text, may
 * set ReadOnly, and reads Value after the OK or Cancel button sets DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace CALNOREN.Xaml.UI.Controls
{
    public partial class MultilineStringEditorDialog : PropertyGridDialog
    {
        public MultilineStringEditorDialog()
        {
            // The parameterless constructor works only inside a design tool and throws elsewhere,
            // so runtime code must use the constructor that takes the text.
            if (System.ComponentModel.DesignerProperties.IsInDesignTool == false)
                throw new Exception();
            InitializeComponent();
        }

        public MultilineStringEditorDialog(String value)
        {
            this.InitializeComponent();
            // A null value leaves whatever initial text the text box already has.
            if(value != null)
                this.txtStrings.Text = value;
        }

        public Boolean ReadOnly
        {
            get { return this.txtStrings.IsReadOnly; }
            set { this.txtStrings.IsReadOnly = value; }
        }

        public String Value
        {
            get {
                return this.txtStrings.Text;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window, and the caller then reads Value.
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
