/*
 * Holds a name, a Filler number and a list of Fertilizerx entries, which starts empty.
 */
using System.Collections.Generic;


namespace Fertilizer_mixer
{
    public class FertilizerSet
    {        
        public string Name;
        public List<Fertilizerx> FSet;
        public double Filler;

        public FertilizerSet()
        {
            FSet = new List<Fertilizerx>();
        }
    }
}
