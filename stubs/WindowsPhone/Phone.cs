// Stand-in of the Windows Phone 8 phone parts: frame and pages with navigation, the app bar, the application
// service, the photo chooser (the console gives the picture's path) and the media library (a folder).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using SkiaSharp;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; } = new NavigationContext();
        public Microsoft.Phone.Shell.ApplicationBar ApplicationBar { get; set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
    }

    /// <summary>Navigates synchronously to the app's embedded XAML pages and keeps the back stack.</summary>
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<PhoneApplicationPage> _backStack = new Stack<PhoneApplicationPage>();

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;
        public bool CanGoBack { get { return _backStack.Count > 0; } }

        public bool Navigate(Uri source)
        {
            var parts = source.OriginalString.Split('?');
            var assembly = Application.Current.GetType().Assembly;
            var xaml = assembly.GetManifestResourceStream(parts[0].TrimStart('/'));
            if (xaml == null)
            {
                var failed = new NavigationFailedEventArgs(new InvalidOperationException("No XAML resource for " + source));
                NavigationFailed?.Invoke(this, failed);
                if (!failed.Handled) throw failed.Exception;
                return false;
            }
            var type = assembly.GetType((string)XDocument.Load(xaml).Root.Attribute(XamlReader.X + "Class"));
            var page = (PhoneApplicationPage)Activator.CreateInstance(type);
            foreach (var pair in parts.Skip(1).SelectMany(q => q.Split('&')).Select(p => p.Split('=')))
                page.NavigationContext.QueryString[pair[0]] = Uri.UnescapeDataString(pair.Length > 1 ? pair[1] : "");
            if (Content != null) _backStack.Push((PhoneApplicationPage)Content);
            Show(page);
            return true;
        }

        public void GoBack() { Show(_backStack.Pop()); }
        public void RemoveBackEntry() { _backStack.Pop(); }

        private void Show(PhoneApplicationPage page)
        {
            Content = page;
            page.NavigationService = new NavigationService(this);
            // Every navigation, back steps included, gives the same event arguments with no
            // NavigationMode or Uri. On the phone these are filled, so a page can tell a back step
            // from a new visit.
            var e = new NavigationEventArgs { IsNavigationInitiator = true };
            page.OnNavigatedTo(e);
            Navigated?.Invoke(this, e);
        }
    }

    public class Pivot : ItemsControl { }
    public class PivotItem : ContentControl { }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }
    public class LaunchingEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        /// <summary>
        /// Nothing in this stub raises Activated or Deactivated; only Launching and Closing are
        /// raised. A run therefore never leaves the app and returns, as the phone's switching does.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;

        /// <summary>The phone's part: the app starts from Start, or closes.</summary>
        public void RaiseLaunching() { Launching?.Invoke(this, new LaunchingEventArgs()); }
        public void RaiseClosing() { Closing?.Invoke(this, new ClosingEventArgs()); }
    }

    public class ApplicationBar
    {
        public IList MenuItems { get; } = new List<ApplicationBarMenuItem>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public event EventHandler Click;

        /// <summary>The phone's part: the person taps the item.</summary>
        public void RaiseClick() { Click?.Invoke(this, EventArgs.Empty); }
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { None, OK, Cancel }

    public class PhotoResult : EventArgs
    {
        public TaskResult TaskResult { get; internal set; }
        public Exception Error { get; internal set; }
        public Stream ChosenPhoto { get; internal set; }
    }

    public class PhotoChooserTask
    {
        /// <summary>
        /// ShowCamera is only stored. On the phone it adds a camera button to the chooser.
        /// </summary>
        public bool ShowCamera { get; set; }
        public event EventHandler<PhotoResult> Completed;

        /// <summary>The person picks a picture by typing its path; an empty line cancels.</summary>
        public void Show()
        {
            Console.WriteLine("[photo chooser] path of a picture (empty: cancel)");
            var path = Console.ReadLine()?.Trim();
            var result = new PhotoResult { TaskResult = string.IsNullOrEmpty(path) ? TaskResult.Cancel : TaskResult.OK };
            if (result.TaskResult == TaskResult.OK)
            {
                try
                {
                    result.ChosenPhoto = File.OpenRead(path);
                    using (var codec = SKCodec.Create(path)) if (codec == null) throw new IOException("Not a picture: " + path);
                }
                catch (Exception e) { result.Error = e; }
            }
            Completed?.Invoke(this, result);
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public class MediaLibrary
    {
        /// <summary>Puts the picture into "Saved Pictures" under the user's Pictures folder.</summary>
        public void SavePicture(string name, Stream source)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.DoNotVerify), "Saved Pictures");
            Directory.CreateDirectory(folder);
            using (var file = File.Create(Path.Combine(folder, name))) source.CopyTo(file);
        }
    }
}
