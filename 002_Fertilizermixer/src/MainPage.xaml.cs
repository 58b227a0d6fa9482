/*
 * Keeps five fertilizer rows in listContainer and turns their included quantities, plus a filler
 * amount, into a nutrient analysis shown as HTML in outputView. Any row change calls Recal, which
 * sums each element over included rows with a positive quantity and divides by fertilizer plus
 * filler to get percentages. Choosing a total amount calls CalNetTotal, which scales every
 * included row and the filler by one ratio and then calls Recal. Loading a saved set or the
 * default set goes through ClearList, which asks for confirmation only when some row already holds
 * data. The constructor fixes the resource culture first, then builds the rows and controls, and
 * then tries to load three default fertilizers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Fertilizer_mixer.Models;
using System.Globalization;
using Fertilizer_mixer.Resources;
using Xamarin.Essentials;
using Fertilizer_mixer.Helpers;
using Xamarin.Forms.Internals;
using Plugin.StoreReview;

namespace Fertilizer_mixer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Recal sets its four parts to zero at the start of every pass and fills them only when
        /// some included row has a positive quantity.
        /// </summary>
        NPKQ NPKoutPut;
        /// <summary>
        /// After Recal this is fertilizer plus filler. AssignTotalAmount first puts the chosen
        /// target here so that CalNetTotal can scale toward it. ClearOutputScreen sets it to zero.
        /// </summary>
        double TotalQuantity;
        /// <summary>
        /// Filler amount passed to Recal. CalNetTotal scales it along with the rows, a loaded set
        /// replaces it, and ClearOutputScreen sets it to zero.
        /// </summary>
        double ManualFiller;
        double TEFiller;
        int TryCount;
        string LngShort;

        readonly FavoritePage favPage = new FavoritePage();
        /// <summary>
        /// Placed in grid row 3. Its order event starts the mix search against targetN, targetP and
        /// targetK.
        /// </summary>
        readonly FindMixControl findMixControl = new FindMixControl();

        readonly FertListClass fertListDB = new FertListClass();

        TapGestureRecognizer totalAmountImg_tap;
        TapGestureRecognizer fillerImg_tap;
        /// <summary>
        /// The target analysis starts at 15-15-15 and AssignDesiredNPK replaces it. The search runs
        /// only when the three values sum to more than 0 and less than 100.
        /// </summary>
        double targetN = 15.0;
        double targetP = 15.0;
        double targetK = 15.0;

        double ErrorBound = 0.5;

        int NumberOftry = 2;

        /// <summary>
        /// Number of rows built. It also caps how many entries of a saved set are loaded. AddFertM1
        /// fills rows 0 to 2, so at least three rows must exist.
        /// </summary>
        readonly int MaxFertList = 5;


        Units unit = new Units();
        readonly Core core = new Core();

        List<string> fillerHistory = new List<string>();



        /// <summary>
        /// Read once here. At a density of 1.5 or below, Recal adds a stylesheet with smaller fixed
        /// font sizes.
        /// </summary>
        double displayDensity;
        private List<Fertilizer> oFList = new List<Fertilizer>();
        private UnitsClass unitsClass = new UnitsClass();

        public MainPage()
        {
            // The culture is set before any AppResources text is read below, so labels and alerts
            // use the chosen language.
            try
            {
                string lng = Preferences.Get("LANG", "");
                if (lng != "")
                {
                    AppResources.Culture = new CultureInfo(lng);
                    LngShort = lng;
                }
                else
                {
                    // With no stored choice, this run shows English but stores the device
                    // language. On the next launch the first branch then applies that stored code.
                    AppResources.Culture = new CultureInfo("en");
                    LngShort = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                    Preferences.Set("LANG", LngShort);
                }
            }
            catch (Exception)
            {
                // If the stored code cannot build a CultureInfo, English is stored instead, so
                // later launches do not hit the same exception.
                AppResources.Culture = new CultureInfo("en");
                Preferences.Set("LANG", "en");
                LngShort = "en";
            }

            InitializeComponent();

            // The stored list height defaults to 160 and is raised to at least 1, so a stored zero
            // or negative value cannot collapse the area.
            FlistArea.Height = Math.Max(1d, Preferences.Get("LISTHEIGHT", 160d));

            displayDensity = DeviceDisplay.MainDisplayInfo.Density;
            favPage.Owner = this;

            var myAd = new AdMobView()
            {
                AdUnitId = AppConstants.BannerId,
                HeightRequest = 50,
                Margin = 1
            };
            Grid.SetRow(myAd, 6);
            mainFrame.Children.Add(myAd);

            // The rows must exist before AddFertM1 indexes listContainer.Children. Recal and
            // CalNetTotal cast every child to FertMainControl, so the container must hold only
            // these rows.
            CreateEmptyList();


            findMixControl.OnFindMixOrder += FindMixControl_OnFindMixOrder;
            findMixControl.OnDataChangedError += FindMixControl_OnDataChangedError;
            mainFrame.Children.Add(findMixControl);
            Grid.SetRow(findMixControl, 3);

            // ClearOutputScreen sets ManualFiller to zero, so the next line always shows 0.0.
            ClearOutputScreen();

            fillerTxt.Text = ManualFiller.ToString("#,##0.0");
            netTxt.Text = "0.0";

            // This unit name is appended to every amount in the report.
            unit.ShortName = "g";
            QueryConfigure();

            totalAmountImg_tap = new TapGestureRecognizer();
            // AssignTotalAmount is async void and returns at its first await. The image is
            // therefore enabled again as soon as the action sheet opens, not when it closes.
            totalAmountImg_tap.Tapped += (s, e) =>
            {
                totalAmountImg.IsEnabled = false;
                AssignTotalAmount();
                totalAmountImg.IsEnabled = true;
            };
            totalAmountImg.GestureRecognizers.Add(totalAmountImg_tap);
            fillerImg_tap = new TapGestureRecognizer();
            fillerImg_tap.Tapped += (s, e) =>
          {
              fillerImg.IsEnabled = false;
              OpenFillerHistory();
              fillerImg.IsEnabled = true;
          };
            fillerImg.GestureRecognizers.Add(fillerImg_tap);

            // This call is not awaited. If ClearList stops to ask for confirmation, the defaults
            // are assigned after the constructor has finished.
            AddFertM1();
            fillerLb.Text = AppResources.Filler;
            totalAmountLb.Text = AppResources.TotalAmount;
            CheckTopBar();

            // Both handlers are empty, so sleep and resume change nothing on this page.
            MessagingCenter.Subscribe<Fertilizer_mixer.App>(this, "SLEEP", (sender) =>
                {
                });
            MessagingCenter.Subscribe<Fertilizer_mixer.App>(this, "RESUME", (sender) =>
            {
            });

            // The help page opens modally on every launch while OPENHELP is still empty. This page
            // never sets that preference.
            if (Preferences.Get("OPENHELP", "") == "")
            {
                HelpPage hp = new HelpPage(LngShort, "fp");
                Navigation.PushModalAsync(hp);
            }
        }

        private async void FindMixControl_OnDataChangedError(object sender, InputErrorEventArgs e)
        {
            await DisplayAlert(AppResources.Error, e.Info, AppResources.Ok);
        }

        /// <summary>
        /// Both bounds are strict: 15-15-15 sums to 45 and passes, but 0-0-0 or any sum of 100 or
        /// more shows an error. The spinner is hidden after either branch.
        /// </summary>
        private async void FindMixControl_OnFindMixOrder(object sender, EventArgs e)
        {
            if (targetK + targetN + targetP > 0.0 & targetK + targetN + targetP < 100.0)
            {
                HtmlWebViewSource html = new HtmlWebViewSource
                {
                    Html = "<html><body><b>Finding....</b></body></html>"
                };
                outputView.Source = html;
                aiLayout.IsVisible = true;
                ai.IsRunning = true;
                // The short delay lets the "Finding" text and spinner appear before DoFindMixing
                // is called.
                await Task.Delay(100);
                DoFindMixing();
            }
            else await DisplayAlert(AppResources.Error, "N-P-K " + AppResources.ValueError, AppResources.Ok);
            aiLayout.IsVisible = false;
            ai.IsRunning = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        void CheckTopBar()
        {
            // Scrollable distance is content width minus viewport width. When the content fits,
            // this is zero or less, the check below is met at ScrollX 0, and both arrows hide.
            double scrollViewWidth = topbarScroll.ContentSize.Width - topbarScroll.Width;
            if (topbarScroll.ScrollX >= scrollViewWidth) rightArrow.IsVisible = false;
            else rightArrow.IsVisible = true;
            if (topbarScroll.ScrollX == 0) leftArrow.IsVisible = false;
            else leftArrow.IsVisible = true;
        }

        private async void AssignTotalAmount()
        {
            // The choice only parses when it is a number, so Cancel or dismissing the sheet leaves
            // nothing applied. The choices are invariant text, so "10,000" is ten thousand anywhere.
            if (double.TryParse(await DisplayActionSheet("Selecte value", cancel: "Cancel", null,
                "10", "25", "50", "100", "250", "500", "1000", "1500", "2000", "2500", "5000", "10,000"), NumberStyles.Number, CultureInfo.InvariantCulture, out TotalQuantity))
            {
                // Shows the target right away. CalNetTotal then rescales the rows, and its Recal
                // replaces this text with the actual mix total.
                netTxt.Text = TotalQuantity.ToString("0.0");
                CalNetTotal();
            }
        }

        private void UpdateLng()
        {
        }

        void CreateEmptyList()
        {
            for (int i = 0; i < MaxFertList; i++)
            {
                // Row ids run from 1 to 5. Every row shares one fertilizer database and reports to
                // the same two handlers.
                FertMainControl hf0 = new FertMainControl(id: (i + 1))
                {
                    FertDB = fertListDB,
                    bkgColor = Color.BlanchedAlmond
                };
                hf0.OnDataChanged += Hf_OnDataChanged;
                hf0.OnDataChangedError += Hf_OnDataChangedError;

                listContainer.Children.Add(hf0);
            }

        }

        private async void Hf_OnDataChangedError(object sender, FertEventArgs e)
        {
            // Info.Id is the row number set in CreateEmptyList, so the alert names the row that
            // failed.
            await DisplayAlert(AppResources.Alert, AppResources.Fertilizer + " #" + e.Info.Id.ToString() + " " + AppResources.ValueError, AppResources.Ok);
        }

        private void Hf_OnDataChanged(object sender, EventArgs e)
        {
            // Any change in any row recomputes the whole report with the current filler.
            Recal(ManualFiller);
        }

        /// <summary>
        /// The number of decimals shrinks as the value grows: 1234.5 gives "1,234.5", 2.5 gives
        /// "2.5", and 0.01234 gives "0.0123". Zero and negative values give "0.0".
        /// </summary>
        string NumberToString(double value)
        {
            if (value >= 10) return value.ToString("#,##0.0");
            else if (value < 10 & value >= 1) return value.ToString("#,##0.0#");
            else if (value < 1 & value > 0) return value.ToString("0.0###");
            else return "0.0";
        }

        void Recal(double filler)
        {

            // BaseUrl comes from the platform service so that the relative background image in the
            // body style can load.
            HtmlWebViewSource html = new HtmlWebViewSource
            {
                BaseUrl = DependencyService.Get<IBaseUrl>().Get(),
                Html = "<html>"
            };

            if (displayDensity <= 1.5)
            {
                html.Html += "<head><style>h2{ font-size:18px;  } h3{ font-size:16px;  } h4{ font-size:14px;  } p{ font-size:12px;  }</style></head>";
            }

            html.Html += "<body style =\"background-image: url('npk_192_op.png');   background-repeat: no-repeat;  background-attachment:fixed; background-position: center top; background-color:powderblue;\" > ";

            NPKoutPut.N = 0.0;
            NPKoutPut.P = 0.0;
            NPKoutPut.K = 0.0;
            NPKoutPut.Q = 0;

            double nSum = 0.0;
            double pSum = 0.0;
            double kSum = 0.0;
            double caSum = 0.0;
            double mgSum = 0.0;
            double sSum = 0.0;
            double bSum = 0.0;
            double feSum = 0.0;
            double mnSum = 0.0;
            double znSum = 0.0;
            double cuSum = 0.0;
            double moSum = 0.0;
            double clSum = 0.0;
            double niSum = 0.0;

            double fertSum = 0.0;

            // Starts at 10^12 so the first included quantity replaces it. The smallest included
            // quantity becomes the divisor for the ratio column in the fertilizer list.
            double minIncludedFert = Math.Pow(10, 12);

            for (int i = 0; i < listContainer.Children.Count; i++)
            {
                FertMainControl row = (FertMainControl)listContainer.Children[i];
                Fertilizer onefert = row.GetAll();
                // Only rows that are included and have a positive quantity count. The listing loop
                // below uses the same test, so the list matches these sums.
                if (row.Included & onefert.Quantity > 0)
                {
                    nSum += onefert.QNitrogen;
                    pSum += onefert.QPhosphorus;
                    kSum += onefert.QPotassium;
                    caSum += onefert.QCalcium;
                    mgSum += onefert.QMagnesium;
                    sSum += onefert.QSulfur;
                    feSum += onefert.QFerreous;
                    bSum += onefert.QBoron;
                    mnSum += onefert.QManganese;
                    znSum += onefert.QZinc;
                    cuSum += onefert.QCopper;
                    moSum += onefert.QMolybdenum;
                    clSum += onefert.QChloride;
                    niSum += onefert.QNickel;
                    
                    fertSum += onefert.Quantity;

                    if (onefert.Quantity < minIncludedFert) minIncludedFert = onefert.Quantity;
                }
            }


            // Percentages use fertilizer plus filler as the base. For example, nSum 46 over 300 g
            // of fertilizer with 0 g of filler gives N = 15.3, and adding 100 g of filler drops it
            // to 11.5.
            if (fertSum > 0.0)
            {
                netTxt.IsEnabled = true;
                fillerTxt.IsEnabled = true;
                // Recal also overwrites TotalQuantity and netTxt, so after any recompute they show
                // the actual mix rather than a chosen target.
                TotalQuantity = fertSum + filler;
                NPKoutPut.N = 100 * nSum / TotalQuantity;
                NPKoutPut.P = 100 * pSum / TotalQuantity;
                NPKoutPut.K = 100 * kSum / TotalQuantity;
                NPKoutPut.Q = TotalQuantity;
                netTxt.Text = TotalQuantity.ToString("#,##0.0");

                html.Html += "<h2><b> N-P-K = " + (100 * nSum / TotalQuantity).ToString("0.0") + " - " + (100 * pSum / TotalQuantity).ToString("0.0") + " - " + (100 * kSum / TotalQuantity).ToString("0.0") + "</b></h2>";
                string ListSub = "";
                if (caSum > 0.0) ListSub += "Ca=" + (100 * caSum / TotalQuantity).ToString("0.0##") + ", ";
                if (mgSum > 0.0) ListSub += "Mg=" + (100 * mgSum / TotalQuantity).ToString("0.0##") + ", ";
                if (sSum > 0.0) ListSub += "S=" + (100 * sSum / TotalQuantity).ToString("0.0##") + ", ";
                if (ListSub != "") html.Html += "<P><b>" + AppResources.SecondaryNutrients + "(%)</b><br>" + ListSub + "</p>";
                ListSub = "";
                if (bSum > 0.0) ListSub += "B=" + (100 * bSum / TotalQuantity).ToString("0.0###") + ", ";
                if (feSum > 0.0) ListSub += "Fe=" + (100 * feSum / TotalQuantity).ToString("0.0###") + ", ";
                if (mnSum > 0.0) ListSub += "Mn=" + (100 * mnSum / TotalQuantity).ToString("0.0###") + ", ";
                if (znSum > 0.0) ListSub += "Zn=" + (100 * znSum / TotalQuantity).ToString("0.0###") + ", ";
                if (cuSum > 0.0) ListSub += "Cu=" + (100 * cuSum / TotalQuantity).ToString("0.0###") + ", ";
                if (moSum > 0.0) ListSub += "Mo=" + (100 * moSum / TotalQuantity).ToString("0.0###") + ", ";
                if (clSum > 0.0) ListSub += "Cl=" + (100 * clSum / TotalQuantity).ToString("0.0###") + ", ";
                if (niSum > 0.0) ListSub += "Ni=" + (100 * niSum / TotalQuantity).ToString("0.0###") ;
                if (ListSub != "") html.Html += "<P><b> " + AppResources.MicroNutrients + "(%) </b><br> " + ListSub + " </p>";
                html.Html += "<h3>" + AppResources.FertilizerInUse + " = " + NumberToString(fertSum) + " " + unit.ShortName + ".<br>";
                html.Html += AppResources.FillerAmount + " = " + NumberToString(filler) + " " + unit.ShortName + ".<br>";
                html.Html += AppResources.TotalAmount + " = " + NumberToString(fertSum + filler) + " " + unit.ShortName + ".</h3>";



                html.Html += "<b>" + AppResources.ListInusedFert + " --------</b><br>";
                for (int i = 0; i < listContainer.Children.Count; i++)
                {
                    Fertilizer onefert = ((FertMainControl)listContainer.Children[i]).GetAll();
                    if (((FertMainControl)listContainer.Children[i]).Included & onefert.Quantity > 0)
                    {
                        // The bracketed figure is quantity divided by the smallest included
                        // quantity. Rows of 100 and 50 show 2.0 and 1.0.
                        html.Html += "<i> - " + onefert.NPKName + " = " + onefert.Quantity.ToString("#,##0.0") + " " + unit.ShortName + " (" + (onefert.Quantity / minIncludedFert).ToString("#0.0") + ")</i><br>";
                    }
                }

                html.Html += "<br>";

                // This block lists absolute element amounts in the page unit rather than
                // percentages.
                ListSub = "<b>" + AppResources.ListElementQuan + " (" + AppResources.Unit + " = " + unit.ShortName + ".)</b><br>";
                if (nSum > 0.0) ListSub += AppResources.Nitrogen + " = " + NumberToString(nSum) + "<br>";
                if (pSum > 0.0) ListSub += AppResources.Phosphorus + " = " + NumberToString(pSum) + "<br>";
                if (kSum > 0.0) ListSub += AppResources.Potassium + " = " + NumberToString(kSum) + "<br>";
                if (caSum > 0.0) ListSub += AppResources.Calcium + " = " + NumberToString(caSum) + "<br>";
                if (mgSum > 0.0) ListSub += AppResources.Magnesium + " = " + NumberToString(mgSum) + "<br>";
                if (sSum > 0.0) ListSub += AppResources.Sulfur + " = " + NumberToString(sSum) + "<br>";
                if (bSum > 0.0) ListSub += AppResources.Boron + " = " + NumberToString(bSum) + "<br>";
                if (feSum > 0.0) ListSub += AppResources.Iron + " = " + NumberToString(feSum) + "<br>";
                if (mnSum > 0.0) ListSub += AppResources.Manganese + " = " + NumberToString(mnSum) + "<br>";
                if (znSum > 0.0) ListSub += AppResources.Zinc + " = " + NumberToString(znSum) + "<br>";
                if (cuSum > 0.0) ListSub += AppResources.Copper + " = " + NumberToString(cuSum) + "<br>";
                if (moSum > 0.0) ListSub += AppResources.Molybdenum + " = " + NumberToString(moSum) + "<br>";
                if (clSum > 0.0) ListSub += AppResources.Chlorine + " = " + NumberToString(clSum) + "<br>";
                if (niSum > 0.0) ListSub += AppResources.Nickel + " = " + NumberToString(niSum) + "<br>";
                // Total nutrient is the plain sum of all fourteen element amounts.
                ListSub += "-- " + AppResources.Totalnutrient + ": " + NumberToString(nSum + pSum + kSum + caSum + mgSum + sSum + bSum + feSum + mnSum + znSum + cuSum + moSum + clSum + niSum) + "<br>";
                html.Html += ListSub + "</body></html>";

                outputView.Source = html;
            }
            else
            {
                // With no included positive quantity, the report is blanked, and ManualFiller,
                // TotalQuantity and the filler history are reset as well.
                ClearOutputScreen();
            }
        }


        /// <summary>
        /// The values are only stored. No recompute or search runs until the find order arrives.
        /// </summary>
        public void AssignDesiredNPK(float n, float p, float k)
        {
            targetN = n;
            targetP = p;
            targetK = k;
        }

        async void CalNetTotal()
        {
            double SumUp = 0.0;
            for (int i = 0; i < listContainer.Children.Count; i++)
            {
                Fertilizer oneF = ((FertMainControl)listContainer.Children[i]).GetAll();
                if (((FertMainControl)listContainer.Children[i]).Included & oneF.Quantity > 0) SumUp += oneF.Quantity;
            }
            if (SumUp > 0.0)
            {
                // One ratio scales rows and filler alike, so proportions and percentages stay the
                // same. Rows of 100, 100 and 100 with no filler and a target of 600 give a ratio
                // of 2 and rows of 200 each.
                double ratio = TotalQuantity / (SumUp + ManualFiller);
                for (int i = 0; i < listContainer.Children.Count; i++)
                {
                    Fertilizer oneF = ((FertMainControl)listContainer.Children[i]).GetAll();
                    if (((FertMainControl)listContainer.Children[i]).Included & oneF.Quantity > 0) ((FertMainControl)listContainer.Children[i]).Quantity = (oneF.Quantity * ratio);
                }
                // A zero filler stays zero. Only a positive filler is scaled.
                if (ManualFiller > 0.0)
                {
                    ManualFiller = ManualFiller * ratio;
                    fillerTxt.Text = ManualFiller.ToString("#,##0.0");
                }
                Recal(ManualFiller);
            }
            else
            {
                // Nothing is included with a positive quantity, so there is nothing to scale. The
                // report is cleared and the user is told the data is empty.
                ClearOutputScreen();
                await DisplayAlert(AppResources.Alert, AppResources.DataEmpty, AppResources.Ok);
            }
        }

        /// <summary>
        /// Sums TotalElements over every row, whether or not it is included, so any filled row
        /// counts as data.
        /// </summary>
        bool HaveData()
        {
            double allF = 0.0;
            for (int i = 0; i < listContainer.Children.Count; i++)
            {
                allF += ((FertMainControl)listContainer.Children[i]).TotalElements;
            }
            if (allF > 0.0) return true;
            else return false;
        }

        /// <summary>
        /// Returns true when there is no data, or when the user agrees to remove it. Returns false
        /// only when the user declines.
        /// </summary>
        async Task<bool> CheckData()
        {
            if (HaveData())
            {
                if (await DisplayAlert(AppResources.Warning, AppResources.AreYouSureToRemoveExistingData, AppResources.Yes, AppResources.No))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Every row is cleared only after CheckData agrees. The slot label and report are reset as
        /// well.
        /// </summary>
        async Task<bool> ClearList()
        {
            if (await CheckData())
            {
                for (int i = 0; i < listContainer.Children.Count; i++)
                {
                    ((FertMainControl)listContainer.Children[i]).Clear();
                }
                slotNameLb.Text = "-";
                ClearOutputScreen();
                return true;
            }
            else
            {
                return false;
            }
        }

        private void ClearOutputScreen()
        {
            fillerHistory.Clear();
            ManualFiller = 0.0;
            TotalQuantity = 0.0;
            fillerTxt.Text = ManualFiller.ToString("0.0");
            netTxt.Text = TotalQuantity.ToString("0.0");
            netTxt.IsEnabled = false;
            fillerTxt.IsEnabled = false;


            HtmlWebViewSource html = new HtmlWebViewSource
            {
                Html = "<html><body style =\"background-image: url('npk_192_op.png');   background-repeat: no-repeat;  background-attachment:fixed; background-position: center top; background-color:powderblue;\" > </body></html>"
            };
            outputView.Source = html;
        }

        public void SetSlotName(string slotname, string fertname)
        {
            slotNameLb.Text = slotname + ": " + fertname;
        }

        /// <summary>
        /// Rows are cleared first and then filled from the set in order. Entries beyond MaxFertList
        /// are ignored, and each Id is rewritten to its row position. If FSet is null, the rows
        /// stay cleared and the label resets to "-".
        /// </summary>
        public async void AssignFertilizerSet(FertilizerSet fs, string slotname, string fertname)
        {
            if (await ClearList())
            {
                if (fs.FSet != null)
                {
                    for (int i = 0; i < Math.Min(MaxFertList, fs.FSet.Count); i++)
                    {
                        Fertilizerx f = fs.FSet[i];
                        f.Id = i + 1;
                        ((FertMainControl)listContainer.Children[i]).Assign(f);
                    }
                    // The set's filler replaces the current one before Recal, so the report
                    // includes it.
                    ManualFiller = fs.Filler;
                    fillerTxt.Text = ManualFiller.ToString("#,##0.0");
                    Recal(ManualFiller);
                    slotNameLb.Text = slotname + ": " + fertname;
                }
                else
                {
                    slotNameLb.Text = "-";
                }
            }
        }

        /// <summary>
        /// Looks up three fertilizers by their analysis name and puts 100 of each, included, into
        /// the first three rows. Nothing is assigned if the user declines to clear existing data.
        /// </summary>
        private async Task AddFertM1()
        {
            if (await ClearList())
            {
                Fertilizerx f1 = fertListDB.GetFert("46-0-0");
                f1.Id = 1;
                f1.Quantity = 100;
                f1.Included = true;
                ((FertMainControl)listContainer.Children[0]).Assign(f1);

                Fertilizerx f2 = fertListDB.GetFert("18-46-0");
                f2.Quantity = 100;
                f2.Included = true;
                f2.Id = 2;
                ((FertMainControl)listContainer.Children[1]).Assign(f2);

                Fertilizerx f3 = fertListDB.GetFert("0-0-60");
                f3.Quantity = 100;
                f3.Included = true;
                f3.Id = 3;
                ((FertMainControl)listContainer.Children[2]).Assign(f3);
            }
        }
    }
}
