/*
 * Shows a fixed catalogue of recommended fertilizer formulas grouped by crop, lets the user pick
 * one, and on OK passes the chosen nutrient values back to the page that opened it. The
 * constructor stores the opener and fills the list. Tapping a row only records the choice. Both
 * buttons close this modal page, and values reach the opener only through a cast to FindMixControl
 * and a call to AssignDesiredNPK.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;
using Plugin.StoreReview;
using Fertilizer_mixer.Resources;

namespace Fertilizer_mixer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class RecomendedFormulars : ContentPage
    {
        /// <summary>
        /// Opening page, held as object. It must be a FindMixControl for OK to deliver a selected
        /// formula.
        /// </summary>
        private object _Parent;

        /// <summary>
        /// Backing list for fertSelect; insertion order is display order, so crop groups stay
        /// together.
        /// </summary>
        private List<RecomFerts> fList = new List<RecomFerts>();
        /// <summary>
        /// Stays null until the user taps a row, which lets OK tell "nothing chosen" apart.
        /// </summary>
        private RecomFerts selectedFert;

        public RecomendedFormulars(object parent)
		{
			// Must run before CreateFList, since that method sets ItemsSource on the XAML-defined
			// fertSelect control.
			InitializeComponent ();

            _Parent = parent;

            CreateFList();
		}

        void CreateFList()
        {
            // Emptying first means a second call rebuilds the catalogue instead of appending
            // duplicate rows.
            fList.Clear();

            // Each entry pairs three numeric values with a row color and a localized crop label;
            // every entry for one crop uses the same color.
            fList.Add(new RecomFerts(30, 10, 10, Color.Aquamarine, AppResources.General));
            fList.Add(new RecomFerts(20, 10, 10, Color.Aquamarine, AppResources.General));
            fList.Add(new RecomFerts(20, 20, 20, Color.Aquamarine, AppResources.General));
            fList.Add(new RecomFerts(16, 16, 16, Color.Aquamarine, AppResources.General));
            fList.Add(new RecomFerts(15, 15, 15, Color.Aquamarine, AppResources.General));
            fList.Add(new RecomFerts(10, 26, 26, Color.Aquamarine, AppResources.General));
            // The appended note is a literal and is not localized like the rest of the label.
            fList.Add(new RecomFerts(8, 24, 24, Color.Aquamarine, AppResources.General + " (Use #2 to mix)"));
            fList.Add(new RecomFerts(9, 23, 30, Color.Aquamarine, AppResources.General));
            fList.Add(new RecomFerts(10, 10, 30, Color.Aquamarine, AppResources.General));
            fList.Add(new RecomFerts(23, 9, 23, Color.Aquamarine, AppResources.General));
            fList.Add(new RecomFerts(17, 26, 17, Color.Aquamarine, AppResources.General));

            // A formula listed under several crops, such as 16-16-16 under General and Durian,
            // becomes a separate row for each crop.
            fList.Add(new RecomFerts(16, 8, 8, Color.LightBlue, AppResources.Rice));
            fList.Add(new RecomFerts(16, 12, 8, Color.LightBlue, AppResources.Rice));
            fList.Add(new RecomFerts(18, 12, 6, Color.LightBlue, AppResources.Rice));
            fList.Add(new RecomFerts(16, 20, 0, Color.LightBlue, AppResources.Rice));
            fList.Add(new RecomFerts(16, 16, 8, Color.LightBlue, AppResources.Rice));

            fList.Add(new RecomFerts(15, 9, 20, Color.Plum, AppResources.RubberTree));
            fList.Add(new RecomFerts(16, 11, 14, Color.Plum, AppResources.RubberTree));
            fList.Add(new RecomFerts(20, 8, 20, Color.Plum, AppResources.RubberTree));
            fList.Add(new RecomFerts(22, 5, 18, Color.Plum, AppResources.RubberTree));

            fList.Add(new RecomFerts(14, 7, 35, Color.Khaki, AppResources.PalmTree));
            fList.Add(new RecomFerts(14, 10, 30, Color.Khaki, AppResources.PalmTree));
            fList.Add(new RecomFerts(19, 19, 19, Color.Khaki, AppResources.PalmTree));
            fList.Add(new RecomFerts(25, 7, 7, Color.Khaki, AppResources.PalmTree));

            fList.Add(new RecomFerts(25, 5, 5, Color.LightGreen, AppResources.Cassava));
            fList.Add(new RecomFerts(15, 15, 15, Color.LightGreen, AppResources.Cassava));
            fList.Add(new RecomFerts(13, 13, 21, Color.LightGreen, AppResources.Cassava));

            fList.Add(new RecomFerts(20, 10, 10, Color.Lime, AppResources.Vegetables));
            fList.Add(new RecomFerts(12, 24, 12, Color.Lime, AppResources.Vegetables));

            fList.Add(new RecomFerts(23, 8, 8, Color.NavajoWhite, AppResources.Sugarcane));
            fList.Add(new RecomFerts(21, 7, 14, Color.NavajoWhite, AppResources.Sugarcane));

            fList.Add(new RecomFerts(16, 11, 11, Color.LightGoldenrodYellow, AppResources.Durian));
            fList.Add(new RecomFerts(16, 16, 16, Color.LightGoldenrodYellow, AppResources.Durian));
            fList.Add(new RecomFerts(10, 26, 26, Color.LightGoldenrodYellow, AppResources.Durian));
            fList.Add(new RecomFerts(13, 7, 12, Color.LightGoldenrodYellow, AppResources.Durian));
            fList.Add(new RecomFerts(11, 11, 24, Color.LightGoldenrodYellow, AppResources.Durian));

            fList.Add(new RecomFerts(25, 7, 7, Color.LightSlateGray, AppResources.Watermelon));
            fList.Add(new RecomFerts(13, 13, 21, Color.LightSlateGray, AppResources.Watermelon));

            // A plain List does not notify the view, so later edits to fList would not show
            // without reassigning.
            fertSelect.ItemsSource = fList;
        }

        private void fertSelect_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Reads the control's SelectedItem, which matches e.SelectedItem here.
            selectedFert = (RecomFerts)fertSelect.SelectedItem;
        }

        private void cancelBtn_Clicked(object sender, EventArgs e)
        {
            // Closes without touching the opener.
            Navigation.PopModalAsync();
        }

        private void okBtn_Clicked(object sender, EventArgs e)
        {
            // With no row chosen, OK behaves like Cancel.
            if (selectedFert != null)
            {
                (_Parent as FindMixControl).AssignDesiredNPK(selectedFert.N, selectedFert.P, selectedFert.K);
            }
            // Closing comes after the assignment, so the opener already holds the new values when
            // this page disappears.
            Navigation.PopModalAsync();
        }
    }
}
