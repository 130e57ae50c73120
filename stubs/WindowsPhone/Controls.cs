// Stand-in of the Silverlight controls, media and navigation types of Windows Phone 8: plain objects that hold
// their values, with no layout and no drawing.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class Panel : FrameworkElement
    {
        public IList Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel { }
    public class StackPanel : Panel { }
    public class ScrollViewer : ContentControl { }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Button : ContentControl
    {
        public ICommand Command { get; set; }
    }

    public class CheckBox : ContentControl
    {
        private bool? _isChecked = false;
        public bool? IsChecked { get { return _isChecked; } set { Set(ref _isChecked, value, "IsChecked"); } }
    }

    public class Slider : FrameworkElement
    {
        private double _value;
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 1;
        public double Value { get { return _value; } set { Set(ref _value, Math.Max(Minimum, Math.Min(Maximum, value)), "Value"); } }
    }

    public class ItemsControl : FrameworkElement
    {
        /// <summary>
        /// Items and ItemsSource are kept apart here. In Silverlight, setting ItemsSource fills
        /// Items with the source's elements.
        /// </summary>
        public IList Items { get; } = new List<object>();
        public IEnumerable ItemsSource { get; set; }
    }

    public class ListBox : ItemsControl
    {
        private object _selectedItem;
        public object SelectedItem { get { return _selectedItem; } set { Set(ref _selectedItem, value, "SelectedItem"); } }
    }
}

namespace System.Windows.Media
{
    public class ImageSource { }
    public class Transform { }

    public class CompositeTransform : Transform
    {
        public double Rotation { get; set; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }

    /// <summary>Nothing is laid out, so every transform between elements is the identity.</summary>
    public class GeneralTransform
    {
        public Point Transform(Point point) { return point; }
    }

    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }
        public override string ToString() { return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B); }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        public bool IsNavigationInitiator { get; internal set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public class NavigationContext
    {
        public IDictionary<string, string> QueryString { get; } = new Dictionary<string, string>();
    }

    /// <summary>A page's way to its frame.</summary>
    public class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame _frame;
        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { _frame = frame; }

        /// <summary>
        /// Here the new page is already shown when this returns. On the phone, Navigate only starts
        /// the navigation and the page arrives later.
        /// </summary>
        public bool Navigate(Uri source) { return _frame.Navigate(source); }
        public void RemoveBackEntry() { _frame.RemoveBackEntry(); }
    }
}
