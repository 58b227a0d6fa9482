/*
 * Event handlers and helpers for the main mixing page. Preset buttons refill the fertilizer rows
 * and recalculate. The auto button checks the target N-P-K and runs DoFindMixing and then DoBlend,
 * which loads the usable rows into core and retries the blend with wider error bounds. The outcome
 * goes to FinishedMixResult, or into a failure report built inside DoBlend. FinishedMixResult
 * copies the computed quantities back into the rows, uses CalNPK to derive the grade and a filler
 * amount, and renders an HTML report into outputView. The fields oFList, ManualFiller,
 * TotalQuantity, NPKoutPut and the targets are shared with the net, filler, save, export and unit
 * handlers, and the targets and unit are persisted in Preferences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Resources;
using System.Globalization;
using Xam.Plugin;
using Fertilizer_mixer.Resources;
using Fertilizer_mixer.Helpers;
using Forms9Patch;
using Xamarin.Essentials;

namespace Fertilizer_mixer
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Loads a three-row preset, but only when ClearList reports success, and needs at least
        /// three rows in listContainer. Each row gets quantity 100, Included true and an Id equal
        /// to its row index plus one. FinishedMixResult and DoBlend rely on that Id when they map
        /// core results back to rows through Id - 1.
        /// </summary>
        private async Task AddFertM2()
        {
            if (await ClearList())
            {
                // 46-0-0
                Fertilizerx vfert = fertListDB.GetFert("46-0-0");
                fertListDB.SetState(vfert.Name, true);
                vfert.Quantity = 100;
                vfert.Id = 1;
                vfert.Included = true;
                (listContainer.Children[0] as FertMainControl).Assign(vfert);
                // 12-61-0
                Fertilizerx vfert2 = fertListDB.GetFert("12-61-0");
                fertListDB.SetState(vfert2.Name, true);
                vfert2.Quantity = 100;
                vfert2.Id = 2;
                vfert2.Included = true;
                (listContainer.Children[1] as FertMainControl).Assign(vfert2);

                // 0-0-50
                Fertilizerx vfert3 = fertListDB.GetFert("0-0-50");
                fertListDB.SetState(vfert3.Name, true);
                vfert3.Quantity = 100;
                vfert3.Id = 3;
                vfert3.Included = true;
                (listContainer.Children[2] as FertMainControl).Assign(vfert3);
            }
        }

        /// <summary>
        /// Same pattern as AddFertM2, but with five rows, so listContainer must hold at least five
        /// children. Ids 1 to 5 line up with row indices 0 to 4.
        /// </summary>
        private async Task AddFertM3()
        {
            if (await ClearList())
            {
                // 46-0-0
                Fertilizerx vfert = fertListDB.GetFert("46-0-0");
                fertListDB.SetState(vfert.Name, true);
                vfert.Quantity = 100;
                vfert.Id = 1;
                vfert.Included = true;
                (listContainer.Children[0] as FertMainControl).Assign(vfert);
                // 12-61-0
                Fertilizerx vfert2 = fertListDB.GetFert("12-61-0");
                fertListDB.SetState(vfert2.Name, true);
                vfert2.Quantity = 100;
                vfert2.Id = 2;
                vfert2.Included = true;
                (listContainer.Children[1] as FertMainControl).Assign(vfert2);

                // 0-0-60
                Fertilizerx vfert3 = fertListDB.GetFert("0-0-60");
                fertListDB.SetState(vfert3.Name, true);
                vfert3.Quantity = 100;
                vfert3.Id = 3;
                vfert3.Included = true;
                (listContainer.Children[2] as FertMainControl).Assign(vfert3);

                // 15-0-0
                Fertilizerx vfert4 = fertListDB.GetFert("15-0-0");
                vfert4.Quantity = 100;
                vfert4.Id = 4;
                vfert4.Included = true;
                (listContainer.Children[3] as FertMainControl).Assign(vfert4);

                // 0-0-22S22Mg11
                Fertilizerx vfert5 = fertListDB.GetFert("0-0-22S22Mg11");
                vfert5.Quantity = 100;
                vfert5.Id = 5;
                vfert5.Included = true;
                (listContainer.Children[4] as FertMainControl).Assign(vfert5);
            }
        }

        private async void m1Btn_Clicked(object sender, EventArgs e)
        {
            // The button stays disabled until the preset load and recalculation finish, so a
            // second tap cannot start another ClearList while one is still pending.
            m1Btn.IsEnabled = false;
            // AddFertM1 waits on ClearList, so Recal waits for it and runs on the preset rows.
            await AddFertM1();
            Recal(ManualFiller);
            m1Btn.IsEnabled = true;
        }

        private async void m2Btn_Clicked(object sender, EventArgs e)
        {
            m2Btn.IsEnabled = false;
            await AddFertM2();
            Recal(ManualFiller);
            m2Btn.IsEnabled = true;
        }

        private async void m3Btn_Clicked(object sender, EventArgs e)
        {
            m3Btn.IsEnabled = false;
            await AddFertM3();
            Recal(ManualFiller);
            m3Btn.IsEnabled = true;
        }

        /// <summary>
        /// Validates the net amount text. Empty text becomes "0.0", which parses to 0 and so fails
        /// the rule that the value must be greater than zero. On failure, the text goes back to the
        /// previous TotalQuantity. For example, typing "250" sets TotalQuantity to 250 and then
        /// CalNetTotal runs.
        /// </summary>
        private async void netQuanTextConvert()
        {
            if (netTxt.Text == "")
            {
                netTxt.Text = "0.0";
            }
            bool correct = float.TryParse(netTxt.Text, out float value);
            // Both sides are always evaluated. When parsing fails, value is 0, so either condition
            // alone is enough to reject the input.
            if ((correct == false) | (value <= 0))
            {
                await DisplayAlert(AppResources.Alert, AppResources.NetQuan + " " + AppResources.ValueError, AppResources.Ok);
                netTxt.Text = TotalQuantity.ToString("0.0");
            }
            else
            {
                TotalQuantity = value;
                CalNetTotal();
            }
        }

        /// <summary>
        /// Lets the user pick an earlier filler amount from the entries that fillerQuanTextConvert
        /// records as "filler=N - P - K". An empty history shows an information alert instead.
        /// </summary>
        private async void OpenFillerHistory()
        {
            if (fillerHistory.Count > 0)
            {
                string res = await DisplayActionSheet("Selecte value", "Cancel", null, fillerHistory.ToArray());
                if (res != null)
                {
                    // Only the text before '=' is used. Any choice that does not split into
                    // exactly two parts, such as the cancel label, is ignored.
                    string[]parts = res.Split('=');
                    if(parts.Length == 2)
                    {
                        fillerTxt.Text = parts[0];
                        bool correct = float.TryParse(fillerTxt.Text, out float value);
                        // Zero is accepted for the filler, unlike the net amount, because only
                        // negative values are rejected.
                        if ((correct == false) | (value < 0))
                        {
                            await DisplayAlert(AppResources.Alert, AppResources.Filler + " " + AppResources.ValueError, AppResources.Ok);
                            fillerTxt.Text = "0.0";
                        }
                        else
                        {
                            ManualFiller = value;
                            Recal(ManualFiller);
                        }
                    }
                }
            }
            else
            {
                await DisplayAlert(AppResources.Inform, AppResources.DataEmpty, AppResources.Ok);
            }
        }

        /// <summary>
        /// Validates typed filler. Empty text is treated as 0, and negative or unparsable input is
        /// reset to "0.0" with an alert.
        /// </summary>
        private async void fillerQuanTextConvert()
        {
            if (fillerTxt.Text == "")
            {
                fillerTxt.Text = "0.0";
            }
            bool correct = float.TryParse(fillerTxt.Text, out float value);
            if ((correct == false) | (value < 0))
            {
                await DisplayAlert(AppResources.Alert, AppResources.Filler + " " + AppResources.ValueError, AppResources.Ok);
                fillerTxt.Text = "0.0";
            }
            else
            {
                // History grows only when the value actually changes, and it stores the outgoing
                // filler with the current NPKoutPut grade. For example, with filler 50 and
                // NPKoutPut 12-8-10, typing 80 adds "50.0=12.0 - 8.0 - 10.0". ManualFiller then
                // becomes 80.
                if(value != ManualFiller)
                {
                    fillerHistory.Add(ManualFiller.ToString("#,##0.0") + "=" + NPKoutPut.N.ToString("0.0") + " - " + NPKoutPut.P.ToString("0.0") + " - " + NPKoutPut.K.ToString("0.0"));
            }

                ManualFiller = value;
                Recal(ManualFiller);
            }
        }

        private void fillerTxt_Completed(object sender, EventArgs e)
        {

        }

        private async void autoBtn_Clicked(object sender, EventArgs e)
        {
            // This guard uses the target fields as they currently stand. DoFindMixing reads fresh
            // values from findMixControl and checks them again.
            if (((targetK + targetN + targetP) > 0) & ((targetK + targetN + targetP) < 100))
            {
                outputView.Source = new HtmlWebViewSource
                {
                    Html = "<html><body><b>Finding....</b></body></html>"
                };
                aiLayout.IsVisible = true;
                ai.IsRunning = true;
                // The short delay yields to the UI so the "Finding" text and the spinner can be
                // drawn before the calculation runs.
                await Task.Delay(100);
                // DoFindMixing is not awaited. It runs synchronously up to its first await, and
                // the indicator is hidden right after that point.
                DoFindMixing();
            }
            else
            {
                await DisplayAlert(AppResources.Error, "N-P-K "+AppResources.ValueError, AppResources.Ok);
            }
            aiLayout.IsVisible = false;
            ai.IsRunning = false;
        }

        /// <summary>
        /// Sums the per-item nutrient amounts and quantities over oFList, then divides each
        /// nutrient by the fertilizer total plus filler and multiplies by 100. For example,
        /// QNitrogen values 46 and 12 with a total quantity of 200 and filler 0 give N = 100*58/200
        /// = 29. An empty list or a zero total returns all zeros, and Q never includes the filler.
        /// </summary>
        private NPKQ CalNPK(double filler)
        {
            NPKQ res = new NPKQ()
            {
                N = 0,P=0,K=0,Q=0
            };
            double Net = 0.0;
            double Phos = 0.0;
            double Pots = 0.0;
            double totalQ = 0;
            if (oFList.Count > 0)
            {
                for (int k = 0; k < oFList.Count; k++)
                {
                    Net += oFList[k].QNitrogen;
                    Phos += oFList[k].QPhosphorus;
                    Pots += oFList[k].QPotassium;
                    totalQ += oFList[k].Quantity;
                }
                if (totalQ > 0)
                {
                    res.N = 100 * Net / (totalQ + filler);
                    res.P = 100 * Phos / (totalQ + filler);
                    res.K = 100 * Pots / (totalQ + filler);
                    res.Q = totalQ;
                }
            }
            return res;
        }

        /// <summary>
        /// A negative result only resets the filler. Zero or more means the blend succeeded, and 2
        /// additionally adds the ratio-matched note.
        /// </summary>
        private void FinishedMixResult(int res)
        {
            if(res>= 0)
            {
                HtmlWebViewSource htmlSource = new HtmlWebViewSource
                {
                    Html = "<html><body style =\"background-image: url('npk_192_op.png');   background-repeat: no-repeat;  background-attachment:fixed; background-position: center top; background-color:powderblue;\" > "
                };

                if (res == 2)
                {
                    htmlSource.Html += "<B>"+AppResources.RatioMatched+"..</B><br>";
                }
                // oFList is rebuilt from core so that CalNPK works with the quantities core
                // computed. Each row's displayed quantity is updated through Id - 1.
                oFList.Clear();
                // minq starts as a large sentinel and ends as the smallest positive quantity. The
                // ingredient list divides by it to show ratios: quantities 100 and 50 print as 2.0
                // and 1.0.
                double minq = 10000000;
                for (int i = 0; i < core.NumberFertilizer; i++)
                {
                    Fertilizer vf = core.GetFertilizer(i);
                    oFList.Add(vf);

                    (listContainer.Children[vf.Id - 1] as FertMainControl).Quantity = vf.Quantity;
                    if ((vf.Quantity > 0) & (vf.Quantity < minq))
                    {
                        minq = vf.Quantity;
                    }
                }
                // This is the grade of the fertilizers alone, with no filler added.
                NPKQ result = CalNPK(0);
                htmlSource.Html += "<b>" +AppResources.Result+ " N-P-K = " +result.N.ToString("0.0") +" - "+ result.P.ToString("0.0")+" - " + result.K.ToString("0.0") + "</b><br>";
                //check N-P-K is out of setting bound 
                double[] seterror = new double[3];
                if (targetN > 0)
                {
                    // Q*N/targetN is the total mass at which this nutrient would sit exactly at
                    // its target. For example, Q=300 at N=20 with target 15 gives 400.
                    seterror[0] = 100 * (result.Q * result.N / 100) / targetN;
                }
                else
                {
                    seterror[0] = 0;
                }

                if (targetP > 0)
                {
                    seterror[1] = 100 * (result.Q * result.P / 100) / targetP;
                }
                else
                {
                    seterror[1] = 0;
                }

                if (targetK > 0)
                {
                    seterror[2] = (100 * (result.Q * result.K / 100)) / targetK;
                }
                else
                {
                    seterror[2] = 0;
                }

                // Averages only the positive entries, so nutrients with a zero target take no
                // part. Subtracting Q gives the filler needed: three entries of 400 with Q=300
                // give 100. A result of zero or less means no filler is added.
                double averageSE = 0;
                int cntSE = 0;
                for (int ic = 0; ic < 3; ic++)
                {
                    if (seterror[ic] > 0)
                    {
                        averageSE = averageSE + seterror[ic];
                        cntSE++;
                    }
                }
                if (cntSE > 0)
                {
                    averageSE = averageSE / cntSE;
                }
                averageSE = averageSE - result.Q;
                //end check

                if (averageSE > 0)
                {
                    //recheck npkq
                    result = CalNPK(averageSE + TEFiller);
                    //have formula with filler
                    NPKoutPut.N = result.N;
                    // NPKoutPut holds the grade from CalNPK(averageSE + TEFiller), so it includes
                    // TEFiller. The filler shown and kept in ManualFiller is averageSE alone.
                    // NPKoutPut feeds the save title, the image file name and the filler history.
                    NPKoutPut.P = result.P;
                    NPKoutPut.K = result.K;
                    NPKoutPut.Q = result.Q;

                    htmlSource.Html += "<br><b>" +AppResources.FormulaWithFiller+ "...</b><br>";
                    htmlSource.Html += "<b>N-P-K = " + result.N.ToString("0.0") + " - " + result.P.ToString("0.0") + " - " + result.K.ToString("0.0") + "</b><br><br>";
                    htmlSource.Html += "<b>" +AppResources.FillerAmount+ " = " + NumberToString(averageSE) + "</b>";
                    fillerTxt.Text = NumberToString(averageSE);
                    ManualFiller = averageSE;

                }
                else
                {
                    // In this branch NPKoutPut keeps whatever value it had before.
                    ManualFiller = 0;
                    fillerTxt.Text = "0.0";
                }
                // The net and filler inputs become editable once a result exists.
                netTxt.IsEnabled = true;
                fillerTxt.IsEnabled = true;
                // The net total is fertilizer plus filler; the no-filler branch set the filler to 0.
                TotalQuantity = ManualFiller + result.Q;
                netTxt.Text = TotalQuantity.ToString("#,##0.0");
                htmlSource.Html += "<br><b>" +AppResources.FertQuan+ " = " + result.Q.ToString("#,##0.0") + "</b><br>";
                htmlSource.Html += "<b>" +AppResources.TotalAmount+ " = " + (ManualFiller + result.Q).ToString("#,##0.0") + "</b><br>";

                htmlSource.Html += "<br><b>" + AppResources.ListInusedFert + " --------</b><br>";
                // Only ingredients with a positive quantity are listed. Each one shows its amount
                // in the chosen unit and its ratio to minq.
                for (int j = 0; j < oFList.Count; j++)
                {
                    if (oFList[j].Quantity > 0)
                    {
                        htmlSource.Html += "<i>#" + oFList[j].Id.ToString() + ") " + oFList[j].NPKName + "  " + AppResources.Amount+ " = " + oFList[j].Quantity.ToString("##0.0") + " " + unit.ShortName + " (" + (oFList[j].Quantity / minq).ToString("0.0") + ")</i><br>";
                    }
                }
                htmlSource.Html += "<br>"+AppResources.NextEnterNetAmount;

                htmlSource.Html += "</html></body>";
                outputView.Source = htmlSource;
            }
            else
            {
                ManualFiller = 0;
                fillerTxt.Text = "0";
            }
        }

        /// <summary>
        /// Clears core and adds a new Fertilizer for each row that is included and has
        /// TotalElements above zero. It copies the nutrient values and sets the quantity to 0,
        /// leaving core to compute the amounts.
        /// </summary>
        private async void DoBlend()
        {
            int FindResult = -1;
            core.Clear();
            for (int i = 0; i < listContainer.Children.Count; i++)
            {
                if (((listContainer.Children[i] as FertMainControl).Included) & ((listContainer.Children[i] as FertMainControl).TotalElements > 0))
                {
                    Fertilizer dc = (listContainer.Children[i] as FertMainControl).GetAll();
                    Fertilizer vf = new Fertilizer(dc.Id)
                    {
                        Nitrogen = dc.Nitrogen,
                        Phosphorus = dc.Phosphorus,
                        Potassium = dc.Potassium,
                        Included = dc.Included,
                        Quantity = 0,

                    };
                    core.AddFertilizer(vf);
                }
            }
            // TryCount starts at 0, set by DoFindMixing. The error bound is 1, then 10, then 15
            // for every attempt after that, up to NumberOftry. The first non-negative result ends
            // the loop.
            while (TryCount < NumberOftry)
            {
                switch (TryCount)
                {
                    case (0):
                        {
                            ErrorBound = 1;
                            break;
                        }
                    case 1:
                        {
                            ErrorBound = 10;
                            break;
                        }
                    case 2:
                        {
                            ErrorBound = 15;
                            break;
                        }
                    default:
                        {
                            ErrorBound = 15;
                            break;
                        }
                }
                // With no usable fertilizers the loop stops after an alert. FindResult is still
                // -1, so the failure report below is also produced.
                if (core.NumberFertilizer > 0)
                {
                    FindResult = core.DoBlending(targetN, targetP, targetK, ErrorBound, 0);

                    if (FindResult >= 0)
                    {

                        FinishedMixResult(FindResult);
                        break;
                    }
                    else
                    {
                        TryCount++;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.MixingFailed, AppResources.LessNumberFert, AppResources.Ok);
                    break;
                }
            }
            // The failure report shows the closest grade from whatever quantities core holds after
            // the last attempt, and -5 adds an extra message. The net text shows the
            // fertilizer-only total, and the filler is reset to 0.
            if (FindResult < 0)
            {
                oFList.Clear();
                for (int i = 0; i < core.NumberFertilizer; i++)
                {
                    Fertilizer vf = core.GetFertilizer(i);
                    (listContainer.Children[vf.Id - 1] as FertMainControl).Quantity = vf.Quantity;
                    oFList.Add(vf);
                }
                NPKQ result = CalNPK(0);

                HtmlWebViewSource htmlSource = new HtmlWebViewSource
                {
                    Html = "<html><body style =\"background-image: url('npk_192_op.png');   background-repeat: no-repeat;  background-attachment:fixed; background-position: center top; background-color:#FFE738;\"> "
                };
                htmlSource.Html += "<h3 style=color: Red; >" + AppResources.FailedToCalculateMixing+ "</h3>";
                if (FindResult==-5)
                {
                    htmlSource.Html += "<b>"+AppResources.InappropriateFertilizersListToMix+"</b><br>";
                }
                htmlSource.Html += "<b>*** " +AppResources.ThisFertListCantGiveYouDesiredFormula+ "</b>";
                htmlSource.Html += "<br><br>"+AppResources.ClosestResult+" N-P-K = " + result.N.ToString("0.0") +" - "+ result.P.ToString("0.0") +" - "+ result.K.ToString("0.0");              
                netTxt.Text = result.Q.ToString("0.0");

                htmlSource.Html += "</html></body>";
                outputView.Source = htmlSource;

                ManualFiller = 0;
                fillerTxt.Text = "0";
            }
        }

        /// <summary>
        /// The result of ClearList is ignored here.
        /// </summary>
        private async void clearAllBtn_Clicked(object sender, EventArgs e)
        {
            await ClearList();
        }

        private async void openBtn_Clicked(object sender, EventArgs e)
        {
            openBtn.IsEnabled = false;
            // Opens the data slot page with mode 0, while saveBtn_Clicked uses 1.
            FertDataSlotPage fertSlotPage = new FertDataSlotPage(this, 0);
            await Navigation.PushModalAsync(fertSlotPage);
            openBtn.IsEnabled = true;
        }

        /// <summary>
        /// Collects every row whose TotalElements is above zero, whether or not it is included,
        /// together with the current filler. When NPKoutPut has a quantity, its grade becomes the
        /// title, so an unblended set gets an empty title.
        /// </summary>
        private async void saveBtn_Clicked(object sender, EventArgs e)
        {
            saveBtn.IsEnabled = false;
            if (HaveData())
            {
                FertDataSlotPage fertSlotPage = new FertDataSlotPage(this, 1);
                FertilizerSet fset = new FertilizerSet();
                for (int i = 0; i < listContainer.Children.Count; i++)
                {
                    if ((listContainer.Children[i] as FertMainControl).TotalElements > 0)
                    {
                        Fertilizerx vFertilizer = (listContainer.Children[i] as FertMainControl).GetAll();
                        fset.FSet.Add(vFertilizer);
                    }
                }
                fset.Filler = ManualFiller;
                fertSlotPage.AssignFertilizerSet = fset;
                if (NPKoutPut.Q > 0)
                {
                    fertSlotPage.FertSetTitle = NPKoutPut.N.ToString("0.0") + " - " + NPKoutPut.P.ToString("0.0") + " - " + NPKoutPut.K.ToString("0.0");
                }
                else
                {
                    fertSlotPage.FertSetTitle = "";
                }
                await Navigation.PushModalAsync(fertSlotPage);
            }
            else
            {
                await DisplayAlert(AppResources.Inform, AppResources.FertEmpty, AppResources.Ok);
            }
            saveBtn.IsEnabled = true;
        }

        public void Resume()
        {

        }

        private async void aboutBtn_Clicked(object sender, EventArgs e)
        {
            aboutBtn.IsEnabled = false;
            AboutPage ap = new AboutPage();
            await Navigation.PushModalAsync(ap);
            aboutBtn.IsEnabled = true;
        }

        /// <summary>
        /// Stores the targets with one decimal. A storage error is shown as an alert instead of
        /// being thrown.
        /// </summary>
        private async void SaveDesiredRate()
        {
            try
            {
                Preferences.Set("DESIRED-N", targetN.ToString("0.0"));
                Preferences.Set("DESIRED-P", targetP.ToString("0.0"));
                Preferences.Set("DESIRED-K", targetK.ToString("0.0"));
            }
            catch(Exception exp)
            {
                await DisplayAlert("Error", exp.Message, "Ok");
            }
        }

        /// <summary>
        /// Loads the saved unit, defaulting to "g", shows it on the unit button, then loads the
        /// targets.
        /// </summary>
        private void QueryConfigure()
        {
            UnitsClass vu = new UnitsClass();
            unit = vu.GetUnit(Preferences.Get("UNIT", "g"));
            fertUnitBtn.Text = unit.ShortName;
            RetriveDesiredRate();
        }

        private void RetriveDesiredRate()
        {
            // Each target defaults to "15" when nothing is stored.
            String strN = Preferences.Get("DESIRED-N", "15");
            String strP = Preferences.Get("DESIRED-P", "15");
            String strK = Preferences.Get("DESIRED-K", "15");

            // If parsing fails, TryParse leaves the target at 0. The values are then pushed into
            // findMixControl.
            double.TryParse(strN, out targetN);
            double.TryParse(strP, out targetP);
            double.TryParse(strK, out targetK);
            findMixControl.AssignDesiredNPK(targetN, targetP, targetK);
        }

        private async void recFertsBtn_Clicked(object sender, EventArgs e)
        {
            RecomendedFormulars recp= new RecomendedFormulars(this);
            await Navigation.PushModalAsync(recp);
        }

        private void OneKBtn_Clicked(object sender, EventArgs e)
        {
            OneKBtn.IsEnabled = false;
            AssignTotalAmount();
            OneKBtn.IsEnabled = true;
        }

        /// <summary>
        /// Exports outputView to PDF only when CheckPermission succeeds. A null result does
        /// nothing, and an error result shows a toast with its text. Otherwise the file path in
        /// Result is shared with a PDF content type. Any exception shows the permission-problem
        /// alert.
        /// </summary>
        private async void toPDFBtn_Clicked(object sender, EventArgs e)
        {
            toPDFBtn.IsEnabled = false;
            if(await CheckPermission())
            {
                try
                {
                    Forms9Patch.ToFileResult pdfResult = await outputView.ToPdfAsync("outputpdf");
                    if (pdfResult != null)
                    {
                        if (pdfResult.IsError)
                        {
                            using (Toast pdfError = Toast.Create("PDF error", pdfResult.Result))
                            {
                            }
                        }
                        else
                        {
                            await Xamarin.Essentials.Share.RequestAsync(new ShareFileRequest
                            {
                                Title = "Result sharing",
                                File = new ShareFile(pdfResult.Result, "Application/pdf")
                            });
                        }
                    }
                }
                catch
                {
                    await DisplayAlert(AppResources.Alert, AppResources.PermissionProblem, AppResources.Ok);

                }
            }
            else
            {
                await DisplayAlert(AppResources.Alert, AppResources.PermissionDenied, AppResources.Ok);
            }
            toPDFBtn.IsEnabled = true;
        }

        /// <summary>
        /// Only checks the current status and never requests permissions. Media, storage write and
        /// storage read must all be Granted for the result to be true.
        /// </summary>
        private async Task<bool> CheckPermission()
        {
            var Mediastatus = await Permissions.CheckStatusAsync<Permissions.Media>();
            var WrStorage = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            var Rstorage = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            if ((Mediastatus==PermissionStatus.Granted) & (WrStorage==PermissionStatus.Granted)& (Rstorage==PermissionStatus.Granted))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The targets from findMixControl overwrite the fields even if they are then rejected.
        /// All-zero targets give an alert and a sum of 100 or more gives a warning. Otherwise the
        /// targets are saved and TryCount is reset, so DoBlend starts at the tightest error bound.
        /// </summary>
        private async void DoFindMixing()
        {
            TargetNPK ntarget =  findMixControl.getTargetValue();
            targetK = ntarget.K;
            targetN = ntarget.N;
            targetP = ntarget.P;
            if ((targetN == 0) & (targetP == 0) & (targetK == 0))
            {
                await DisplayAlert(AppResources.Alert, AppResources.TargetShouldNotBeZero, AppResources.Ok);
            }
            else if ((targetN + targetP + targetK) >= 100)
            {
                await DisplayAlert(AppResources.Warning, AppResources.TotalElementsValueMustLessThan+" 100", AppResources.Ok);
            }
            else
            {
                SaveDesiredRate();
                TryCount = 0;
                DoBlend();
            }

        }

        private async void langBtn_Clicked(object sender, EventArgs e)
        {
            langBtn.IsEnabled = false;
            // The language page receives the current two-letter culture code, or "en" when no
            // culture is set.
            LangSelectPage lsp = new LangSelectPage(AppResources.Culture != null
                              ? AppResources.Culture.TwoLetterISOLanguageName
                              : "en");
            lsp.OnLngChanged += Lsp_OnLngChanged;
            await Navigation.PushModalAsync(lsp);
            langBtn.IsEnabled = true;
        }

        /// <summary>
        /// After the culture object is created, the page refreshes its texts and recalculates with
        /// the current filler. It stores the new code for the help page and resets the two labels
        /// from AppResources.
        /// </summary>
        private void Lsp_OnLngChanged(object sender, LangEventArgs e)
        {
            TranslateExtension te = new TranslateExtension
            {
                Culture = new CultureInfo(e.Lng)
            };
            UpdateLng();
            Recal(ManualFiller);
            LngShort = e.Lng;
            fillerLb.Text = AppResources.Filler;
            totalAmountLb.Text = AppResources.TotalAmount;
        }

        private void helpBtn_Clicked(object sender, EventArgs e)
        {
            helpBtn.IsEnabled = false;
            HelpPage tv = new HelpPage(LngShort, "hp");
            // The push is not awaited, so the button is re-enabled right away rather than after
            // the page opens.
            Navigation.PushModalAsync(tv);
            helpBtn.IsEnabled = true;
        }

        private void findHideBtn_Clicked(object sender, EventArgs e)
        {
            // Toggles the search control and sets its grid row to 49 when shown or 0 when hidden.
            findMixControl.IsVisible = !findMixControl.IsVisible;
            if (findMixControl.IsVisible)
            {
                findFertBarGrid.Height = 49;
            }
            else
            {
                findFertBarGrid.Height = 0;
            }
        }

        private void netTxt_Unfocused(object sender, FocusEventArgs e)
        {
            // Leaving the net field is what triggers validation and recalculation; the same holds
            // for the filler field below.
            netQuanTextConvert();
        }

        private void fillerTxt_Unfocused(object sender, FocusEventArgs e)
        {
            fillerQuanTextConvert();
        }

        private void topbarScroll_Scrolled(object sender, ScrolledEventArgs e)
        {
            ScrollView vScrollView = (sender as ScrollView);
            // fSend is how far the content can scroll. The right arrow hides once the scroll
            // reaches that end, and the left arrow hides at position 0.
            double fSend = vScrollView.ContentSize.Width - vScrollView.Width;
            if (e.ScrollX >= fSend)
            {
                rightArrow.IsVisible = false;
            }
            else
            {
                rightArrow.IsVisible = true;
            }
            if (e.ScrollX == 0)
            {
                leftArrow.IsVisible = false;
            }
            else
            {
                leftArrow.IsVisible = true;
            }
        }

        private void upBtn_Clicked(object sender, EventArgs e)
        {
            // Shrinks the list area by 40 but keeps it at least 1. The new height is saved under
            // LISTHEIGHT.
            FlistArea.Height = Math.Max(1, FlistArea.Height.Value - 40d);
            Preferences.Set("LISTHEIGHT", FlistArea.Height.Value);
        }

        private void downBtn_Clicked(object sender, EventArgs e)
        {
            // Grows the list area by 40, capped at the list's own height and at least 1. The new
            // height is saved under LISTHEIGHT.
            FlistArea.Height = Math.Max(1, Math.Min(listContainer.Height, FlistArea.Height.Value + 40d));
            Preferences.Set("LISTHEIGHT", FlistArea.Height.Value);
        }

        private async void toImgBtn_Clicked(object sender, EventArgs e)
        {
            if (await CheckPermission())
            {
               var webView = new WebView();
                webView.WidthRequest = DeviceDisplay.MainDisplayInfo.Width;
                // The file name is "NPK" followed by the grade when NPKoutPut has a quantity.
                // Otherwise it is followed by a local timestamp built from year, month and day, an
                // underscore, then hour, minute and second.
                string tfilename = "NPK";
                if(NPKoutPut.Q> 0)
                {
                    tfilename += NPKoutPut.N.ToString("0.0") + "-" + NPKoutPut.P.ToString("0.0") + "-" + NPKoutPut.K.ToString("0.0");
                }
                else
                {
                    tfilename += DateTime.Now.Year.ToString("0000")+ DateTime.Now.Month.ToString("00")+DateTime.Now.Day.ToString("00")+"_"+
                        DateTime.Now.Hour.ToString("00")+ DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00");
                }
                
              // A separate WebView at display width, with the print effect applied, renders the
              // same source as outputView for the PNG conversion.
              WebViewPrintEffect.ApplyTo(webView);
                webView.Source = outputView.Source;

                var pngResult = await Forms9Patch.ToPngService.ToPngAsync(webView, tfilename+".png", 1000);
                if (pngResult != null)
                {
                    // An error result shows a toast and returns without sharing. Otherwise the PNG
                    // path is shared.
                    if (pngResult.IsError)
                    {
                        using (Toast pngError = Toast.Create("PNG error", pngResult.Result))
                            return;
                    }
                    await Xamarin.Essentials.Share.RequestAsync(new ShareFileRequest
                    {
                        Title = "NPK mixing result share",
                        File = new ShareFile(pngResult.Result, "image/png")
                    });
                }
            }
            else
            {
                await DisplayAlert(AppResources.Alert, AppResources.PermissionDenied, AppResources.Ok);
            }
        }

        private void fertUnitBtn_Clicked(object sender, EventArgs e)
        {
            // Builds a popup menu with one item per weight unit, each labelled "ShortName-Name".
            // Selecting an item calls QuantityUnitUpdate.
            List<Units> vu = unitsClass.GetWeightUnits();
            if (vu.Count > 0)
            {
                Xam.Plugin.PopupMenu vpm = new Xam.Plugin.PopupMenu();
                vpm.OnItemSelected += QuantityUnitUpdate;
                List<ItemMenu> lmi = new List<ItemMenu>();
                foreach (Units s in vu)
                {
                    lmi.Add(new ItemMenu() { ItemText = s.ShortName + "-" + s.Name });
                }
                vpm.ItemsSource = lmi;
                vpm.ShowPopup(sender as View);
            }
        }

        private void QuantityUnitUpdate(string item)
        {
            // Takes the text before the first '-' as the short name, matching the labels built in
            // fertUnitBtn_Clicked. The unit is saved and the page recalculates so amounts show in
            // that unit.
            string[] instr = item.Split('-');
            unit = unitsClass.GetUnit(instr[0]);
            fertUnitBtn.Text = unit.ShortName;
            Preferences.Set("UNIT", unit.ShortName);
            Recal(ManualFiller);
        }
    }
}
