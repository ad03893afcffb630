/*
 * Tests double-click triggers on a list box, a rectangle and a data grid, a copy-cell trigger on
 * the grid, and a fade effect. Each trigger test first builds its trigger with Attach, which
 * registers it on the element, and then calls Start, which loads the shared controls. Input is
 * then driven through PluginHost. Command records every parameter it executes and Counter counts
 * method calls, and the assertions read those records. xUnit creates a new class instance for each
 * test, so the shared fields start fresh every time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Shapes;
using CALNOREN.Xaml.UI.Interactivity;
using CALNOREN.Xaml.UI.Media.Animation;
using Silverlight.Host;
using Xunit;

namespace BELVIRIO.Tests
{
    public class InteractivityTests
    {
        private readonly Command command = new Command();
        private readonly CommandListBox list = new CommandListBox();
        private readonly Rectangle rectangle = new Rectangle();
        /// <summary>
        /// Two rows whose Name and Size are bound by the two text columns added in the constructor;
        /// the copy test selects index 1 and expects that row's values.
        /// </summary>
        private readonly DataGrid grid = new DataGrid { ItemsSource = new[] { new Item("a.txt", 10), new Item("b.txt", 20) } };

        public InteractivityTests()
        {
            grid.Columns.Add(new DataGridTextColumn { Binding = new Binding("Name") });
            grid.Columns.Add(new DataGridTextColumn { Binding = new Binding("Size") });
        }

        [Fact]
        public void ListBoxDoubleClickRunsEnabledActionsOnceAndNothingAfterRemoval()
        {
            // Three actions share one trigger. The first passes "open", the second names its
            // command through CommandName and passes no parameter, and the third is disabled. One
            // double click is expected to record "open" then null in the same Command, so the
            // second action reaches it through the list's Open property and the disabled action
            // never runs.
            var trigger = Attach(
                list,
                new ListBoxDoubleClickTrigger(),
                new DoubleClickCommandAction { Command = command, CommandParameter = "open" },
                new DoubleClickCommandAction { CommandName = "Open" },
                new DoubleClickCommandAction { Command = command, CommandParameter = "disabled", IsEnabled = false });
            list.Open = command;
            var item = new ListBoxItem { Content = "a.txt" };
            list.Items.Add(item);
            Start();

            // One click alone is not a double click, so nothing has run yet; the second click
            // completes the pair.
            PluginHost.Click(item);
            Assert.Empty(command.Executed);
            PluginHost.Click(item);
            Assert.Equal(new object[] { "open", null }, command.Executed);

            // Once the trigger is removed, two further clicks must leave the two entries recorded
            // earlier as the only ones.
            Interaction.GetTriggers(list).Remove(trigger);
            PluginHost.Click(item);
            PluginHost.Click(item);
            Assert.Equal(2, command.Executed.Count);
        }

        [Fact]
        public void RectangleDoubleClickCallsTheMethodAndSkipsACommandThatCannotExecute()
        {
            // With CanRun false, CanExecute returns false. The command action is expected to skip
            // Execute, while the method action still calls Counter.Count exactly once.
            command.CanRun = false;
            var target = new Counter();
            Attach(rectangle, new RectangleDoubleClickTrigger(), new DoubleClickMethodCallAction { MethodName = "Count", TargetObject = target }, new DoubleClickCommandAction { Command = command });
            Start();

            PluginHost.Click(rectangle);
            PluginHost.Click(rectangle);

            Assert.Equal(1, target.Calls);
            Assert.Empty(command.Executed);
        }

        [Fact]
        public void DataGridDoubleClickCountsOnlyTwoClicksOnOneRowWhileAttached()
        {
            var target = new Counter();
            var trigger = Attach(grid, new DataGridDoubleClickTrigger(), new DoubleClickMethodCallAction { MethodName = "Count", TargetObject = target });
            Start();
            List<DataGridRow> rows = PluginHost.Descendants(grid).OfType<DataGridRow>().ToList();
            Assert.Equal(2, rows.Count);

            // Clicks on two different rows do not pair up. The count stays 0 until rows[1] is
            // clicked a second time right after its first click.
            PluginHost.Click(rows[0]);
            PluginHost.Click(rows[1]);
            Assert.Equal(0, target.Calls);

            PluginHost.Click(rows[1]);
            Assert.Equal(1, target.Calls);

            Interaction.GetTriggers(grid).Remove(trigger);
            PluginHost.Click(rows[0]);
            PluginHost.Click(rows[0]);
            Assert.Equal(1, target.Calls);
        }

        [Fact]
        public void DataGridCopyCellTriggerCopiesOnlyTheCurrentCell()
        {
            Attach(grid, new DataGridCopyCellTrigger());
            Start();
            // With row 1 selected and no current column set, a copy yields both cells of the row.
            // Setting CurrentColumn narrows the copy to the one cell in that column, taken from
            // the selected item.
            grid.SelectedIndex = 1;
            Assert.Equal(new object[] { "b.txt", 20 }, PluginHost.Copy(grid).Select(c => c.Content));
            grid.CurrentColumn = grid.Columns[1];

            IList<DataGridClipboardCellContent> copied = PluginHost.Copy(grid);

            DataGridClipboardCellContent cell = Assert.Single(copied);
            Assert.Equal(20, cell.Content);
            Assert.Same(grid.Columns[1], cell.Column);
            Assert.Same(grid.SelectedItem, cell.Item);
        }

        [Fact]
        public void FadeEffectEndsAtItsTargetOpacityThenRemovesItsStoryboard()
        {
            Start();
            var fade = new FrameworkElementFadeEffect(1, 0, 200);
            int completed = 0;
            fade.Completed += (s, e) => completed++;

            // Starting a second effect under the same key "fade" on the same element, while the
            // first run is still queued, must throw ArgumentException.
            fade.Start("fade", rectangle);
            Assert.Throws<ArgumentException>(() => new FrameworkElementFadeEffect(1, 0, 200).Start("fade", rectangle));
            // Running the queue lets the fade finish. Afterwards opacity sits at the target 0,
            // Completed has fired once, and the "fade" resource has been removed.
            PluginHost.RunQueue();

            Assert.Equal(0, rectangle.Opacity);
            Assert.Equal(1, completed);
            Assert.False(rectangle.Resources.Contains("fade"));

            // Stopping a started fade before the queue runs must neither raise Completed again nor
            // leave its storyboard in Resources.
            fade.Start("fade", rectangle);
            fade.Stop();
            PluginHost.RunQueue();
            Assert.Equal(1, completed);
            Assert.False(rectangle.Resources.Contains("fade"));
        }

        /// <summary>
        /// Adds every action to the trigger before registering the trigger on the element. It
        /// returns the same trigger typed as T, so a test can later remove it from
        /// Interaction.GetTriggers.
        /// </summary>
        private static T Attach<T>(DependencyObject element, T trigger, params TriggerAction[] actions)
            where T : TriggerBase
        {
            foreach (TriggerAction action in actions)
            {
                trigger.Actions.Add(action);
            }

            Interaction.GetTriggers(element).Add(trigger);
            return trigger;
        }

        /// <summary>
        /// Places all three shared controls under one StackPanel root, even when a test uses only
        /// one of them, and starts the host with that root.
        /// </summary>
        private void Start()
        {
            var root = new StackPanel();
            root.Children.Add(list);
            root.Children.Add(rectangle);
            root.Children.Add(grid);
            PluginHost.Start(root);
        }

        public sealed class Item
        {
            public Item(string name, int size)
            {
                Name = name;
                Size = size;
            }

            public string Name { get; private set; }

            public int Size { get; private set; }
        }

        public sealed class CommandListBox : ListBox
        {
            /// <summary>
            /// Gives the CommandName action in the list test a command property to resolve by the
            /// name "Open".
            /// </summary>
            public ICommand Open { get; set; }
        }

        public sealed class Counter
        {
            public int Calls { get; private set; }

            public void Count()
            {
                Calls++;
            }
        }

        /// <summary>
        /// ICommand double: CanExecute returns the CanRun field and Execute appends its parameter.
        /// Executed therefore holds the values and order of every run, nulls included.
        /// </summary>
        private sealed class Command : ICommand
        {
            public readonly List<object> Executed = new List<object>();
            public bool CanRun = true;

            /// <summary>
            /// No handler is stored, so CanExecuteChanged is never raised.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter)
            {
                return CanRun;
            }

            public void Execute(object parameter)
            {
                Executed.Add(parameter);
            }
        }
    }
}
