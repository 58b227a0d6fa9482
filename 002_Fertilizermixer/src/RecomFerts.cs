/*
 * Holds one fertilizer recommendation: whole-number N, P and K amounts, a Xamarin.Forms background
 * color and a text for its use.
 */
using Xamarin.Forms;

namespace Fertilizer_mixer
{
    public class RecomFerts
    {
        /// <summary>
        /// Built on each read, so N=20, P=10, K=5 gives "20-10-5"; ToString returns the same text.
        /// </summary>
        public string FertName { get { return N.ToString() + "-" + P.ToString() + "-" + K.ToString(); } }
        public string FertFor { get; set; }
        public Color bgColor { get; set; }
        public int N { get; set; }
        public int P { get; set; }
        public int K { get; set; }

        public override string ToString()
        {
            return FertName;
        }

        public RecomFerts(int n, int p, int k, Color backgroundColor,string usefor)
        {
            N = n;
            P = p;
            K = k;
            bgColor = backgroundColor;
            FertFor = usefor;
        }
    }
}
