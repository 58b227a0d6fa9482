/*
 * Models fertilizers as nutrient percentages plus a quantity, and keeps a fixed in-memory catalog
 * of them. Fertilizer stores fourteen nutrient percentages and derives the amount of each nutrient
 * from Quantity, while Fertilizerx adds a text lookup key and a used flag. FertListClass fills the
 * catalog when it is constructed and hands entries out only as clones, so callers can set
 * quantities without changing the catalog. The only in-place change to catalog entries is their
 * IsUsed flag, set through SetState and cleared by ResetInUsed. GetHeaderList turns the catalog
 * into HeaderFert summaries and leaves out used entries unless asked for all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fertilizer_mixer
{
    /// <summary>
    /// One fertilizer: nutrient percentages in the element fields plus an amount in Quan, which the
    /// Q-prefixed properties combine into amounts per nutrient.
    /// </summary>
    public class Fertilizer
    {
        private string name;
        /// <summary>
        /// Nutrient fields hold percentages, so 46 means 46 percent; every one starts at 0 through
        /// Clear.
        /// </summary>
        private double N;
        private double P;
        private double K;
        private double Ca;
        private double Mg;
        private double S;
        private double Bo;
        private double Fe;
        private double Mn;
        private double Zn;
        private double Cu;
        private double Mo;
        private double Cl;
        private double Ni;
        /// <summary>
        /// Amount of this fertilizer; each Q-prefixed result is in whatever unit is stored here.
        /// </summary>
        private double Quan;
        private bool included;
        /// <summary>
        /// Clear does not touch isLocked, so it keeps its value across a reset; a new object starts
        /// with it false by field default.
        /// </summary>
        private bool isLocked;
        private int id;

        /// <summary>
        /// Same as the two-argument constructor, with an empty name.
        /// </summary>
        public Fertilizer(int i)
        {
            // Clear blanks name but not id, so the values given here are assigned after it.
            Clear();
            id = i;
            name = "";
        }


        /// <summary>
        /// Creates a fertilizer with the given id and name whose nutrients and quantity are all 0.
        /// </summary>
        public Fertilizer(int iden, string _name)
        {
            Clear();
            id = iden;
            name = _name;
        }

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Resets name, all fourteen nutrient percentages, the quantity and the included flag to
        /// zero or empty, but leaves id and isLocked as they were.
        /// </summary>
        public void Clear()
        {
            name = ""; N = 0; P = 0; K = 0; Ca = 0; Mg = 0;
            S = 0; Bo = 0; Fe = 0; Mn = 0; Zn = 0; Cu = 0; Mo = 0; Cl = 0;
            Ni = 0; Quan = 0; included = false;
        }

        /// <summary>
        /// Display label: the N-P-K ratio when N+P+K is positive, otherwise the name, and if the
        /// name is also empty, the ratio anyway, which then reads 0-0-0.
        /// </summary>
        public string NPKName
        {
            get
            {
                // Format 0.# keeps at most one decimal and drops a zero fraction, so N 13.5, P 0
                // and K 46 read 13.5-0-46.
                if (N + P + K > 0)
                    return N.ToString("0.#") + "-" + P.ToString("0.#") + "-" + K.ToString("0.#");
                else if (name != "")
                    return name;
                else
                    return N.ToString("0.#") + "-" + P.ToString("0.#") + "-" + K.ToString("0.#");
            }
        }

        public string Name
        { get { return name; } set { name = value; } }

        public double Nitrogen
        {
            get { return N; }
            set { N = value; }
        }

        public double Phosphorus
        {
            get { return P; }
            set { P = value; }
        }

        public double Potassium
        {
            get { return K; }
            set { K = value; }
        }

        public double Calcium
        {
            get { return Ca; }
            set { Ca = value; }
        }

        public double Sulfur
        {
            get { return S; }
            set { S = value; }
        }

        public double Magnesium
        {
            get { return Mg; }
            set { Mg = value; }
        }

        public double Boron
        {
            get { return Bo; }
            set { Bo = value; }
        }

        public double Ferreous
        {
            get { return Fe; }
            set { Fe = value; }
        }

        public double Manganese
        {
            get { return Mn; }
            set { Mn = value; }
        }

        public double Zinc
        {
            get { return Zn; }
            set { Zn = value; }
        }

        public double Copper
        {
            get { return Cu; }
            set { Cu = value; }
        }

        public double Molybdenum
        {
            get { return Mo; }
            set { Mo = value; }
        }

        public double Chloride
        {
            get { return Cl; }
            set { Cl = value; }
        }

        public double Nickel
        {
            get { return Ni; }
            set { Ni = value; }
        }

        public double Quantity
        {
            get { return Quan; }
            set { Quan = value; }
        }

        /// <summary>
        /// Sum of all fourteen nutrient percentages, independent of Quantity; the 15-0-0 entry with
        /// Calcium 26 gives 15 + 26 = 41.
        /// </summary>
        public double TotalElements
        {
            get { return N + P + K + Ca + Mg + S + Bo + Fe + Mn + Zn + Cu + Mo + Cl + Ni; }
        }

        /// <summary>
        /// Sum of N, P and K only, e.g. 18 + 46 + 0 = 64 for the 18-46-0 entry.
        /// </summary>
        public double TotalPrimeElements
        {
            get { return N + P + K; }
        }

        public bool Included
        {
            get { return included; }
            set { included = value; }
        }

        public bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        /// <summary>
        /// Nitrogen amount in the quantity: percentage times Quantity over 100, so 46 percent of 50
        /// gives 23. Each Q-prefixed property below applies the same formula to its own nutrient
        /// and is 0 whenever Quantity is 0.
        /// </summary>
        public double QNitrogen
        {
            get { return ((N * Quan) / 100.0); }
        }

        public double QPhosphorus
        {
            get { return ((P * Quan) / 100.0); }
        }

        public double QPotassium
        {
            get { return ((K * Quan) / 100.0); }
        }

        public double QCalcium
        {
            get { return ((Ca * Quan) / 100.0); }
        }

        public double QSulfur
        {
            get { return ((S * Quan) / 100.0); }
        }

        public double QMagnesium
        {
            get { return ((Mg * Quan) / 100.0); }
        }

        public double QBoron
        {
            get { return ((Bo * Quan) / 100.0); }
        }

        public double QFerreous
        {
            get { return ((Fe * Quan) / 100.0); }
        }

        public double QManganese
        {
            get { return ((Mn * Quan) / 100.0); }
        }

        public double QZinc
        {
            get { return ((Zn * Quan) / 100.0); }
        }

        public double QCopper
        {
            get { return ((Cu * Quan) / 100.0); }
        }

        public double QMolybdenum
        {
            get { return ((Mo * Quan) / 100.0); }
        }

        public double QChloride
        {
            get { return ((Cl * Quan) / 100.0); }
        }

        public double QNickel
        {
            get { return ((Ni * Quan) / 100.0); }
        }

    }

    /// <summary>
    /// Catalog entry type: adds the IdText lookup key and the IsUsed flag that FertListClass sets
    /// and filters on.
    /// </summary>
    public class Fertilizerx : Fertilizer
    {
        /// <summary>
        /// Set by FertListClass.SetState and cleared by ResetInUsed; GetHeaderList(false) leaves an
        /// entry out while this is true.
        /// </summary>
        public bool IsUsed;
        public string IdText { get; set; }


        /// <summary>
        /// base(0) sets id to 0 and it is then overwritten with -1, so an instance not taken from
        /// the catalog has Id -1 and an empty IdText; GetFert(string) returns such an instance when
        /// no key matches.
        /// </summary>
        public Fertilizerx() : base(0)
        {
            Id = -1;
            IdText = "";
        }

        /// <summary>
        /// MemberwiseClone copies every field, and all of them are value types or strings, so the
        /// copy's nutrients, quantity and flags can be changed without altering the source. The
        /// result is object, so callers cast it.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
    /// <summary>
    /// Summary row of a catalog entry; Id -1 and empty texts mark a row that was not filled from
    /// the catalog.
    /// </summary>
    public class HeaderFert
    {
        public int Id { get; set; }
        public string npkName { get; set; }
        public string Name { get; set; }

        public HeaderFert()
        {
            Id = -1;
            npkName = "";
            Name = "";
        }
    }


    /// <summary>
    /// Owns the catalog list; entries leave it only as clones, and only their IsUsed flags are
    /// changed in place.
    /// </summary>
    public class FertListClass
    {
        private List<Fertilizerx> Flist = new List<Fertilizerx>();

        public FertListClass()
        {
            // The catalog is filled during construction, so Count is already 27 when the object
            // exists.
            CreatList();
        }

        /// <summary>
        /// Appends the built-in entries in a fixed order. Each Id is read from Flist.Count just
        /// before Add, so Id equals the entry's list index, from 0 for the first to 26 for the
        /// last, and GetFert(int) and SetState(int) address the same entry. A second call appends a
        /// duplicate set whose Ids continue from 27.
        /// </summary>
        public void CreatList()
        {
            Fertilizerx x0 = new Fertilizerx();
            // Only the nutrients assigned here are nonzero; the rest stay 0 from the constructor's
            // Clear.
            x0.Id = Flist.Count; x0.IdText = "46-0-0"; x0.Nitrogen = 46; x0.Phosphorus = 0; x0.Potassium = 0;x0.Name= "Urea";
            Flist.Add(x0);

            Fertilizerx x00 = new Fertilizerx();
            // This entry has the same Name as the one before it, so SetState(string) reaches only
            // the earlier one; IdText tells the two apart.
            x00.Id = Flist.Count;x00.IdText = "30-0-0"; x00.Nitrogen = 30; x00.Phosphorus = 0; x00.Potassium = 0;x00.Name = "Urea";
            Flist.Add(x00);

            Fertilizerx x1 = new Fertilizerx();
            x1.Id = Flist.Count; x1.IdText = "18-46-0"; x1.Nitrogen = 18; x1.Phosphorus = 46; x1.Potassium = 0;x1.Name = "Diammonium Phosphate, DAP";
            Flist.Add(x1);

            Fertilizerx x001 = new Fertilizerx();
            x001.Id = Flist.Count; x001.IdText = "DAP2053"; x001.Nitrogen = 20; x001.Phosphorus = 53; x001.Potassium = 0; x001.Name = "Diammonium Phosphate, DAP";
            Flist.Add(x001);

            Fertilizerx x2 = new Fertilizerx();
            x2.Id = Flist.Count; x2.IdText = "12-61-0"; x2.Nitrogen = 12; x2.Phosphorus = 61;x2.Name = "Mono Ammonium Phosphate, MAP"; 
            Flist.Add(x2);

            Fertilizerx x3 = new Fertilizerx();
            x3.Id = Flist.Count; x3.IdText = "0-0-60"; x3.Potassium = 60;x3.Name = "Potassium chloride, KCl";
            Flist.Add(x3);

            Fertilizerx x4 = new Fertilizerx();
            x4.Id = Flist.Count; x4.IdText = "0-0-50"; x4.Potassium = 50; x4.Sulfur = 17; x4.Name = "Potassium Sulfate";
            Flist.Add(x4);

            Fertilizerx x5 = new Fertilizerx();
            x5.Id = Flist.Count; x5.IdText = "0-0-51"; x5.Potassium = 51; x5.Sulfur = 18; x5.Name = "Potassium Sulfate (SOP)";
            Flist.Add(x5);

            Fertilizerx x6 = new Fertilizerx();
            x6.Id = Flist.Count; x6.IdText = "21-0-0"; x6.Nitrogen = 21; x6.Phosphorus = 0; x6.Potassium = 0; x6.Sulfur = 24;
            x6.Name = "Ammonium Sulfate";
            Flist.Add(x6);

            Fertilizerx x7 = new Fertilizerx();
            x7.Id = Flist.Count; x7.IdText = "15-0-0"; x7.Nitrogen = 15; x7.Phosphorus = 0; x7.Potassium = 0; x7.Calcium = 26;
            x7.Name = "Calcium Nitrate";
            Flist.Add(x7);

            Fertilizerx x8 = new Fertilizerx();
            x8.Id = Flist.Count; x8.IdText = "27-0-0Ca4Mg1"; x8.Nitrogen = 27;x8.Calcium = 4; x8.Magnesium = 1;
            x8.Name = "YaraBela CAN-27";
            Flist.Add(x8);

            Fertilizerx x9 = new Fertilizerx();
            x9.Id = Flist.Count; x9.IdText = "0-0-22S22Mg11"; x9.Nitrogen = 0; x9.Phosphorus = 0; x9.Potassium = 22; x9.Sulfur = 22; x9.Magnesium = 11; 
            x9.Name = "Potassium Magnesium Sulfate";
            Flist.Add(x9);

            Fertilizerx x10 = new Fertilizerx();
            x10.Id = Flist.Count; x10.IdText = "0-53-34"; x10.Nitrogen = 0; x10.Phosphorus = 53; x10.Potassium = 34;
            x10.Name = "Monopotassium Phosphate";
            Flist.Add(x10);

            Fertilizerx x11 = new Fertilizerx();
            x11.Id = Flist.Count; x11.IdText = "0-42-56"; x11.Nitrogen = 0; x11.Phosphorus = 42; x11.Potassium = 56;
            x11.Name = "Tetrapotassium pyrophosphate";
            Flist.Add(x11);

            Fertilizerx x12 = new Fertilizerx();
            x12.Id = Flist.Count; x12.IdText = "0-46-0"; x12.Phosphorus = 46; x12.Calcium = 16;
            x12.Name = "Monocalcium phosphate";
            Flist.Add(x12);

            Fertilizerx x13 = new Fertilizerx();
            x13.Id = Flist.Count; x13.IdText = "13.5-0-46.2"; x13.Nitrogen = 13.5; x13.Phosphorus = 0; x13.Potassium = 46.2f; 
            x13.Name = "Potassium Nitrate";
            Flist.Add(x13);

            Fertilizerx x14 = new Fertilizerx();
            x14.Id = Flist.Count; x14.IdText = "16-20-0"; x14.Nitrogen = 16; x14.Phosphorus = 20; x14.Potassium = 0; x14.Calcium = 2; x14.Sulfur = 14; 
            x14.Name = "16-20-0 Chia tai";
            Flist.Add(x14);

            Fertilizerx x15 = new Fertilizerx();
            x15.Id = Flist.Count; x15.IdText = "10-0-0Mg16"; x15.Nitrogen = 10; x15.Phosphorus = 0; x15.Potassium = 0; x15.Magnesium = 16; 
            x15.Name = "Magnesium Nitrate";
            Flist.Add(x15);

            Fertilizerx x16 = new Fertilizerx();
            x16.Id = Flist.Count; x16.IdText = "15-15-15"; x16.Nitrogen = 15; x16.Phosphorus = 15; x16.Potassium = 15; x16.Name = "15-15-15";
            Flist.Add(x16);

            Fertilizerx x17 = new Fertilizerx();
            x17.Id = Flist.Count; x17.IdText = "16-16-16"; x17.Nitrogen = 16; x17.Phosphorus = 16; x17.Potassium = 16; x17.Name = "16-16-16";
            Flist.Add(x17);

            Fertilizerx x18 = new Fertilizerx();
            x18.Id = Flist.Count; x18.IdText = "21-21-21"; x18.Nitrogen = 21; x18.Phosphorus = 21; x18.Potassium = 21; x18.Name = "21-21-21";
            Flist.Add(x18);

            Fertilizerx x19 = new Fertilizerx();
            x19.Id = Flist.Count; x19.IdText = "15-15-15CT"; x19.Nitrogen = 15; x19.Phosphorus = 15; x19.Potassium = 15;x19.Sulfur = 8;x19.Name = "15-15-15 Chia tai";
            Flist.Add(x19);

            Fertilizerx x20 = new Fertilizerx();
            // With N, P and K all 0, this entry's NPKName falls back to its Name rather than a
            // ratio.
            x20.Id = Flist.Count; x20.IdText = "Mg10S16"; x20.Nitrogen = 0; x20.Phosphorus = 0; x20.Potassium = 0; x20.Magnesium = 10; x20.Sulfur = 16; x20.Name = "Magnesium Sulfate Heptahydrate";
            Flist.Add(x20);

            Fertilizerx x21 = new Fertilizerx();
            x21.Id = Flist.Count; x21.IdText = "Mg27S14.4"; x21.Magnesium = 27; x21.Sulfur = 14.4f; x21.Name = "Magnesium Sulphate (MgSO4)";
            Flist.Add(x21);

            Fertilizerx x22 = new Fertilizerx();
            x22.Id = Flist.Count; x22.IdText = "NIC-SPRAY"; x22.Name = "NIC-SPRAY";x22.Magnesium = 7; x22.Ferreous = 1.8f; x22.Manganese = 1.8f;
            x22.Copper = 1.9f; x22.Zinc = 1.7f; x22.Boron = 1.7f; x22.Molybdenum = 0.01f;
            Flist.Add(x22);

            Fertilizerx x23 = new Fertilizerx();
            x23.Id = Flist.Count; x23.IdText = "MixEDTA"; x23.Name = "Hydromate Mix EDTA"; x23.Magnesium = 4;x23.Ferreous = 3.2f;  x23.Manganese = 3.5;
            x23.Copper = 1.3f; x23.Zinc = 1.5; x23.Boron= 0.1f; x23.Molybdenum = 0.1f;
            Flist.Add(x23);

            Fertilizerx x24 = new Fertilizerx();
            x24.Id = Flist.Count; x24.IdText = "HFCombi"; x24.Ferreous = 7.1f; x24.Manganese = 3.48f; x24.Zinc = 1.02f; x24.Copper = 0.76f; x24.Molybdenum = 0.485f;
            x24.Name = "Haifa Micro Combi";
            Flist.Add(x24);
        }

        public int Count { get { return Flist.Count; } }

        /// <summary>
        /// Clears every entry's IsUsed flag, so GetHeaderList(false) lists the whole catalog again.
        /// </summary>
        public void ResetInUsed()
        {
            for (int i = 0; i < Flist.Count; i++)
                Flist[i].IsUsed = false;
        }

        /// <summary>
        /// Returns a clone of the entry at that list position, which is also its Id; any index
        /// outside 0 to Count-1, negatives included, gives null.
        /// </summary>
        public Fertilizerx GetFert(int index)
        {
            if (index > -1 && index < Flist.Count)
                return (Fertilizerx)Flist[index].Clone();

            return null;
        }

        /// <summary>
        /// Linear search for the first entry whose IdText equals the key with case-sensitive
        /// ordinal comparison; on no match it returns a fresh Fertilizerx with Id -1 instead of
        /// null, so callers check Id rather than null.
        /// </summary>
        public Fertilizerx GetFert(string idText)
        {
            for (int i = 0; i < Flist.Count; i++)
            {
                if(Flist[i].IdText==idText)
                return (Fertilizerx)Flist[i].Clone();
            }

            return new Fertilizerx ();
        }

        /// <summary>
        /// Sets IsUsed on the first entry with that Id and stops; an Id that matches no entry
        /// changes nothing.
        /// </summary>
        public void SetState(int id,bool Isused)
        {
            for (int i = 0; i < Flist.Count; i++)
            {
                if(Flist[i].Id==id)
                {
                    Flist[i].IsUsed = Isused;
                    return;
                }
            }
        }

        /// <summary>
        /// Matches on Name and stops at the first hit, so where two entries share a name, as the
        /// two Urea rows do, only the earlier one is flagged; an unmatched name changes nothing.
        /// </summary>
        public void SetState(string name,bool Isused)
        {
            for(int i=0;i<Flist.Count;i++)
            {
                if(Flist[i].Name == name)
                {
                    Flist[i].IsUsed = Isused;
                    return;
                }
            }
        }

        /// <summary>
        /// Builds summaries in catalog order: with listAll false, only entries whose IsUsed is
        /// false; with listAll true, every entry. After SetState(2, true), GetHeaderList(false)
        /// returns 26 rows without Id 2, while GetHeaderList(true) returns all 27.
        /// </summary>
        public List<HeaderFert> GetHeaderList(bool listAll)
        {
            List<HeaderFert> items = new List<HeaderFert>();

            for(int i=0;i<Flist.Count;i++)
            {
                if(!Flist[i].IsUsed || listAll)
                {
                    HeaderFert a = new HeaderFert();
                    a.Id = Flist[i].Id;
                    // NPKName is evaluated at this moment, so the row shows the ratio, or the name
                    // for entries with no N, P or K.
                    a.npkName = Flist[i].NPKName;
                    a.Name = Flist[i].Name;
                    items.Add(a);
                }
            }

            return items;
        }
    }
}
