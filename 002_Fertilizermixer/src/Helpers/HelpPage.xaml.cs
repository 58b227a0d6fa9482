/*
 * Displays a bundled HTML page in the web view helpView, picking the file from a language code and
 * a page type. The constructor stores both strings, loads the page and then writes a preference.
 * LoadHelpPage asks the platform's IBaseUrl implementation, through DependencyService, for a base
 * location and joins it to a per-language file name. Tapping close pops the top modal page, which
 * is how this page is dismissed.
 */
using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Fertilizer_mixer.Resources;
using Fertilizer_mixer.Helpers;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Fertilizer_mixer.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage : ContentPage
    {
        /// <summary>
        /// Language code such as "th"; an empty, null or unlisted code falls back to the English
        /// file.
        /// </summary>
        string lngshrt;
        /// <summary>
        /// "hp" selects a help page and "fp" a first-run page; any other value leaves helpView
        /// without a source.
        /// </summary>
        string typepage;
        public HelpPage(string lngShort, string typePage)
        {
            // Must run before LoadHelpPage, because helpView only exists once the XAML has been
            // loaded.
            InitializeComponent();
            lngshrt = lngShort;
            typepage = typePage;            
            LoadHelpPage();
            // Written every time the page is built, whichever page type was requested.
            Preferences.Set("OPENHELP", "V1");            
        }
        void LoadHelpPage()
        {
            // Requires a registered platform implementation of IBaseUrl; Get() returns the folder
            // the HTML files are resolved against.
            string baseUrl = DependencyService.Get<IBaseUrl>().Get();
            
            string pagePath;
            
            if (typepage == "hp")
            {
                // A null code passes this test and reaches the switch's default branch, so it also
                // ends at help_en.html.
                if(lngshrt != "")
                {
                    switch (lngshrt)
                    {
                        case "th":
                            pagePath = Path.Combine(baseUrl, "help_th.html"); break; 
                        case "en":
                            pagePath = Path.Combine(baseUrl, "help_en.html"); break;
                        case "es":
                            pagePath = Path.Combine(baseUrl, "help_es.html"); break;
                        case "fr":
                            pagePath = Path.Combine(baseUrl, "help_fr.html"); break;
                        case "hi":
                            pagePath = Path.Combine(baseUrl, "help_hi.html"); break;
                        case "id":
                            pagePath = Path.Combine(baseUrl, "help_id.html"); break;
                        case "ja":
                            pagePath = Path.Combine(baseUrl, "help_ja.html"); break;
                        case "km":
                            pagePath = Path.Combine(baseUrl, "help_km.html"); break;
                        case "ko":
                            pagePath = Path.Combine(baseUrl, "help_ko.html"); break;
                        case "lo":
                            pagePath = Path.Combine(baseUrl, "help_lo.html"); break;
                        case "ms":
                            pagePath = Path.Combine(baseUrl, "help_ms.html"); break;
                        case "my":
                            pagePath = Path.Combine(baseUrl, "help_my.html"); break;
                        case "pl":
                            pagePath = Path.Combine(baseUrl, "help_pl.html"); break;
                        case "pt":
                            pagePath = Path.Combine(baseUrl, "help_pt.html"); break;
                        case "ru":
                            pagePath = Path.Combine(baseUrl, "help_ru.html"); break;
                        case "vi":
                            pagePath = Path.Combine(baseUrl, "help_vi.html"); break;
                        case "zh":
                            pagePath = Path.Combine(baseUrl, "help_zh.html"); break;
                        default:
                            // For example "de" has no file of its own and gets help_en.html.
                            pagePath = Path.Combine(baseUrl, "help_en.html"); break;
                    }
                }
                else
                {
                    pagePath = Path.Combine(baseUrl, "help_en.html");                    
                }
                // Returning here skips the "fp" check below.
                helpView.Source = pagePath; return;
            }

            if (typepage == "fp")
            {
                if (lngshrt != "")
                {
                    // Only "th" and "en" have first-run pages; "ja", for example, is shown
                    // First_en.html.
                    switch (lngshrt)
                    {
                        case "th":
                            pagePath = Path.Combine(baseUrl, "First_th.html"); break;
                        case "en":
                            pagePath = Path.Combine(baseUrl, "First_en.html"); break;
                        default:
                            pagePath = Path.Combine(baseUrl, "First_en.html"); break;
                    }
                }
                else
                {
                    pagePath = Path.Combine(baseUrl, "First_en.html");
                }
                helpView.Source = pagePath;
            }
        }
        void closeBtn_Clicked(System.Object sender, System.EventArgs e)
        {
            // The returned task is not awaited, so the handler returns before the page has
            // finished closing.
            Navigation.PopModalAsync();
        }
    }
}
