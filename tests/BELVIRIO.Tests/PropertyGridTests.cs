/*
 * Drives a PropertyGrid that shows a Person through GridDriver and PluginHost. The tests check
 * headers, row labels and value text, toolbar sorting and filtering, collapsing a category,
 * keyboard moves, and how the grid follows the object it shows. Person carries category,
 * description, display-name, parenthesize and password attributes, one property with no category,
 * and one computed read-only property, so each kind of row appears. Rename changes a value outside
 * the grid and raises PropertyChanged, and ListenerCount lets the last test check that the grid
 * unhooks from an object it no longer shows. After SelectedObject changes, tests run the queue
 * before asserting.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CALNOREN.Xaml.UI.Controls;
using Silverlight.Host;
using Xunit;
using DisplayNameAttribute = CALNOREN.ComponentModel.DisplayNameAttribute;
using ParenthesizePropertyNameAttribute = CALNOREN.ComponentModel.ParenthesizePropertyNameAttribute;
using PasswordPropertyTextAttribute = CALNOREN.ComponentModel.PasswordPropertyTextAttribute;

namespace BELVIRIO.Tests
{
    public enum Shape
    {
        Round,
        Square
    }

    public class Person : INotifyPropertyChanged
    {
        private string name = "Ada";

        public event PropertyChangedEventHandler PropertyChanged;

        [Category("Identity"), Description("What the person is called.")]
        public string Name
        {
            get { return name; }
            // The setter raises no PropertyChanged; only Rename notifies, so the grid sees that
            // change only through the event.
            set { name = value; }
        }

        [Category("Identity"), ParenthesizePropertyName(true)]
        public string Id { get; set; } = "P-1";

        [Category("Identity"), PasswordPropertyText(true)]
        public string Password { get; set; } = "secret";

        [Category("Body"), DisplayName("Height in cm")]
        public double Height { get; set; } = 170.5;

        [Category("Body")]
        public int Age { get; set; } = 36;

        /// <summary>
        /// Shape has no Category attribute, so it is listed under the "Misc" header.
        /// </summary>
        public Shape Shape { get; set; } = Shape.Square;

        [Category("Body")]
        public string Nickname
        {
            // Read-only and derived from the name field, so its text follows Rename; the last test
            // expects its editor never to enter edit mode.
            get { return "Countess " + name; }
        }

        /// <summary>Changes the name behind the grid's back and says so.</summary>
        public void Rename(string newName)
        {
            name = newName;
            // Rename is called here only while a grid shows the object, so a PropertyChanged
            // handler is attached when the event is invoked.
            PropertyChanged(this, new PropertyChangedEventArgs("Name"));
        }

        public int ListenerCount()
        {
            // Returns the number of handlers in the invocation list, or 0 when none is attached.
            return PropertyChanged == null ? 0 : PropertyChanged.GetInvocationList().Length;
        }
    }

    public class PropertyGridTests
    {
        [Fact]
        public void ShowsCategoriesRowsAndValuesOfTheObject()
        {
            var grid = new GridDriver(new Person());
            PropertyGrid parts = grid.Grid;

            Assert.All(new object[] { parts.Toolbar, parts.MainBorder, parts.ViewPort, parts.MainGrid, parts.CategorizeButton, parts.SortButton, parts.FilterTextBox, parts.ClearButton, parts.MainScrollBar, parts.SelectedPropertyName, parts.SelectedPropertyDescription }, Assert.NotNull);
            // Headers appear in alphabetical order, and rows are grouped under them in that order.
            // The first header, Body, is the selection after loading.
            Assert.Equal(new[] { "Body", "Identity", "Misc" }, grid.Headers.Select(h => h.HeaderLabelText));
            Assert.Equal(new[] { "Age", "Height in cm", "Nickname", "(Id)", "Name", "Password", "Shape" }, grid.VisibleLabels);
            Assert.Equal("170.5", grid.Text("Height in cm"));
            Assert.Equal("Countess Ada", grid.Text("Nickname"));
            Assert.Equal("P-1", grid.Text("(Id)"));
            // The password row shows masked characters instead of the stored text.
            Assert.Equal("••••••••", grid.Text("Password"));
            Assert.Equal("Square", grid.Text("Shape"));
            Assert.Equal("Body", grid.SelectedName);
        }

        [Fact]
        public void NoObjectEmptiesTheGridAndASecondOfTheSameTypeKeepsTheSelectedRow()
        {
            var grid = new GridDriver(new Person());
            // Selecting Name and then showing a new Person keeps Name selected and displays the
            // new object's value.
            PluginHost.Click(grid.Label("Name"));

            grid.Grid.SelectedObject = new Person { Name = "Grace" };
            PluginHost.RunQueue();
            Assert.Equal("Name", grid.SelectedName);
            Assert.Equal("Grace", grid.Text("Name"));

            // A plain object has no listed properties, so the grid shows no rows. Null also
            // empties it and disables both the filter box and the clear button.
            grid.Grid.SelectedObject = new object();
            PluginHost.RunQueue();
            Assert.Empty(grid.Labels);

            grid.Grid.SelectedObject = null;
            PluginHost.RunQueue();
            Assert.Empty(grid.Labels);
            Assert.False(grid.Part<TextBox>("ToolbarFilterTextBox").IsEnabled);
            Assert.False(grid.Part<Button>("ToolbarClearButton").IsEnabled);
        }

        [Fact]
        public void SortButtonListsRowsAlphabeticallyAndCategorizeBringsHeadersBack()
        {
            var grid = new GridDriver(new Person());

            // Sort hides every header and orders all seven rows by label. "(Id)" falls between
            // "Height in cm" and "Name", as if its parentheses were not counted.
            PluginHost.Click(grid.Part<ToggleButton>("ToolbarSortButton"));
            Assert.Equal(new[] { "Age", "Height in cm", "(Id)", "Name", "Nickname", "Password", "Shape" }, grid.VisibleLabels);
            Assert.DoesNotContain(grid.Headers, h => h.IsVisible);

            PluginHost.Click(grid.Part<ToggleButton>("ToolbarCategorizeButton"));
            Assert.Equal(3, grid.Headers.Count(h => h.IsVisible));
            Assert.Equal("Age", grid.VisibleLabels[0]);
        }

        [Fact]
        public void FilterBoxHidesRowsThatDoNotMatchAndClearBringsThemBack()
        {
            var grid = new GridDriver(new Person());
            var filter = grid.Part<TextBox>("ToolbarFilterTextBox");
            // The box starts with the placeholder "Search"; after two clicks it is expected to be
            // empty and ready for typing.
            Assert.Equal("Search", filter.Text);

            PluginHost.Click(filter);
            PluginHost.Click(filter);
            Assert.Equal(string.Empty, filter.Text);
            // "NA" matches labels regardless of case, so only Nickname and Name stay visible. All
            // three headers stay shown even though Misc has no match, and text matching nothing
            // hides every row.
            PluginHost.Type(filter, "NA");
            PluginHost.Click(filter);
            Assert.Equal(new[] { "Nickname", "Name" }, grid.VisibleLabels);
            Assert.Equal(3, grid.Headers.Count(h => h.IsVisible));
            PluginHost.Type(filter, "zzz");
            Assert.Empty(grid.VisibleLabels);

            // Clear restores the placeholder and all seven rows.
            PluginHost.Click(grid.Part<Button>("ToolbarClearButton"));
            Assert.Equal("Search", filter.Text);
            Assert.Equal(7, grid.VisibleLabels.Length);
        }

        [Fact]
        public void HeaderImagesDoubleClickAndArrowKeysCollapseAndExpandACategory()
        {
            var grid = new GridDriver(new Person());
            var body = grid.Header("Body");

            // Collapsing Body hides its three rows, leaving the four rows of Identity and Misc.
            PluginHost.Click(body.CollapseImage);
            Assert.Equal(new[] { "(Id)", "Name", "Password", "Shape" }, grid.VisibleLabels);
            PluginHost.Click(body.ExpandImage);
            Assert.Equal(7, grid.VisibleLabels.Length);

            // Each pair of clicks on the header label acts as a double click and toggles the
            // category.
            PluginHost.Click(body.HeaderLabel);
            PluginHost.Click(body.HeaderLabel);
            Assert.False(body.IsExpanded);
            PluginHost.Click(body.HeaderLabel);
            PluginHost.Click(body.HeaderLabel);
            Assert.True(body.IsExpanded);

            // After the clicks on Body's label, Left collapses that category to four visible rows
            // and Right restores all seven.
            PluginHost.Key(Key.Left);
            Assert.Equal(4, grid.VisibleLabels.Length);
            PluginHost.Key(Key.Right);
            Assert.Equal(7, grid.VisibleLabels.Length);
        }

        [Fact]
        public void ClickSelectsARowAndUpDownMoveOverVisibleRows()
        {
            var grid = new GridDriver(new Person());
            PluginHost.Click(grid.Label("Name"));
            Assert.Equal("Name", grid.SelectedName);
            Assert.Equal("What the person is called.", grid.SelectedDescription);

            // With Body collapsed, Up from (Id) reaches the Identity header, then the Body header,
            // and then stays there at the top. Two Downs return to Id, which is shown as the
            // property name without parentheses. Down from Shape, the last row, leaves the
            // selection unchanged.
            PluginHost.Click(grid.Header("Body").CollapseImage);
            PluginHost.Click(grid.Label("(Id)"));
            PluginHost.Key(Key.Up);
            Assert.Equal("Identity", grid.SelectedName);
            PluginHost.Key(Key.Up);
            Assert.Equal("Body", grid.SelectedName);
            PluginHost.Key(Key.Up);
            Assert.Equal("Body", grid.SelectedName);
            PluginHost.Key(Key.Down);
            PluginHost.Key(Key.Down);
            Assert.Equal("Id", grid.SelectedName);

            PluginHost.Click(grid.Label("Shape"));
            PluginHost.Key(Key.Down);
            Assert.Equal("Shape", grid.SelectedName);
        }

        [Fact]
        public void FollowsTheObjectAndRaisesValueChanged()
        {
            var person = new Person();
            var driver = new GridDriver(new PropertyGrid { SelectedObject = person }, true);
            int changes = 0;
            driver.Grid.ValueChanged += (s, e) => changes++;

            person.Rename("Lovelace");
            PluginHost.RunQueue();
            Assert.Equal("Lovelace", driver.Text("Name"));
            // Typing into Age and pressing Enter writes 37 to the object and raises ValueChanged
            // exactly once.
            PluginHost.Type(driver.Edit<TextBox>("Age"), "37");
            PluginHost.Key(Key.Enter);
            Assert.Equal(37, person.Age);
            Assert.Equal(1, changes);
            // Nickname has no setter, so requesting its editor leaves it out of edit mode.
            driver.Edit<TextBox>("Nickname");
            Assert.False(driver.Editor("Nickname").IsEditing);

            // Switching objects must detach the grid's handler from the old Person. A change on
            // the new Person must not add handlers, so the counts before and after Rename are
            // equal.
            var other = new Person();
            driver.Grid.SelectedObject = other;
            PluginHost.RunQueue();
            Assert.Equal(0, person.ListenerCount());
            int listeners = other.ListenerCount();
            other.Rename("Byron");
            PluginHost.RunQueue();
            Assert.Equal("Byron", driver.Text("Name"));
            Assert.Equal(listeners, other.ListenerCount());
        }
    }
}
