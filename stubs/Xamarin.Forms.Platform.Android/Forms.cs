// Stand-in for Xamarin.Forms' Android platform: Forms.Init sets the platform services and system
// resources that Xamarin.Forms asks a platform for. Nothing is rendered.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class Forms
    {
        /// <summary>The screen in device-independent units, as on a common phone.</summary>
        public static readonly Size Screen = new Size(360, 640);

        public static void Init()
        {
            // Calls for the main thread run on the caller's thread, so nothing may post back.
            SynchronizationContext.SetSynchronizationContext(null);
            Device.PlatformServices = new PlatformServices();
            Device.Info = new HostDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class HostDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(Forms.Screen.Width * ScalingFactor, Forms.Screen.Height * ScalingFactor);
        public override Size ScaledScreenSize => Forms.Screen;
        public override double ScalingFactor => 3;
    }

    class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => false;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Runs the action at once on the calling thread, where Android posts it to the main looper
        /// to run later.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => action();

        public Ticker CreateTicker() => new HostTicker();

        // DependencyService looks in these for [assembly: Dependency] classes.
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
        }

        public string GetMD5Hash(string input) => GetHash(input);

        // Android's sizes in sp.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Opens the URI's local path as a file and ignores the token, where Xamarin.Forms on
        /// Android fetches the URI over HTTP.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            Task.FromResult<Stream>(File.OpenRead(uri.LocalPath));

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on the host");

        public void OpenUriAction(Uri uri) => Console.WriteLine("[open] " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (!callback()) timer.Dispose();
            }, null, interval, interval);
        }

        public void QuitApplication()
        {
        }

        // A view's own size: text by its length and font, fixed sizes for icons and boxes;
        // requested sizes win.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double width, height;
            switch (view)
            {
                case Label label:
                    width = (label.Text ?? "").Length * label.FontSize * 0.55;
                    height = label.FontSize * 1.4;
                    break;
                case Entry entry:
                    width = Math.Max(40, (entry.Text ?? "").Length * entry.FontSize * 0.55);
                    height = entry.FontSize * 2.5;
                    break;
                case Button button:
                    width = string.IsNullOrEmpty(button.Text) ? 25 : button.Text.Length * button.FontSize * 0.6 + 16;
                    height = string.IsNullOrEmpty(button.Text) ? 25 : 40;
                    break;
                case Image _:
                    width = height = 25;
                    break;
                case CheckBox _:
                case ActivityIndicator _:
                    width = height = 30;
                    break;
                default:
                    width = double.IsInfinity(widthConstraint) ? Forms.Screen.Width : widthConstraint;
                    height = double.IsInfinity(heightConstraint) ? Forms.Screen.Height : heightConstraint;
                    break;
            }
            var size = new Size(view.WidthRequest >= 0 ? view.WidthRequest : width, view.HeightRequest >= 0 ? view.HeightRequest : height);
            return new SizeRequest(size, size);
        }
    }

    class HostTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer() => timer = new Timer(_ => SendSignals(), null, 0, 16);

        protected override void DisableTimer() => timer?.Dispose();
    }
}
