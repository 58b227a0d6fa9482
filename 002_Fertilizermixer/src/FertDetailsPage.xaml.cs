/*
 * Edits one fertilizer's name and element percentages on a modal Xamarin.Forms page. The page
 * keeps a single Fertilizerx in f, which is replaced through the FertData setter or AssignFert and
 * shown with UpdateScreen. When an element entry loses focus, its Eval method parses the text,
 * checks it is between 0 and 100, writes it into f, reformats it and then checks the fertilizer's
 * total. OK raises OnDetailsOk with f and closes the page, Remove clears f and raises the same
 * event while the page stays open, and Add opens FertSelectorPage with the stored fertDB, this
 * page and identity.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Fertilizer_mixer.Resources;

namespace Fertilizer_mixer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FertDetailsPage : ContentPage
    {
        /// <summary>
        /// The working fertilizer; every edit writes straight into this instance, and OnDetailsOk
        /// hands out this same object rather than a copy.
        /// </summary>
        Fertilizerx f = new Fertilizerx();
        /// <summary>
        /// Only stored and then passed on to FertSelectorPage; if FertDB is never set before Add is
        /// pressed, the selector receives null.
        /// </summary>
        object fertDB;
        /// <summary>
        /// Raised both when OK accepts the data and when Remove clears it, so a subscriber sees
        /// either a filled or a cleared fertilizer.
        /// </summary>
        public event System.EventHandler<FertEventArgs> OnDetailsOk;
        /// <summary>
        /// Set once by the constructor; it is stamped onto f.Id only in the FertData setter and is
        /// also passed to the selector page.
        /// </summary>
        int identity;

        public FertDetailsPage(int id)
        {
            InitializeComponent();
            identity = id;
        }

        public string FertName => f.Name;

        /// <summary>
        /// Writes every field from f into its entry, then recolours through DataChanged, so after
        /// any replacement of f the screen matches it fully.
        /// </summary>
        private void UpdateScreen()
        {
            nameTxt.Text = f.Name;
            nTxt.Text = NumberToText(f.Nitrogen);
            pTxt.Text = NumberToText(f.Phosphorus);
            kTxt.Text = NumberToText(f.Potassium);
            caTxt.Text = NumberToText(f.Calcium);
            mgTxt.Text = NumberToText(f.Magnesium);
            sTxt.Text = NumberToText(f.Sulfur);
            feTxt.Text = NumberToText(f.Ferreous);
            mnTxt.Text = NumberToText(f.Manganese);
            znTxt.Text = NumberToText(f.Zinc);
            cuTxt.Text = NumberToText(f.Copper);
            bTxt.Text = NumberToText(f.Boron);
            moTxt.Text = NumberToText(f.Molybdenum);
            clTxt.Text = NumberToText(f.Chloride);
            niTxt.Text = NumberToText(f.Nickel);
            DataChanged();
        }

        /// <summary>
        /// Shows values above zero in black and zero values in light grey. It reads f, not the
        /// entry text, so it reflects what was actually stored.
        /// </summary>
        private void DataChanged()
        {
            nTxt.TextColor = f.Nitrogen > 0 ? Color.Black : Color.LightGray;
            pTxt.TextColor = f.Phosphorus > 0 ? Color.Black : Color.LightGray;
            kTxt.TextColor = f.Potassium > 0 ? Color.Black : Color.LightGray;
            caTxt.TextColor = f.Calcium > 0 ? Color.Black : Color.LightGray;
            mgTxt.TextColor = f.Magnesium > 0 ? Color.Black : Color.LightGray;
            sTxt.TextColor = f.Sulfur > 0 ? Color.Black : Color.LightGray;
            feTxt.TextColor = f.Ferreous > 0 ? Color.Black : Color.LightGray;
            mnTxt.TextColor = f.Manganese > 0 ? Color.Black : Color.LightGray;
            znTxt.TextColor = f.Zinc > 0 ? Color.Black : Color.LightGray;
            cuTxt.TextColor = f.Copper > 0 ? Color.Black : Color.LightGray;
            bTxt.TextColor = f.Boron > 0 ? Color.Black : Color.LightGray;
            moTxt.TextColor = f.Molybdenum > 0 ? Color.Black : Color.LightGray;
            clTxt.TextColor = f.Chloride > 0 ? Color.Black : Color.LightGray;
            niTxt.TextColor = f.Nickel > 0 ? Color.Black : Color.LightGray;
        }

        /// <summary>
        /// Write-only; the page never reads this value itself.
        /// </summary>
        public object FertDB { set => fertDB = value; }

        /// <summary>
        /// The setter keeps the caller's instance rather than a copy and overwrites its Id with
        /// identity, so the caller's object changes too. UpdateScreen already ends with
        /// DataChanged, so the second call only repeats the recolouring.
        /// </summary>
        public Fertilizerx FertData { 
            get => f;
            set {
                f = value;
                f.Id = identity;
                UpdateScreen();
                DataChanged();
            }
        }

        public string FertTitle { set => title.Text = value; }


        /// <summary>
        /// A total of exactly 100 passes; only values above 100 fail.
        /// </summary>
        private bool IsUnder100()
        {
            return f.TotalElements <= 100 ? true : false;
        }

        /// <summary>
        /// Picks the number of decimals by size so small amounts stay visible. Zero is tested first
        /// and gives "0.0"; 0.00005 gives "0.00005", 0.0005 gives "0.0005", 0.005 gives "0.005",
        /// 0.05 gives "0.05", and 12345.6 gives "12,345.6". Negative values fall into the first
        /// range and get five decimals. Separators follow the current culture.
        /// </summary>
        private string NumberToText(double value)
        {
            if (value == 0)
                return value.ToString("#,##0.0");
            if (value < 0.0001)
                return value.ToString("#,##0.00000");
            if (value >= 0.0001 & value < 0.001)
                return value.ToString("#,##0.0000");
            if (value >= 0.001 & value < 0.01)
                return value.ToString("#,##0.000");
            if (value >= 0.01 & value < 0.1)
                return value.ToString("#,##0.00");

            return value.ToString("#,##0.0");
        }


        /// <summary>
        /// Runs when the nitrogen entry loses focus. On bad or out-of-range text it alerts, puts
        /// focus back on the entry and leaves f unchanged. On good text it stores the value before
        /// checking the total, so a value that pushes the total over 100 stays in f. Only the
        /// recolouring is skipped, and okBtn_Clicked later refuses to close.
        /// </summary>
        private async void EvalN()
        {
            // Parsing uses the current culture, so the decimal separator the user must type
            // depends on the device settings.
            if (!(float.TryParse(nTxt.Text, out float newValue)) || newValue < 0 || newValue > 100)
            {
                await DisplayAlert(AppResources.Error, AppResources.Nitrogen + " " + AppResources.ValueError + ", (0 - 100)", AppResources.Ok);
                nTxt.Focus();
            }
            else
            {
                // The float widens to whatever type the property holds; NumberToText rounds away
                // float noise, so 0.1 still shows as "0.1".
                f.Nitrogen = newValue;
                nTxt.Text = NumberToText(newValue);
                if (!IsUnder100())
                {
                    await DisplayAlert(AppResources.Error, AppResources.TotalElementsValueMustLessThan + " 100", AppResources.Ok);
                    return;
                }
                DataChanged();
            }
        }

        /// <summary>
        /// Same steps as EvalN, applied to Phosphorus and the phosphorus entry.
        /// </summary>
        private async void EvalP()
        {
            if (!(float.TryParse(pTxt.Text, out float newValue)) || newValue < 0 || newValue > 100)
            {
                await DisplayAlert(AppResources.Error, AppResources.Phosphorus + " " + AppResources.ValueError + ", (0 - 100)", AppResources.Ok);
                pTxt.Focus();
            }
            else
            {
                f.Phosphorus = newValue;
                pTxt.Text = NumberToText(newValue);
                if (!IsUnder100())
                {
                    await DisplayAlert(AppResources.Error, AppResources.TotalElementsValueMustLessThan + " 100", AppResources.Ok);
                    return;
                }
                DataChanged();
            }
        }

        /// <summary>
        /// Same steps as EvalN, applied to Potassium.
        /// </summary>
        private async void EvalK()
        {
            if (!(float.TryParse(kTxt.Text, out float newValue)) || newValue < 0 || newValue > 100)
            {
                await DisplayAlert(AppResources.Error, AppResources.Potassium + " " + AppResources.ValueError + ", (0 - 100)", AppResources.Ok);
                kTxt.Focus();
            }
            else
            {
                f.Potassium = newValue;
                kTxt.Text = NumberToText(newValue);
                if (!IsUnder100())
                {
                    await DisplayAlert(AppResources.Error, AppResources.TotalElementsValueMustLessThan + " 100", AppResources.Ok);
                    return;
                }
                DataChanged();
            }
        }

        /// <summary>
        /// Same steps as EvalN, applied to Calcium.
        /// </summary>
        private async void EvalCa()
        {
            if (!(float.TryParse(caTxt.Text, out float newValue)) || newValue < 0 || newValue > 100)
            {
                await DisplayAlert(AppResources.Error, AppResources.Calcium + " " + AppResources.ValueError + ", (0 - 100)", AppResources.Ok);
                caTxt.Focus();
            }
            else
            {
                f.Calcium = newValue;
                caTxt.Text = NumberToText(newValue);
                if (!IsUnder100())
                {
                    await DisplayAlert(AppResources.Error, AppResources.TotalElementsValueMustLessThan + " 100", AppResources.Ok);
                    return;
                }
                DataChanged();
            }
        }

        /// <summary>
        /// Same steps as EvalN, applied to Magnesium.
        /// </summary>
        private async void EvalMg()
        {
            if (!(float.TryParse(mgTxt.Text, out float newValue)) || newValue < 0 || newValue > 100)
            {
                await DisplayAlert(AppResources.Error, AppResources.Magnesium + " " + AppResources.ValueError + ", (0 - 100)", AppResources.Ok);
                mgTxt.Focus();
            }
            else
            {
                f.Magnesium = newValue;
                mgTxt.Text = NumberToText(newValue);
                if (!IsUnder100())
                {
                    await DisplayAlert(AppResources.Error, AppResources.TotalElementsValueMustLessThan + " 100", AppResources.Ok);
                    return;
                }
                DataChanged();
            }
        }

        /// <summary>
        /// Same steps as EvalN, applied to Sulfur.
        /// </summary>
        private async void EvalS()
        {
            if (!(float.TryParse(sTxt.Text, out float newValue)) || newValue < 0 || newValue > 100)
            {
                await DisplayAlert(AppResources.Error, AppResources.Sulfur + " " + AppResources.ValueError + ", (0 - 100)", AppResources.Ok);
                sTxt.Focus();
            }
            else
            {
                f.Sulfur = newValue;
                sTxt.Text = NumberToText(newValue);
                if (!IsUnder100())
                {
                    await DisplayAlert(AppResources.Error, AppResources.TotalElementsValueMustLessThan + " 100", AppResources.Ok);
                    return;
                }
                DataChanged();
            }
        }

        /// <summary>
        /// Same steps as EvalN, storing into Ferreous while the alert uses the Iron resource text.
        /// </summary>
        private async void EvalFe()
        {
            if (!(float.TryParse(feTxt.Text, out float newValue)) || newValue < 0 || newValue > 100)
            {
                await DisplayAlert(AppResources.Error, AppResources.Iron + " " + AppResources.ValueError + ", (0 - 100)", AppResources.Ok);
                feTxt.Focus();
            }
            else
            {
                f.Ferreous = newValue;
                feTxt.Text = NumberToText(newValue);
                if (!IsUnder100())
                {
                    await DisplayAlert(AppResources.Error, AppResources.TotalElementsValueMustLessThan + " 100", AppResources.Ok);
                    return;
                }
                DataChanged();
            }
        }

        /// <summary>
        /// Same steps as EvalN, applied to Manganese.
        /// </summary>
        private async void EvalMn()
        {
            if (!(float.TryParse(mnTxt.Text, out float newValue)) || newValue < 0 || newValue > 100)
            {
                await DisplayAlert(AppResources.Error, AppResources.Manganese + " " + AppResources.ValueError + ", (0 - 100)", AppResources.Ok);
                mnTxt.Focus();
            }
            else
            {
                f.Manganese = newValue;
                mnTxt.Text = NumberToText(newValue);
                if (!IsUnder100())
                {
                    await DisplayAlert(AppResources.Error, AppResources.TotalElementsValueMustLessThan + " 100", AppResources.Ok);
                    return;
                }
                DataChanged();
            }
        }

        /// <summary>
        /// Same steps as EvalN, applied to Zinc.
        /// </summary>
        private async void EvalZn()
        {
            if (!(float.TryParse(znTxt.Text, out float newValue)) || newValue < 0 || newValue > 100)
            {
                await DisplayAlert(AppResources.Error, AppResources.Zinc + " " + AppResources.ValueError + ", (0 - 100)", AppResources.Ok);
                znTxt.Focus();
            }
            else
            {
                f.Zinc = newValue;
                znTxt.Text = NumberToText(newValue);
                if (!IsUnder100())
                {
                    await DisplayAlert(AppResources.Error, AppResources.TotalElementsValueMustLessThan + " 100", AppResources.Ok);
                    return;
                }
                DataChanged();
            }
        }


        /// <summary>
        /// Same steps as EvalN, applied to Copper.
        /// </summary>
        private async void EvalCu()
        {
            if (!(float.TryParse(cuTxt.Text, out float newValue)) || newValue < 0 || newValue > 100)
            {
                await DisplayAlert(AppResources.Error, AppResources.Copper + " " + AppResources.ValueError + ", (0 - 100)", AppResources.Ok);
                cuTxt.Focus();
            }
            else
            {
                f.Copper = newValue;
                cuTxt.Text = NumberToText(newValue);
                if (!IsUnder100())
                {
                    await DisplayAlert(AppResources.Error, AppResources.TotalElementsValueMustLessThan + " 100", AppResources.Ok);
                    return;
                }
                DataChanged();
            }
        }


        /// <summary>
        /// Same steps as EvalN, applied to Boron.
        /// </summary>
        private async void EvalB()
        {
            if (!(float.TryParse(bTxt.Text, out float newValue)) || newValue < 0 || newValue > 100)
            {
                await DisplayAlert(AppResources.Error, AppResources.Boron + " " + AppResources.ValueError + ", (0 - 100)", AppResources.Ok);
                bTxt.Focus();
            }
            else
            {
                f.Boron = newValue;
                bTxt.Text = NumberToText(newValue);
                if (!IsUnder100())
                {
                    await DisplayAlert(AppResources.Error, AppResources.TotalElementsValueMustLessThan + " 100", AppResources.Ok);
                    return;
                }
                DataChanged();
            }
        }

        /// <summary>
        /// Same steps as EvalN, applied to Molybdenum.
        /// </summary>
        private async void EvalMo()
        {
            if (!(float.TryParse(moTxt.Text, out float newValue)) || newValue < 0 || newValue > 100)
            {
                await DisplayAlert(AppResources.Error, AppResources.Molybdenum + " " + AppResources.ValueError + ", (0 - 100)", AppResources.Ok);
                moTxt.Focus();
            }
            else
            {
                f.Molybdenum = newValue;
                moTxt.Text = NumberToText(newValue);
                if (!IsUnder100())
                {
                    await DisplayAlert(AppResources.Error, AppResources.TotalElementsValueMustLessThan + " 100", AppResources.Ok);
                    return;
                }
                DataChanged();
            }
        }

        /// <summary>
        /// Same steps as EvalN, storing into Chloride while the alert uses the Chlorine resource
        /// text.
        /// </summary>
        private async void EvalCl()
        {
            if (!(float.TryParse(clTxt.Text, out float newValue)) || newValue < 0 || newValue > 100)
            {
                await DisplayAlert(AppResources.Error, AppResources.Chlorine + " " + AppResources.ValueError + ", (0 - 100)", AppResources.Ok);
                clTxt.Focus();
            }
            else
            {
                f.Chloride = newValue;
                clTxt.Text = NumberToText(newValue);
                if (!IsUnder100())
                {
                    await DisplayAlert(AppResources.Error, AppResources.TotalElementsValueMustLessThan + " 100", AppResources.Ok);
                    return;
                }
                DataChanged();
            }
        }


        /// <summary>
        /// Same steps as EvalN, applied to Nickel.
        /// </summary>
        private async void EvalNi()
        {
            if (!(float.TryParse(niTxt.Text, out float newValue)) || newValue < 0 || newValue > 100)
            {
                await DisplayAlert(AppResources.Error, AppResources.Nickel + " " + AppResources.ValueError + ", (0 - 100)", AppResources.Ok);
                niTxt.Focus();
            }
            else
            {
                f.Nickel = newValue;
                niTxt.Text = NumberToText(newValue);
                if (!IsUnder100())
                {
                    await DisplayAlert(AppResources.Error, AppResources.TotalElementsValueMustLessThan + " 100", AppResources.Ok);
                    return;
                }
                DataChanged();
            }
        }



        /// <summary>
        /// Fires only on Completed, when the user confirms the entry. If the user types a name and
        /// then taps elsewhere, f.Name is not updated.
        /// </summary>
        private void nameTxt_Completed(object sender, System.EventArgs e)
        {
            f.Name = nameTxt.Text;
        }


        /// <summary>
        /// Each Unfocused handler starts its async Eval without waiting for it, so the focus change
        /// goes ahead while any alert is still shown.
        /// </summary>
        private void nTxt_Unfocused(object sender, FocusEventArgs e)
        {
            EvalN ();
        }

        private void pTxt_Unfocused(object sender, FocusEventArgs e)
        {
            EvalP();
        }

        private void kTxt_Unfocused(object sender, FocusEventArgs e)
        {
            EvalK();
        }

        private void caTxt_Unfocused(object sender, FocusEventArgs e)
        {
            EvalCa();
        }

        private void mgTxt_Unfocused(object sender, FocusEventArgs e)
        {
            EvalMg();
        }

        private void sTxt_Unfocused(object sender, FocusEventArgs e)
        {
            EvalS();
        }

        private void feTxt_Unfocused(object sender, FocusEventArgs e)
        {
            EvalFe();
        }

        private void mnTxt_Unfocused(object sender, FocusEventArgs e)
        {
            EvalMn();
        }

        private void znTxt_Unfocused(object sender, FocusEventArgs e)
        {
            EvalZn();
        }

        private void cuTxt_Unfocused(object sender, FocusEventArgs e)
        {
            EvalCu();
        }

        private void bTxt_Unfocused(object sender, FocusEventArgs e)
        {
            EvalB();
        }

        private void moTxt_Unfocused(object sender, FocusEventArgs e)
        {
            EvalMo();
        }

        private void clTxt_Unfocused(object sender, FocusEventArgs e)
        {
            EvalCl();
        }

        private void niTxt_Unfocused(object sender, FocusEventArgs e)
        {
            EvalNi();
        }


        /// <summary>
        /// A positive total leads to the checks below. A total that is zero or less closes the page
        /// without raising OnDetailsOk, so an empty mixture is never reported.
        /// </summary>
        async void okBtn_Clicked(System.Object sender, System.EventArgs e)
        {
            if (f.TotalElements > 0)
            {
                // A fertilizer with no nitrogen, phosphorus or potassium must have a name. The
                // non-short-circuit & evaluates both sides, which has no side effects here.
                if (f.Name == "" & f.Nitrogen + f.Phosphorus + f.Potassium == 0)
                {
                    await DisplayAlert(AppResources.Warning, AppResources.NPKAreZeroYouMustApplyName, AppResources.Ok);
                    nameTxt.Focus();
                    return;
                }

                // The total is checked again because an Eval method may have stored a value that
                // took it over 100.
                if (IsUnder100())
                {
                    // The event is raised before the page is popped, so subscribers receive f
                    // while this page is still on the modal stack.
                    OnDetailsOk?.Invoke(this, new FertEventArgs(f));
                    await Navigation.PopModalAsync();
                }
                else
                    await DisplayAlert(AppResources.Error, AppResources.TotalElementsValueMustLessThan + " 100", AppResources.Ok);
            }
            else //Dont leave a mixture with total zero return only
                await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Closes without raising the event, but edits already written into f stay in that
        /// instance. That includes an object supplied through FertData.
        /// </summary>
        async void cancelBtn_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// The button is disabled so a second tap cannot push another selector. PushModalAsync
        /// finishes once the page is shown, not when it closes, so the button comes back right
        /// after the push.
        /// </summary>
        async void addBtn_Clicked(System.Object sender, System.EventArgs e)
        {
            addBtn.IsEnabled = false;
            FertSelectorPage fp = new FertSelectorPage(fertDB, this, identity);
            await Navigation.PushModalAsync(fp);
            addBtn.IsEnabled = true;
        }

        /// <summary>
        /// Stores a clone, so later edits on this page do not change the fertilizer that was passed
        /// in. Unlike the FertData setter, it does not stamp identity onto the Id.
        /// </summary>
        public void AssignFert(Fertilizerx fert)
        {
            f = (Fertilizerx)fert.Clone();
            UpdateScreen();
        }

        /// <summary>
        /// Clears f in place, refreshes the screen and raises OnDetailsOk with the emptied
        /// fertilizer. It does not close the page. The disable and enable run synchronously with no
        /// await between them.
        /// </summary>
        void removeBtn_Clicked(System.Object sender, System.EventArgs e)
        {
            removeBtn.IsEnabled = false;
            f.Clear();
            UpdateScreen();
            OnDetailsOk?.Invoke(this, new FertEventArgs(f));
            removeBtn.IsEnabled = true;
        }

        /// <summary>
        /// A focused entry always shows black text, so a greyed zero is readable while it is
        /// edited. DataChanged greys it again only after a later successful edit that stays within
        /// the total.
        /// </summary>
        private void nTxt_Focused(object sender, FocusEventArgs e)
        {
            nTxt.TextColor = Color.Black;
        }

        private void pTxt_Focused(object sender, FocusEventArgs e)
        {
            pTxt.TextColor = Color.Black;
        }

        private void kTxt_Focused(object sender, FocusEventArgs e)
        {
            kTxt.TextColor = Color.Black;
        }

        private void caTxt_Focused(object sender, FocusEventArgs e)
        {
            caTxt.TextColor = Color.Black;
        }

        private void mgTxt_Focused(object sender, FocusEventArgs e)
        {
            mgTxt.TextColor = Color.Black;
        }

        private void sTxt_Focused(object sender, FocusEventArgs e)
        {
            sTxt.TextColor = Color.Black;
        }

        private void feTxt_Focused(object sender, FocusEventArgs e)
        {
            feTxt.TextColor = Color.Black;
        }

        private void mnTxt_Focused(object sender, FocusEventArgs e)
        {
            mnTxt.TextColor = Color.Black;
        }

        private void znTxt_Focused(object sender, FocusEventArgs e)
        {
            znTxt.TextColor = Color.Black;   
        }

        private void cuTxt_Focused(object sender, FocusEventArgs e)
        {
            cuTxt.TextColor = Color.Black;
        }

        private void bTxt_Focused(object sender, FocusEventArgs e)
        {
            bTxt.TextColor = Color.Black;
        }

        private void moTxt_Focused(object sender, FocusEventArgs e)
        {
            moTxt.TextColor = Color.Black;
        }

        private void clTxt_Focused(object sender, FocusEventArgs e)
        {
            clTxt.TextColor = Color.Black;
        }

        /// <summary>
        /// Same as the other Focused handlers, for the nickel entry.
        /// </summary>
        private void niTxt_Focused(object sender, FocusEventArgs e)
        {
            niTxt.TextColor = Color.Black;
        }
    }
}
