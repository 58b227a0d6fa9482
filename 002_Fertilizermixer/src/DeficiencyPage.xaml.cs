/*
 * A modal page whose close button pops the modal stack, so it must be opened with PushModalAsync
 * to close cleanly.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fertilizer_mixer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeficiencyPage : ContentPage
    {
        public DeficiencyPage()
        {
            InitializeComponent();
        }

        void closeBtn_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
