/*
 * Holds a target N-P-K set for a fertilizer mix, shows it in three text fields and returns it
 * through getTargetValue. Each field is checked when it loses focus. A rejected entry raises
 * OnDataChangedError, and the field is reset to the last accepted value. The auto button only
 * raises OnFindMixOrder for a listener to act on. The favorite popup either opens one reused
 * FavoritePage with this control as owner, or stores the current targets there and turns its
 * return codes into error events.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xam.Plugin;
using Xam;
using Fertilizer_mixer.Resources;

namespace Fertilizer_mixer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindMixControl : ContentView
    {

        public event EventHandler<InputErrorEventArgs> OnDataChangedError;
        public event EventHandler<EventArgs> OnFindMixOrder;

        /// <summary>
        /// One FavoritePage instance lives as long as the control, so each time favorites are
        /// opened, the same page is re-initialized and pushed.
        /// </summary>
        private readonly FavoritePage favPage = new FavoritePage();
        /// <summary>
        /// The defaults of 15 each sum to 45, which is within the under-100 total that the focus
        /// handlers enforce.
        /// </summary>
        private double targetN = 15;
        private double targetP = 15;
        private double targetK = 15;

        public FindMixControl()
        {
            InitializeComponent();

            targetNTxt.Text = targetN.ToString("0.0");
            targetPtxt.Text = targetP.ToString("0.0");
            targetKTxt.Text = targetK.ToString("0.0");
        }

        public TargetNPK getTargetValue()
        {
            return new TargetNPK
            {
                N = targetN,
                P = targetP,
                K = targetK
            };
        }

        /// <summary>
        /// Sets the targets without the sum and sign checks that the focus handlers apply, then
        /// rewrites the fields with one decimal.
        /// </summary>
        public void AssignDesiredNPK(double n, double p, double k)
        {
            targetN = n;
            targetP = p;
            targetK = k;

            targetNTxt.Text = targetN.ToString("0.0");
            targetPtxt.Text = targetP.ToString("0.0");
            targetKTxt.Text = targetK.ToString("0.0");
        }
        private void targetNTxt_Unfocused(object sender, FocusEventArgs e)
        {
            float n;


            // A value is accepted only if it parses, is not negative and, added to the other two
            // stored targets, stays below 100. With P and K at 15, an N of 69.9 passes and 70
            // fails.
            if ((float.TryParse(targetNTxt.Text, out n)) && (n + targetP + targetK < 100) && (n >= 0))
            {
                targetN = n;
            }
            else
            {
                if (OnDataChangedError!=null)
                    OnDataChangedError(this, new InputErrorEventArgs("N " + AppResources.TotalElementsValueMustLessThan + " 100"));
                // Restores the last accepted value, so the field does not keep showing a rejected
                // entry.
                targetNTxt.Text = targetN.ToString("0.0");
            }

        }

        private void targetPtxt_Unfocused(object sender, FocusEventArgs e)
        {
            float n;


            if ((float.TryParse(targetPtxt.Text, out n)) && (n + targetN + targetK < 100) && (n >= 0))
            {
                targetP = n;
            }
            else
            {
                if (OnDataChangedError != null)
                    OnDataChangedError(this, new InputErrorEventArgs("P " + AppResources.TotalElementsValueMustLessThan + " 100"));
                targetPtxt.Text = targetP.ToString("0.0");
            }

        }

        private void targetKTxt_Unfocused(object sender, FocusEventArgs e)
        {
            float n;


            if ((float.TryParse(targetKTxt.Text, out n)) && (n + targetN + targetP < 100) && (n >= 0))
            {
                targetK = n;
            }
            else
            {
                if (OnDataChangedError != null)
                    OnDataChangedError(this, new InputErrorEventArgs("K " + AppResources.TotalElementsValueMustLessThan + " 100"));
                targetKTxt.Text = targetK.ToString("0.0");
            }

        }

        private void autoBtn_Clicked(object sender, EventArgs e)
        {
            if (OnFindMixOrder!=null)
                OnFindMixOrder(this, new EventArgs());
        }


        private void favBtn_Clicked(object sender, EventArgs e)
        {
            favBtn.IsEnabled = false;

            var popmenu = new PopupMenu();
            // Each item has a one-character code before the '|', which Popmenu_OnItemSelected
            // switches on. The text after the '|' is the label shown.
            popmenu.ItemsSource = new string[] { "O|" + AppResources.OpenFavorite, "+|" + AppResources.AddToFavorite };
            popmenu.OnItemSelected += Popmenu_OnItemSelected;
            popmenu.ShowPopup(sender as View);

            favBtn.IsEnabled = true;
        }

        private async void Popmenu_OnItemSelected(string item)
        {
            string[] res = item.Split('|');

            switch (res[0])
            {
                case "O":
                    favPage.Initial();
                    favPage.Owner = this;
                    await Navigation.PushModalAsync(favPage);
                    break;

                case "+":
                    // AddFav's return values 1, 2 and 3 map to the already-exists, value and
                    // maximum-reached errors. Any other value raises nothing.
                    int retCode = favPage.AddFav(targetN, targetP, targetK);

                    switch (retCode)
                    {
                        case 1:
                            if (OnDataChangedError != null)
                                OnDataChangedError(this, new InputErrorEventArgs(AppResources.AlreadyExist));
                            break;

                        case 2:
                            if (OnDataChangedError != null)
                                OnDataChangedError(this, new InputErrorEventArgs(AppResources.ValueError));
                            break;

                        case 3:
                            if (OnDataChangedError != null)
                                OnDataChangedError(this, new InputErrorEventArgs(AppResources.MaximunReached));
                            break;

                        default:
                            break;

                    }

                    break;
            }

        }

        private async void recFertsBtn_Clicked(object sender, EventArgs e)
        {
            // The button stays disabled until the modal push has completed, so repeated taps
            // cannot push a second page while the first is pending.
            recFertsBtn.IsEnabled = false;

            var recPage = new RecomendedFormulars(this);
            await Navigation.PushModalAsync(recPage);

            recFertsBtn.IsEnabled = true;
        }

    }
}
