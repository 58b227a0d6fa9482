/*
 * Shows MainPage at startup and broadcasts sleep and resume through MessagingCenter, so
 * subscribers can react without referencing App.
 */
using Xamarin.Forms;

namespace Fertilizer_mixer
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new MainPage();
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
            // The object cast means only subscribers registered with sender type object receive
            // this.
            MessagingCenter.Send((object)this, "SLEEP", "SLEEP");
        }

        protected override void OnResume()
        {
            MessagingCenter.Send((object)this, "RESUME", "RESUME");
        }
    }
}
