// Stand-in for the phone's launcher, screen and touch. Starts the app as the phone does (App, Launching,
// the manifest's start page), then reads commands, one a line, from standard input (see README).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneHost
{
    /// <summary>
    /// Drives the app from standard input with no phone. Main resets the shared static state in
    /// Control, Popup and ShellTile, pinning one tile. It then creates the app, raises Launching
    /// and navigates to the manifest's start page. After that it runs one command per line until
    /// input ends, Back closes the app, or a run fails. Run prints a missing element and carries
    /// on. Other exceptions go to the app's UnhandledException handler; if that handler leaves one
    /// unhandled, the loop stops and Main returns 1. Commands find elements by name, searching open
    /// popups before the page.
    /// </summary>
    public static class Program
    {
        static PhoneApplicationFrame frame;
        static bool closed;

        public static int Main(string[] args)
        {
            closed = false;
            Control.focused = null;
            Popup.open.Clear();
            ShellTile.tiles.Clear();
            ShellTile.tiles.Add(new ShellTile());
            Assembly app = typeof(password_wp.App).Assembly;
            bool ok = Run(() =>
            {
                var application = (Application)Activator.CreateInstance(app.GetTypes().Single(t => t.IsSubclassOf(typeof(Application))));
                PhoneApplicationService.Current.RaiseLaunching();
                frame = (PhoneApplicationFrame)application.GetType().GetProperty("RootFrame").GetValue(application);
                XElement manifest = XElement.Load(app.GetManifestResourceStream("WMAppManifest.xml"));
                string start = (string)manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage");
                frame.Navigate(new Uri("/" + start, UriKind.Relative));
            });
            string line;
            while (ok && !closed && (line = Console.ReadLine()) != null)
            {
                string[] w = line.Trim().Split(' ');
                if (w[0] == "") continue;
                Console.WriteLine("> " + line.Trim());
                ok = Run(() => Command(w));
            }
            return ok ? 0 : 1;
        }

        // An exception out of the app goes to Application.UnhandledException; left unhandled, it ends the app.
        static bool Run(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (NoElement e)
            {
                Console.WriteLine(e.Message);
                return true;
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                if (Application.Current != null && Application.Current.Handle(e)) return true;
                Console.WriteLine("unhandled exception, the app ends: " + e);
                return false;
            }
        }

        class NoElement : Exception { public NoElement(string name) : base("no element " + name) { } }

        static PhoneApplicationPage Page { get { return (PhoneApplicationPage)frame.Content; } }

        // A name is looked up in the open popups first, newest first, then on the page.
        static FrameworkElement Find(FrameworkElement root, string name)
        {
            return root.Tree().FirstOrDefault(e => e.Name == name || e.Name == null && e.GetType().Name == name) ?? throw new NoElement(name);
        }
        static FrameworkElement Find(string name)
        {
            return Popup.open.AsEnumerable().Reverse().Select(p => p.Tree().FirstOrDefault(e => e.Name == name)).FirstOrDefault(e => e != null)
                ?? Find(Page, name);
        }
        static FrameworkElement Item(string list, string index)
        {
            IList<FrameworkElement> items = ((ItemsControl)Find(list)).Containers;
            return int.Parse(index) < items.Count ? items[int.Parse(index)] : throw new NoElement(list + " " + index);
        }

        static void Command(string[] w)
        {
            switch (w[0])
            {
                case "show":
                    foreach (Popup p in Popup.open) Show(p, "popup");
                    Show(Page, "page");
                    break;
                case "type":
                    Type(Find(w[1]), string.Join(" ", w.Skip(2)));
                    break;
                case "tap":
                    Tap(w.Length > 3 ? Find(Item(w[1], w[2]), w[3]) : Find(w[1]));
                    break;
                case "hold":
                    FrameworkElement held = Item(w[1], w[2]).Tree().First(e => ContextMenuService.GetContextMenu(e) != null);
                    held.RaiseTouch();
                    ContextMenuService.GetContextMenu(held).ItemList.OfType<MenuItem>().First(m => (string)m.Header == w[3]).OnClick();
                    break;
                case "pick":
                    ((Selector)Find(w[1])).SelectedIndex = int.Parse(w[2]);
                    break;
                case "back":
                    var back = new CancelEventArgs();
                    Page.RaiseBackKeyPress(back);
                    if (back.Cancel) break;
                    // Unlike the phone, which goes back a page while the journal holds entries, a
                    // Back that the page does not cancel always closes the app here.
                    PhoneApplicationService.Current.RaiseClosing();
                    StandardTileData tile = ShellTile.tiles[0].Data;
                    Console.WriteLine("tile: " + tile?.Title + " | back: " + tile?.BackTitle + " | back image: " + tile?.BackBackgroundImage);
                    closed = true;
                    break;
                case "sleep":
                    PhoneApplicationService.Current.RaiseDeactivated();
                    break;
                case "wake":
                    PhoneApplicationService.Current.RaiseActivated();
                    break;
                default:
                    Console.WriteLine("commands: show, type NAME TEXT, tap NAME, tap LIST I NAME, hold LIST I HEADER, pick NAME I, back, sleep, wake");
                    break;
            }
        }

        static void Tap(FrameworkElement e)
        {
            if (!e.OnScreen)
            {
                Console.WriteLine((e.Name ?? e.GetType().Name) + " is not on the screen");
                return;
            }
            (e as Control)?.Focus();
            e.RaiseTouch();
            (e as ButtonBase)?.OnClick();
            e.RaiseTap();
        }

        // Keys the text in one character at a time, ⌫ as the Back key; KeyDown may refuse a key.
        static void Type(FrameworkElement e, string text)
        {
            var c = e as Control;
            if (c == null || !c.Focus()) { Console.WriteLine(e.Name + " takes no input"); return; }
            if (c is TextBox b && b.IsReadOnly) return;
            var box = c as TextBox;
            var password = c as PasswordBox;
            if (box != null) box.Text = ""; else password.Password = "";
            foreach (char ch in text)
            {
                var key = new System.Windows.Input.KeyEventArgs { Key = ch == '⌫' ? System.Windows.Input.Key.Back : System.Windows.Input.Key.None };
                c.Bubble("KeyDown", key);
                if (key.Handled) continue;
                string text_now = box != null ? box.Text : password.Password;
                text_now = key.Key == System.Windows.Input.Key.Back ? text_now.Substring(0, Math.Max(0, text_now.Length - 1)) : text_now + ch;
                if (box != null) box.Text = text_now; else password.Password = text_now;
            }
        }

        // The screen as text: each visible named element, and the items of lists.
        static void Show(FrameworkElement root, string title)
        {
            Console.WriteLine(title + ":");
            foreach (FrameworkElement e in root.Tree().Where(e => e.OnScreen))
            {
                var s = new StringBuilder();
                if (e.Name != null) s.Append("  " + e.Name + ":");
                if (e is TextBox t) s.Append(" \"" + t.Text + "\"" + (t.IsReadOnly ? " (read-only)" : ""));
                if (e is PasswordBox p) s.Append(" \"" + new string('●', p.Password.Length) + "\"");
                if (e is TextBlock b) s.Append(" " + b.Text);
                if (e is ContentControl cc && cc.Content is string content) s.Append(" " + content);
                if (e is CheckBox x) s.Append(x.IsChecked == true ? " [x]" : " [ ]");
                if (e is Selector sel) s.Append(" #" + sel.SelectedIndex);
                if (e is Control c && !c.IsEnabled) s.Append(" (disabled)");
                if (e.Name != null) Console.WriteLine(s);
                if (e is ItemsControl list && list.ItemsSource != null)
                    for (int i = 0; i < list.ItemList.Count; i++)
                        Console.WriteLine("    [" + i + "] " + (i < list.Containers.Count
                            ? string.Join(" ", list.Containers[i].Tree().Select(k => (k as TextBlock)?.Text ?? (k as HubTile)?.Title).Where(k => k != null).Distinct())
                            : list.ItemList[i]));
            }
        }
    }
}
