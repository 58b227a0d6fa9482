// Stand-in for Forms9Patch (not served): writes a real PDF or PNG of a web view's HTML report
// text with SkiaSharp, a line for each <br>, <p> or heading, tags removed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;

namespace Forms9Patch
{
    public class ToFileResult
    {
        public ToFileResult(bool isError, string result)
        {
            IsError = isError;
            Result = result;
        }

        public bool IsError { get; }

        /// <summary>The file's path, or the error message.</summary>
        public string Result { get; }
    }

    public static class WebViewExtensions
    {
        public static Task<ToFileResult> ToPdfAsync(this WebView webView, string fileName) =>
            Task.FromResult(Report.Write(webView, fileName.EndsWith(".pdf") ? fileName : fileName + ".pdf", 595, true));
    }

    public static class ToPngService
    {
        public static Task<ToFileResult> ToPngAsync(WebView webView, string fileName, int width) =>
            Task.FromResult(Report.Write(webView, fileName, width, false));
    }

    static class Report
    {
        const float Margin = 20, LineHeight = 18;

        public static ToFileResult Write(WebView webView, string fileName, int width, bool pdf)
        {
            if (!(webView.Source is HtmlWebViewSource source) || string.IsNullOrEmpty(source.Html))
                return new ToFileResult(true, "The web view holds no HTML");
            List<string> lines = Lines(source.Html);
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Fertilizer_mixer", "cache");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, fileName);
            float height = 2 * Margin + LineHeight * lines.Count;
            using (var paint = new SKPaint { Color = SKColors.Black, TextSize = 14, IsAntialias = true })
            {
                if (pdf)
                {
                    using (var stream = new SKFileWStream(path))
                    using (var document = SKDocument.CreatePdf(stream))
                    {
                        Draw(document.BeginPage(width, Math.Max(842, height)), lines, paint);
                        document.EndPage();
                        document.Close();
                    }
                }
                else
                {
                    using (var surface = SKSurface.Create(new SKImageInfo(width, (int)height)))
                    {
                        surface.Canvas.Clear(SKColors.White);
                        Draw(surface.Canvas, lines, paint);
                        using (var image = surface.Snapshot())
                        using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                        using (var file = File.Create(path))
                            data.SaveTo(file);
                    }
                }
            }
            return new ToFileResult(false, path);
        }

        static void Draw(SKCanvas canvas, List<string> lines, SKPaint paint)
        {
            for (int i = 0; i < lines.Count; i++)
                canvas.DrawText(lines[i], Margin, Margin + LineHeight * (i + 1), paint);
        }

        public static List<string> Lines(string html)
        {
            string text = Regex.Replace(html, @"<(br|p|/p|h\d|/h\d)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(Regex.Replace(text, @"<head>.*?</head>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase), "<[^>]*>", "");
            var lines = new List<string>();
            foreach (string line in WebUtility.HtmlDecode(text).Split('\n'))
                if (line.Trim() != "") lines.Add(line.Trim());
            return lines;
        }
    }

    public class Toast : IDisposable
    {
        /// <summary>
        /// Only writes the title and message to the console, where Forms9Patch shows a popup toast.
        /// </summary>
        public static Toast Create(string title, string message)
        {
            Console.WriteLine("[toast] " + title + ": " + message);
            return new Toast();
        }

        public void Dispose()
        {
        }
    }

    public static class WebViewPrintEffect
    {
        // Printing is a phone's; the view is left as it is.
        public static void ApplyTo(WebView webView)
        {
        }
    }
}
