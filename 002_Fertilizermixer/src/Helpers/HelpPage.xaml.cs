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
        string lngshrt;
        string typepage;
        /// <summary>
        /// typePage "hp" shows the help page and "fp" the first-start page; any other value leaves
        /// the view empty.
        /// </summary>
        public HelpPage(string lngShort, string typePage)
        {
            InitializeComponent();
            lngshrt = lngShort;
            typepage = typePage;            
            LoadHelpPage();
            // Set only after the page is loaded, so reopening writes the same value again.
            Preferences.Set("OPENHELP", "V1");            
        }
        void LoadHelpPage()
        {
            // The base path comes from each platform's IBaseUrl, so file names are joined onto a
            // platform-specific root.
            string htmlSource = DependencyService.Get<IBaseUrl>().Get();
            
            string test;
            
            // The help page returns early so the first-start branch below is never reached for
            // "hp".
            if (typepage == "hp")
            {
                // An empty code falls back to English; a null code goes to the switch and reaches
                // its default.
                if(lngshrt != "")
                {
                    switch (lngshrt)
                    {
                        case "th":
                            test = Path.Combine(htmlSource, "help_th.html"); break; 
                        case "en":
                            test = Path.Combine(htmlSource, "help_en.html"); break;
                        case "es":
                            test = Path.Combine(htmlSource, "help_es.html"); break;
                        case "fr":
                            test = Path.Combine(htmlSource, "help_fr.html"); break;
                        case "hi":
                            test = Path.Combine(htmlSource, "help_hi.html"); break;
                        case "id":
                            test = Path.Combine(htmlSource, "help_id.html"); break;
                        case "ja":
                            test = Path.Combine(htmlSource, "help_ja.html"); break;
                        case "km":
                            test = Path.Combine(htmlSource, "help_km.html"); break;
                        case "ko":
                            test = Path.Combine(htmlSource, "help_ko.html"); break;
                        case "lo":
                            test = Path.Combine(htmlSource, "help_lo.html"); break;
                        case "ms":
                            test = Path.Combine(htmlSource, "help_ms.html"); break;
                        case "my":
                            test = Path.Combine(htmlSource, "help_my.html"); break;
                        case "pl":
                            test = Path.Combine(htmlSource, "help_pl.html"); break;
                        case "pt":
                            test = Path.Combine(htmlSource, "help_pt.html"); break;
                        case "ru":
                            test = Path.Combine(htmlSource, "help_ru.html"); break;
                        case "vi":
                            test = Path.Combine(htmlSource, "help_vi.html"); break;
                        case "zh":
                            test = Path.Combine(htmlSource, "help_zh.html"); break;
                        // Any code without its own help file, including unknown ones, gets
                        // English.
                        default:
                            test = Path.Combine(htmlSource, "help_en.html"); break;
                    }
                }
                else
                {
                    test = Path.Combine(htmlSource, "help_en.html");                    
                }
                helpView.Source = test; return;
            }

            // Only Thai and English first-start pages exist; every other language code shows
            // English.
            if (typepage == "fp")
            {
                if (lngshrt != "")
                {
                    switch (lngshrt)
                    {
                        case "th":
                            test = Path.Combine(htmlSource, "First_th.html"); break;
                        case "en":
                            test = Path.Combine(htmlSource, "First_en.html"); break;
                        default:
                            test = Path.Combine(htmlSource, "First_en.html"); break;
                    }
                }
                else
                {
                    test = Path.Combine(htmlSource, "First_en.html");
                }
                helpView.Source = test;
            }
        }
        void closeBtn_Clicked(System.Object sender, System.EventArgs e)
        {
            // Assumes the page was pushed modally; the returned task is not awaited.
            Navigation.PopModalAsync();
        }
    }
}
