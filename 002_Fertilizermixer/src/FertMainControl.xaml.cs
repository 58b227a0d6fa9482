/*
 * Shows and edits one fertilizer slot of a mix: it holds a Fertilizerx plus its slot number, and
 * displays the name, the quantity and an include tick. New data comes in through AddFertilizer,
 * Assign or the details page's OK handler. Each of these clears the quantity undo history,
 * refreshes the labels and enables or disables the inputs according to whether the fertilizer has
 * any elements. The quantity can be changed by typing or through a step menu with an undo entry.
 * Each accepted change raises OnDataChanged, and a typed value that is rejected raises
 * OnDataChangedError instead. The FertDB object is not read here and is only handed on to the
 * selector and details pages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xam.Plugin;
using Fertilizer_mixer.Resources;

namespace Fertilizer_mixer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FertMainControl : ContentView
    {
        /// <summary>
        /// Raised after the quantity, the include flag or the whole fertilizer changes, with this
        /// control as sender, so a listener can read Quantity, Included or GetAll again.
        /// </summary>
        public event EventHandler<EventArgs> OnDataChanged;
        /// <summary>
        /// Raised only when a typed quantity is rejected while a fertilizer with elements is
        /// loaded; it carries the current, unchanged fertilizer.
        /// </summary>
        public event EventHandler<FertEventArgs> OnDataChangedError;
        Color defaultBodyColor;
        Color deactiveBodyColor;
        object fertDB;

        PopupMenu modVolumeMenu = new PopupMenu();

        /// <summary>
        /// The fertilizer behind this row. Its Id is kept equal to identity by the constructor, the
        /// Identity setter and Assign.
        /// </summary>
        Fertilizerx f = new Fertilizerx();
        int identity;

        /// <summary>
        /// Undo stack of earlier quantities: a step or a typed value pushes the old value and
        /// "&lt;&lt;" pops it. Any load of new data empties it, so undo never crosses fertilizers.
        /// </summary>
        private List<double> QuanHistory = new List<double>();
        public FertMainControl(int id)
        {
            InitializeComponent();

            deactiveBodyColor = Color.LightGray;
            // A new row starts greyed, with stepping disabled, until a fertilizer with elements is
            // loaded.
            bodyGrid.BackgroundColor = deactiveBodyColor;
            identity = id;
            f.Id = id;
            idTxt.Text = id.ToString();
            quanTxt.Text = "";
            includeCheck.IsChecked = false;

            // The step labels are parsed with the invariant culture in
            // ModVolumeMenu_OnItemSelected, so "+0.5" reads as one half under any device locale;
            // "<<" is the undo entry and is never parsed.
            modVolumeMenu.ItemsSource = new string[]{"+100", "+25", "+10", "+5", "+1", "+0.5",  "<<", "-0.5", "-1", "-5", "-10", "-25", "-100" };
            modVolumeMenu.OnItemSelected += ModVolumeMenu_OnItemSelected;
            modVolumeBtn.IsEnabled = false;

            QuanHistory.Clear();
        }

        private void ModVolumeMenu_OnItemSelected(string item)
        {
            if(item!="<<")
            {
                // Example: with quantity 3, "-5" pushes 3 and sets Math.Max(0, -2) = 0, because
                // quantity is clamped at zero; a later "<<" restores 3.
                if(double.TryParse(item, NumberStyles.Float, CultureInfo.InvariantCulture, out double step))
                {
                    QuanHistory.Add(f.Quantity);
                    f.Quantity = Math.Max(0,f.Quantity + step);
                    quanTxt.Text = f.Quantity.ToString("#,##0.0##");
                    OnDataChanged(this, new EventArgs());
                }
            }
            else
            {
                // Undo with an empty history does nothing and raises no event.
                if (QuanHistory.Count > 0)
                {
                    f.Quantity = QuanHistory[QuanHistory.Count - 1];
                    QuanHistory.RemoveAt(QuanHistory.Count - 1);
                    quanTxt.Text = f.Quantity.ToString("#,##0.0##");
                    OnDataChanged(this, new EventArgs());
                }
            }
            
        }

        /// <summary>
        /// Write-only; the value is passed unchanged to the selector and details pages.
        /// </summary>
        public object FertDB
        {
            set
            {
                fertDB = value;
            }
        }

        public double TotalElements
        {
            get
            {
                return f.TotalElements;
            }
        }

        public double Quantity
        {
            get
            {
                return f.Quantity;
            }

            set
            {
                f.Quantity = value;
                // This setter writes no undo entry and raises no event. The text uses a
                // one-decimal format, while the step menu and typed input show up to three
                // decimals with group separators.
                quanTxt.Text = value.ToString("#0.0");
            }
        }

        public int Identity
        {
            get
            {
                return identity;
            }
            set
            {
                identity = value;
                f.Id = value;
                idTxt.Text = identity.ToString();
            }
        }

        /// <summary>
        /// Write-only colour used by SetColor for an active row. Set it before the row is
        /// activated, because SetColor reads the field each time.
        /// </summary>
        public Color bkgColor
        {
            set
            {
                defaultBodyColor = value;
            }
        }

        private void detailsBtn_Clicked(object sender, EventArgs e)
        {
            Xam.Plugin.PopupMenu popmenu = new Xam.Plugin.PopupMenu();
            // Remove is offered only when a fertilizer with elements is loaded. Each item is a
            // code and a localised label joined by '|', and Popmenu_OnItemSelected switches on the
            // code alone.
            if(TotalElements>0)
            {
                popmenu.ItemsSource = new string[] { "+|"+AppResources.SelectFertilizers, "^|"+AppResources.EditFertData, "-|" + AppResources.Remove};
            }
            else
            {
                popmenu.ItemsSource = new string[] { "+|" + AppResources.SelectFertilizers, "^|" + AppResources.EditFertData};
            }
            popmenu.OnItemSelected+= Popmenu_OnItemSelected;
            popmenu.ShowPopup(sender as View);
        }

        private async void Popmenu_OnItemSelected(string item)
        {
            string[] s = item.Split('|');

            if (s[0]=="+")
            {
                // The selector page receives this control and the slot number, and fertDB is
                // passed on.
                FertSelectorPage fsp = new FertSelectorPage(fertDB, this, identity);
                await Navigation.PushModalAsync(fsp);
            }
            else if(s[0]== "^")
            {
                FertDetailsPage fdp = new FertDetailsPage(identity);
                fdp.FertTitle = AppResources.Edit+" "+AppResources.FertilizerData+" #"+f.Id.ToString();
                // The details page edits a clone, so cancelling leaves this row untouched; the
                // edited copy comes back through Fdp_OnOk.
                fdp.FertData = (Fertilizerx)f.Clone();
                fdp.FertDB = fertDB;
                fdp.OnDetailsOk += Fdp_OnOk;
                await Navigation.PushModalAsync(fdp);
            }
            else if(s[0]== "-")
            {
                Clear();
                OnDataChanged(this, new EventArgs());
            }

        }

        public void Clear()
        {
            // Clearing goes through Assign with a fresh Fertilizerx, which resets the labels, the
            // inputs and the colour. The history clear and the button disable below repeat parts
            // of that.
            Assign( new Fertilizerx());
            QuanHistory.Clear();
            modVolumeBtn.IsEnabled = false;
            if (f.TotalElements == 0)
            {
                SetColor(false);
            }
            else
            {
                SetColor(true);
            }
        }
        public void AddFertilizer(Fertilizerx v)
        {
            // A clone is stored, so later edits in this row do not reach the caller's object.
            f = (Fertilizerx)v.Clone();

            if (f.TotalElements > 0)
            {
                QuanHistory.Clear();
                // A newly picked fertilizer starts at quantity 100 and included, whatever the
                // passed object held.
                f.Quantity = 100;
                f.Included = true;
                fertName.Text = f.NPKName;
                fullName.Text = f.Name;
                quanTxt.Text = f.Quantity.ToString("#0.0");
                quanTxt.IsEnabled = true;
                includeCheck.IsChecked = f.Included;
                includeCheck.IsEnabled = true;
                if (OnDataChanged != null)
                {
                    OnDataChanged(this, new EventArgs());
                }
                modVolumeBtn.IsEnabled = true;
            }
            else
            {
                modVolumeBtn.IsEnabled = false;
            }

            if (f.TotalElements == 0)
            {
                SetColor(false);
            }
            else
            {
                SetColor(true);
            }
        }

        public void Assign(Fertilizerx value)
        {
            QuanHistory.Clear();
            // Unlike AddFertilizer and Fdp_OnOk, no Clone is taken here, and the passed value's Id
            // is set to this slot's number.
            f = value;
            f.Id = identity;
            if (f.TotalElements>0)
            {
                f.Quantity = value.Quantity;
                fertName.Text = f.NPKName;
                fullName.Text = f.Name;
                quanTxt.Text = f.Quantity.ToString("#0.0");
                quanTxt.IsEnabled = true;
                includeCheck.IsChecked = f.Included;
                includeCheck.IsEnabled = true;
                modVolumeBtn.IsEnabled = true;
            }
            else
            {
                fertName.Text = "";
                fullName.Text = "";
                quanTxt.Text = "";
                quanTxt.IsEnabled = false;
                includeCheck.IsChecked = false;
                includeCheck.IsEnabled = false;
                modVolumeBtn.IsEnabled = false;
            }

            // With elements present the colour follows the stored Included flag rather than
            // forcing the row active.
            if (f.TotalElements == 0)
            {
                SetColor(false);
            }
            else
            {
                // An excluded row is greyed, as when its tick is taken off.
                SetColor(f.Included);
            }
        }

        public Fertilizerx GetAll()
        {
            // Returns a clone so callers cannot change this row's state behind its back.
            return (Fertilizerx) f.Clone();
        }

        public bool Included
        {
            get { return f.Included; }
        }
        void SetColor(bool active)
        {
            if (active)
            {
                bodyGrid.BackgroundColor = defaultBodyColor;
                quanBody.BackgroundColor = Color.White;
            }
            else
            {
                bodyGrid.BackgroundColor = deactiveBodyColor;
                quanBody.BackgroundColor = Color.LightGray;
            }
        }

        /// <summary>
        /// Example: an edit confirmed while the quantity is 42.5 keeps 42.5, and one confirmed
        /// while it is 0 starts at 100. In both cases the fertilizer is marked included again.
        /// </summary>
        void Fdp_OnOk(object sender, FertEventArgs e)
        {
            double oldQuantity = f.Quantity;
            QuanHistory.Clear();

            // The event's info is cloned, so the details page keeps no link to the stored
            // fertilizer.
            f = (Fertilizerx)e.Info.Clone();
            if (f.TotalElements>0)
            {
                if(oldQuantity==0)
                {
                    f.Quantity = 100;
                }
                else
                {
                    f.Quantity = oldQuantity;
                }

                f.Included = true;
                fertName.Text = f.NPKName;
                fullName.Text = f.Name;
                quanTxt.Text = f.Quantity.ToString("#0.0");
                quanTxt.IsEnabled = true;
                includeCheck.IsChecked = f.Included;
                includeCheck.IsEnabled = true;
                if(OnDataChanged!=null)
                {
                    OnDataChanged(this, new EventArgs());
                }
                modVolumeBtn.IsEnabled = true;

            }
            else
            {
                // An edit that leaves no elements empties the name and the quantity. No event is
                // raised in this branch.
                f.Name = "";
                f.Quantity = 0;
                fertName.Text = "";
                fullName.Text = "";
                quanTxt.Text = "";
                quanTxt.IsEnabled = false;
                includeCheck.IsChecked = false;
                includeCheck.IsEnabled = false;
                modVolumeBtn.IsEnabled = false;
            }
        }

        void ConvertQuanValue()
        {
            // The text is parsed with the device's current culture. When parsing fails, v is 0 and
            // the else branch runs; so does a negative value such as "-3", which parses but fails
            // v >= 0. Example: "12.5" under a culture with a '.' decimal separator becomes 12.5
            // and pushes the old value onto the undo stack.
            if (float.TryParse(quanTxt.Text, out float v) & v >= 0)
            {
                QuanHistory.Add(f.Quantity);
                f.Quantity = v;
                quanTxt.Text = f.Quantity.ToString("#,##0.0##");
                if (OnDataChanged != null)
                {
                    OnDataChanged(this, new EventArgs());
                }
            }
            else
            {
                // Blank or bad text on an empty row is ignored silently; for a loaded row the
                // listener is told, and the field keeps the rejected text.
                if (f.TotalElements > 0 && OnDataChangedError != null)
                {
                    OnDataChangedError(this, new FertEventArgs(f));
                }
            }
        }

        void includeCheck_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // The tick is the source of the include flag, and the row greys out when it is
            // cleared.
            f.Included = includeCheck.IsChecked;
            if (OnDataChanged != null)
            {
                OnDataChanged(this, new EventArgs());
            }
            SetColor(includeCheck.IsChecked);
        }

        void quanTxt_Unfocused(object sender, FocusEventArgs e)
        {
            // Typed quantities are applied only when the field loses focus, not on each keystroke.
            ConvertQuanValue();
        }

        void modVolumeBtn_Clicked(object sender, EventArgs e)
        {
            // The popup is anchored to the button that was pressed.
            modVolumeMenu.ShowPopup(sender as View);
        }
    }
}
