/*
 * Modal page that keeps up to ten N-P-K formulas as a single string in Xamarin.Essentials
 * Preferences under "FAVFORMULA1". The constructor fills the list, and Initial refills it and sets
 * the localized texts. AddFav and deletions rewrite the whole stored string through SaveFav.
 * Picking a row remembers it and enables Delete. OK parses that row and hands the three numbers to
 * Owner before closing.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Fertilizer_mixer.Resources;
using Xamarin.Essentials;

namespace Fertilizer_mixer
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class FavoritePage : ContentPage
	{
        /// <summary>
        /// okBtn_Clicked passes the chosen values to this object as a FindMixControl; when it is
        /// null, OK only closes the page.
        /// </summary>
        public Object Owner;
        public ObservableCollection<FavFormula> favFormList { get; private set; }
        /// <summary>
        /// AddFav refuses new entries once the list holds this many, returning 3.
        /// </summary>
        private int MaxFav = 10;
        FavFormula selected;

        public FavoritePage ()
		{
			InitializeComponent ();
            favFormList = new ObservableCollection<FavFormula>();
            LoadFavFormula();
		}

        public void Initial()
        {
            titleLb.Text = AppResources.SelectAformula;
            cancelBtn.Text = AppResources.Cancel;
            delBtn.Text = AppResources.Delete;
            okBtn.Text = AppResources.Ok;

            LoadFavFormula();
            delBtn.IsEnabled = false;
        }

        void LoadFavFormula()
        {
            // Entries are separated by '|' and each is "N-P-K", e.g.
            // "10.0-5.0-5.0|20.0-20.0-20.0". An empty stored string leaves the current list
            // untouched.
            string strText = Preferences.Get("FAVFORMULA1", "");
            if (strText != "")
            {
                favFormList.Clear();
                string[] aS = strText.Split('|');
                foreach(string s1 in aS)
                {
                    // The three parts become N, P and K in that order.
                    string[] aS1 = s1.Split('-');
                    favFormList.Add(new FavFormula { N = aS1[0], P = aS1[1], K = aS1[2] });
                }
            }

            // Binding the same ObservableCollection lets later Add and RemoveAt calls show up
            // without rebinding.
            formulaList.ItemsSource = favFormList;
        }

        bool SaveFav()
        {
            string strText = "";
            foreach(var fo in favFormList)
            {
                if (strText != "")
                {
                    // This builds the same '|' and '-' format that LoadFavFormula parses, so the
                    // two must change together.
                    strText += "|" + fo.ToString();
                }
                else
                {
                    strText += fo?.ToString();
                }
            }
            try
            {
                Preferences.Set("FAVFORMULA1", strText);
            }
            catch(Exception ex)
            {
                // Failure is reported only as false; DelFav shows an alert for it, while AddFav
                // ignores it.
                return false;
            }
            return true;
        }

        async void DelFav(FavFormula fv)
        {
            // Entries are matched by their text rather than by reference, so the first entry with
            // equal text is the one removed.
            int index = -1;
            for(int i = 0; i < favFormList.Count; i++)
            {
                if (fv.ToString() == favFormList[i].ToString())
                {
                    index = i;
                    break;
                }
            }
            if (index > -1)
            {
                favFormList.RemoveAt(index);
                if (!SaveFav())
                {
                    await DisplayAlert("Error", "Save data error", "Ok");
                }
            }
        }

        public int AddFav(double n, double p,double k)
        {
            // The total must lie strictly between 0 and 100: 10+5+5=20 passes, while a total of 0
            // or 100 returns 2. Other results are 0 for added, 1 for duplicate and 3 for list
            // full.
            if ((n + p + k) > 0 & (n + p + k) < 100)
            {
                // Values are rounded to one decimal, so 10.04 and 10.0 both become "10.0" and
                // count as the same formula.
                string np1 = n.ToString("0.0") + "-" + p.ToString("0.0") + "-" + k.ToString("0.0");
                if (favFormList.Count < MaxFav)
                {
                    int index = -1;
                    for(int i = 0; i < favFormList.Count;i++)
                    {
                        if (favFormList[i].ToString() == np1)
                        {
                            index = i;
                            break;
                        }
                    }
                    if (index == -1)
                    {
                        favFormList.Add(new FavFormula { N = n.ToString("0.0"), P = p.ToString("0.0"), K = k.ToString("0.0") });
                        SaveFav();
                        return 0;
                    }else
                    {//Already exist
                        return 1;
                    }
                }
                else
                    return 3;
            }
            return 2;
        }

        void formulaList_ItemSelected(object sender,SelectedItemChangedEventArgs e)
        {
            // The row is kept for both OK and Delete.
            selected = (FavFormula)formulaList.SelectedItem;
            delBtn.IsEnabled = true;
        }

        void cancelBtn_Clicked(object sender,EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        void okBtn_Clicked(object sender, EventArgs e)
        {
            if (selected != null & Owner!=null)
            {
                float n, p, k;
                // A failed parse leaves 0 for that value.
                float.TryParse(selected.N, out n);
                float.TryParse(selected.P, out p);
                float.TryParse(selected.K, out k);
                (Owner as FindMixControl).AssignDesiredNPK(n, p, k);
            }
            Navigation.PopModalAsync();
        }

        async void delBtn_Clicked(object sender, EventArgs e)
        {
            if(selected != null)
            {
                if(await DisplayAlert(AppResources.Warning,AppResources.AreYouSureToRemove+" "+selected?.ToString(),AppResources.Yes,AppResources.No))
                {
                    //to remove formula
                    DelFav(selected);
                    // Cleared so that Delete stays disabled until another row is picked.
                    selected = null;
                    delBtn.IsEnabled = false;
                }
            }
        }
    }
}
