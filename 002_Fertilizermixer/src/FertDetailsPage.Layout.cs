/*
 * Builds in code a scrollable form for one fertilizer: a name field and fourteen numeric
 * percentage fields grouped into primary, secondary and micro nutrients, plus a bar with add,
 * remove, cancel and OK buttons. The constructor lays out the controls and then, like each
 * OnAppearing, collects the amount entries into a list and copies the name and the parsed amounts
 * into the static FertilizerGlobals fields. Leaving the name field cleans its text and pushes it
 * both to FertilizerGlobals and to f.Name. ParseAmount turns every amount text into a decimal, and
 * text it cannot parse becomes 0.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Fertilizer_mixer.Models;
using Fertilizer_mixer.Resources;

namespace Fertilizer_mixer
{
    public partial class FertDetailsPage : ContentPage
    {
        /// <summary>
        /// The control fields are filled only by InitializeComponent, so any code reading them must
        /// run after it.
        /// </summary>
        private Label title;
        private Entry nameTxt;
        private Entry nTxt;
        private Entry pTxt;
        private Entry kTxt;
        private Entry caTxt;
        private Entry mgTxt;
        private Entry sTxt;
        private Entry feTxt;
        private Entry mnTxt;
        private Entry znTxt;
        private Entry cuTxt;
        private Entry bTxt;
        private Entry moTxt;
        private Entry clTxt;
        private Entry niTxt;
        private Button addBtn;
        private Button removeBtn;
        private Button cancelBtn;
        private Button okBtn;

        public FertDetailsPage()
        {
            InitializeComponent();

            // The sync must follow InitializeComponent because it reads the Text of the entries
            // that method creates; on a fresh page each amount entry has not been edited yet and
            // reads as 0.
            ProcessAllNutrientEntryViews();
        }

        /// <summary>
        /// Build the page layout: title, scrollable nutrient table and button bar
        /// </summary>
        private void InitializeComponent()
        {
            var pageGrid = new Grid { RowSpacing = 1 };
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            pageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            pageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });

            // Title
            title = new Label
            {
                TextColor = Color.Yellow,
                FontSize = 18,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold
            };
            var titleFrame = new Frame
            {
                Padding = new Thickness(1),
                Margin = new Thickness(1),
                BackgroundColor = Color.SteelBlue,
                CornerRadius = 15,
                Content = title
            };
            Grid.SetRow(titleFrame, 0);
            Grid.SetColumn(titleFrame, 0);
            Grid.SetColumnSpan(titleFrame, 2);
            pageGrid.Children.Add(titleFrame);

            // Nutrient table
            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 1);
            Grid.SetColumnSpan(scrollView, 2);

            var detailsGrid = new Grid { Padding = new Thickness(3) };
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(180) });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int row = 0; row < 25; row++)
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });

            var nameLabel = new Label
            {
                Text = AppResources.Name,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = 18,
                TextColor = Color.Yellow
            };
            var nameFrame = new CustomFrame
            {
                BackgroundColor = Color.SteelBlue,
                Padding = new Thickness(10, 0, 0, 0),
                Margin = new Thickness(0),
                Content = nameLabel
            };
            nameFrame.SetValue(CustomFrame.CornerRadiusProperty, new CornerRadius(15));
            Grid.SetRow(nameFrame, 0);
            Grid.SetColumn(nameFrame, 0);
            Grid.SetColumnSpan(nameFrame, 3);
            detailsGrid.Children.Add(nameFrame);

            nameTxt = new Entry
            {
                Text = "",
                Placeholder = AppResources.FertNamePlaceholder,
                HorizontalOptions = LayoutOptions.Fill,
                Keyboard = Keyboard.Text,
                WidthRequest = 150
            };
            nameTxt.Unfocused += nameTxt_Unfocused;
            nameTxt.Completed += nameTxt_Completed;
            Grid.SetRow(nameTxt, 1);
            Grid.SetColumn(nameTxt, 0);
            Grid.SetColumnSpan(nameTxt, 3);
            detailsGrid.Children.Add(nameTxt);

            var nameHintLabel = new Label
            {
                Text = "(Enter the name without *)",
                HorizontalOptions = LayoutOptions.End,
                FontSize = 12,
                TextColor = Color.Yellow,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(nameHintLabel, 0);
            Grid.SetColumn(nameHintLabel, 2);
            detailsGrid.Children.Add(nameHintLabel);

            detailsGrid.Children.Add(MakeHeaderFrame(2, AppResources.PrimaryNutrients));

            nTxt = new Entry { WidthRequest = 100 };
            AddNutrientRow(detailsGrid, 3, AppResources.Nitrogen, Color.Aquamarine, nTxt, nTxt_Focused, nTxt_Unfocused);
            pTxt = new Entry();
            AddNutrientRow(detailsGrid, 4, AppResources.Phosphorus, Color.Cyan, pTxt, pTxt_Focused, pTxt_Unfocused);
            kTxt = new Entry();
            AddNutrientRow(detailsGrid, 5, AppResources.Potassium, Color.DarkOrange, kTxt, kTxt_Focused, kTxt_Unfocused);

            detailsGrid.Children.Add(MakeHeaderFrame(6, AppResources.SecondaryNutrients));

            caTxt = new Entry();
            AddNutrientRow(detailsGrid, 7, AppResources.Calcium, Color.Gold, caTxt, caTxt_Focused, caTxt_Unfocused);
            mgTxt = new Entry();
            Label magnesiumLabel = AddNutrientRow(detailsGrid, 8, AppResources.Magnesium, Color.Gold, mgTxt, mgTxt_Focused, mgTxt_Unfocused);
            magnesiumLabel.BackgroundColor = Color.Gold;
            sTxt = new Entry();
            Label sulfurLabel = AddNutrientRow(detailsGrid, 9, AppResources.Sulfur, Color.Gold, sTxt, sTxt_Focused, sTxt_Unfocused);
            sulfurLabel.BackgroundColor = Color.Gold;

            detailsGrid.Children.Add(MakeHeaderFrame(10, AppResources.MicroNutrients));

            feTxt = new Entry();
            AddNutrientRow(detailsGrid, 11, AppResources.Iron, Color.LightPink, feTxt, feTxt_Focused, feTxt_Unfocused);
            mnTxt = new Entry();
            AddNutrientRow(detailsGrid, 12, AppResources.Manganese, Color.LightPink, mnTxt, mnTxt_Focused, mnTxt_Unfocused);
            znTxt = new Entry();
            AddNutrientRow(detailsGrid, 13, AppResources.Zinc, Color.LightPink, znTxt, znTxt_Focused, znTxt_Unfocused);
            cuTxt = new Entry();
            AddNutrientRow(detailsGrid, 14, AppResources.Copper, Color.LightPink, cuTxt, cuTxt_Focused, cuTxt_Unfocused);
            bTxt = new Entry();
            AddNutrientRow(detailsGrid, 15, AppResources.Boron, Color.LightPink, bTxt, bTxt_Focused, bTxt_Unfocused);
            moTxt = new Entry();
            AddNutrientRow(detailsGrid, 16, AppResources.Molybdenum, Color.LightPink, moTxt, moTxt_Focused, moTxt_Unfocused);
            clTxt = new Entry();
            AddNutrientRow(detailsGrid, 17, AppResources.Chlorine, Color.LightPink, clTxt, clTxt_Focused, clTxt_Unfocused);
            niTxt = new Entry();
            AddNutrientRow(detailsGrid, 18, AppResources.Nickel, Color.LightPink, niTxt, niTxt_Focused, niTxt_Unfocused);

            var percentLabel = new Label
            {
                Text = AppResources.ValueIsInPercent,
                FontAttributes = FontAttributes.Italic
            };
            Grid.SetRow(percentLabel, 19);
            detailsGrid.Children.Add(percentLabel);

            scrollView.Content = detailsGrid;
            pageGrid.Children.Add(scrollView);

            // Button bar
            var buttonGrid = new Grid();
            Grid.SetRow(buttonGrid, 2);
            Grid.SetColumnSpan(buttonGrid, 2);
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            addBtn = new Button
            {
                ImageSource = "plus_light_green_25.png",
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.End,
                BackgroundColor = Color.Transparent
            };
            addBtn.Clicked += addBtn_Clicked;
            Grid.SetColumn(addBtn, 0);
            buttonGrid.Children.Add(addBtn);

            removeBtn = new Button
            {
                ImageSource = "clear1_25",
                Text = "",
                WidthRequest = 30,
                BackgroundColor = Color.Transparent
            };
            removeBtn.Clicked += removeBtn_Clicked;
            Grid.SetColumn(removeBtn, 1);
            buttonGrid.Children.Add(removeBtn);

            cancelBtn = new Button
            {
                Text = AppResources.Cancel,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent
            };
            cancelBtn.Clicked += cancelBtn_Clicked;
            var cancelFrame = MakeButtonFrame(cancelBtn);
            Grid.SetColumn(cancelFrame, 2);
            buttonGrid.Children.Add(cancelFrame);

            okBtn = new Button
            {
                Text = AppResources.Ok,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent
            };
            okBtn.Clicked += okBtn_Clicked;
            var okFrame = MakeButtonFrame(okBtn);
            Grid.SetColumn(okFrame, 3);
            buttonGrid.Children.Add(okFrame);

            pageGrid.Children.Add(buttonGrid);

            Content = pageGrid;
        }

        /// <summary>
        /// Section header spanning the whole table row
        /// </summary>
        private Frame MakeHeaderFrame(int row, string text)
        {
            var frame = new Frame
            {
                CornerRadius = 10,
                BackgroundColor = Color.SteelBlue,
                Padding = new Thickness(10, 0, 0, 0),
                Margin = new Thickness(0),
                Content = new Label
                {
                    Text = text,
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Yellow,
                    VerticalOptions = LayoutOptions.Center
                }
            };
            // The header spans all three table columns. The caller adds the frame to the grid, and
            // this method only sets its attached row and column values.
            Grid.SetRow(frame, row);
            Grid.SetColumn(frame, 0);
            Grid.SetColumnSpan(frame, 3);
            return frame;
        }

        /// <summary>
        /// Nutrient name in a colored frame and its amount entry beside it
        /// </summary>
        private Label AddNutrientRow(Grid grid, int row, string name, Color color, Entry entry,
            EventHandler<FocusEventArgs> focused, EventHandler<FocusEventArgs> unfocused)
        {
            var label = new Label
            {
                Text = name,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = 15
            };
            var frame = new CustomFrame
            {
                BackgroundColor = color,
                Padding = new Thickness(10, 0, 0, 0),
                Margin = new Thickness(0),
                Content = label
            };
            // Read as CornerRadius(topLeft, topRight, bottomLeft, bottomRight), the value (15, 0,
            // 15, 0) gives a radius only to the left-hand corners.
            frame.SetValue(CustomFrame.CornerRadiusProperty, new CornerRadius(15, 0, 15, 0));
            Grid.SetRow(frame, row);
            Grid.SetColumn(frame, 0);
            grid.Children.Add(frame);

            // Every amount entry gets a numeric keyboard and right-aligned text here. A
            // WidthRequest set by the caller, as on nTxt, is left as it was.
            entry.Keyboard = Keyboard.Numeric;
            entry.HorizontalTextAlignment = TextAlignment.End;
            // Handlers are added, not replaced, so calling this twice for the same entry would run
            // each handler twice.
            entry.Unfocused += unfocused;
            entry.Focused += focused;
            Grid.SetRow(entry, row);
            Grid.SetColumn(entry, 1);
            grid.Children.Add(entry);

            // Returning the label lets the caller restyle it, as is done for magnesium and sulfur,
            // whose labels get a gold background inside their gold frames.
            return label;
        }

        /// <summary>
        /// Rounded frame around a text button
        /// </summary>
        private Frame MakeButtonFrame(Button button)
        {
            return new Frame
            {
                CornerRadius = 20,
                Padding = new Thickness(1),
                Margin = new Thickness(0),
                BackgroundColor = Color.LightSkyBlue,
                Content = button
            };
        }

        //------------------------------
        // Called each time the page becomes visible
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Running the sync on each appearance refreshes the globals from whatever the entries
            // hold at that moment.
            ProcessAllNutrientEntryViews();
        }
        /// <summary>
        /// Make table views for fast searching and sync with globals
        /// </summary>
        private void ProcessAllNutrientEntryViews()
        {
            MakeNutrientEntryViews();
            ViewList_to_Globals();
        }

        private void nameTxt_Unfocused(object sender, FocusEventArgs e)
        {
            // The cast expects an Entry, which holds because this handler is attached only to
            // nameTxt.
            Entry entry = ((Entry)sender);
            // Change field value
            if (entry.Text == null)
                entry.Text = "";
            // At most one star is removed: a leading one if present, otherwise a trailing one. For
            // example, "*Urea*" becomes "Urea*", and " Urea *" loses its last star and is then
            // trimmed to "Urea".
            if (entry.Text.Length > 0 && entry.Text.Substring(0, 1) == "*")
                entry.Text = entry.Text.Remove(0, 1);
            else
                if (entry.Text.Length > 0 && entry.Text.Substring(entry.Text.Length - 1, 1) == "*")
                entry.Text = entry.Text.Remove(entry.Text.Length - 1, 1);
            entry.Text = entry.Text.Trim();

            // update global
            FertilizerGlobals.GlobalFertName = entry.Text;
            // The cleaned name goes to both the global and f.Name, so the two match after the
            // field loses focus.
            f.Name = entry.Text;
        }

        /// <summary>
        /// List all Entry views that contain fertilizer amounts
        /// </summary>
        List<Entry> fertEntryViews;
        /// <summary>
        /// The list is rebuilt on each call, and Clear keeps it at exactly fourteen entries in the
        /// fixed order N, P, K, Ca, Mg, S, Fe, Mn, Zn, Cu, B, Mo, Cl, Ni instead of growing with
        /// every OnAppearing.
        /// </summary>
        private void MakeNutrientEntryViews()
        {
            if (fertEntryViews == null)
                fertEntryViews = new List<Entry>();
            fertEntryViews.Clear();

            fertEntryViews.Add(nTxt);
            fertEntryViews.Add(pTxt);
            fertEntryViews.Add(kTxt);
            fertEntryViews.Add(caTxt);
            fertEntryViews.Add(mgTxt);
            fertEntryViews.Add(sTxt);
            fertEntryViews.Add(feTxt);
            fertEntryViews.Add(mnTxt);
            fertEntryViews.Add(znTxt);
            fertEntryViews.Add(cuTxt);
            fertEntryViews.Add(bTxt);
            fertEntryViews.Add(moTxt);
            fertEntryViews.Add(clTxt);
            fertEntryViews.Add(niTxt);
        }
        //-------------------
        private void ViewList_to_Globals()
        {
            // The name is copied as typed, without the star stripping and trimming that
            // nameTxt_Unfocused does.
            FertilizerGlobals.GlobalFertName = nameTxt.Text;
            // ParseAmount turns null text from a never-edited field into 0. The stored value is
            // not rounded.
            FertilizerGlobals.GlobalFertNitrogen = ParseAmount(nTxt.Text);
            FertilizerGlobals.GlobalFertPhosphorus = ParseAmount(pTxt.Text);
            FertilizerGlobals.GlobalFertPotassium = ParseAmount(kTxt.Text);
            FertilizerGlobals.GlobalFertCalcium = ParseAmount(caTxt.Text);
            FertilizerGlobals.GlobalFertMagnesium = ParseAmount(mgTxt.Text);
            FertilizerGlobals.GlobalFertSulfur = ParseAmount(sTxt.Text);
            FertilizerGlobals.GlobalFertIron = ParseAmount(feTxt.Text);
            FertilizerGlobals.GlobalFertManganese = ParseAmount(mnTxt.Text);
            FertilizerGlobals.GlobalFertZinc = ParseAmount(znTxt.Text);
            FertilizerGlobals.GlobalFertCopper = ParseAmount(cuTxt.Text);
            FertilizerGlobals.GlobalFertBoron = ParseAmount(bTxt.Text);
            FertilizerGlobals.GlobalFertMolybdenum = ParseAmount(moTxt.Text);
            FertilizerGlobals.GlobalFertChlorine = ParseAmount(clTxt.Text);
            FertilizerGlobals.GlobalFertNickel = ParseAmount(niTxt.Text);
        }

        // Empty or badly formatted amounts count as 0
        private static decimal ParseAmount(string text)
        {
            decimal value;
            // TryParse uses the current culture, so "12.5" gives 12.5 only where a point is the
            // decimal separator. Null, empty or non-numeric text fails and gives 0.
            if (decimal.TryParse(text, out value) == false)
                value = 0;
            return value;
        }
    }
}
