// Stand-in for Silverlight 5 (System.Windows.Input): keys, modifiers, mouse and keyboard event
// data and the focus manager. The host side (Silverlight.Host.PluginHost) delivers the input.
using System.Windows;

namespace System.Windows.Input
{
    public enum Key
    {
        None,
        Tab,
        Enter,
        Escape,
        Left,
        Up,
        Right,
        Down
    }

    [Flags]
    public enum ModifierKeys
    {
        None = 0,
        Control = 2
    }

    public enum KeyboardNavigationMode
    {
        Local,
        Cycle,
        Once
    }

    public static class Keyboard
    {
        /// <summary>The modifiers of the key being delivered.</summary>
        public static ModifierKeys Modifiers { get; internal set; }
    }

    public static class FocusManager
    {
        public static object GetFocusedElement()
        {
            return UIElement.focusedElement;
        }
    }

    public sealed class KeyEventArgs : RoutedEventArgs
    {
        internal KeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; private set; }

        public bool Handled
        {
            get { return IsHandled; }
            set { IsHandled = value; }
        }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class MouseEventArgs : RoutedEventArgs
    {
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public sealed class MouseButtonEventArgs : MouseEventArgs
    {
        public bool Handled
        {
            get { return IsHandled; }
            set { IsHandled = value; }
        }
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public sealed class MouseWheelEventArgs : MouseEventArgs
    {
        /// <summary>
        /// Always 0 in this stub, unlike Silverlight, which reports how far the wheel turned.
        /// </summary>
        public int Delta { get; private set; }
    }

    public delegate void MouseWheelEventHandler(object sender, MouseWheelEventArgs e);
}
