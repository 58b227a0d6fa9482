/*
 * Shows a modal list of ten fixed storage slots kept in Xamarin.Essentials Preferences, and either
 * loads a saved fertilizer set from a slot into the main page or writes the current set into a
 * slot. The constructor's mode flag picks open or save, and the list summaries are built from
 * Preferences before they are bound to the list. Picking a row stores it and renders an HTML
 * preview, and the OK button then reads or writes that slot and always closes the page. Each slot
 * key holds '|'-separated fertilizer records of 17 '*'-separated fields, followed by a filler
 * value; the slot's title is stored under the key plus "-N".
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Fertilizer_mixer.Resources;

namespace Fertilizer_mixer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FertDataSlotPage : ContentPage
    {
        /// <summary>
        /// Row model for the slot list; ToString returns SlotName, so SelectedItem.ToString()
        /// elsewhere yields the Preferences key of the chosen slot.
        /// </summary>
        public class FertSlotList
        {
            public string SlotName { get; set; }
            public string FertSetTitle { get; set; }
            public string FertsInfo { get; set; }
            public string IdLabel { get; set; }
            public override string ToString()
            {
                return SlotName;
            }
        }
        /// <summary>
        /// Filled by RetriveSlotInfos with one entry per SlotNames item, in the same order.
        /// </summary>
        public IList<FertSlotList> SlotList { get; private set; }
        private FertilizerSet fs = new FertilizerSet();
         
        /// <summary>
        /// Kept as object and cast to MainPage only when a set is handed back or a slot title is
        /// reported.
        /// </summary>
        object mainpage;
        /// <summary>
        /// Each name is used directly as a Preferences key for the set data, and with "-N" appended
        /// as the key for its title.
        /// </summary>
        private readonly string[] SlotNames = { "Slot-1", "Slot-2", "Slot-3", "Slot-4", "Slot-5", "Slot-6", "Slot-7", "Slot-8", "Slot-9", "Slot-10" };

        /// <summary>
        /// Only 0 selects open mode; any other value from the constructor behaves as save in both
        /// the constructor and okBtn_Clicked.
        /// </summary>
        private int OpenSaveFlag = -1;
        /// <summary>
        /// Stays null until a row is picked; with it null, OK just closes the page.
        /// </summary>
        FertSlotList Selectedslot;

        public FertDataSlotPage(object mp, int OpenSave)
        {
            InitializeComponent();
            SlotList = new List<FertSlotList>();
            mainpage = mp;
            OpenSaveFlag = OpenSave;  // 0=Open; 1= Save
            if (OpenSave == 0)
            {
                title.Text = AppResources.SelectSlotforOpen;  // select a slot to open
                okBtn.Text = AppResources.Open;
            }
            else
            {
                title.Text = AppResources.SelectSlotforSave;  // "Select a slot for saving " 
                okBtn.Text = AppResources.Save;     // save
            }

            // The list is a plain List with no change notifications, so it is filled before being
            // assigned as ItemsSource.
            RetriveSlotInfos();
            slotSelect.ItemsSource = SlotList;
        }

        /// <summary>
        /// Replaces the working set: saving serializes this object, and opening clears and refills
        /// this same object's FSet.
        /// </summary>
        public FertilizerSet AssignFertilizerSet
        {
            set
            {
                fs = value;
            }
        }
        /// <summary>
        /// Offered as the default name in the save prompt when the slot has no stored title yet.
        /// </summary>
        public string FertSetTitle { get; set; }

        /// <summary>
        /// Builds the one-line slot summary from a stored string, skipping the last '|' segment
        /// (the filler) and any record with five or fewer fields. Example:
        /// "Urea*46.0*0.0*0.0*...|Potash*0.0*0.0*60.0*...|5.0" gives "46.0-0.0-0.0/ 0.0-0.0-60.0".
        /// A record whose N+P+K is zero is shown by its name, or by its NPK text if the name is
        /// empty.
        /// </summary>
        private string ExtractNPKNames(string s)
        {
            string x = "";
            float n, p, k;

            string[] F = s.Split('|');   // extract each fertilizer
            if (F.Length > 0)
            {
                for (int i = 0; i < F.Length - 1; i++)  // each  fertilizer: N,P,K,Ca,....
                {
                    string[] y = F[i].Split('*');
                    if (y.Length > 4)
                    {
                        if (x != "") { x += "/ "; }   // add separator

                        // TryParse leaves 0 on failure, so a field that does not parse counts as
                        // zero in the N+P+K test.
                        float.TryParse(y[1], out n); float.TryParse(y[2], out p);
                        float.TryParse(y[3], out k);
                        if ((n + p + k) > 0.0f)

                            x = x + y[1] + "-" + y[2] + "-" + y[3];
                        else
                        {
                            if (y[0] != "") { x += y[0]; }  //Name of fertilizer
                            else
                                x = x + y[1] + "-" + y[2] + "-" + y[3];
                        }
                    }
                }
                return x;
            }
            else { return ""; }
        }

        /// <summary>
        /// Rebuilds SlotList from Preferences; IdLabel is the 1-based position, so Slot-1 gets "1".
        /// </summary>
        void RetriveSlotInfos()
        {
            string npk;
            SlotList.Clear();
            for (int i = 0; i < SlotNames.Length; i++)
            {
                FertSlotList Slotn = new FertSlotList();
                Slotn.SlotName = SlotNames[i];
                Slotn.IdLabel = (i+1).ToString();
                npk = Preferences.Get(SlotNames[i], "");
                // A slot with no stored string is marked "Empty", the marker the save branch
                // checks before asking to overwrite; a stored string with no usable records gives
                // an empty summary instead, so it still counts as occupied.
                if (npk != "")
                    Slotn.FertsInfo = ExtractNPKNames(npk);
                else
                    Slotn.FertsInfo = "Empty";

                // The title is empty when no "-N" key exists for the slot.
                Slotn.FertSetTitle = Preferences.Get(SlotNames[i] + "-N", ""); ;
                SlotList.Add(Slotn);
            }
        }
        private void closeBtn_Clicked(object sender, EventArgs e)
        {
            // Closes the modal without reading or writing any slot.
            Navigation.PopModalAsync();
        }
        /// <summary>
        /// Loads a slot into fs and returns true only when the final segment parses as the filler;
        /// fs.FSet is emptied even when the slot is absent, so callers can check FSet.Count
        /// afterwards. Fields are read in the same order SaveFertSet writes them: name, fourteen
        /// nutrient values, quantity, then "1" for included.
        /// </summary>
        bool ReadFertSet(string fsetName)
        {
            fs.FSet.Clear();  // clear from the memory first

            // read from the stored preferences and bring to current Fertset
            string val = Preferences.Get(fsetName, "");
            if (val != "")
            {
                string[] F = val.Split('|');
                if (F.Length > 0)
                {
                    float v;
                    for (int i = 0; i < F.Length - 1; i++)
                    {
                        string[] S = F[i].Split('*');
                        // Records that do not have exactly 17 fields are skipped without failing
                        // the whole load.
                        if (S.Length == 17)
                        {
                            Fertilizerx Fx = new Fertilizerx();
                            Fx.Name = S[0];
                            float.TryParse(S[1], out v); Fx.Nitrogen = v;
                            float.TryParse(S[2], out v); Fx.Phosphorus = v;
                            float.TryParse(S[3], out v); Fx.Potassium = v;
                            float.TryParse(S[4], out v); Fx.Calcium = v;
                            float.TryParse(S[5], out v); Fx.Magnesium = v;
                            float.TryParse(S[6], out v); Fx.Sulfur = v;
                            float.TryParse(S[7], out v); Fx.Boron = v;
                            float.TryParse(S[8], out v); Fx.Ferreous = v;
                            float.TryParse(S[9], out v); Fx.Manganese = v;
                            float.TryParse(S[10], out v); Fx.Zinc = v;
                            float.TryParse(S[11], out v); Fx.Copper = v;
                            float.TryParse(S[12], out v); Fx.Molybdenum = v;
                            float.TryParse(S[13], out v); Fx.Chloride = v;
                            float.TryParse(S[14], out v); Fx.Nickel = v;
                            float.TryParse(S[15], out v); Fx.Quantity = v;
                            if (S[16] == "1") Fx.Included = true;
                            else Fx.Included = false;
                            fs.FSet.Add(Fx);
                        }
                    }
                    // last substring- filler
                    if (float.TryParse(F[F.Length - 1], out v))
                    {
                        // The set name is only taken from the "-N" key after the filler has been
                        // read successfully.
                        fs.Filler = v;
                        fs.Name = Preferences.Get(fsetName + "-N", "");
                        return true;
                    }
                    else
                    {
                        // Drops records already added, so a string with a bad filler leaves an
                        // empty set rather than a partial one.
                        fs.FSet.Clear();
                        return false;
                    }
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns false without writing for an empty set, so the slot keeps its previous data;
        /// otherwise it writes one record per fertilizer and ends with the filler. Numbers use one
        /// decimal through the current culture, the same culture float.TryParse uses when reading
        /// them back, so 12.34 is stored as "12.3".
        /// </summary>
        bool SaveFertSet(string slName)
        {
            if (fs.FSet.Count > 0)
            {
                string val = "";
                for (int i = 0; i < fs.FSet.Count; i++)
                {
                    Fertilizerx F = fs.FSet[i];
                    val = val + F.Name + "*";
                    val = val + F.Nitrogen.ToString("0.0") + "*"
                        + F.Phosphorus.ToString("0.0") + "*" + F.Potassium.ToString("0.0") + "*"
                        + F.Calcium.ToString("0.0") + "*" + F.Magnesium.ToString("0.0") + "*"
                        + F.Sulfur.ToString("0.0") + "*" + F.Boron.ToString("0.0") + "*"
                        + F.Ferreous.ToString("0.0") + "*" + F.Manganese.ToString("0.0") + "*"
                        + F.Zinc.ToString("0.0") + "*" + F.Copper.ToString("0.0") + "*"
                        + F.Molybdenum.ToString("0.0") + "*" + F.Chloride.ToString("0.0") + "*"
                        + F.Nickel.ToString("0.0") + "*" + F.Quantity.ToString("0.0") + "*";
                    // Each record ends with its flag and '|', so after splitting, the segment
                    // after the last '|' is always the filler that ReadFertSet expects.
                    if (F.Included)
                        val = val + "1|";
                    else
                        val = val + "0|";
                }
                val = val + fs.Filler.ToString("0.0");
                try
                {
                    // Any exception from Preferences turns into a false result, which the caller
                    // reports as a failed save.
                    Xamarin.Essentials.Preferences.Set(slName, val);
                }
                catch (Exception) { return false; }
                return true;
            }
            else return false;
        }
        /// <summary>
        /// In open mode the chosen slot is read and, if any records loaded, passed to MainPage with
        /// its slot name and title. In save mode an occupied slot first needs the user's consent to
        /// overwrite, then a name is asked for, and the title is written and reported to MainPage
        /// only after the data is saved. Every path, including declining, cancelling or having no
        /// selection, ends by closing the page.
        /// </summary>
        private async void okBtn_Clicked(object sender, EventArgs e)
        {
            if (Selectedslot != null)
            {
                if (OpenSaveFlag == 0)  // Open
                {
                    // The selected row's ToString is its SlotName, which is the Preferences key.
                    ReadFertSet(slotSelect.SelectedItem.ToString());  //SlotName
                    if (fs.FSet.Count > 0)
                    {
                        if (fs.FSet.Count > 0)
                        {
                            (mainpage as MainPage).AssignFertilizerSet(fs, slotSelect.SelectedItem.ToString(), Preferences.Get(Selectedslot.SlotName + "-N", ""));
                        }
                    }
                    else
                    {
                        // Shown both for an absent slot and for one whose data failed to parse,
                        // since both leave FSet empty.
                        await DisplayAlert(AppResources.Inform, AppResources.NoDataLoaded, AppResources.Ok);
                    }
                }
                else // Save
                {
                    if (Selectedslot.FertsInfo != "Empty")  // already has some fertilizer data
                    {
                        // Declining skips all saving and falls through to closing the page, with
                        // no message.
                        if (await DisplayAlert(AppResources.Warning, AppResources.WouldYouLikeToOverwriteExistingData, AppResources.Yes, AppResources.No))
                        {
                            string existingTitle = Preferences.Get(Selectedslot.SlotName + "-N", "");
                            // A slot with data but no title is offered FertSetTitle as the
                            // default; a titled slot is offered its existing title.
                            if (existingTitle == "")
                            {
                                string setName = await DisplayPromptAsync(AppResources.InputTheName, AppResources.GiveNameForThisFertilizer, AppResources.Ok, AppResources.Cancel, FertSetTitle, -1, Keyboard.Chat, FertSetTitle);
                                // DisplayPromptAsync returns null on Cancel, which aborts the
                                // save; an empty name is accepted and stored.
                                if (setName != null)
                                {
                                    if (SaveFertSet(Selectedslot.SlotName))
                                    {
                                        Preferences.Set(Selectedslot.SlotName + "-N", setName);
                                        (mainpage as MainPage).SetSlotName(Selectedslot.SlotName, setName);
                                        await DisplayAlert(AppResources.Inform, AppResources.SaveSuccessful + " " + Selectedslot.SlotName, AppResources.Ok);
                                    }
                                    else
                                    {
                                        await DisplayAlert(AppResources.Alert, AppResources.SaveFailed, AppResources.Ok);
                                    }
                                }
                                else
                                {
                                    await DisplayAlert(AppResources.Inform, AppResources.NoSavingDone, AppResources.Ok);
                                }
                            }
                            else
                            {  // already has a title
                                string setName = await DisplayPromptAsync(AppResources.InputTheName, AppResources.GiveNameForThisFertilizer, AppResources.Ok, AppResources.Cancel, existingTitle, -1, Keyboard.Chat, existingTitle);
                                if (setName != null)
                                {
                                    if (SaveFertSet(Selectedslot.SlotName))
                                    {
                                        Preferences.Set(Selectedslot.SlotName + "-N", setName);
                                        (mainpage as MainPage).SetSlotName(Selectedslot.SlotName, setName);
                                        await DisplayAlert(AppResources.Inform, AppResources.SaveSuccessful + " " + Selectedslot.SlotName, AppResources.Ok);
                                    }
                                    else
                                    {
                                        await DisplayAlert(AppResources.Alert, AppResources.SaveFailed, AppResources.Ok);
                                    }
                                }
                                else
                                {
                                    await DisplayAlert(AppResources.Inform, AppResources.NoSavingDone, AppResources.Ok);
                                }
                            }
                        }
                    }
                    else // Empty slot
                    {
                        // asking a title 
                        string setName = await DisplayPromptAsync(AppResources.InputTheName, AppResources.GiveNameForThisFertilizer, AppResources.Ok, AppResources.Cancel, FertSetTitle, -1, Keyboard.Chat, FertSetTitle);
                        if (setName != null)
                        {
                            if (SaveFertSet(Selectedslot.SlotName))
                            {
                                Preferences.Set(Selectedslot.SlotName + "-N", setName);
                                (mainpage as MainPage).SetSlotName(Selectedslot.SlotName, setName);
                                await DisplayAlert(AppResources.Inform, AppResources.SaveSuccessful + " " + Selectedslot.SlotName, AppResources.Ok);
                            }
                            else
                            {
                                // In this branch any false from SaveFertSet is reported as empty
                                // data, though it can also come from a Preferences exception.
                                await DisplayAlert(AppResources.Warning, AppResources.DataEmpty + "  " + Selectedslot.SlotName, "Ok");
                            }
                        }
                        else
                        {
                            await DisplayAlert(AppResources.Inform, AppResources.NoSavingDone, AppResources.Ok);
                        }

                    }
                }
            }
            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Same rule as ExtractNPKNames for a single split record, with spaced dashes for the
        /// preview; returns an empty string for records of five or fewer fields.
        /// </summary>
        string ExtractFertInfo(string[] t)
        {
            string x = "";
            if (t.Length > 4)
            {
                float.TryParse(t[1], out float n);
                float.TryParse(t[2], out float p);
                float.TryParse(t[3], out float k);
                if ((n + p + k) > 0.0f)
                    x = x + t[1] + "  - " + t[2] + " - " + t[3];
                else
                {
                    if (t[0] != "") { x += t[0]; }
                    else
                        x = x + t[1] + " - " + t[2] + " - " + t[3];
                }
            }
            return x;
        }

        /// <summary>
        /// Renders the slot as HTML: the title as a heading if present, then one line per record
        /// with its position, NPK or name, quantity (field 15) and whether it is included (field
        /// 16). An absent slot shows an empty page.
        /// </summary>
        void ShowPreview(string slot)
        {
            var htmlsource = new HtmlWebViewSource();
            htmlsource.Html = @"<html><body>";
            string val = Preferences.Get(slot, "");
            if (val != "")
            {
                string[] F = val.Split('|');
                if (F.Length > 0)
                {
                    string title = Preferences.Get(slot + "-N", "");
                    if (title != "") htmlsource.Html = htmlsource.Html + "<h3>" + title + "</h3>";
                    for (int i = 0; i < F.Length - 1; i++)
                    {
                        string[] S = F[i].Split('*');
                        // A record too short to hold the amount and flag is skipped; opening skips it too.
                        if (S.Length < 17) continue;
                        // The number shown is the record's position in the stored string, so
                        // skipped records still use up a number.
                        htmlsource.Html = htmlsource.Html + "#" + (i + 1).ToString() + " " + ExtractFertInfo(S) + @", " + AppResources.Amount + " = " + S[15] + @", ";
                        if (S[16] == "1") htmlsource.Html = htmlsource.Html + @"In use";
                        else htmlsource.Html = htmlsource.Html + @"Not in use";
                        htmlsource.Html = htmlsource.Html + "<br>";
                    }
                    htmlsource.Html = htmlsource.Html + @"</body></html>";
                    preview.Source = htmlsource;
                }
            }
            else
            {
                htmlsource.Html = htmlsource.Html + @"</body></html>";
                preview.Source = htmlsource;
            }
        }

        /// <summary>
        /// Records the picked row for okBtn_Clicked and previews it by its SlotName key.
        /// </summary>
        private void slotSelect_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Selectedslot = (FertSlotList)slotSelect.SelectedItem;

            ShowPreview(slotSelect.SelectedItem.ToString());
        }
    }
}
