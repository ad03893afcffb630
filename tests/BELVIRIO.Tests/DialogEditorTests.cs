/*
 * Drives the property grid's dialog editors in a hosted Silverlight page. Each test shows a
 * Document in a GridDriver, opens a row's "..." dialog, types or presses buttons, and checks what
 * was written back. Item, Part and Document supply the rows: plain and read-only strings, string
 * lists, item lists and arrays, value-type lists, a list whose items can't be built without
 * arguments, and nested objects. The dialog is taken to be the last open ChildWindow, and buttons
 * are found by their exact caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using CALNOREN.Xaml.UI.Controls;
using Silverlight.Host;
using Xunit;

namespace BELVIRIO.Tests
{
    public class Item
    {
        /// <summary>
        /// The value every item made by the dialog's Add button starts with.
        /// </summary>
        public string Label { get; set; } = "new";

        /// <summary>
        /// The collection dialog's rows and the nested object's value cell show this text, for
        /// example "Item x".
        /// </summary>
        public override string ToString()
        {
            return "Item " + Label;
        }
    }

    public class Part
    {
        /// <summary>
        /// With no parameterless constructor, the collection dialog can't create a Part, which the
        /// test at 483 relies on.
        /// </summary>
        public Part(int size)
        {
        }
    }

    public class Document
    {
        public string Text { get; set; } = "line one";

        public string Empty { get; set; }

        public string Fixed
        {
            // Having no setter makes the dialog's text box read-only.
            get { return "cannot change"; }
        }

        /// <summary>
        /// Non-null lists are expected to be refilled in place, while the null lists at 328 and 334
        /// are created on OK.
        /// </summary>
        public List<string> Tags { get; set; } = new List<string> { "a", "b" };

        public List<string> NoTags { get; set; }

        public List<Item> Items { get; set; } = new List<Item> { new Item { Label = "x" }, new Item { Label = "y" } };

        public Item[] ItemArray { get; set; } = new[] { new Item { Label = "x" } };

        public List<Item> NoItems { get; set; }

        public List<int> Numbers { get; set; } = new List<int> { 1, 2 };

        public int[] NumberArray { get; set; } = new[] { 5 };

        public List<Part> Parts { get; set; } = new List<Part>();

        public Item Child { get; set; } = new Item { Label = "inner" };

        public Item FixedChild { get; } = new Item { Label = "kept" };
    }

    public class DialogEditorTests
    {
        private static ChildWindow Window()
        {
            // The most recently opened window is the one on top, such as an error window above a
            // dialog.
            return PluginHost.OpenWindows.Last();
        }

        private static void Press(ChildWindow window, string content)
        {
            // Single throws if no button, or more than one, has this caption.
            PluginHost.Click(PluginHost.Descendants(window).OfType<Button>().Single(b => (string)b.Content == content));
        }

        [Fact]
        public void MultilineStringDialogShowsTheTextAndOkWritesIt()
        {
            var document = new Document();
            var grid = new GridDriver(document);

            grid.OpenDialog("Empty");
            var text = PluginHost.Find<TextBox>(Window(), "txtStrings");
            Assert.Equal(string.Empty, text.Text);
            Press(Window(), "Cancel");
            Assert.Null(document.Empty);

            // The inline edit is cancelled with Escape, so the dialog still opens on "line one".
            PluginHost.Type(grid.Edit<TextBox>("Text"), "Nobody");
            PluginHost.Key(Key.Escape);
            grid.OpenDialog("Text");
            text = PluginHost.Find<TextBox>(Window(), "txtStrings");
            Assert.Equal("line one", text.Text);
            PluginHost.Type(text, "line one\r\nline two");
            Press(Window(), "OK");
            Assert.Equal("line one\r\nline two", document.Text);
            Assert.Empty(PluginHost.OpenWindows);

            grid.OpenDialog("Fixed");
            text = PluginHost.Find<TextBox>(Window(), "txtStrings");
            Assert.True(text.IsReadOnly);
            Press(Window(), "OK");
            Assert.Equal("cannot change", grid.Text("Fixed"));
        }

        [Fact]
        public void StringCollectionDialogWritesNonEmptyLinesOnOkOnly()
        {
            var document = new Document();
            List<string> tags = document.Tags;
            var grid = new GridDriver(document);
            // A string list's value cell shows an editor caption, not the items.
            Assert.Equal("<String> Items Collection Editor", grid.Text("Tags"));

            grid.OpenDialog("Tags");
            var text = PluginHost.Find<TextBox>(Window(), "txtStrings");
            // The dialog shows one string per line, joined with Environment.NewLine.
            Assert.Equal("a" + Environment.NewLine + "b", text.Text);
            PluginHost.Type(text, "c" + Environment.NewLine + "cancelled");
            Press(Window(), "Cancel");
            Assert.Equal(new[] { "a", "b" }, document.Tags);

            grid.OpenDialog("Tags");
            // The blank middle line is dropped, so OK stores only "c" and "d".
            PluginHost.Type(PluginHost.Find<TextBox>(Window(), "txtStrings"), "c" + Environment.NewLine + Environment.NewLine + "d");
            Press(Window(), "OK");
            // The original list instance keeps its place and only its contents are replaced.
            Assert.Same(tags, document.Tags);
            Assert.Equal(new[] { "c", "d" }, document.Tags);

            grid.OpenDialog("NoTags");
            PluginHost.Type(PluginHost.Find<TextBox>(Window(), "txtStrings"), "e");
            Press(Window(), "OK");
            Assert.Equal(new[] { "e" }, document.NoTags);
        }

        [Fact]
        public void CollectionDialogAddsRemovesMovesAndEditsItems()
        {
            var document = new Document();
            List<Item> items = document.Items;
            var grid = new GridDriver(document);

            grid.OpenDialog("Items");
            ChildWindow window = Window();
            var list = PluginHost.Find<DataGrid>(window, "dtgCollection");
            // Each row is read as its header index, a space and the first column's text, for
            // example "0 Item x".
            Func<string[]> rows = () => PluginHost.Descendants(list).OfType<DataGridRow>().Select(r => ((TextBlock)r.Header).Text + " " + ((TextBlock)list.Columns[0].GetCellContent(r)).Text).ToArray();
            Assert.Equal(new[] { "0 Item x", "1 Item y" }, rows());

            Press(window, "Add");
            Assert.Equal("2 Item new", rows()[2]);
            // The new item is appended and selected, so the dialog's inner grid edits it.
            Assert.Equal(2, list.SelectedIndex);
            // The dialog's own PropertyGrid is read without starting a new page.
            var inner = new GridDriver(PluginHost.Find<PropertyGrid>(window, "PropertyGrid"), false);
            PluginHost.Type(inner.Edit<TextBox>("Label"), "z");
            PluginHost.Key(Key.Enter);
            Assert.Equal("2 Item z", rows()[2]);

            // z is already last, so Move Down leaves it there and Move Up moves it to index 1,
            // giving x, z, y.
            Press(window, "Move Down");
            Press(window, "Move Up");
            Assert.Equal(new[] { "0 Item x", "1 Item z", "2 Item y" }, rows());
            list.SelectedIndex = 0;
            // Move Up on the first row changes nothing, and then Remove deletes x.
            Press(window, "Move Up");
            Press(window, "Remove");
            Assert.Equal(new[] { "0 Item z", "1 Item y" }, rows());

            window.Close();
            // Closing the window rather than pressing OK still writes the items back once the
            // queue runs.
            PluginHost.RunQueue();
            Assert.Same(items, document.Items);
            Assert.Equal(new[] { "z", "y" }, document.Items.Select(i => i.Label));
        }

        [Fact]
        public void CollectionDialogWritesArraysAndNullListsAnewAndEditsValueItemsThroughTheirValueRow()
        {
            var document = new Document();
            Item[] array = document.ItemArray;
            var grid = new GridDriver(document);

            grid.OpenDialog("ItemArray");
            Press(Window(), "Add");
            Press(Window(), "OK");
            // An array can't grow in place, so a new array with the added item replaces it.
            Assert.NotSame(array, document.ItemArray);
            Assert.Equal(new[] { "x", "new" }, document.ItemArray.Select(i => i.Label));

            grid.OpenDialog("NoItems");
            Press(Window(), "Add");
            Press(Window(), "OK");
            Assert.Equal("new", Assert.Single(document.NoItems).Label);

            foreach (string label in new[] { "Numbers", "NumberArray" })
            {
                grid.OpenDialog(label);
                ChildWindow window = Window();
                Press(window, "Add");
                var inner = new GridDriver(PluginHost.Find<PropertyGrid>(window, "PropertyGrid"), false);
                // Items of a value type are edited through a single row named "Value".
                PluginHost.Type(inner.Edit<TextBox>("Value"), "9");
                PluginHost.Key(Key.Enter);
                Press(window, "OK");
            }

            Assert.Equal(new[] { 1, 2, 9 }, document.Numbers);
            Assert.Equal(new[] { 5, 9 }, document.NumberArray);
        }

        [Fact]
        public void AddingAnItemWithoutADefaultConstructorShowsTheError()
        {
            var grid = new GridDriver(new Document());

            grid.OpenDialog("Parts");
            Press(Window(), "Add");

            // The error window opens on top of the collection dialog, so two windows are open.
            Assert.IsType<PropertyGridError>(Window());
            Assert.Equal(2, PluginHost.OpenWindows.Count);
        }

        [Fact]
        public void ObjectDialogEditsTheNestedObjectItself()
        {
            var document = new Document();
            Item child = document.Child;
            var grid = new GridDriver(document);

            grid.OpenDialog("Child");
            var inner = new GridDriver((PropertyGrid)Window().Content, false);
            PluginHost.Type(inner.Edit<TextBox>("Label"), "changed");
            PluginHost.Key(Key.Enter);
            Window().Close();
            PluginHost.RunQueue();

            Assert.Same(child, document.Child);
            Assert.Equal("changed", child.Label);
            Assert.Equal("Item changed", grid.Text("Child"));

            grid.OpenDialog("FixedChild");
            inner = new GridDriver((PropertyGrid)Window().Content, false);
            inner.Edit<TextBox>("Label");
            // For the get-only FixedChild, clicking the Label value leaves its editor out of edit
            // mode.
            Assert.False(inner.Editor("Label").IsEditing);
        }
    }
}
