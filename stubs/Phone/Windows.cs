// Stand-in for the phone's Silverlight runtime (System.Windows): the members the app calls, headless.
// Nothing renders; Parent links, focus, Loaded and the events that the app uses behave as on the phone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace System.Windows
{
    /// <summary>
    /// The core element model that the other control classes build on. Every element has a Parent
    /// set by Adopt, and Tree walks an element and its Kids depth first. FindName, OnScreen and
    /// Bubble each walk up the Parent chain. OnScreen stops at the first popup, open or closed, or
    /// at RootVisual, and it counts a Pivot's child only while that child is the selected item.
    /// Application.Current is the application constructed last. Handle reports whether
    /// UnhandledException handlers marked the exception as handled.
    /// </summary>
    public enum Visibility { Visible, Collapsed }
    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None, OK, Cancel }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public class RoutedEventArgs : EventArgs { }
    public struct Rect { public Rect(double x, double y, double width, double height) { } }
    public class DependencyObject { }
    public class UIElement : DependencyObject { }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> names;
        internal object contextMenu;
        public string Name { get; set; }
        public DependencyObject Parent { get; internal set; }
        public Visibility Visibility { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public event RoutedEventHandler Loaded, GotFocus, LostFocus;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event KeyEventHandler KeyDown;
        public event TextCompositionEventHandler TextInput;
        public event EventHandler<GestureEventArgs> Tap;
        /// <summary>
        /// Does no layout here, unlike the phone, where Arrange positions the element within the
        /// given rectangle.
        /// </summary>
        public void Arrange(Rect finalRect) { }

        public object FindName(string name)
        {
            for (DependencyObject e = this; e is FrameworkElement f; e = f.Parent)
                if (f.names != null && f.names.TryGetValue(name, out object found)) return found;
            return null;
        }

        internal virtual IEnumerable<FrameworkElement> Kids() { yield break; }
        internal virtual void AddChild(object child) { throw new InvalidOperationException(GetType().Name + " takes no content"); }
        internal void Adopt(object child) { if (child is FrameworkElement f) f.Parent = this; }

        internal IEnumerable<FrameworkElement> Tree()
        {
            yield return this;
            foreach (FrameworkElement k in Kids())
                foreach (FrameworkElement e in k.Tree()) yield return e;
        }

        // On screen: visible (and in the shown pivot item) all the way up to the root visual or to an open popup.
        internal bool OnScreen
        {
            get
            {
                for (DependencyObject e = this; e is FrameworkElement f; e = f.Parent)
                {
                    if (f.Visibility != Visibility.Visible) return false;
                    if (f.Parent is Microsoft.Phone.Controls.Pivot pivot && pivot.SelectedItem != f) return false;
                    if (f is Popup p) return p.IsOpen;
                    if (f == Application.Current?.RootVisual) return true;
                }
                return false;
            }
        }

        // GotFocus, LostFocus and KeyDown bubble up the Parent chain.
        internal void Bubble(string name, EventArgs args)
        {
            for (DependencyObject e = this; e is FrameworkElement f; e = f.Parent)
            {
                if (name == "GotFocus") f.GotFocus?.Invoke(f, (RoutedEventArgs)args);
                if (name == "LostFocus") f.LostFocus?.Invoke(f, (RoutedEventArgs)args);
                if (name == "KeyDown") f.KeyDown?.Invoke(f, (KeyEventArgs)args);
            }
        }
        internal void RaiseLoaded() { foreach (FrameworkElement e in Tree()) e.Loaded?.Invoke(e, new RoutedEventArgs()); }
        internal void RaiseTouch() { MouseLeftButtonDown?.Invoke(this, new MouseButtonEventArgs()); }
        internal void RaiseTap() { Tap?.Invoke(this, new GestureEventArgs()); }
    }

    public class DataTemplate
    {
        internal System.Xml.Linq.XElement xml;
        internal object root;
        internal FrameworkElement Build(object item) { return (FrameworkElement)XamlLoader.Create(xml, root, new Dictionary<string, object>(), item); }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; internal set; }
        public bool Handled { get; set; }
    }
    public class SilverlightHost { public Settings Settings { get; } = new Settings(); }
    public class Settings { public bool EnableFrameRateCounter { get; set; } }

    public class Application
    {
        public static Application Current { get; private set; }
        public Application() { Current = this; }
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
        public static void LoadComponent(object component, Uri resourceLocator) { XamlLoader.Load(component, resourceLocator); }

        internal bool Handle(Exception e)
        {
            var args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = e };
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    // Prints the message; OKCancel reads the answer, "ok" or "cancel", from the input.
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) { return Show(messageBoxText, "", MessageBoxButton.OK); }
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("[" + caption + "] " + messageBoxText);
            if (button == MessageBoxButton.OK) return MessageBoxResult.OK;
            return Console.ReadLine()?.Trim() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}

namespace System.Windows.Input
{
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
    public delegate void TextCompositionEventHandler(object sender, TextCompositionEventArgs e);
    public class MouseButtonEventArgs : RoutedEventArgs { }
    public enum Key { None, Back }
    public class KeyEventArgs : RoutedEventArgs { public bool Handled { get; set; } public Key Key { get; internal set; } }
    public class TextCompositionEventArgs : RoutedEventArgs { }
    public class GestureEventArgs : RoutedEventArgs { }
}
