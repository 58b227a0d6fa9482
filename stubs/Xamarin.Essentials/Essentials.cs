// Stand-in for Xamarin.Essentials (the served 1.8.1 throws off a phone): the members the app calls.
// Preferences live in a file in the user's local app-data folder, so they survive a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        // One "key=value" line each, with line breaks and '=' in keys escaped.
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Fertilizer_mixer", "preferences.txt");

        static Dictionary<string, string> Load()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int at = line.IndexOf('=');
                    if (at > 0) values[Unescape(line.Substring(0, at))] = Unescape(line.Substring(at + 1));
                }
            return values;
        }

        static void Store(string key, string value)
        {
            var values = Load();
            values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var lines = new List<string>();
            foreach (var pair in values) lines.Add(Escape(pair.Key) + "=" + Escape(pair.Value));
            File.WriteAllLines(FilePath, lines);
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e");

        static string Unescape(string s)
        {
            var result = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    result.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'e' ? '=' : c);
                }
                else result.Append(s[i]);
            }
            return result.ToString();
        }

        public static string Get(string key, string defaultValue) => Load().TryGetValue(key, out string v) ? v : defaultValue;

        public static double Get(string key, double defaultValue) =>
            Load().TryGetValue(key, out string v) && double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : defaultValue;

        public static void Set(string key, string value) => Store(key, value);

        public static void Set(string key, double value) => Store(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        // A common phone: 1080 x 1920 pixels at density 3.
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 1920, 3);
    }

    public class ShareFile
    {
        public ShareFile(string fullPath, string contentType)
        {
            FullPath = fullPath;
            ContentType = contentType;
        }

        public string FullPath { get; }
        public string ContentType { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    public static class Share
    {
        // What the share sheet was handed, newest last.
        public static List<ShareFileRequest> Requests { get; } = new List<ShareFileRequest>();

        /// <summary>
        /// Records and prints the request, where Xamarin.Essentials opens the platform share sheet.
        /// </summary>
        public static Task RequestAsync(ShareFileRequest request)
        {
            Requests.Add(request);
            Console.WriteLine("[share] " + request.Title + ": " + request.File?.FullPath);
            return Task.CompletedTask;
        }
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        public abstract class BasePermission { }
        public class Media : BasePermission { }
        public class StorageWrite : BasePermission { }
        public class StorageRead : BasePermission { }

        // Granted unless a test sets another status for a permission type.
        public static Dictionary<Type, PermissionStatus> Statuses { get; } = new Dictionary<Type, PermissionStatus>();

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            Task.FromResult(Statuses.TryGetValue(typeof(TPermission), out var status) ? status : PermissionStatus.Granted);
    }

    public static class Launcher
    {
        public static List<string> Opened { get; } = new List<string>();

        /// <summary>
        /// Only records and prints the URI, where Xamarin.Essentials hands it to the platform to
        /// open.
        /// </summary>
        public static Task OpenAsync(string uri)
        {
            Opened.Add(uri);
            Console.WriteLine("[launcher] " + uri);
            return Task.CompletedTask;
        }
    }

    public static class VersionTracking
    {
        static Version version;

        // The version of the program that runs.
        public static void Track() => version = (Assembly.GetEntryAssembly() ?? typeof(VersionTracking).Assembly).GetName().Version;

        public static string CurrentVersion => version.ToString(2);

        public static string CurrentBuild => version.Build.ToString();
    }
}
