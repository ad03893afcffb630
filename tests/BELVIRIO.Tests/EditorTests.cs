/*
 * Checks the property grid's inline editors by showing a Settings or Unset object in a GridDriver
 * and acting as a user would. Tests click value cells, type, press keys, pick list items and
 * double-click labels. Each test asserts both the property on the object and the text the cell
 * then shows. Text that won't convert is expected to open one PropertyGridError window and leave
 * the property unchanged. Unset names its editors by attribute, one of them the NoteEditor
 * subclass.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using CALNOREN.Xaml.UI.Controls;
using Silverlight.Host;
using Xunit;

namespace BELVIRIO.Tests
{
    /// <summary>
    /// Shares its name with the enum nested in ComponentModelTests, which has Execute in place of
    /// Delete.
    /// </summary>
    [Flags]
    public enum Access
    {
        None = 0,
        Read = 1,
        Write = 2,
        Delete = 4
    }

    public class Settings
    {
        public string Title { get; set; } = "Old";

        public int Count { get; set; } = 1;

        public long Big { get; set; } = 2;

        public double Ratio { get; set; } = 0.5;

        public bool Enabled { get; set; } = true;

        public Shape Shape { get; set; } = Shape.Round;

        public Access Access { get; set; } = Access.Read;

        public DateTime When { get; set; } = new DateTime(2020, 1, 2);

        public Color Color { get; set; } = Colors.Black;
    }

    /// <summary>An application's own editor that keeps the base class's text box.</summary>
    public class NoteEditor : PropertyGridEditor
    {
        public NoteEditor(CALNOREN.ComponentModel.CALNORENPropertyDescriptor descriptor)
            : base(descriptor)
        {
        }

        protected override object GetControlValue()
        {
            // The cast assumes the base class built a TextBox as the inline control, and the raw
            // text is what gets committed.
            return ((TextBox)InlineEditControl).Text;
        }
    }

    public class Unset
    {
        [CALNOREN.ComponentModel.Editor(typeof(NoteEditor))]
        public string Note { get; set; }

        /// <summary>
        /// Tint is nullable, so the color editor must handle a property that has no value yet.
        /// </summary>
        [CALNOREN.ComponentModel.Editor(typeof(ColorValueEditor))]
        public Color? Tint { get; set; }
    }

    public class EditorTests
    {
        [Fact]
        public void TextEditorCommitsOnEnterAndTabAndCancelsOnEscape()
        {
            var settings = new Settings();
            var grid = new GridDriver(settings);

            PluginHost.Type(grid.Edit<TextBox>("Title"), "New");
            PluginHost.Key(Key.Enter);
            Assert.Equal("New", settings.Title);
            Assert.Equal("New", grid.Text("Title"));

            PluginHost.Type(grid.Edit<TextBox>("Title"), "Newer");
            // Escape throws away "Newer", so both the object and the cell keep "New".
            PluginHost.Key(Key.Escape);
            Assert.Equal("New", settings.Title);
            Assert.Equal("New", grid.Text("Title"));

            PluginHost.Type(grid.Edit<TextBox>("Count"), "42");
            // Tab commits the edit just as Enter does.
            PluginHost.Key(Key.Tab);
            PluginHost.Type(grid.Edit<TextBox>("Big"), "42");
            PluginHost.Key(Key.Enter);
            // The text comes from the current culture's ToString, so the test doesn't assume '.'
            // as the decimal separator.
            PluginHost.Type(grid.Edit<TextBox>("Ratio"), (0.25).ToString());
            PluginHost.Key(Key.Enter);
            Assert.Equal(42, settings.Count);
            Assert.Equal(42L, settings.Big);
            Assert.Equal(0.25, settings.Ratio);
        }

        [Fact]
        public void TextThatDoesNotConvertShowsOneErrorWindowAndKeepsTheValue()
        {
            var settings = new Settings();
            var grid = new GridDriver(settings);

            PluginHost.Type(grid.Edit<TextBox>("Count"), "abc");
            PluginHost.Key(Key.Enter);

            var error = Assert.IsType<PropertyGridError>(Assert.Single(PluginHost.OpenWindows));
            Assert.Contains("abc", PluginHost.Find<TextBox>(error, "txbMessage").Text);
            Assert.Equal(1, settings.Count);
            Assert.Equal("1", grid.Text("Count"));

            PluginHost.Click(PluginHost.Find<Button>(error, "OKButton"));
            Assert.Empty(PluginHost.OpenWindows);
        }

        [Fact]
        public void BooleanIsPickedOrToggledByADoubleClickOnTheLabel()
        {
            var settings = new Settings();
            var grid = new GridDriver(settings);

            // Item 1 of the list is expected to be False.
            PluginHost.Pick(grid.Edit<ComboBox>("Enabled"), 1);
            Assert.False(settings.Enabled);
            Assert.Equal("False", grid.Text("Enabled"));

            // Two clicks on the label act as a double-click and toggle the value back to True.
            PluginHost.Click(grid.Label("Enabled"));
            PluginHost.Click(grid.Label("Enabled"));
            Assert.True(settings.Enabled);
        }

        [Fact]
        public void EnumIsPickedOrCycledByADoubleClickOnTheLabel()
        {
            var settings = new Settings();
            var grid = new GridDriver(settings);

            PluginHost.Pick(grid.Edit<ComboBox>("Shape"), 1);
            Assert.Equal(Shape.Square, settings.Shape);

            // Each double-click moves to the next value and wraps around, here from Square to
            // Round and back.
            PluginHost.Click(grid.Label("Shape"));
            PluginHost.Click(grid.Label("Shape"));
            Assert.Equal(Shape.Round, settings.Shape);
            PluginHost.Click(grid.Label("Shape"));
            PluginHost.Click(grid.Label("Shape"));
            Assert.Equal(Shape.Square, settings.Shape);
            Assert.Equal("Square", grid.Text("Shape"));
        }

        [Fact]
        public void FlagsAreTypedAsANameList()
        {
            var settings = new Settings();
            var grid = new GridDriver(settings);

            var box = grid.Edit<AutoCompleteComboBox>("Access");
            PluginHost.Type(box, "Read, Write");
            // Closing the drop-down and running the queue is what commits the typed text.
            box.IsDropDownOpen = false;
            PluginHost.RunQueue();

            Assert.Equal(Access.Read | Access.Write, settings.Access);
            Assert.Equal("Read, Write", grid.Text("Access"));
        }

        [Fact]
        public void DateIsChosenInTheCalendar()
        {
            var settings = new Settings();
            var grid = new GridDriver(settings);

            PluginHost.Pick(grid.Edit<DatePicker>("When"), new DateTime(2024, 5, 6));

            Assert.Equal(new DateTime(2024, 5, 6), settings.When);
        }

        [Fact]
        public void ColorIsPickedOrTypedAndShownWithItsNameAndSwatch()
        {
            var settings = new Settings();
            var grid = new GridDriver(settings);
            // Reads the color of the swatch rectangle drawn in the value cell.
            Func<Color> swatch = () => ((SolidColorBrush)PluginHost.Descendants(grid.Value("Color")).OfType<Rectangle>().Single().Fill).Color;

            var box = grid.Edit<AutoCompleteComboBox>("Color");
            PluginHost.Pick(box, box.ItemsSource.Cast<ComboBoxItemObject>().Single(i => i.ObjectDisplay == "Red"));
            Assert.Equal(Color.FromArgb(255, 255, 0, 0), settings.Color);
            // A named color shows its name followed by its ARGB hex.
            Assert.Equal("Red (#FFFF0000)", grid.Text("Color"));
            Assert.Equal(settings.Color, swatch());

            foreach (var typed in new[] { Tuple.Create("#FF00FF00", Color.FromArgb(255, 0, 255, 0)), Tuple.Create("Blue", Color.FromArgb(255, 0, 0, 255)), Tuple.Create("#FF123456", Color.FromArgb(255, 0x12, 0x34, 0x56)) })
            {
                box = grid.Edit<AutoCompleteComboBox>("Color");
                PluginHost.Type(box, typed.Item1);
                box.IsDropDownOpen = false;
                PluginHost.RunQueue();
                Assert.Equal(typed.Item2, settings.Color);
            }

            // A color without a name shows only its hex.
            Assert.Equal("#FF123456", grid.Text("Color"));
            Assert.Equal(settings.Color, swatch());

            box = grid.Edit<AutoCompleteComboBox>("Color");
            PluginHost.Type(box, "no colour");
            box.IsDropDownOpen = false;
            PluginHost.RunQueue();
            Assert.IsType<PropertyGridError>(Assert.Single(PluginHost.OpenWindows));
            // The bad text leaves the last color that was set.
            Assert.Equal(Color.FromArgb(255, 0x12, 0x34, 0x56), settings.Color);
        }

        [Fact]
        public void EditorsNamedByAttributeShowAndSetAPropertyThatHasNoValue()
        {
            var unset = new Unset();
            var grid = new GridDriver(unset);
            // A property with no value shows an empty cell.
            Assert.Equal(string.Empty, grid.Text("Tint"));

            var box = grid.Edit<AutoCompleteComboBox>("Tint");
            PluginHost.Pick(box, box.ItemsSource.Cast<ComboBoxItemObject>().Single(i => i.ObjectDisplay == "Red"));
            Assert.Equal(Color.FromArgb(255, 255, 0, 0), unset.Tint);

            var note = grid.Edit<TextBox>("Note");
            Assert.Equal(string.Empty, note.Text);
            PluginHost.Type(note, "kept");
            PluginHost.Key(Key.Enter);
            Assert.Equal("kept", unset.Note);
        }
    }
}
