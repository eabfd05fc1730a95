// Stand-in for the phone's XAML runtime: Application.LoadComponent builds an element tree from the XAML
// that the app assembly ships. Attributes and property elements that name no member of the stand-in
// type only style or lay out, and are skipped; each event attribute is hooked to the code-behind.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows
{
    static class XamlLoader
    {
        const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        static readonly XName XName_ = XName.Get("Name", "http://schemas.microsoft.com/winfx/2006/xaml");
        static readonly string[] Defaults = { "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives" };

        internal static void Load(object component, Uri uri)
        {
            string file = uri.OriginalString.Substring(uri.OriginalString.IndexOf(";component/") + 11);
            XElement xaml;
            using (var stream = component.GetType().Assembly.GetManifestResourceStream(file))
                xaml = XElement.Load(stream ?? throw new InvalidOperationException("XAML: no resource " + uri));
            var names = new Dictionary<string, object>();
            Fill(component, xaml, component, names, null);
            if (component is FrameworkElement f) f.names = names;
        }

        static Type TypeOf(XName name)
        {
            IEnumerable<string> spaces = name.NamespaceName == Presentation ? Defaults
                : new[] { name.NamespaceName.Split(';')[0].Replace("clr-namespace:", "") };
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (string space in spaces)
                {
                    Type t = a.GetType(space + "." + name.LocalName);
                    if (t != null) return t;
                }
            throw new InvalidOperationException("XAML: unknown element " + name);
        }

        internal static object Create(XElement e, object root, Dictionary<string, object> names, object item)
        {
            if (e.Name.LocalName == "DataTemplate") return new DataTemplate { xml = e.Elements().Single(), root = root };
            object obj = Activator.CreateInstance(TypeOf(e.Name));
            Fill(obj, e, root, names, item);
            return obj;
        }

        static void Fill(object obj, XElement e, object root, Dictionary<string, object> names, object item)
        {
            Type type = obj.GetType();
            foreach (XAttribute a in e.Attributes())
            {
                if (a.Name == XName_)
                {
                    ((FrameworkElement)obj).Name = a.Value;
                    names[a.Value] = obj;
                    continue;
                }
                if (a.Name.Namespace != XNamespace.None) continue;
                EventInfo ev = type.GetEvent(a.Name.LocalName);
                if (ev != null)
                {
                    MethodInfo handler = root.GetType().GetMethod(a.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        ?? throw new InvalidOperationException("XAML: " + root.GetType().Name + " has no handler " + a.Value);
                    ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, root, handler));
                    continue;
                }
                PropertyInfo p = type.GetProperty(a.Name.LocalName);
                Type pt = p == null ? null : Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                // Only primitive, enum, string and object properties are set from attribute text;
                // any other type is skipped, where Silverlight's parser would convert the text
                // with a type converter, such as a colour name into a brush.
                if (p == null || !p.CanWrite || !(pt.IsPrimitive || pt.IsEnum || pt == typeof(string) || pt == typeof(object))) continue;
                // A {Binding Name} copies the item's property once while building, giving null
                // when there is no item, whereas a Silverlight binding tracks the DataContext and
                // updates on change notifications; any other {…} markup extension, such as
                // StaticResource, is dropped rather than resolved.
                if (a.Value.StartsWith("{Binding "))
                    p.SetValue(obj, item?.GetType().GetProperty(a.Value.Substring(9).TrimEnd('}').Trim()).GetValue(item));
                else if (!a.Value.StartsWith("{"))
                    p.SetValue(obj, pt.IsEnum ? Enum.Parse(pt, a.Value) : pt == typeof(object) ? a.Value : Convert.ChangeType(a.Value, pt, CultureInfo.InvariantCulture));
            }
            foreach (XElement c in e.Elements())
            {
                int dot = c.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    ((FrameworkElement)obj).AddChild(Create(c, root, names, item));
                    continue;
                }
                string member = c.Name.LocalName.Substring(dot + 1);
                PropertyInfo p = type.GetProperty(member);
                MethodInfo attached = p != null ? null : TypeOf(XName.Get(c.Name.LocalName.Substring(0, dot), c.Name.NamespaceName)).GetMethod("Set" + member);
                if (p == null && attached == null) continue;
                foreach (XElement v in c.Elements())
                {
                    object value = Create(v, root, names, item);
                    if (attached != null) attached.Invoke(null, new[] { obj, value });
                    else if (p.CanWrite) p.SetValue(obj, value);
                    else ((IList)p.GetValue(obj)).Add(value);
                }
            }
        }
    }
}
