/*
 * Base for property grid child windows that take the application's shared dialog style when one is
 * defined.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Resources;

namespace CALNOREN.Xaml.UI.Controls
{
   public class PropertyGridDialog : ChildWindow
   {
      protected PropertyGridDialog()
      {
         // Copy default style
         object dialogStyleObj = Application.Current.Resources["propertyGridDialogStyle"];
         if( dialogStyleObj != null )
         {
            Style dialogStyle = dialogStyleObj as Style;
            // If the resource is missing or is not a Style, the window keeps its default style.
            if( dialogStyle != null )
            {
               this.Style = dialogStyle;
            }
         }
      }
   }
}
