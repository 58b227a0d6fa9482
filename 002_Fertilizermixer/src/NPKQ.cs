namespace Fertilizer_mixer
{
    /// <summary>
    /// Value type holding N, P, K, Q and TotalQ as doubles.
    /// </summary>
    public struct NPKQ
    {
        public double N;
        public double P;
        public double K;
        public double Q;
        public double TotalQ;
    }
}
