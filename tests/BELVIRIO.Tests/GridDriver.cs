using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CALNOREN.Xaml.UI.Controls;
using Silverlight.Host;

namespace BELVIRIO.Tests
{
    /// <summary>A PropertyGrid live as a page's root visual, read back as a user sees it.</summary>
    internal sealed class GridDriver
    {
        /// <summary>Starts a page whose root is a new grid, then shows the object in it.</summary>
        public GridDriver(object selectedObject)
            : this(new PropertyGrid(), true)
        {
            Grid.SelectedObject = selectedObject;
            PluginHost.RunQueue();
        }

        /// <summary>Reads a grid, starting a page with it as the root when asked.</summary>
        public GridDriver(PropertyGrid grid, bool start)
        {
            Grid = grid;
            if (start)
            {
                PluginHost.Start(grid);
            }
        }

        public PropertyGrid Grid { get; private set; }

        public IEnumerable<UIElement> Cells
        {
            get { return PluginHost.Find<Grid>(Grid, "MainGrid").Children; }
        }

        public IEnumerable<PropertyGridHeader> Headers
        {
            get { return Cells.OfType<Border>().Select(b => b.Child).OfType<PropertyGridHeader>(); }
        }

        public IEnumerable<PropertyGridLabelControl> Labels
        {
            get { return Cells.OfType<PropertyGridLabelControl>(); }
        }

        /// <summary>The label texts of the visible rows, in order.</summary>
        public string[] VisibleLabels
        {
            get { return Labels.Where(l => l.Visibility == Visibility.Visible).Select(l => l.LabelText).ToArray(); }
        }

        public string SelectedName
        {
            get { return Part<TextBlock>("SelectedPropertyName").Text; }
        }

        public string SelectedDescription
        {
            get { return Part<TextBlock>("SelectedPropertyDescription").Text; }
        }

        public T Part<T>(string name)
            where T : FrameworkElement
        {
            return PluginHost.Find<T>(Grid, name);
        }

        public PropertyGridHeader Header(string category)
        {
            return Headers.Single(h => h.HeaderLabelText == category);
        }

        public PropertyGridLabelControl Label(string text)
        {
            return Labels.Single(l => l.LabelText == text);
        }

        public PropertyGridValueControl Value(string label)
        {
            int row = System.Windows.Controls.Grid.GetRow(Label(label));
            return Cells.OfType<PropertyGridValueControl>().Single(v => System.Windows.Controls.Grid.GetRow(v) == row);
        }

        public PropertyGridEditor Editor(string label)
        {
            return (PropertyGridEditor)Value(label).Content;
        }

        /// <summary>The text the row's value shows.</summary>
        public string Text(string label)
        {
            return ((TextBox)Editor(label).Content).Text;
        }

        /// <summary>Clicks the row's value, which starts editing; gives the editing control.</summary>
        public T Edit<T>(string label)
            where T : FrameworkElement
        {
            PluginHost.Click((UIElement)Editor(label).Content);
            return (T)Editor(label).Content;
        }

        /// <summary>Selects the row and clicks its "..." button.</summary>
        public void OpenDialog(string label)
        {
            PluginHost.Click(Label(label));
            PluginHost.Click(PluginHost.Descendants(Value(label)).OfType<Button>().Single());
        }
    }
}
