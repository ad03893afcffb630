/*
 * Shows a sample Order in a PropertyGrid run by PluginHost, prints what the grid displays, then
 * simulates a user editing one value and prints the result. Main sets SelectedObject and runs
 * PluginHost.RunQueue before Print reads any cell. Print and Row both search the children of the
 * grid's MainGrid part. Row pairs a label with its value cell because the two share a Grid row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CALNOREN.Xaml.UI.Controls;
using Silverlight.Host;
using PasswordPropertyTextAttribute = CALNOREN.ComponentModel.PasswordPropertyTextAttribute;

namespace PropertyGridExample
{
    /// <summary>
    /// Not a flags enum, so GetBuiltInEditor picks EnumValueEditor for it.
    /// </summary>
    public enum Size
    {
        Small,
        Medium,
        Large
    }

    /// <summary>
    /// The Flags attribute makes GetBuiltInEditor pick EnumFlagValueEditor. The values are distinct
    /// bits, so Cheese | Basil is 5.
    /// </summary>
    [Flags]
    public enum Toppings
    {
        None = 0,
        Cheese = 1,
        Olives = 2,
        Basil = 4
    }

    /// <summary>
    /// Has no converter and is a class, so it gets ObjectValueEditor. ToString returns City, which
    /// is null when City is unset.
    /// </summary>
    public class Address
    {
        public string City { get; set; }

        public override string ToString()
        {
            return City;
        }
    }

    /// <summary>A sample order with a property for each built-in editor.</summary>
    public class Order
    {
        [Category("Customer"), Description("Who placed the order.")]
        public string Customer { get; set; } = "Ada";

        [Category("Customer"), Description("Where it is delivered.")]
        public Address Address { get; set; } = new Address { City = "London" };

        [Category("Customer"), Description("The account password."), PasswordPropertyText(true)]
        public string Password { get; set; } = "secret";

        [Category("Pizza"), Description("How many pizzas.")]
        public int Quantity { get; set; } = 2;

        [Category("Pizza"), Description("The pizza size.")]
        public Size Size { get; set; } = Size.Medium;

        [Category("Pizza"), Description("What goes on top.")]
        public Toppings Toppings { get; set; } = Toppings.Cheese | Toppings.Basil;

        /// <summary>
        /// Color is matched before the converter check, so it gets ColorValueEditor. ARGB 255, 255,
        /// 0, 0 is opaque red.
        /// </summary>
        [Category("Pizza"), Description("The colour of the box.")]
        public Color BoxColor { get; set; } = Color.FromArgb(255, 255, 0, 0);

        [Category("Delivery"), Description("Whether it is delivered.")]
        public bool Delivered { get; set; }

        [Category("Delivery"), Description("When it is due.")]
        public DateTime Due { get; set; } = new DateTime(2026, 12, 24);

        /// <summary>
        /// List&lt;string&gt; implements IList and double[] is an array, so both get
        /// CollectionValueEditor.
        /// </summary>
        [Category("Delivery"), Description("Notes for the driver.")]
        public List<string> Notes { get; set; } = new List<string> { "Ring twice", "Leave at door" };

        [Category("Delivery"), Description("Prices of the pizzas.")]
        public double[] Prices { get; set; } = { 9.5, 11 };

        /// <summary>
        /// With no setter, CanWrite is false, so IsReadOnly is true whatever the attributes say.
        /// </summary>
        [Category("Delivery"), Description("The order number.")]
        public int Number
        {
            get { return 1042; }
        }
    }

    public static class Program
    {
        public static void Main()
        {
            // Culture is made invariant so numbers and dates print and parse the same on any
            // machine, because the converters fall back to CurrentCulture.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

            // What a Silverlight page does: the grid is the root visual and shows the order.
            var order = new Order();
            var grid = new PropertyGrid();
            PluginHost.Start(grid);
            grid.SelectedObject = order;
            PluginHost.RunQueue();
            Print(grid);

            // A user clicks the Quantity value, types 3 and presses Enter.
            var editor = (PropertyGridEditor)Row(grid, "Quantity").Content;
            // The value cell wraps an editor whose content is the TextBox that the user clicks and
            // types into.
            PluginHost.Click((UIElement)editor.Content);
            PluginHost.Type((TextBox)editor.Content, "3");
            PluginHost.Key(Key.Enter);

            Console.WriteLine();
            Console.WriteLine("After typing 3 into Quantity and pressing Enter:");
            Console.WriteLine("  Quantity = " + ((TextBox)editor.Content).Text);
            // If the text "3" reaches SetValue, ConvertValue finds no converter for Int32, so
            // Convert.ChangeType parses it as 3.
            Console.WriteLine("  order.Quantity = " + order.Quantity);
            Console.WriteLine("  [" + PluginHost.Find<TextBlock>(grid, "SelectedPropertyName").Text + "] " + PluginHost.Find<TextBlock>(grid, "SelectedPropertyDescription").Text);
        }

        private static IEnumerable<UIElement> Cells(PropertyGrid grid)
        {
            return PluginHost.Find<Grid>(grid, "MainGrid").Children;
        }

        private static PropertyGridValueControl Row(PropertyGrid grid, string label)
        {
            // Single throws unless exactly one label has this text and exactly one value cell sits
            // on its row.
            int row = Grid.GetRow(Cells(grid).OfType<PropertyGridLabelControl>().Single(l => l.LabelText == label));
            return Cells(grid).OfType<PropertyGridValueControl>().Single(v => Grid.GetRow(v) == row);
        }

        /// <summary>Prints the headers and rows as the grid shows them, then the description panel.</summary>
        private static void Print(PropertyGrid grid)
        {
            foreach (UIElement cell in Cells(grid))
            {
                var border = cell as Border;
                // Category headers sit inside a Border, not directly in the grid.
                if (border != null && border.Child is PropertyGridHeader)
                {
                    Console.WriteLine(((PropertyGridHeader)border.Child).HeaderLabelText);
                }

                var label = cell as PropertyGridLabelControl;
                if (label != null)
                {
                    var editor = (PropertyGridEditor)Row(grid, label.LabelText).Content;
                    // Every editor's content is expected to be a TextBox; any other content makes
                    // the cast throw.
                    Console.WriteLine("  " + label.LabelText + " = " + ((TextBox)editor.Content).Text);
                }
            }

            Console.WriteLine("[" + PluginHost.Find<TextBlock>(grid, "SelectedPropertyName").Text + "] " + PluginHost.Find<TextBlock>(grid, "SelectedPropertyDescription").Text);
        }
    }
}
