namespace Fertilizer_mixer
{
    /// <summary>
    /// One favourite target formula, its N, P and K kept as the text they were saved with.
    /// </summary>
    public class FavFormula
    {
        public string N { get; set; }
        public string P { get; set; }
        public string K { get; set; }

        /// <summary>
        /// The text the favourites list shows, e.g. "N-P-K = 15.0-15.0-15.0".
        /// </summary>
        public string Label => "N-P-K = " + ToString();

        /// <summary>
        /// "N-P-K", the form AddFav builds and LoadFavFormula splits on '-'.
        /// </summary>
        public override string ToString()
        {
            return N + "-" + P + "-" + K;
        }
    }
}
