/*
 * Lists fertilizers from a FertListClass store in a modal page, shows a nutrient summary for the
 * tapped entry, and on OK passes the chosen fertilizer to the page's owner before closing. The
 * constructor stores the store, owner and id, then fills the list. Each selection loads the full
 * record into sf, and the OK handler reads sf to decide what, if anything, to hand back.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Fertilizer_mixer.Resources;
using System.Collections.Generic;

namespace Fertilizer_mixer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FertSelectorPage : ContentPage
    {
        public int Result = -1;
        object fertDB;
        object Owner;
        Fertilizerx sf;
        List<HeaderFert> list;
        /// <summary>
        /// The id given by the caller. It is written onto each selected fertilizer, so the owner
        /// gets the record under this id rather than the store's id.
        /// </summary>
        int identity;
        public FertSelectorPage(Object fDB, Object obj, int id)
        {
            InitializeComponent();
            identity = id;
            Owner = obj;
            fertDB = fDB;
            // The list is filled only here. The call is not awaited, so the empty-store alert can
            // appear after construction has returned.
            CreateFertList();

        }
        async void CreateFertList()
        {
            list = (fertDB as FertListClass).GetHeaderList(true);
            // With no entries, ItemsSource is left unset and only an informational alert is shown.
            if (list.Count > 0)
                fertSelect.ItemsSource = list;
            else
                await DisplayAlert(AppResources.Inform, AppResources.FertEmpty, AppResources.Ok);
        }
        /// <summary>
        /// The setter only replaces the store reference. The list already shown is not rebuilt.
        /// </summary>
        public object FertDB
        {
            set
            {
                fertDB = value;
            }
        }
        void closeBtn_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
        void okBtn_Clicked(object sender, EventArgs e)
        {
            // With no valid selection, OK closes the page just as Close does.
            if (sf != null)
            {
                // An owner of any other type gets nothing back.
                if (this.Owner is FertDetailsPage)
                    (this.Owner as FertDetailsPage).AssignFert(sf);
                else if (Owner is FertMainControl)
                    (this.Owner as FertMainControl).AddFertilizer(sf);
            }
            Navigation.PopModalAsync();
        }

        string getFertdata(Fertilizerx fd)
        {
            string showresult = "";

            // N, P and K always appear with one decimal, and the others only when positive. For
            // example, N=12, P=0, K=5.5, Mg=1.2 gives "N:12.0, P:0.0, K:5.5  , Mg:1.20".
            showresult = showresult + "N:" + fd.Nitrogen.ToString("0.0");
            showresult = showresult + ", P:" + fd.Phosphorus.ToString("0.0");
            showresult = showresult + ", K:" + fd.Potassium.ToString("0.0") + "  ";
            if (fd.Calcium > 0) showresult = showresult + ", Ca:" + fd.Calcium.ToString("0.00");
            if (fd.Magnesium > 0) showresult = showresult + ", Mg:" + fd.Magnesium.ToString("0.00");
            if (fd.Sulfur > 0) showresult = showresult + ", S:" + fd.Sulfur.ToString("0.00");
            // The format "0.00##" shows two to four decimals, so 0.05 gives "0.05" and 0.0123
            // gives "0.0123".
            if (fd.Ferreous > 0) showresult = showresult + ", Fe:" + fd.Ferreous.ToString("0.00##");

            if (fd.Manganese > 0) showresult = showresult + ", Mn:" + fd.Manganese.ToString("0.00##");
            if (fd.Zinc > 0) showresult = showresult + ", Zn:" + fd.Zinc.ToString("0.00##");
            if (fd.Copper > 0) showresult = showresult + ", Cu:" + fd.Copper.ToString("0.00##");
            if (fd.Boron > 0) showresult = showresult + ", B:" + fd.Boron.ToString("0.00##");
            if (fd.Molybdenum > 0) showresult = showresult + ", Mo:" + fd.Molybdenum.ToString("0.00##");
            if (fd.Chloride > 0) showresult = showresult + ", Cl:" + fd.Chloride.ToString("0.00##") ;
            if (fd.Nickel > 0) showresult = showresult + ", Ni:" + fd.Nickel.ToString("0.00##");


            return showresult;
        }

        void fertSelect_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            int id = (e.SelectedItem as HeaderFert).Id;
            // A header with a negative Id counts as no selection and clears the summary.
            if (id > -1)
            {
                sf = (fertDB as FertListClass).GetFert(id);
                sf.Id = identity;
                infoText.Text = getFertdata(sf);
            }
            else
            {
                sf = null;
                this.infoText.Text = "";
            }
        }
    }
}
