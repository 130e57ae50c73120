/*
 * Drives the app under test as a phone would. It empties the isolated-storage photo folders,
 * creates the app, raises the launch event and navigates to the start page named in the embedded
 * manifest. Tests then find controls by name and click app-bar menu items. Any prompt answer is
 * fed to the app through standard input. Static helpers build a test JPEG, capture console output
 * around an action and decode files saved in isolated storage. The store and the console are
 * shared by the whole process, so test parallelization is turned off for the assembly.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using ImageManipulator;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using SkiaSharp;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the app as the phone does and acts through the current page's named controls and app bar.</summary>
public class Phone
{
    public static readonly IsolatedStorageFile Store = IsolatedStorageFile.GetUserStoreForApplication();
    public readonly App App;

    public Phone()
    {
        // Each folder is emptied file by file before it is deleted, because an isolated-storage
        // directory must be empty to be removed. Folders that don't exist are skipped.
        foreach (var folder in new[] { "Photos", "TMP_Photos" }.Where(Store.DirectoryExists))
        {
            foreach (var file in Store.GetFileNames(folder + "/*")) Store.DeleteFile(folder + "/" + file);
            Store.DeleteDirectory(folder);
        }
        App = new App();
        PhoneApplicationService.Current.RaiseLaunching();
        var manifest = XDocument.Load(typeof(App).Assembly.GetManifestResourceStream("WMAppManifest.xml"));
        // The manifest's NavigationPage value is relative to the app root, so a leading slash is
        // added to form the page URI. Single throws unless there is exactly one DefaultTask
        // element.
        App.RootFrame.Navigate(new Uri("/" + manifest.Descendants("DefaultTask").Single().Attribute("NavigationPage").Value, UriKind.Relative));
    }

    public PhoneApplicationPage Page { get { return (PhoneApplicationPage)App.RootFrame.Content; } }

    public T Find<T>(string name) { return (T)Page.FindName(name); }

    public void Tap(string text, string answer = "")
    {
        // The answer and a newline become standard input before the click, so a handler that reads
        // a line gets the answer. The default empty answer yields an empty line.
        Console.SetIn(new StringReader(answer + "\n"));
        // Single throws unless exactly one menu item has this text.
        Page.ApplicationBar.MenuItems.Cast<ApplicationBarMenuItem>().Single(i => i.Text == text).RaiseClick();
    }

    /// <summary>A 64x48 JPEG, its left half blue and its right half white.</summary>
    public static string Picture()
    {
        var path = Path.Combine(Path.GetTempPath(), "picture.jpg");
        using (var bitmap = new SKBitmap(64, 48))
        using (var canvas = new SKCanvas(bitmap))
        using (var file = File.Create(path))
        {
            canvas.Clear(SKColors.White);
            // Blue fills columns 0 to 31 of the 64. Quality 100 keeps the decoded colours near the
            // drawn ones.
            canvas.DrawRect(0, 0, 32, 48, new SKPaint { Color = SKColors.Blue });
            bitmap.Encode(file, SKEncodedImageFormat.Jpeg, 100);
        }
        return path;
    }

    public (int, int) ImageSize
    {
        // Pixel size of the source shown in the image control. This throws if no source is set.
        get { var source = (BitmapSource)Find<Image>("image").Source; return (source.PixelWidth, source.PixelHeight); }
    }

    public static string Output(Action action)
    {
        var original = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        // The original writer is restored even if the action throws, so later output goes to the
        // real console.
        try { action(); } finally { Console.SetOut(original); }
        return output.ToString();
    }

    public static SKBitmap Saved(string path)
    {
        using (var stream = Store.OpenFile(path, FileMode.Open)) return SKBitmap.Decode(stream);
    }
}
