// Stand-in for Silverlight 5: the host side, what the plug-in and its user do. Tests and the
// example drive the library through it; the library itself never calls it. Each input delivery
// runs the dispatcher queue afterwards, as the plug-in's loop would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Silverlight.Host
{
    public static class PluginHost
    {
        /// <summary>Starts a new application (forgetting the last one) with that root visual, and runs the queue.</summary>
        public static Application Start(UIElement rootVisual)
        {
            System.Windows.Threading.Dispatcher.Current.Clear();
            UIElement.focusedElement = null;
            ChildWindow.OpenWindows.Clear();
            HtmlPage.Document = null;
            Keyboard.Modifiers = ModifierKeys.None;
            var application = new Application();
            application.RootVisual = rootVisual;
            RunQueue();
            return application;
        }

        /// <summary>Runs the dispatcher queue until it is empty.</summary>
        public static void RunQueue()
        {
            System.Windows.Threading.Dispatcher.Current.Run();
        }

        public static IList<ChildWindow> OpenWindows
        {
            get { return ChildWindow.OpenWindows.ToList(); }
        }

        /// <summary>The address the application package was loaded from.</summary>
        public static void SetSource(Uri source)
        {
            Application.Current.Host.Source = source;
        }

        /// <summary>The hosting page's address; from then on the page is reachable.</summary>
        public static void SetDocumentUri(Uri documentUri)
        {
            HtmlPage.Document = new HtmlDocument(documentUri);
        }

        /// <summary>A key press (with modifiers) delivered to the focused element.</summary>
        public static void Key(Key key, ModifierKeys modifiers = ModifierKeys.None)
        {
            var focused = FocusManager.GetFocusedElement() as UIElement;
            if (focused != null)
            {
                Keyboard.Modifiers = modifiers;
                try
                {
                    focused.RaiseRoutedEvent(UIElement.KeyDownEvent, new KeyEventArgs(key));
                }
                finally
                {
                    Keyboard.Modifiers = ModifierKeys.None;
                }
            }

            RunQueue();
        }

        /// <summary>A left click on the element: button down, then up.</summary>
        public static void Click(UIElement element)
        {
            element.RaiseRoutedEvent(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventArgs());
            RunQueue();
            element.RaiseRoutedEvent(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventArgs());
            RunQueue();
        }

        /// <summary>Types text into the box, replacing what it held; a read-only or disabled box takes none.</summary>
        public static void Type(TextBox box, string text)
        {
            if (!box.IsReadOnly && box.IsEnabled)
            {
                box.Text = text;
            }

            RunQueue();
        }

        /// <summary>Types text into the box, which opens its drop-down.</summary>
        public static void Type(AutoCompleteBox box, string text)
        {
            box.Text = text;
            box.IsDropDownOpen = true;
            RunQueue();
        }

        /// <summary>Opens the drop-down, picks the item at that index and closes it again.</summary>
        public static void Pick(ComboBox box, int index)
        {
            box.IsDropDownOpen = true;
            box.SelectedIndex = index;
            box.IsDropDownOpen = false;
            RunQueue();
        }

        /// <summary>Opens the drop-down, picks the item and closes it again.</summary>
        public static void Pick(AutoCompleteBox box, object item)
        {
            box.IsDropDownOpen = true;
            box.SelectedItem = item;
            box.IsDropDownOpen = false;
            RunQueue();
        }

        /// <summary>Opens the calendar, chooses the date and closes the calendar.</summary>
        public static void Pick(DatePicker picker, DateTime date)
        {
            picker.IsDropDownOpen = true;
            picker.SelectedDate = date;
            picker.IsDropDownOpen = false;
            RunQueue();
        }

        /// <summary>Copies the selected row, as Ctrl+C on the grid does; gives the clipboard's cells.</summary>
        public static IList<DataGridClipboardCellContent> Copy(DataGrid grid)
        {
            List<DataGridClipboardCellContent> content = grid.CopySelectedRow();
            RunQueue();
            return content;
        }

        /// <summary>The bytes an image or a font was made from.</summary>
        public static byte[] BytesOf(object source)
        {
            var bitmap = source as BitmapSource;
            return bitmap != null ? bitmap.Bytes : ((FontSource)source).Bytes;
        }

        /// <summary>The element and every element below it, template content included.</summary>
        public static IEnumerable<UIElement> Descendants(UIElement root)
        {
            yield return root;
            foreach (UIElement child in root.VisualChildren)
            {
                foreach (UIElement element in Descendants(child))
                {
                    yield return element;
                }
            }
        }

        /// <summary>The first element below the root that has that name.</summary>
        public static T Find<T>(UIElement root, string name)
            where T : FrameworkElement
        {
            return Descendants(root).OfType<T>().FirstOrDefault(e => e.Name == name);
        }
    }
}
