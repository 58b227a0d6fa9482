/*
 * Handles a button that opens a modal deficiency page, and switches the unit: the new unit is
 * stored in the field and in preferences before Recal runs.
 */
using System;
using Forms9Patch;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Fertilizer_mixer
{
    public partial class MainPage : ContentPage
    {
        async void leafBtn_Clicked(object sender, EventArgs e)
        {
            // Disabled while the page is pushed, so repeated taps cannot push several pages.
            leafBtn.IsEnabled = false;

            DeficiencyPage def = new DeficiencyPage();
            
            await Navigation.PushModalAsync(def);

            leafBtn.IsEnabled = true;
        }
         void addToFavBtn_Clicked(object sender, EventArgs e)
        {
           

        }

        public void UpdateAllUnit(Units u)
        {
            unit = u;
            // Saved under "UNIT" as its short name.
            Xamarin.Essentials.Preferences.Set("UNIT", unit.ShortName);
            Recal(ManualFiller);
        }
    }
}
