using System;
using Xamarin.Forms.Platform.Android;

namespace Fertilizer_mixer.Droid
{
    public class MainActivity : FormsAppCompatActivity
    {
        public void OnCreate()
        {
            // Must run before new App(), which needs the platform services and device info that
            // Init sets.
            Forms.Init();
            LoadApplication(new App());
        }

        static void Main()
        {
            var activity = new MainActivity();
            activity.OnCreate();
            Console.Write(activity.Screen());
        }
    }
}
