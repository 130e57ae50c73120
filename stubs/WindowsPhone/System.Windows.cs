// Stand-in of the Windows Phone 8 Silverlight core (System.Windows): the application, elements without layout
// or drawing, and the message box, which the console answers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace System.Windows
{
    public class Application
    {
        public Application() { Current = this; }

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Reads the XAML resource "/Assembly;component/Name.xaml" of the component's assembly into it.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var name = resourceLocator.OriginalString.Substring(resourceLocator.OriginalString.IndexOf("component/") + 10);
            XamlReader.Load(component, component.GetType().Assembly.GetManifestResourceStream(name));
        }

        /// <summary>The phone's part: an exception escaped; true when a handler marked it handled.</summary>
        public bool RaiseUnhandledException()
        {
            var e = new ApplicationUnhandledExceptionEventArgs();
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public enum Visibility { Visible, Collapsed }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
        public Transform RenderTransform { get; set; }
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseEventHandler MouseMove;

        public void UpdateLayout() { }
        public GeneralTransform TransformToVisual(UIElement visual) { return new GeneralTransform(); }

        /// <summary>The phone's part: a finger touches the element (down) or moves on it, at a point relative to it.</summary>
        public void RaiseMouse(bool down, Point position)
        {
            if (down) MouseLeftButtonDown?.Invoke(this, new MouseButtonEventArgs(position));
            else MouseMove?.Invoke(this, new MouseEventArgs(position));
        }
    }

    public class FrameworkElement : UIElement, INotifyPropertyChanged
    {
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();
        internal readonly List<XamlReader.Binding> Bindings = new List<XamlReader.Binding>();
        private object _dataContext;

        /// <summary>What this element's XAML created, in document order: depth, element, the properties its XAML sets.</summary>
        public List<(int Depth, object Element, List<string> Properties)> XamlElements { get; } = new List<(int, object, List<string>)>();

        public string Name { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public double ActualWidth { get { return 0; } }
        public double ActualHeight { get { return 0; } }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Setting it on the root of a XAML file starts that file's bindings.</summary>
        public object DataContext
        {
            get { return _dataContext; }
            set { _dataContext = value; Bindings.ForEach(b => b.Attach(value)); }
        }

        public object FindName(string name)
        {
            return Names.TryGetValue(name, out var element) ? element : null;
        }

        /// <summary>Input controls raise their own change, which TwoWay bindings carry back.</summary>
        protected void Set<T>(ref T field, T value, string property)
        {
            if (Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }

    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None, OK, Cancel }

    public static class MessageBox
    {
        /// <summary>Prints caption and text; for OKCancel the answer is read from the console ("ok" is OK).</summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("[" + caption + "] " + messageBoxText + (button == MessageBoxButton.OKCancel ? " (ok/cancel)" : ""));
            if (button == MessageBoxButton.OK) return MessageBoxResult.OK;
            return Console.ReadLine()?.Trim() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseEventArgs : EventArgs
    {
        private readonly Point _position;
        public MouseEventArgs(Point position) { _position = position; }

        /// <summary>Nothing is laid out, so a position is the same relative to any element.</summary>
        public Point GetPosition(UIElement relativeTo) { return _position; }
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        public MouseButtonEventArgs(Point position) : base(position) { }
    }
}
