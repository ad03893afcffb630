/*
 * Pairs a display string with a value for combo-box items and raises PropertyChanged on every set,
 * so item templates bound to ObjectDisplay and ObjectValue refresh when either changes.
 */
using System.Windows;
using System.Windows.Markup;
using CALNOREN.ComponentModel;
using System.ComponentModel;

namespace CALNOREN.Xaml.UI.Controls
{
	/// <summary>
	/// Provides an object representing an item to be displayed and used in a combobox type control.
	/// </summary>
	public sealed class ComboBoxItemObject : INotifyPropertyChanged
	{
		private string _displayName;
		private object _itemValue;

		#region Events
		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string name)
		{
			// With no subscribers nothing is raised.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
		#endregion Events
		
		#region Constructors

		public ComboBoxItemObject() { }
		
		public ComboBoxItemObject(string displayText, object value)
		{
			this.ObjectDisplay = displayText;
			this.ObjectValue = value;
		}
		#endregion Constructors
		
		#region Properties
		public string ObjectDisplay 
		{	
			get
			{
				return _displayName;
			}
			set
			{
				// The event is raised on every set, even when the new text equals the old one.
				_displayName = value;
				OnPropertyChanged("ObjectDisplay");
			}
		}

		public object ObjectValue 
		{	
			get 
			{
				return _itemValue;
			}
			set
			{
				_itemValue = value;
				OnPropertyChanged("ObjectValue");
			}
		}
		#endregion Properties
	}
}
