using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace CALNOREN.Xaml.UI.Controls
{
    /// <summary>
    /// The class provides control utility methods including generate data template from control 
    /// dynamically.
    /// </summary>
    internal static class ControlUtil
    {
        /// <summary>
        /// Creates DataTemplate dynamically based on a type and a default binding element name
        /// </summary>
        public static DataTemplate CreateDataTemplate( Type type , string BindingElementName )
        {
            // The type name is inserted as a bare XAML element, so it must resolve in the default
            // presentation namespace and have a Text property.
            return ( DataTemplate )XamlReader.Load(@"<DataTemplate xmlns=""http://schemas.microsoft.com/client/2007"">
					                                    <" + type.Name + @" Text=""{Binding " + BindingElementName + @"}""/>
				                                    </DataTemplate>");         
        }

        /// <summary>
        /// This method provides comparison method between two provided value to compare whether 
        /// they are equal
        /// </summary>
        public static bool AreValuesEqual( object value1, object value2 )
        {
            // Reference equality or null on both sides counts as equal. If only value1 is null the
            // result is false, and otherwise Equals decides.
            bool valuesEqual = ( value1 == value2 );

            if (!valuesEqual && value1 != null)
            {
                valuesEqual = value1.Equals(value2);
            }
            return valuesEqual; 
        }
    }
}
