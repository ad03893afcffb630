/*
 * Edits Color values through an autocomplete combo of known colors that also accepts typed color
 * text, plus a small swatch in the value cell. SelectedColor and the swatch are kept in step by
 * SetSelectedColor whenever the control value is shown or read. GetControlValue takes the color
 * from the selected list item, otherwise from parsed text, otherwise from the current value, and
 * otherwise transparent black. Display text for hex colors adds the matching known color name.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using CALNOREN.Resources;
using CALNOREN.Xaml.UI.Data;
using CALNOREN.Xaml.UI.Media;

using CALNOREN.ComponentModel;

namespace CALNOREN.Xaml.UI.Controls
{
    /// <summary>
    /// Provides editing capabilities for <see cref="Color"/> property values.
    /// </summary>
    public class ColorValueEditor : AutoCompleteBoxEditorBase
    {
        /// <summary>
        /// Turns typed text into a Color and the current value into edit text.
        /// </summary>
        private ColorConverter colorConverter = new ColorConverter();

        public ColorValueEditor(CALNORENPropertyDescriptor descriptor) : base(descriptor)
        {
        }

        #region new properties

        public Color SelectedColor
        {
            get { return ( Color )GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty , value); }
        }

        /// <summary>
        /// Defaults to KnownColor.UnknownColor converted to Color.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor"
            , typeof( Color )
            , typeof( ColorValueEditor )
            , new PropertyMetadata( (Color)KnownColor.UnknownColor )
        );

        #endregion

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // A null value shows a transparent swatch, as GetSelectedColor gives for no value.
            var color = Object != null ? (Color)Object : Color.FromArgb(0, 0, 0, 0);

            // The swatch is placed inside a bordered box that replaces the value cell's content.
            ColorIndicator = new Rectangle
            {
                Margin = new Thickness(0),
                Fill = new SolidColorBrush(color),
                Height = 12 ,
                Width = 20 ,
            };

            PropertyEntry.ValueControl.CustomContent = new Border()
            {
                CornerRadius = new CornerRadius(2),
                Background = new SolidColorBrush( KnownColor.White ),
                BorderBrush = new SolidColorBrush( KnownColor.Black ),
                BorderThickness = new Thickness( 1 ),
                Margin = new Thickness( 3 , 3 , 0 , 3 ),
                Child = ColorIndicator
            };
        }

        /// <summary>
        /// Null until OnInitialized runs, which is why SetSelectedColor checks it.
        /// </summary>
        protected Rectangle ColorIndicator
        {
            get;
            private set;
        }

        protected override FrameworkElement CreateInlineEditControl()
        {
            AutoCompleteComboBox combo = (AutoCompleteComboBox)base.CreateInlineEditControl();
            // List items carry a KnownColor in ObjectValue; the converter turns it into the value
            // the combo matches against.
            combo.ValueMemberBinding = new Binding("ObjectValue")
            {
                Converter = new KnownColorValueConverter()
            };
            // A delay of 0 shows matching colors as soon as text changes.
            combo.MinimumPopulateDelay = 0;
            combo.ItemTemplate = (DataTemplate)XamlReader.Load(@"<DataTemplate xmlns=""http://schemas.microsoft.com/client/2007"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" xmlns:calnorenData=""clr-namespace:CALNOREN.Xaml.UI.Data;assembly=BELVIRIO"">
						                            <Grid>
							                            <Grid.Resources>
								                            <calnorenData:KnownColorValueConverter x:Key=""knownColorValueConverter""/>
							                            </Grid.Resources>
							                            <Grid.ColumnDefinitions>
								                            <ColumnDefinition Width=""20"" />
								                            <ColumnDefinition />
							                            </Grid.ColumnDefinitions>
							                            <Border CornerRadius=""2"" 								
										                            Background=""White""
										                            BorderBrush=""Black"" 
										                            BorderThickness=""1""
										                            Margin=""1,1,1,1"" >
									                            <Rectangle Margin=""0"" Fill=""{Binding Path=ObjectValue, Converter={StaticResource knownColorValueConverter} }""/>
								                            </Border>
								                            <TextBlock Margin=""4,0,1,0"" Text=""{Binding ObjectDisplay}"" Grid.Column=""1""/>
						                            </Grid>
					                            </DataTemplate>");
            return combo;
        }

        protected override void UpdateInlineEditControl(object newValue)
        {
            SetSelectedColor(newValue);
        }

        protected override object GetControlValue()
        {
            var color = GetSelectedColor();
            // Reading the value also repaints the swatch, so the picked color shows right away.
            SetSelectedColor(color);

            return color;
        }

        protected override void OnBeginEdit()
        {
            base.OnBeginEdit();

            // Set the TextBox's Text property before dropdown is opened.
            if ( Control != null && Object != null )
            {
                Control.Text = colorConverter.ConvertToString(Object);
                SetSelectedColor(Object);
            }
        }

        protected override System.Collections.Generic.IEnumerable<object> GetListItems()
        {
            return KnownColors.KnownColorsList.ToArray();
        }

        protected override void UpdateDisplayControl(object newValue)
        {
            string text = ValueToString(newValue);

            // Only hex text such as "#FFFF0000" is looked up; when KnownColorFromColor finds a
            // known color the text becomes its name followed by the hex in parentheses, otherwise
            // the hex stays alone.
            if ( text.StartsWith("#" , StringComparison.OrdinalIgnoreCase) )
            {
                // Show the known color name as well.
                var knownColor = KnownColors.KnownColorFromColor((Color)newValue);

                if ( knownColor != KnownColor.UnknownColor )
                {
                    text = knownColor.ToString() + " (" + text + ")";
                }
            }

            ((TextBox)DisplayControl).Text = text;
        }

        private void SetSelectedColor(object value)
        {
            // Values that are not a Color, including null, leave SelectedColor and the swatch
            // unchanged.
            if ( value != null && value is Color )
            {
                SetSelectedColor((Color)value);
            }
        }

        private void SetSelectedColor(Color value)
        {
            SelectedColor = value;
            if ( ColorIndicator != null )
            {
                ColorIndicator.Fill = new SolidColorBrush(SelectedColor);
            }
        }

        private Color GetSelectedColor()
        {
            // Transparent black is returned when there is no current value and nothing is picked or
            // typed.
            Color color = Color.FromArgb(0, 0, 0, 0);

            if ( Object != null )
            {
                color = (Color)Object;
            }

            // A selected list item beats typed text, and typed text beats the current value.
            if ( Control.SelectedItem != null )
            {
                var comboItem = (ComboBoxItemObject)Control.SelectedItem;
                // ObjectValue is cast to KnownColor and then assigned to a Color variable, which
                // converts it.
                color = (KnownColor)comboItem.ObjectValue;
            }
            else if ( !String.IsNullOrEmpty(Control.Text) )
            {
                color = (Color)colorConverter.ConvertFromString(Control.Text);
            }

            return color;
        }
    }
}
