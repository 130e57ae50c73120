// Stand-in of the Silverlight XAML reader and data binding: fills a component from its embedded XAML.
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    public static class XamlReader
    {
        public static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] DefaultNamespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Media" };

        internal static void Load(object component, Stream xaml)
        {
            Fill(component, XDocument.Load(xaml).Root, component, 0);
        }

        /// <summary>Turns a XAML or typed string into the property's type; other values pass when they fit.</summary>
        public static object Convert(object value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.Parse(type, (string)value);
            if (type == typeof(Color))
            {
                // Only the eight-digit #AARRGGBB form reads correctly here. For example, #FF0000
                // gives A 0 and R 255, a transparent red, where XAML reads six digits as opaque
                // red. A named color such as Red fails to parse.
                var argb = uint.Parse(((string)value).TrimStart('#'), NumberStyles.HexNumber);
                return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static object Create(XElement element, object root, int depth)
        {
            var ns = element.Name.NamespaceName;
            var names = ns.StartsWith("clr-namespace:") ? new[] { ns.Substring(14).Split(';')[0] } : DefaultNamespaces;
            var type = names.Select(n => typeof(XamlReader).Assembly.GetType(n + "." + element.Name.LocalName)
                ?? root.GetType().Assembly.GetType(n + "." + element.Name.LocalName)).First(t => t != null);
            if (!element.HasElements && !element.HasAttributes && element.Value.Trim() != "")
            {
                var value = Convert(element.Value.Trim(), type);
                (root as FrameworkElement)?.XamlElements.Add((depth, value, new Collections.Generic.List<string>()));
                return value;
            }
            var created = Activator.CreateInstance(type);
            Fill(created, element, root, depth);
            return created;
        }

        private static void Fill(object target, XElement element, object root, int depth)
        {
            var rootElement = root as FrameworkElement;
            var properties = new Collections.Generic.List<string>();
            rootElement?.XamlElements.Add((depth, target, properties));
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name != X + "Class"))
            {
                var name = attribute.Name.LocalName;
                var e = target.GetType().GetEvent(name);
                var property = target.GetType().GetProperty(name);
                if (name == "Name")
                {
                    rootElement.Names[attribute.Value] = target;
                    ((FrameworkElement)target).Name = attribute.Value;
                }
                else if (e != null)
                    e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, root, attribute.Value));
                else if (attribute.Value.StartsWith("{Binding"))
                    rootElement.Bindings.Add(new Binding(target, property, attribute.Value));
                else
                    property.SetValue(target, Convert(attribute.Value, property.PropertyType));
                if (property != null) properties.Add(name);
            }
            foreach (var child in element.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot > 0)
                {
                    var property = target.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                    foreach (var value in child.Elements()) Put(target, property, Create(value, root, depth + 1));
                }
                else
                {
                    // Child elements go into the first of Children, Items or Content that the type
                    // has. The real reader follows each class's ContentProperty attribute, so a
                    // TextBlock with child elements, which the phone puts into Inlines, fails
                    // here.
                    var property = new[] { "Children", "Items", "Content" }.Select(target.GetType().GetProperty).First(p => p != null);
                    Put(target, property, Create(child, root, depth + 1));
                }
            }
        }

        /// <summary>A collection property takes the child as an item, any other property takes it as its value.</summary>
        private static void Put(object target, PropertyInfo property, object child)
        {
            if (!property.PropertyType.IsInstanceOfType(child) && property.GetValue(target) is IList list) list.Add(child);
            else property.SetValue(target, child);
        }

        /// <summary>{Binding Path} or {Binding Path, Mode=TwoWay}; attached when the root gets its DataContext.</summary>
        internal class Binding
        {
            private readonly object _target;
            private readonly PropertyInfo _property;
            private readonly string _path;
            private readonly bool _twoWay;

            public Binding(object target, PropertyInfo property, string markup)
            {
                _target = target;
                _property = property;
                var parts = markup.Trim('{', '}').Substring(7).Split(',').Select(p => p.Trim()).ToArray();
                _path = parts[0].StartsWith("Path=") ? parts[0].Substring(5) : parts[0];
                _twoWay = parts.Contains("Mode=TwoWay");
            }

            public void Attach(object source)
            {
                // The path is a single property of the root's DataContext. A dotted path such as
                // Item.Name, which Silverlight follows step by step, finds no property here. A
                // DataContext set on an inner element does not change the source.
                var sourceProperty = source.GetType().GetProperty(_path);
                Action copy = () => _property.SetValue(_target, Convert(sourceProperty.GetValue(source), _property.PropertyType));
                copy();
                if (source is INotifyPropertyChanged notifying)
                    notifying.PropertyChanged += (s, e) => { if (e.PropertyName == _path) copy(); };
                if (_twoWay && _target is INotifyPropertyChanged input)
                    input.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == _property.Name)
                            sourceProperty.SetValue(source, Convert(_property.GetValue(_target), sourceProperty.PropertyType));
                    };
            }
        }
    }
}
