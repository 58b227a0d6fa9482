/*
 * Builds three unit lists when constructed: weights measured in milligrams, volumes measured in
 * liters, and a mixed list of both. The getters hand out the stored lists themselves, so a caller
 * that edits one changes what GetUnit later finds. GetUnit looks up a unit by its abbreviation
 * across the three lists in a fixed order.
 */
using System.Collections.Generic;

namespace Fertilizer_mixer
{
    class UnitsClass
    {
        /// <summary>
        /// Weight units; ConvertValue is milligrams per unit, so 1 Kg is 1000000 mg.
        /// </summary>
        List<Units> Wlist = new List<Units>();
        /// <summary>
        /// Volume units; ConvertValue is liters per unit, so 1 gal counts as 3.785 L.
        /// </summary>
        List<Units> Qlist = new List<Units>();
        List<Units> Alllist = new List<Units>();

        public UnitsClass()
        {
            // CreateList appends to the lists, so filling them here gives one set of entries per
            // instance.
            CreateList();
        }

        void CreateList()
        {
            Wlist.Add(new Units() { Name = "Milligram", ShortName = "mg", ConvertValue = 1, DisplayName = "" });
            Wlist.Add(new Units() { Name = "Gram", ShortName = "g", ConvertValue = 1000, DisplayName = "" });
            Wlist.Add(new Units() { Name = "Kilogram", ShortName = "Kg", ConvertValue = 1000000, DisplayName = "" });
            Wlist.Add(new Units() { Name = "Ton", ShortName = "t", ConvertValue = 1000000000, DisplayName = "" });
            Wlist.Add(new Units() { Name = "Ounce", ShortName = "oz", ConvertValue = 28349.5f, DisplayName = "" });
            // ConvertValue is a float, so this factor is kept to about seven significant digits.
            Wlist.Add(new Units() { Name = "Pound", ShortName = "lb", ConvertValue = 453592.38f, DisplayName = "" });

            Qlist.Add(new Units() { Name = "Cubic centimeter", ShortName = "cc", ConvertValue = 0.001f, DisplayName = "" });
            Qlist.Add(new Units() { Name = "Liter", ShortName = "L", ConvertValue = 1, DisplayName = "" });
            Qlist.Add(new Units() { Name = "US fluid ounce", ShortName = "fl oz", ConvertValue = 0.02957f, DisplayName = "" });
            Qlist.Add(new Units() { Name = "Gallon", ShortName = "gal", ConvertValue = 3.785f, DisplayName = "" });

            // Several abbreviations here also appear in the weight or volume lists, with the same
            // factors.
            Alllist.Add(new Units() { Name = "Milligram", ShortName = "mg", ConvertValue = 1, DisplayName = "" });
            Alllist.Add(new Units() { Name = "Gram", ShortName = "g", ConvertValue = 1000, DisplayName = "" });
            Alllist.Add(new Units() { Name = "Kilogram", ShortName = "Kg", ConvertValue = 1000000, DisplayName = "" });
            Alllist.Add(new Units() { Name = "Ton", ShortName = "t", ConvertValue = 1000000000, DisplayName = "" });
            Alllist.Add(new Units() { Name = "Liter", ShortName = "L", ConvertValue = 1, DisplayName = "" });
            Alllist.Add(new Units() { Name = "Gallon", ShortName = "gal", ConvertValue = 3.785f, DisplayName = "" });
            Alllist.Add(new Units() { Name = "CC", ShortName = "cc", ConvertValue = 0.001f, DisplayName = "" });
            Alllist.Add(new Units() { Name = "Pound", ShortName = "lb", ConvertValue = 453592.38f, DisplayName = "" });
        }

        public List<Units> GetWeightUnits()
        {
            // Returns the stored list, not a copy.
            return Wlist;
        }

        public List<Units> GetQuanUnits()
        {
            return Qlist;
        }

        public List<Units> GetAllUnits()
        {
            return Alllist;
        }

        /// <summary>
        /// Searches the weight list, then volume, then mixed, and returns the first match, so "cc"
        /// yields the volume entry named "Cubic centimeter" rather than the mixed entry "CC".
        /// </summary>
        public Units GetUnit(string shortName)
        {
            for (int i = 0; i < Wlist.Count; i++)
            {
                if (Wlist[i].ShortName == shortName)
                {
                    return Wlist[i];
                }
            }

            for (int i = 0; i < Qlist.Count; i++)
            {
                if (Qlist[i].ShortName == shortName)
                {
                    return Qlist[i];
                }
            }

            for (int i = 0; i < Alllist.Count; i++)
            {
                if (Alllist[i].ShortName == shortName)
                {
                    return Alllist[i];
                }
            }
            // Reached when no list holds the abbreviation; the comparison is exact and
            // case-sensitive, so "kg" finds nothing.
            return null;
        }

    }

    public class Units
    {
        public string DisplayName { get; set; }

        public string ShortName { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Factor relative to the base of its group, milligram for weights and liter for volumes,
        /// so values from different groups cannot be compared directly.
        /// </summary>
        public float ConvertValue { get; set; }


        public override string ToString()
        {
            // For the gram entry this gives "Gram(g)".
            return Name + "(" + ShortName + ")";
        }

    }
}
