// Stand-in for Silverlight's XAML parser: builds a view's elements onto its component, wires its
// handlers, and builds item templates with one-time {Binding Path} values from the item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;

namespace WindowsPhone
{
    static class XamlLoader
    {
        const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        class Context
        {
            public object Root;
            public Dictionary<string, object> Scope;
            public object Item;
            public bool InTemplate;
        }

        public static void Load(object component, string xaml)
        {
            var scope = new Dictionary<string, object>();
            if (component is FrameworkElement fe) fe.NameScope = scope;
            Apply(component, XElement.Parse(xaml), new Context { Root = component, Scope = scope });
        }

        /// <summary>The x:Class of the view embedded under that path, or null.</summary>
        public static string ClassOf(Assembly assembly, string path)
        {
            using (var stream = assembly.GetManifestResourceStream(path))
            {
                if (stream == null) return null;
                return (string)XElement.Load(stream).Attribute(X + "Class");
            }
        }

        public static UIElement Build(DataTemplate template, object item)
        {
            return (UIElement)Create(template.Content, new Context { Root = template.Owner, Item = item, InTemplate = true });
        }

        static object Create(XElement el, Context ctx)
        {
            if (el.Name.LocalName == "DataTemplate")
                return new DataTemplate { Content = el.Elements().FirstOrDefault(), Owner = ctx.Root };
            var obj = Activator.CreateInstance(Resolve(el.Name));
            Apply(obj, el, ctx);
            return obj;
        }

        static Type Resolve(XName name)
        {
            string ns = name.NamespaceName;
            // Presentation-namespace tags are looked up only in System.Windows.Controls and
            // System.Windows, unlike Silverlight, which also maps namespaces such as
            // System.Windows.Media.
            IEnumerable<string> candidates = ns == Presentation
                ? new[] { "System.Windows.Controls." + name.LocalName, "System.Windows." + name.LocalName }
                : ns.StartsWith("clr-namespace:") ? new[] { ns.Substring(14).Split(';')[0] + "." + name.LocalName } : new string[0];
            foreach (var full in candidates)
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var t = asm.GetType(full);
                    if (t != null) return t;
                }
            throw new XamlParseException("The type " + name + " was not found.");
        }

        static void Apply(object obj, XElement el, Context ctx)
        {
            var type = obj.GetType();
            foreach (var a in el.Attributes())
            {
                string name = a.Name.LocalName;
                // Attached properties such as Grid.Row, and x: attributes other than Name, are
                // skipped here, whereas Silverlight's parser applies them.
                if (a.IsNamespaceDeclaration || a.Name.Namespace == X && name != "Name" || name.Contains('.')) continue;
                if (name == "Name")
                {
                    if (obj is FrameworkElement fe) fe.Name = a.Value;
                    if (ctx.Scope != null) ctx.Scope[a.Value] = obj;
                    continue;
                }
                var ev = type.GetEvent(name);
                if (ev != null)
                {
                    var method = ctx.Root.GetType().GetMethod(a.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (method == null)
                        throw new XamlParseException("Failed to assign to property '" + name + "': " + ctx.Root.GetType().Name + " has no method " + a.Value + ".");
                    ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, ctx.Root, method));
                    continue;
                }
                var prop = type.GetProperty(name);
                // An unknown or read-only attribute is skipped silently here, whereas Silverlight
                // throws a XamlParseException for it.
                if (prop == null || !prop.CanWrite) continue;
                // A binding is read once from the template's item and dropped outside templates,
                // and other markup extensions such as StaticResource are ignored; in Silverlight,
                // bindings follow the DataContext and update.
                if (a.Value.StartsWith("{Binding"))
                {
                    if (ctx.InTemplate) prop.SetValue(obj, Convert(Bind(ctx.Item, a.Value), prop.PropertyType));
                }
                else if (!a.Value.StartsWith("{"))
                    prop.SetValue(obj, Convert(a.Value, prop.PropertyType));
            }
            foreach (var child in el.Elements())
            {
                string local = child.Name.LocalName;
                int dot = local.IndexOf('.');
                if (dot < 0)
                {
                    AddContent(obj, Create(child, ctx));
                    continue;
                }
                var prop = type.GetProperty(local.Substring(dot + 1));
                if (prop == null) continue;
                var values = child.Elements().Select(c => Create(c, ctx)).ToList();
                if (prop.CanWrite && values.Count == 1 && prop.PropertyType.IsInstanceOfType(values[0]))
                    prop.SetValue(obj, values[0]);
                else if (prop.GetValue(obj) is IList list)
                    foreach (var v in values) list.Add(v);
            }
        }

        static void AddContent(object parent, object child)
        {
            foreach (var name in new[] { "Children", "Items", "Buttons" })
                if (parent.GetType().GetProperty(name)?.GetValue(parent) is IList list)
                {
                    list.Add(child);
                    return;
                }
            var content = parent.GetType().GetProperty("Content");
            if (content == null) throw new XamlParseException(parent.GetType().Name + " takes no content.");
            content.SetValue(parent, child);
        }

        /// <summary>{Binding}, {Binding Path} or {Binding Path=A.B, ...} read from the item.</summary>
        static object Bind(object item, string binding)
        {
            string path = binding.Trim('{', '}').Substring("Binding".Length).Split(',')[0].Trim();
            if (path.StartsWith("Path=")) path = path.Substring(5);
            object value = item;
            foreach (var part in path.Split('.').Where(p => p != ""))
                value = value?.GetType().GetProperty(part)?.GetValue(value);
            return value;
        }

        static object Convert(object value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type == typeof(string)) return value.ToString();
            if (value is string s)
            {
                if (type.IsEnum) return Enum.Parse(type, s);
                if (type == typeof(Uri)) return new Uri(s, UriKind.RelativeOrAbsolute);
                // Brushes are made only from named colors here, whereas Silverlight also parses
                // hex values such as #FF0000.
                if (type == typeof(Brush)) return new SolidColorBrush((Color)typeof(Colors).GetProperty(s).GetValue(null));
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
