using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Fertilizer_mixer;
using Fertilizer_mixer.Droid;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Fertilizer_mixer.Tests
{
    /// <summary>
    /// The app started as MainActivity starts it, with preferences in a folder of the test's own,
    /// and a user's hands: taps, typing, ticks, list picks and answers to dialogs.
    /// </summary>
    public class Phone
    {
        public readonly MainActivity Activity = new MainActivity();

        /// <summary>A new phone; a later run unless firstRun, so no first-start page is in the way.</summary>
        public Phone(bool firstRun = false, string dataFolder = null)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataFolder ?? Directory.CreateTempSubdirectory().FullName);
            Share.Requests.Clear();
            Launcher.Opened.Clear();
            Permissions.Statuses.Clear();
            Plugin.StoreReview.CrossStoreReview.Current.OpenedListings.Clear();
            if (!firstRun && dataFolder == null) Preferences.Set("OPENHELP", "V1");
            Activity.OnCreate();
        }

        public MainPage Main => (MainPage)Activity.Application.MainPage;

        public Page Top => Activity.TopPage;

        public string Screen => Activity.Screen();

        public static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

        public T View<T>(string name) => Field<T>(Main, name);

        public string Report => ((HtmlWebViewSource)View<WebView>("outputView").Source).Html;

        public static IEnumerable<Element> All(Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(All));

        /// <summary>The button on the top page that shows this text or image.</summary>
        public Button Button(string textOrImage) =>
            All(Top).OfType<Button>().First(b => b.Text == textOrImage || (b.ImageSource as FileImageSource)?.File == textOrImage);

        public void Tap(string textOrImage) => Button(textOrImage).SendClicked();

        public void Tap(Button button) => button.SendClicked();

        public void TapImage(Image image) => ((TapGestureRecognizer)image.GestureRecognizers[0]).SendTapped(image);

        /// <summary>Focuses the entry, types the text and leaves it.</summary>
        public static void Type(Entry entry, string text)
        {
            ((IElementController)entry).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            entry.Text = text;
            ((IElementController)entry).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        public FertMainControl Row(int number) => (FertMainControl)View<StackLayout>("listContainer").Children[number - 1];

        public static Entry RowQuantity(FertMainControl row) => Field<Entry>(row, "quanTxt");

        /// <summary>Picks the list row whose item shows this text.</summary>
        public void Pick(string text)
        {
            foreach (ListView list in All(Top).OfType<ListView>())
                foreach (object item in list.ItemsSource)
                    if (item.ToString() == text || item.GetType().GetProperties().Any(p => p.GetValue(item) as string == text))
                    {
                        list.SelectedItem = item;
                        return;
                    }
            throw new InvalidOperationException("No list row shows " + text);
        }

        public Dialog Dialog => Activity.Dialogs.Count > 0 ? Activity.Dialogs[0] : null;

        /// <summary>Answers the oldest pending dialog: a button's text, a prompt's text, or null to cancel.</summary>
        public void Answer(string text)
        {
            Dialog dialog = Dialog ?? throw new InvalidOperationException("No dialog is shown");
            if (text == null) dialog.Dismiss();
            else dialog.Answer(text);
        }

        /// <summary>Picks the menu or action sheet item that starts with this text.</summary>
        public void Choose(string start) => Answer(Dialog.Buttons.First(b => b.StartsWith(start)));

        /// <summary>Waits for work the app delays (the find button waits 100 ms first).</summary>
        public static void Until(Func<bool> done)
        {
            for (int i = 0; i < 600 && !done(); i++) Thread.Sleep(50);
            if (!done()) throw new TimeoutException();
        }
    }
}
