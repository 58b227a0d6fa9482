using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fertilizer_mixer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FertDetailsPage : ContentPage
    {
        /// <summary>
        /// Builds the page from its XAML, which is compiled at build time because of the
        /// XamlCompilation attribute.
        /// </summary>
        public FertDetailsPage ()
		{
			InitializeComponent ();
		}
	}
}
