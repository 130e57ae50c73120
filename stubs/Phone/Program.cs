// Stand-in of the phone itself: starts the app as a phone does, then takes the person's touches from the
// console, one command a line: tap TEXT, set NAME PROPERTY VALUE, touch NAME X Y, move NAME X Y, back, go URI,
// screen. End of input closes the app.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using ImageManipulator;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

var app = new App();
PhoneApplicationService.Current.RaiseLaunching();
var manifest = XDocument.Load(typeof(App).Assembly.GetManifestResourceStream("WMAppManifest.xml"));
var firstPage = (string)manifest.Descendants("DefaultTask").First().Attribute("NavigationPage");
Run(() => app.RootFrame.Navigate(new Uri("/" + firstPage, UriKind.Relative)));

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    var rest = line.Trim().Substring(words[0].Length).Trim();
    var page = (PhoneApplicationPage)app.RootFrame.Content;
    var element = words.Length > 1 ? page.FindName(words[1]) : null;
    switch (words[0])
    {
        case "tap":
            var item = page.ApplicationBar?.MenuItems.Cast<ApplicationBarMenuItem>().FirstOrDefault(i => i.Text == rest);
            if (item != null) Run(item.RaiseClick);
            else if (page.FindName(rest) is System.Windows.Controls.Button button) Run(() => button.Command.Execute(null));
            else Console.WriteLine("Nothing to tap: " + rest);
            break;
        case "set" when element != null && words.Length > 3:
            var property = element.GetType().GetProperty(words[2]);
            Run(() => property.SetValue(element, XamlReader.Convert(string.Join(" ", words.Skip(3)), property.PropertyType)));
            break;
        case "touch" or "move" when element is UIElement touched && words.Length > 3:
            var point = new Point(double.Parse(words[2], CultureInfo.InvariantCulture), double.Parse(words[3], CultureInfo.InvariantCulture));
            Run(() => touched.RaiseMouse(words[0] == "touch", point));
            break;
        case "back":
            if (!app.RootFrame.CanGoBack) Close();
            Run(app.RootFrame.GoBack);
            break;
        case "go":
            Run(() => app.RootFrame.Navigate(new Uri(rest, UriKind.Relative)));
            break;
        case "screen":
            foreach (var (depth, shown, properties) in page.XamlElements)
                Console.WriteLine(new string(' ', 2 * depth) + shown.GetType().Name + (shown is ValueType ? " " + shown : "")
                    + string.Concat(properties.Select(p => " " + p + "=" + Show(shown.GetType().GetProperty(p).GetValue(shown)))));
            break;
        default:
            Console.WriteLine("Commands: tap TEXT | set NAME PROPERTY VALUE | touch NAME X Y | move NAME X Y | back | go URI | screen");
            break;
    }
}
Close();

// An exception that escapes goes to the app; when nothing handles it, the app ends as a crashed app does.
void Run(Action command)
{
    try { command(); }
    catch (Exception e) when (!app.RaiseUnhandledException())
    {
        Console.WriteLine("The app crashed: " + e);
        Environment.Exit(1);
    }
}

void Close()
{
    PhoneApplicationService.Current.RaiseClosing();
    Environment.Exit(0);
}

static string Show(object value)
{
    return value is IEnumerable items && !(value is string) ? "[" + string.Join(", ", items.Cast<object>()) + "]" : value?.ToString() ?? "null";
}
