/*
 * Extends AutoCompleteBox with a template toggle button that opens and closes the suggestion list
 * and drives hover visual states. Applying the template on Loaded makes OnApplyTemplate look up
 * the button part. The DropDownButtonControl setter then moves the click and mouse handlers from
 * any previous button to the new one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

using CALNOREN.ComponentModel;

namespace CALNOREN.Xaml.UI.Controls
{
    /// <summary>
    /// ComboBox to show a list of items
    /// This combobox is an especialization of the silverlight AutoCompleteBox control
    /// </summary>
    [TemplatePart(Name = PART_DropDownButtonControl, Type = typeof(ToggleButton))]
    public class AutoCompleteComboBox : AutoCompleteBox
    {
        #region private members
        /// <summary>
        /// Set only through DropDownButtonControl so its handlers stay attached to at most one
        /// button.
        /// </summary>
        private ToggleButton _dropDownButtonControl;
        #endregion private members

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="AutoCompleteComboBox"/> class.
		/// </summary>
		public AutoCompleteComboBox()
            : base()
        {
            DefaultStyleKey = typeof(AutoCompleteComboBox);
			
			// Forces the template to apply once the control is loaded, so the toggle button is
			// hooked even if nothing else applied it first.
			Loaded += (sender, e) => ApplyTemplate();
        }

		#endregion Constructors


		#region public properties
        public ToggleButton DropDownButtonControl
        {
            get { return this._dropDownButtonControl; }
            set
            {
                // Detaching first means a re-applied template or a replaced button leaves no
                // handlers on the old button and none attached twice.
                if (this._dropDownButtonControl != null)
                {
					this._dropDownButtonControl.Click -= ToggleButton_Click;
                	this._dropDownButtonControl.MouseEnter -= ToggleButton_MouseEnter;
                	this._dropDownButtonControl.MouseLeave -= ToggleButton_MouseLeave;
                }
                
				this._dropDownButtonControl = value;

                if (this._dropDownButtonControl != null)
                {
					this._dropDownButtonControl.Click += ToggleButton_Click;
                	this._dropDownButtonControl.MouseEnter += ToggleButton_MouseEnter;
                	this._dropDownButtonControl.MouseLeave += ToggleButton_MouseLeave;
                }
            }
        }

        #endregion // public properties



        #region Event Handlers

        public const string PART_DropDownButtonControl = "DropDownButtonControl";

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            object dropDownButtonControl = GetTemplateChild(PART_DropDownButtonControl);
            // A missing part leaves the current button in place, while a part that is not a
            // ToggleButton becomes null, which just detaches the old handlers.
            if (dropDownButtonControl != null)
            {
                DropDownButtonControl = dropDownButtonControl as ToggleButton;
            }
        }

        private void ToggleButton_MouseEnter(object sender, MouseEventArgs e)
        {
            // GoToState changes nothing visible unless the template declares these state names.
            VisualStateManager.GoToState(this, "ToggleButtonOver", true);
        }

        private void ToggleButton_MouseLeave(object sender, MouseEventArgs e)
        {
            VisualStateManager.GoToState(this, "ToggleButtonOut", true);
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // If we're clicking the DropDownButton and we don't have any text, show the pop-up.  If it is showing, clear the text.
            if (string.IsNullOrEmpty(this.SearchText))
            {
                Text = string.Empty;
            }

            // Each click flips the list, so a second click closes what the first opened.
            IsDropDownOpen = !IsDropDownOpen;
        }

        #endregion Event Handlers
    }
}
