// Stand-in for Xamarin.Forms' Android activity: loads the App, marks the shown pages as having a
// platform and lays them out at a phone's screen size, sends start, sleep and resume, keeps the
// app's dialogs pending until the user answers, and prints the shown screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>A dialog the app shows, pending until the user answers it.</summary>
    public class Dialog
    {
        readonly Action<string> complete;
        readonly string dismissed;

        internal Dialog(string title, string message, string accept, string cancel, IEnumerable<string> buttons, string initialValue, string dismissed, Action<string> complete)
        {
            this.dismissed = dismissed;
            Title = title;
            Message = message;
            Accept = accept;
            Cancel = cancel;
            Buttons = buttons?.ToList() ?? new List<string>();
            InitialValue = initialValue;
            this.complete = complete;
        }

        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        /// <summary>The choices of an action sheet.</summary>
        public IReadOnlyList<string> Buttons { get; }
        /// <summary>The text a prompt starts with.</summary>
        public string InitialValue { get; }
        internal FormsAppCompatActivity Owner { get; set; }

        /// <summary>Taps a button: an alert's accept or cancel, or an action sheet's choice; for a prompt, its text.</summary>
        public void Answer(string text)
        {
            Owner.Dialogs.Remove(this);
            complete(text);
        }

        /// <summary>Cancels: an alert's cancel button, an action sheet's cancel, or a prompt's (no text).</summary>
        public void Dismiss() => Answer(dismissed);

        public override string ToString() =>
            "[dialog] " + Title + ": " + Message + " " + string.Join(" / ", Buttons.Concat(new[] { Accept, Cancel }).Where(b => b != null));
    }

    public class FormsAppCompatActivity
    {
        static FormsAppCompatActivity current;

        public Application Application { get; private set; }

        /// <summary>The app's dialogs that wait for an answer, oldest first.</summary>
        public List<Dialog> Dialogs { get; } = new List<Dialog>();

        protected void LoadApplication(Application application)
        {
            if (current != null)
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(current, Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(current, Page.ActionSheetSignalName);
                MessagingCenter.Unsubscribe<Page, PromptArguments>(current, Page.PromptSignalName);
            }
            current = this;
            Application = application;
            Application.Current = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, a) =>
                Add(new Dialog(a.Title, a.Message, a.Accept, a.Cancel, null, null, a.Cancel, text => a.SetResult(text != null && text == a.Accept))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, a) =>
                Add(new Dialog(a.Title, null, null, a.Cancel, a.Buttons, null, a.Cancel, text => a.SetResult(text))));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, a) =>
                Add(new Dialog(a.Title, a.Message, a.Accept, a.Cancel, null, a.InitialValue, null, text => a.SetResult(text))));
            application.ModalPushed += (s, e) => Show(e.Modal);
            Show(application.MainPage);
            foreach (Page modal in application.MainPage.Navigation.ModalStack)
                Show(modal);
            application.SendStart();
        }

        void Add(Dialog dialog)
        {
            dialog.Owner = this;
            Dialogs.Add(dialog);
        }

        public void Sleep() => Application.SendSleep();

        public void Resume() => Application.SendResume();

        /// <summary>The page on top: the newest modal page, else the main page.</summary>
        public Page TopPage => Application.MainPage.Navigation.ModalStack.LastOrDefault() ?? Application.MainPage;

        static void Show(Page page)
        {
            Enable(page);
            page.Layout(new Rectangle(Point.Zero, Forms.Screen));
        }

        static void Enable(Element element)
        {
            if (element is VisualElement visual) visual.IsPlatformEnabled = true;
            foreach (Element child in ((IElementController)element).LogicalChildren)
                Enable(child);
        }

        /// <summary>The main page and, over it, the top modal page, as text.</summary>
        public string Screen()
        {
            var text = new StringBuilder();
            Print(Application.MainPage, text);
            Page modal = Application.MainPage.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                text.AppendLine("---- over it: " + modal.GetType().Name + " ----");
                Print(modal, text);
            }
            foreach (Dialog dialog in Dialogs)
                text.AppendLine(dialog.ToString());
            return text.ToString();
        }

        static void Print(Element element, StringBuilder text)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text)) text.AppendLine(label.Text);
                    return;
                case Entry entry:
                    text.AppendLine("[" + entry.Text + "]");
                    return;
                case Button button:
                    text.AppendLine("(" + (string.IsNullOrEmpty(button.Text) ? (button.ImageSource as FileImageSource)?.File : button.Text) + ")");
                    return;
                case CheckBox check:
                    text.AppendLine(check.IsChecked ? "[x]" : "[ ]");
                    return;
                case WebView web:
                    text.AppendLine(web.Source is HtmlWebViewSource html ? html.Html : (web.Source as UrlWebViewSource)?.Url);
                    return;
                case ListView list:
                    foreach (object item in list.ItemsSource ?? new object[0])
                    {
                        var row = new StringBuilder();
                        if (list.ItemTemplate?.CreateContent() is ViewCell cell)
                        {
                            cell.BindingContext = item;
                            Print(cell.View, row);
                        }
                        else row.AppendLine(item.ToString());
                        text.AppendLine("- " + row.ToString().Trim().Replace(Environment.NewLine, " | "));
                    }
                    return;
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
                Print(child, text);
        }
    }
}
