// Stand-in for the phone's Silverlight controls, media and imaging types: the members the app calls, headless.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;

namespace System.Windows.Controls
{
    /// <summary>
    /// Headless controls that keep an element tree. Collections and content setters call Adopt, so
    /// each child's Parent points at its owner, and Kids feeds the host's tree walk. Value setters
    /// raise their change event only when the value really differs. Control keeps a single focused
    /// element for the whole process. ItemsControl builds one container per item from ItemTemplate,
    /// and Selector adjusts its index whenever the items change. A WriteableBitmap saves a blank
    /// JPEG.
    /// </summary>
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
    public class TextChangedEventArgs : RoutedEventArgs { }
    public class SelectionChangedEventArgs : RoutedEventArgs { }

    public class UIElementCollection : Collection<UIElement>
    {
        readonly FrameworkElement owner;
        internal UIElementCollection(FrameworkElement owner) { this.owner = owner; }
        protected override void InsertItem(int index, UIElement item) { owner.Adopt(item); base.InsertItem(index, item); }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; }
        public Brush Background { get; set; }
        internal override IEnumerable<FrameworkElement> Kids() { return Children.OfType<FrameworkElement>(); }
        internal override void AddChild(object child) { Children.Add((UIElement)child); }
    }
    public class Grid : Panel { }
    public class StackPanel : Panel { }
    public class TextBlock : FrameworkElement { public string Text { get; set; } = ""; }
    public class Image : FrameworkElement { public ImageSource Source { get; set; } }

    // One element of the whole screen has focus; moving it raises LostFocus, then GotFocus.
    public class Control : FrameworkElement
    {
        internal static Control focused;
        public bool IsEnabled { get; set; } = true;
        public bool Focus()
        {
            if (!IsEnabled || !OnScreen) return false;
            if (focused == this) return true;
            Control old = focused;
            focused = this;
            old?.Bubble("LostFocus", new RoutedEventArgs());
            Bubble("GotFocus", new RoutedEventArgs());
            return true;
        }
    }

    public class ContentControl : Control
    {
        object content;
        public object Content { get { return content; } set { content = value; Adopt(value); } }
        internal override IEnumerable<FrameworkElement> Kids() { if (content is FrameworkElement f) yield return f; }
        internal override void AddChild(object child) { Content = child; }
    }
    public class UserControl : ContentControl { }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;
        internal virtual void OnClick() { if (IsEnabled) Click?.Invoke(this, new RoutedEventArgs()); }
    }
    public class Button : ButtonBase { }
    public class CheckBox : ButtonBase
    {
        bool? isChecked = false;
        public event RoutedEventHandler Checked, Unchecked;
        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (value == isChecked) return;
                isChecked = value;
                (value == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs());
            }
        }
        internal override void OnClick()
        {
            if (!IsEnabled) return;
            IsChecked = IsChecked != true;
            base.OnClick();
        }
    }

    public class TextBox : Control
    {
        string text = "";
        public event TextChangedEventHandler TextChanged;
        public bool IsReadOnly { get; set; }
        public string Text
        {
            get { return text; }
            set
            {
                if ((value ?? "") == text) return;
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }
        /// <summary>
        /// Does nothing here, unlike the phone, where it selects all of the box's text.
        /// </summary>
        public void SelectAll() { }
    }
    public class PasswordBox : Control
    {
        string password = "";
        public event RoutedEventHandler PasswordChanged;
        public string Password
        {
            get { return password; }
            set
            {
                if ((value ?? "") == password) return;
                password = value ?? "";
                PasswordChanged?.Invoke(this, new RoutedEventArgs());
            }
        }
    }

    // Items come from XAML content or from ItemsSource; each item gets an element tree from ItemTemplate.
    public class ItemsControl : Control
    {
        readonly List<object> items = new List<object>();
        readonly List<FrameworkElement> containers = new List<FrameworkElement>();
        IEnumerable source;
        public DataTemplate ItemTemplate { get; set; }
        public IEnumerable ItemsSource
        {
            get { return source; }
            set
            {
                source = value;
                items.Clear();
                containers.Clear();
                foreach (object item in value ?? new object[0]) Add(item);
                ItemsChanged(true);
            }
        }
        internal IList<object> ItemList { get { return items; } }
        internal IList<FrameworkElement> Containers { get { return containers; } }
        void Add(object item)
        {
            items.Add(item);
            FrameworkElement c = item as FrameworkElement ?? ItemTemplate?.Build(item);
            if (c == null) return;
            Adopt(c);
            containers.Add(c);
        }
        internal override IEnumerable<FrameworkElement> Kids() { return containers; }
        internal override void AddChild(object child) { Add(child); ItemsChanged(false); }
        internal virtual void ItemsChanged(bool reset) { }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Selector : ItemsControl
    {
        int index = -1;
        public event SelectionChangedEventHandler SelectionChanged;
        public int SelectedIndex
        {
            get { return index; }
            set
            {
                if (value == index) return;
                index = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }
        public object SelectedItem
        {
            get { return index >= 0 && index < ItemList.Count ? ItemList[index] : null; }
            set { SelectedIndex = ItemList.IndexOf(value); }
        }
        // Pivot and ListPicker select their first item; a ListBox starts with none.
        internal virtual bool SelectsFirst { get { return false; } }
        internal override void ItemsChanged(bool reset)
        {
            if (reset) index = -1;
            if (SelectsFirst && index < 0 && ItemList.Count > 0) SelectedIndex = 0;
        }
    }

    public class Popup : FrameworkElement
    {
        internal static readonly List<Popup> open = new List<Popup>();
        UIElement child;
        public UIElement Child { get { return child; } set { child = value; Adopt(value); } }
        public bool IsOpen
        {
            get { return open.Contains(this); }
            set
            {
                if (value == IsOpen) return;
                if (!value) { open.Remove(this); return; }
                open.Add(this);
                (child as FrameworkElement)?.RaiseLoaded();
            }
        }
        internal override IEnumerable<FrameworkElement> Kids() { if (child is FrameworkElement f) yield return f; }
    }
}

namespace System.Windows.Controls
{
    public class ListBox : Selector { }
}

namespace System.Windows.Media
{
    public class Brush { }
    public class ImageSource { }
    public class Transform { }
    public class ImageBrush : Brush { public ImageSource ImageSource { get; set; } }
}

namespace System.Windows.Media.Imaging
{
    public enum BitmapCreateOptions { None, IgnoreImageCache }
    public class BitmapSource : ImageSource { }
    public class BitmapImage : BitmapSource
    {
        /// <summary>
        /// The uri is ignored here, whereas on the phone the image loads from it.
        /// </summary>
        public BitmapImage(Uri uriSource) { }
        public BitmapCreateOptions CreateOptions { get; set; }
    }
    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(UIElement element, Transform transform) { }
        // Nothing renders, so the picture is blank: a JPEG of the asked size.
        public void SaveJpeg(Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            using (var image = new Image<Rgba32>(targetWidth, targetHeight))
                image.SaveAsJpeg(targetStream, new JpegEncoder { Quality = quality });
        }
    }
}
