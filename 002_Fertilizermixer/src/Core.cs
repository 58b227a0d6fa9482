/*
 * Searches for quantities of a set of fertilizers whose blended nitrogen, phosphorus and potassium
 * percentages meet a target. DoBlending stores the targets and the tolerance, then runs
 * FindMatched, a grid search that steps each fertilizer's Quantity like an odometer, first
 * coarsely from 0 to 100 and then finely around the best mix so far. If no mix hits the levels,
 * FindRatioMatched repeats the search but accepts a matching ratio. Both searches write straight
 * into the Fertilizer objects in list and keep their best mix in MostQuan.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Fertilizer_mixer
{
    public class Core
    {
        /// <summary>
        /// Search range of one fertilizer's Quantity for the current pass; a value above Max wraps
        /// back to Min.
        /// </summary>
        public struct MaxMin
        {
            public double Max;
            public double Min; 
        }

        /// <summary>
        /// Slack left under the tolerance for two ratio checks; a mix passes only when both are
        /// zero or more.
        /// </summary>
        public struct Diff
        {
            public double dif1;
            public double dif2;
        }       

        public event EventHandler<InfoEventArgs> OnProgress;
        /// <summary>
        /// The fertilizers being blended; the searches overwrite each one's Quantity, so results
        /// are read back from these objects.
        /// </summary>
        List<Fertilizer> list = new List<Fertilizer>();
        /// <summary>
        /// Tolerance in percent, 5 by default; every check compares a percentage deviation against
        /// it.
        /// </summary>
        double AcceptableError = 5;
        /// <summary>
        /// Targets as percentages of the whole blend, filler included, on the same scale
        /// NPKCalculate produces.
        /// </summary>
        private double tgN, tgP, tgK;
        private double HalfError;

        /// <summary>
        /// Row 0 holds the best Quantity and Id per fertilizer, indexed like list, and is
        /// reallocated at the start of each search.
        /// </summary>
        private MostQuantity[,] MostQuan;

        public Core()
        {
           
        }

        /// <summary>
        /// Takes the tolerance in percent, e.g. 5 for five percent.
        /// </summary>
        public double AcceptError
        {
            set
            {
                AcceptableError = value;
                HalfError = value / 100 / 2;
            }
        }

        public void Clear()
        {
            list.Clear();
        }

        public int NumberFertilizer
        {
            get { return list.Count; }
        }

        public void AddFertilizer(Fertilizer f)
        {
            list.Add(f);
        }

        /// <summary>
        /// Only the upper bound is checked: an index at or past the end gives null.
        /// </summary>
        public Fertilizer GetFertilizer(int index)
        {          
            if(index < list.Count)            
                return list[index];                                       
            return null;
        }

        /// <summary>
        /// Totals each fertilizer's nutrient amounts and Quantity, then expresses each nutrient as
        /// a percent of Quantity plus filler. Example: QNitrogen 10 and 5 with quantities 40 and 50
        /// and filler 10 give TotalQ 100 and N 15. Q leaves the filler out.
        /// </summary>
        private NPKQ NPKCalculate(List<Fertilizer> l, double filler)
        {
            NPKQ n = new NPKQ();
            n.Q = 0;
            n.TotalQ = 0;
            double totalN = 0;
            double totalP = 0;
            double totalK = 0;

            for (int i = 0; i < l.Count; i++)
            {
                totalN += l[i].QNitrogen;
                totalP += l[i].QPhosphorus;
                totalK += l[i].QPotassium;
                n.Q += l[i].Quantity;
            }

            n.TotalQ = n.Q + filler;
            if (n.TotalQ > 0)
            {
                n.N = 100 * totalN / n.TotalQ;
                n.P = 100 * totalP / n.TotalQ;
                n.K = 100 * totalK / n.TotalQ;
            }

            return n;
        }

        private NPKQ CalNPK(List<Fertilizer> l, float filler)
        {
            NPKQ n = new NPKQ();
            n.K = 0;
            n.N = 0;
            n.P = 0;
            n.Q = 0;

            double totalN = 0;
            double totalP = 0;
            double totalK = 0;
            double totalQ = 0;
            if (list.Count > 0)
            {
                for (int i = 0; i < l.Count; i++)
                {
                    totalN += l[i].QNitrogen;
                    totalP += l[i].QPhosphorus;
                    totalK += l[i].QPotassium;
                    totalQ += l[i].Quantity;
                }
                totalQ += filler;
                if (totalQ > 0)
                {
                    n.N = 100 * totalN / totalQ;
                    n.P = 100 * totalP / totalQ;
                    n.K = 100 * totalK / totalQ;
                    n.Q = totalQ;
                }            
                
            }
            return n;
        }

        /// <summary>
        /// Sets the targets FindDiffRatio reads; DoBlending overwrites them with its own arguments.
        /// </summary>
        public void AssignTarget(float n, float p, float k)
        {
            tgN = n;
            tgP = p;
            tgK = k;
        }

        public struct EqualCheckResult
        {
            public int bit;
            public float diffvalue;
        }

        private EqualCheckResult IsEqual(float a, float b)
        {
            EqualCheckResult ret = new EqualCheckResult();
            ret.bit = -1;
            ret.diffvalue = 0;
            if (b > 0)
            {
                ret.diffvalue = 100 * Math.Abs(a - b) / b; //Percentage
                if (ret.diffvalue < AcceptableError)
                {
                    ret.bit = 0;
                }
                else
                {
                    ret.bit = -1;
                }
            }
            else
            {
                ret.diffvalue = Math.Abs(a) * 100;
                if (ret.diffvalue < AcceptableError / 100)
                {
                    ret.bit = 0;
                }
                else
                {
                    ret.bit = -1;
                }
            }
            return ret;
        }

        /// <summary>
        /// Tests whether n, p and k stand in the target ratio at any scale by dividing each
        /// nutrient by its target and taking the percent gap between those fractions. Example with
        /// targets 10-10-10 and tolerance 5: a mix of 5, 5.2 and 5 gives fractions 0.5, 0.52 and
        /// 0.5, so dif1 = 5 - 4 = 1 and dif2 = 5, and both pass.
        /// </summary>
        public Diff FindDiffRatio(double n, double p, double k)
        {
            Diff x = new Diff();
            double f1, f2, f3;
            if (tgN > 0 & tgP > 0 & tgK > 0)
            {
                f1 = n / tgN;
                f2 = p / tgP;
                f3 = k / tgK;
                // A mix with no nitrogen makes f1 zero, so the division gives infinity or NaN, and
                // neither passes a >= 0 test.
                x.dif1 = AcceptableError - 100 * (Math.Abs(f2 - f1) / f1);
                x.dif2 = AcceptableError - 100 * (Math.Abs(f3 - f1) / f1);
            }
            else if (tgN == 0 & tgP > 0 & tgK > 0)
            {
                // A zero target is checked absolutely: the nutrient's percent times 100 must stay
                // within the tolerance, so 0.04 percent N gives a slack of 1 against a tolerance
                // of 5.
                x.dif1 = AcceptableError - n * 100;
                f2 = p / tgP;
                f3 = k / tgK;
                x.dif2 = AcceptableError - 100 * (Math.Abs(f2 - f3) / f3);
            }
            else if (tgN > 0 & tgP == 0 & tgK > 0)
            {
                f1 = n / tgN;
                f3 = k / tgK;
                x.dif1 = AcceptableError - 100 * (Math.Abs(f3 - f1) / f1);
                x.dif2 = AcceptableError - p * 100;
            }
            else if (tgN > 0 & tgP > 0 & tgK == 0)
            {
                f1 = n / tgN;
                f2 = p / tgP;
                x.dif1 = AcceptableError - 100 * (Math.Abs(f2 - f1) / f1);
                x.dif2 = AcceptableError - k * 100;
            }
            else if (tgN == 0 & tgP == 0 & tgK > 0)
            {
                x.dif1 = AcceptableError - n * 100;
                x.dif2 = AcceptableError - p * 100;
            }
            else if (tgN > 0 & tgP == 0 & tgK == 0)
            {
                x.dif1 = AcceptableError - p * 100;
                x.dif2 = AcceptableError - k * 100;
            }
            else if (tgN == 0 & tgP > 0 & tgK == 0)
            {
                x.dif1 = AcceptableError - 100 * n;
                x.dif2 = AcceptableError - 100 * k;
            }
            else
            {
                // All-zero or negative targets give negative slack, so no mix can pass.
                x.dif1 = -1 * AcceptableError;
                x.dif2 = -1 * AcceptableError;
            }
            return x;
        }

        /// <summary>
        /// Mean of the three percent deviations from the targets; a zero target uses the absolute
        /// gap times 100. Example: 9.5, 10 and 10.5 against 10, 10 and 10 give 5, 0 and 5, which
        /// average about 3.33.
        /// </summary>
        private double AverageAbsDiffRate(double n1, double p1, double k1, double n2, double p2, double k2)
        {
            double d1;
            if (n2 > 0)
            {
                d1 = 100 * Math.Abs(n1 - n2) / n2;
            }
            else
            {
                d1 = 100 * Math.Abs(n1- n2);
            }

            double d2;
            if (p2 > 0)
            {
                d2 = 100 * Math.Abs(p1 - p2) / p2;
            }
            else
            {
                d2 = 100 * Math.Abs(p1 - p2);
            }

            double d3;
            if (k2 > 0)
            {
                d3 = 100 * Math.Abs(k1 - k2) / k2;
            }
            else
            {
                d3 = 100 * Math.Abs(k1 - k2);
            }            
            return (d1 + d2 + d3) / 3;            
        }

        /// <summary>
        /// Runs the same two-pass odometer search as FindMatched, but succeeds when both
        /// FindDiffRatio slacks are non-negative and then returns 2 with that mix left in list.
        /// Near misses are ranked by the mean absolute slack, and the result is -2 once the fine
        /// pass ends.
        /// </summary>
        private int FindRatioMatched(double filler)
        {
            
            int ret = -1;
            NPKQ x = NPKCalculate(list, filler);
            
            double del;
            double most = 1000;
            
            // Larger sets get a coarser step, which limits the combinations: steps of 5, 10 or 15
            // give 21, 11 or 7 values per fertilizer between 0 and 100.
            if (list.Count < 6)
                del = 5;
            else if (list.Count < 11)
                del = 10;
            else
                del = 15;
            
            int index = 0;
            double mAveErrDif = 1000;
            MostQuan = new MostQuantity[2, list.Count];

            MaxMin[] mm = new MaxMin[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                mm[i].Max = 100;
                mm[i].Min = 0;
                list[i].Quantity = 0;
            }

            // A Quantity of -1 marks that no best mix has been stored yet.
            for (int i = 0; i < list.Count; i++)
            {
                MostQuan[0, i].Quantity = -1;
                MostQuan[0, i].Id = -1;
            }

            double del1 = del;
            while (index < 2)
            {
               
                // Advances the odometer: fertilizer 0 is the fastest digit, and each overflow
                // resets a digit to its Min and carries one step into the next.
                list[0].Quantity = list[0].Quantity + del1;
                
                for (int i = 0; i < list.Count - 1; i++)
                {
                    if (list[i].Quantity > mm[i].Max)
                    {
                        list[i].Quantity = mm[i].Min;
                        list[i + 1].Quantity = list[i + 1].Quantity + del1;
                    }
                }
                
                // When the last digit overflows, every combination in the current ranges has been
                // tried, which ends the pass.
                if (list[list.Count - 1].Quantity > mm[list.Count - 1].Max)
                {
                    index++;
                    // After the coarse pass, index is 1 here, so the step becomes one tenth of
                    // del, e.g. 0.5 when del is 5.
                    switch (index)
                    {
                        case 0:
                            del1 = del;
                            break;
                        case 1:
                            del1 = del / 10;
                            break;
                        case 2:
                            del1 = del / 10;
                            break;
                        default:
                            del1 = 0.5;
                            break;
                    }

                    // After the fine pass the search stops and the best mix stored during the
                    // search, if any, is restored.
                    if (index >= 2)
                    {
                        ret = -2;
                        if (most < mAveErrDif)
                        {
                            for (int i = 0; i < list.Count; i++)
                            {
                                list[i].Quantity = MostQuan[0, i].Quantity;
                            }
                        }
                        return ret;
                    }
                    
                    // Narrows each range to 10 either side of the best stored Quantity, clamped to
                    // 0..100, because the step is at most 1.5 and Math.Max picks 10. A best of 35
                    // gives 25 to 45, while -1 gives 0 to 9.
                    for (int i = 0; i < list.Count; i++)
                    {
                        mm[i].Min = Math.Max(0, MostQuan[0, i].Quantity - Math.Max(10, del1));
                        mm[i].Max = Math.Min(100, MostQuan[0, i].Quantity + Math.Max(10, del1));
                        list[i].Quantity = mm[i].Min;
                    }                   
                }

                //Check Matched???
                x = NPKCalculate(list, filler);               
                //Calculate difference
                Diff risk = FindDiffRatio(x.N, x.P, x.K);                

                // Returns on the first passing mix in odometer order, not on the closest one.
                if (risk.dif1 >= 0 & risk.dif2 >= 0) //No negative diffence
                {                                        
                    return 2;
                }
                else 
                {
                    double ave = (Math.Abs(risk.dif1) + Math.Abs(risk.dif2)) / 2;
                    if (ave < most)
                    {
                        most = ave;
                        for (int i = 0; i < list.Count; i++)
                        {
                            MostQuan[0, i].Quantity = list[i].Quantity;
                            MostQuan[0, i].Id = list[i].Id;
                        }
                    }
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                list[i].Quantity = MostQuan[0, i].Quantity;
            }
            return ret;
        }

        /// <summary>
        /// Two-pass odometer search for quantities whose percentages lie, on average, within the
        /// tolerance of the targets. It returns 0 on the first such mix and leaves it in list.
        /// Otherwise it returns -2 with the closest mix restored. It needs at least one fertilizer
        /// because list[0] is indexed.
        /// </summary>
        private int FindMatched(double filler)
        {
            //Return 0  if Matched();

            int ret = -1;
            NPKQ x;
            double del, delta;
            
            if (list.Count < 6)
                del = 5;
            else if (list.Count < 11)
                del = 10;
            else
                del = 15;
            
            int index = 0;
            double mDiff;
            double mAveErrDif = 1000;
            MostQuan = new MostQuantity[2, list.Count];

            MaxMin[] mm = new MaxMin[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                mm[i].Max = 100;
                mm[i].Min = 0;
                list[i].Quantity = 0;
            }

            for (int i = 0; i < list.Count; i++)
            {
                MostQuan[0, i].Quantity = -1;
                MostQuan[0, i].Id = -1;
            }

            delta = del;           
            while (index < 2)
            {           
                list[0].Quantity = list[0].Quantity + delta;
                for (int i = 0; i < list.Count - 1; i++)
                {
                    if (list[i].Quantity > mm[i].Max)
                    {
                        list[i].Quantity = mm[i].Min;
                        list[i + 1].Quantity = list[i + 1].Quantity + delta;
                    }
                }
                             
                if (list[list.Count - 1].Quantity > mm[list.Count - 1].Max)
                {
                    index++;
                    switch (index)
                    {
                        case 0:
                            delta = del;
                            break;
                        case 1:
                            delta = del / 10;
                            break;
                        case 2:
                            delta = del / 10;
                            break;
                        default:
                            delta = 5;
                            break;
                    }

                    // The stored row is copied back without a check, so if no mix was ever stored
                    // every Quantity becomes -1.
                    if (index >= 2)
                    {
                        ret = -2;
                        for (int i = 0; i < list.Count; i++)
                        {
                            list[i].Quantity = MostQuan[0, i].Quantity;
                        }
                        return ret;
                    }
                   
                    for (int i = 0; i < list.Count; i++)
                    {
                        mm[i].Min = Math.Max(0, MostQuan[0, i].Quantity - Math.Max(10, delta));
                        mm[i].Max = Math.Min(100, MostQuan[0, i].Quantity + Math.Max(10, delta));    
                        list[i].Quantity = mm[i].Min;
                    }                    
                }

                //Check Matched???
                x = NPKCalculate(list, filler);                
                //Calculate difference
                mDiff = AverageAbsDiffRate(x.N, x.P, x.K, tgN, tgP, tgK);
                
                // x.Q > 0 rules out a blend that holds only filler, and the >= 0 part holds for
                // any finite mean of absolute values.
                if (mDiff >= 0 & x.Q > 0 & mDiff <= AcceptableError) //No negative diffence
                {                                                    
                    return 0;
                }
                else if (mDiff < mAveErrDif)
                {
                    mAveErrDif = mDiff;
                    for (int i = 0; i < list.Count; i++)
                    {
                        MostQuan[0, i].Quantity = list[i].Quantity;
                        MostQuan[0, i].Id = list[i].Id;
                    }
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                list[i].Quantity = MostQuan[0, i].Quantity;
            }
            
            return ret;
        }

        /// <summary>
        /// The targets are percents of the whole blend, accErr is the tolerance in percent, and
        /// filler is added to the total. Returns 0 when the levels match, 2 when only the ratio
        /// matches, and -2 otherwise. In the last case list holds the ratio search's closest mix,
        /// because FindRatioMatched discards FindMatched's best.
        /// </summary>
        public int DoBlending(double trgN, double trgP, double trgK, double  accErr, double filler)
        {
            tgN = trgN;
            tgP = trgP;
            tgK = trgK;
            AcceptError = accErr;
            int res = FindMatched(filler);           
            if (res < 0)
            {
                res = FindRatioMatched(filler);
            }
            
            return res;            
        }
            
        /// <summary>
        /// index is the row, 0 or 1; each row holds one entry per fertilizer. Throws if no search
        /// has run yet.
        /// </summary>
        public MostQuantity[] GetMostQuantity(int index)
        {            
            // If a search ran with no fertilizers, MostQuan was allocated with zero columns before
            // list[0] threw, so this returns null.
            if (MostQuan.GetLength(1) > 0)
            {
                MostQuantity[] p = new MostQuantity[MostQuan.GetLength(1)];
                for (int i = 0; i < MostQuan.GetLength(1); i++)
                {
                    p[i].Id = MostQuan[index, i].Id;
                    p[i].Quantity = MostQuan[index, i].Quantity;
                }
                return p;
            }
            return null;
        }
    }

    public class InfoEventArgs : EventArgs
    {
        public int Info { get; set; }
        public InfoEventArgs(int info) => Info = info;
    }
}
