namespace Fertilizer_mixer.Models
{
    /// <summary>
    /// The values of the fertilizer details page's fields, kept where every page can read them.
    /// </summary>
    public static class FertilizerGlobals
    {
        /// <summary>
        /// Until set, the name is null and every amount is 0. These are static, so they last as
        /// long as the app and a write from any page is seen by all.
        /// </summary>
        public static string GlobalFertName { get; set; }
        public static decimal GlobalFertNitrogen { get; set; }
        public static decimal GlobalFertPhosphorus { get; set; }
        public static decimal GlobalFertPotassium { get; set; }
        public static decimal GlobalFertCalcium { get; set; }
        public static decimal GlobalFertMagnesium { get; set; }
        public static decimal GlobalFertSulfur { get; set; }
        public static decimal GlobalFertIron { get; set; }
        public static decimal GlobalFertManganese { get; set; }
        public static decimal GlobalFertZinc { get; set; }
        public static decimal GlobalFertCopper { get; set; }
        public static decimal GlobalFertBoron { get; set; }
        public static decimal GlobalFertMolybdenum { get; set; }
        public static decimal GlobalFertChlorine { get; set; }
        public static decimal GlobalFertNickel { get; set; }
    }
}
