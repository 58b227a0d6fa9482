namespace Fertilizer_mixer
{
    /// <summary>
    /// Pairs an integer Id with a double Quantity; holds no logic.
    /// </summary>
    public struct MostQuantity
    {
        public int Id;
        public double Quantity;
    }
}
