/*
 * Value type that groups three double properties: N, P and K.
 */
namespace Fertilizer_mixer
{
    public struct TargetNPK
    {
        public double N { get; set; }
        public double P { get; set; }
        public double K { get; set; }
    }
}
