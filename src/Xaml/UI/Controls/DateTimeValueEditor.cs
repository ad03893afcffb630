/*
 * Edits DateTime values with an inline DatePicker: the current value is shown as its selected
 * date, an empty picker reports null, and closing the calendar ends the edit. The CalendarClosed
 * handler is attached in OnBeginEdit and removed in OnEndEdit, so it only commits while an edit is
 * in progress.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CALNOREN.Xaml.UI.Controls
{
    /// <summary>
    /// Provides editing capabilities for <see cref="DateTime"/> typed properties.
    /// </summary>
    
    public sealed class DateTimeValueEditor : PropertyGridEditor
    {
        public DateTimeValueEditor( CALNOREN.ComponentModel.CALNORENPropertyDescriptor descriptor) : base( descriptor )
        {
            // Ties the editor to the default style registered for DateTimeValueEditor.
            DefaultStyleKey = typeof( DateTimeValueEditor );
        }

        public DatePicker Control
        {
            get { return ( DatePicker )InlineEditControl; }
        }

        protected override FrameworkElement CreateInlineEditControl()
        {
            return new DatePicker
            {
                Margin = new Thickness( 0 ),
                Padding = new Thickness( 0 ),
                Height = 18 ,
                BorderThickness = new Thickness( 0 ),
				VerticalAlignment = VerticalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Stretch
            };
        }

        protected override void UpdateInlineEditControl(object newValue)
        {
            // The incoming value is expected to be a DateTime.
            var date = (DateTime)newValue;
            Control.SelectedDate = date;
        }

        protected override object GetControlValue()
        {
            if ( Control.SelectedDate.HasValue )
            {
                return Control.SelectedDate.Value;
            }
            // An empty picker reports null.
            return null;
        }

        protected override void OnBeginEdit()
        {
            base.OnBeginEdit();
            // Paired with the removal in OnEndEdit, so repeated edits never leave several handlers
            // attached.
            Control.CalendarClosed += this.Control_CalendarClosed;
        }

        protected override void OnEndEdit()
        {
            base.OnEndEdit();
            Control.CalendarClosed -= this.Control_CalendarClosed;
        }

        private void Control_CalendarClosed( object sender, RoutedEventArgs e )
        {
            // Picking a date closes the calendar, so choosing one commits it at once.
            EndEdit();
        }
    }
}
