// Stand-in for the phone's application model and SDK toolkit: navigation, pages, Pivot, ListPicker,
// HubTile, ContextMenu, PhoneApplicationService and the live tile. Called members only, headless.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace System.Windows.Navigation
{
    /// <summary>
    /// Navigate resolves a page class from the uri's file name and creates a fresh instance. It
    /// pushes the previous uri onto a list-based journal, sets the frame's content, and raises
    /// Navigated and then Loaded. GoBack pops that journal and navigates again without pushing.
    /// PhoneApplicationService exposes the instance created most recently as Current, and it raises
    /// its lifecycle events only when the host calls the Raise methods. ShellTile.Update stores the
    /// data that the host prints on exit.
    /// </summary>
    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
    public class NavigationEventArgs : EventArgs { }
    public class NavigationFailedEventArgs : EventArgs
    {
        public Exception Exception { get; internal set; }
        public bool Handled { get; set; }
    }
    public class JournalEntry { public Uri Source { get; internal set; } }
    public sealed class NavigationService
    {
        readonly PhoneApplicationFrame frame;
        internal NavigationService(PhoneApplicationFrame frame) { this.frame = frame; }
        public IEnumerable<JournalEntry> BackStack { get { return frame.BackStack; } }
        public JournalEntry RemoveBackEntry() { return frame.RemoveBackEntry(); }
        public void GoBack() { frame.GoBack(); }
    }
}

namespace Microsoft.Phone.Controls
{
    // "/X.xaml" navigates to the app's page class X.
    public class PhoneApplicationFrame : ContentControl
    {
        readonly List<JournalEntry> back = new List<JournalEntry>();
        Uri current;
        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;
        public IEnumerable<JournalEntry> BackStack { get { return Enumerable.Reverse(back); } }

        public bool Navigate(Uri source)
        {
            string name = Path.GetFileNameWithoutExtension(source.OriginalString.Split('?')[0]);
            Type type = Application.Current.GetType().Assembly.GetTypes()
                .FirstOrDefault(t => t.Name == name && typeof(PhoneApplicationPage).IsAssignableFrom(t));
            if (type == null)
            {
                var failed = new NavigationFailedEventArgs { Exception = new InvalidOperationException("No page for " + source) };
                NavigationFailed?.Invoke(this, failed);
                if (!failed.Handled) throw failed.Exception;
                return false;
            }
            // A new page object is created on every navigation, GoBack included, unlike the phone,
            // which returns to the page instance kept in its journal.
            var page = (PhoneApplicationPage)Activator.CreateInstance(type);
            if (current != null) back.Add(new JournalEntry { Source = current });
            current = source;
            page.frame = this;
            Content = page;
            Navigated?.Invoke(this, new NavigationEventArgs());
            page.RaiseLoaded();
            return true;
        }
        public JournalEntry RemoveBackEntry()
        {
            JournalEntry last = back[back.Count - 1];
            back.RemoveAt(back.Count - 1);
            return last;
        }
        public void GoBack()
        {
            JournalEntry last = RemoveBackEntry();
            current = null;
            Navigate(last.Source);
        }
    }

    public class PhoneApplicationPage : UserControl
    {
        internal PhoneApplicationFrame frame;
        public event EventHandler<CancelEventArgs> BackKeyPress;
        public NavigationService NavigationService { get { return frame == null ? null : new NavigationService(frame); } }
        internal void RaiseBackKeyPress(CancelEventArgs e) { BackKeyPress?.Invoke(this, e); }
    }

    public class Pivot : Selector { internal override bool SelectsFirst { get { return true; } } }
    public class PivotItem : ContentControl { public object Header { get; set; } }
    public class ListPicker : Selector { internal override bool SelectsFirst { get { return true; } } }
    public class HubTile : Control { public string Title { get; set; } }
    public class ContextMenu : ItemsControl { }
    public class MenuItem : ButtonBase { public object Header { get; set; } }
    public static class ContextMenuService
    {
        public static ContextMenu GetContextMenu(DependencyObject element) { return (ContextMenu)((FrameworkElement)element).contextMenu; }
        public static void SetContextMenu(DependencyObject element, ContextMenu value) { ((FrameworkElement)element).contextMenu = value; }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }
    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get; private set; }
        public PhoneApplicationService() { Current = this; }
        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;
        internal void RaiseLaunching() { Launching?.Invoke(this, new LaunchingEventArgs()); }
        internal void RaiseActivated() { Activated?.Invoke(this, new ActivatedEventArgs()); }
        internal void RaiseDeactivated() { Deactivated?.Invoke(this, new DeactivatedEventArgs()); }
        internal void RaiseClosing() { Closing?.Invoke(this, new ClosingEventArgs()); }
    }

    public abstract class ShellTileData { public string Title { get; set; } }
    public class StandardTileData : ShellTileData
    {
        public Uri BackgroundImage { get; set; }
        public Uri BackBackgroundImage { get; set; }
        public string BackTitle { get; set; }
    }
    // ActiveTiles holds the app's own tile, pinned by the host.
    public class ShellTile
    {
        internal static readonly List<ShellTile> tiles = new List<ShellTile>();
        public static IEnumerable<ShellTile> ActiveTiles { get { return tiles; } }
        internal StandardTileData Data { get; private set; }
        public void Update(ShellTileData data) { Data = (StandardTileData)data; }
    }
}
