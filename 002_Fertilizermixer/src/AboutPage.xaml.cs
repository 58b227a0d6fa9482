/*
 * Builds an about screen that shows an embedded privacy policy, the app's version and build, and,
 * on Android only, a store rating control. The constructor makes the page its own BindingContext
 * so XAML taps reach TapCommand, which opens the tapped URL through the system launcher. It then
 * fills the policy WebView, records version tracking and writes the version label. The close
 * button pops the modal stack, so the page is meant to be shown with a modal push.
 */
using System;
using System.Windows.Input;
using Plugin.StoreReview;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Fertilizer_mixer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AboutPage : ContentPage
	{
        /// <summary>
        /// The Binding resolves because the constructor makes this page its BindingContext.
        /// Each read of this getter builds a new Command, and the parameter is
        /// the URL given in the XAML CommandParameter.
        /// </summary>
        public ICommand TapCommand => new Command<string>(async (string url) =>
        {
            await Launcher.OpenAsync(url);
        });
        public AboutPage()
		{
			InitializeComponent();
            BindingContext = this;
            policy.Source = Policy();
            // Track runs before the label is built, so the running version is recorded in the
            // version history before it is read.
            VersionTracking.Track();
            // The text has no space after either colon, so version 1.2 with build 7 shows as
            // "Version:1.2 Build:7".
            verLb.Text = "Version:" + VersionTracking.CurrentVersion + " Build:" + VersionTracking.CurrentBuild;
            // The rating button and its frame stay visible only on Android, because
            // rateBtn_Clicked passes a package-style identifier to the store plugin.
            if (Device.RuntimePlatform != Device.Android)
            {
                rateBtn.IsVisible = false;
                ratingFrm.IsVisible = false;
            }
        }

        /// <summary>
        /// Appends fixed HTML fragments in order into one string, and the WebView renders this
        /// local source without fetching a page.
        /// </summary>
        private HtmlWebViewSource Policy()
        {
            HtmlWebViewSource hws = new HtmlWebViewSource();
            hws.Html = "<html><body>";
            hws.Html += "<h2>" + "Privacy Policy" + "</h2>";
            hws.Html += "This Privacy Policy explains our policy regarding the collection and use of your information." + "<br>";
            hws.Html += "<h3>" + "What information do we collect? " + "</h3>";
            hws.Html += "<ul><li>No any personal information such as email, birthdate or address required for this application.</ui><li>We collect only fertilizer’s data that you entered into the application for a calculation only, and also no entered data and calculated results be sent out of this application.</li><li>Entered data and calculation results will be record to file on this machine by user’s decision only.</li><li>Collected data will be record to local storage by user’s action only.</li></ul>";
            hws.Html += "<h3>" + " What do we use your information for? " + "</h3>";
            hws.Html += "We use your data(fertilizer data) in a calculation inside application only." + "<br>";
            hws.Html += "<h3>" + "Do we disclose any information to outside parties ?" + "</h3>";
            hws.Html += "No any data will be sent to outside device over the internet." + "<br>";
            hws.Html += "<h3>" + "Your Consent" + "</h3>";
            hws.Html += "By using our application, you consent to our application privacy policy." + "<br>";
            hws.Html += "<h3>" + "Changes to our Privacy Policy" + "</h3>";
            hws.Html += "If we decide to change our privacy policy, we will post those changes on this page, and / or update the Privacy Policy modification date below." + "<br>";
            hws.Html += "<br>" + "This policy was last modified on 27 / Feb / 2020" + "<br>";
            hws.Html += "<h3>" + "Contacting Us" + "</h3>";
            hws.Html += "If there are any questions regarding this privacy policy or about application you may contact us using the information below." + "<br><br>";
            hws.Html += "email: sam.carter@fertilizer-mixer.example" + "<br>";
            hws.Html += "Message: www.fertilizer-mixer.example/sam.carter" ;
            return hws;
        }

        void okBtn_Clicked(System.Object sender, System.EventArgs e)
        {
            // The returned task is not awaited, so the handler returns before the pop has
            // finished.
            Navigation.PopModalAsync();
        }

        void rateBtn_Clicked(System.Object sender, System.EventArgs e)
        {
            CrossStoreReview.Current.OpenStoreListing("com.example.fertilizer_mixer");
        }
    }
}
