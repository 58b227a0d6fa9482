/*
 * Supplies per-platform identifiers. The app id is returned only on Android and is empty
 * elsewhere, while the banner id is the same string on every platform.
 */
using Xamarin.Forms;

namespace Fertilizer_mixer
{
    public static class AppConstants
    {       
        public static string AppId
        {
            get
            {
                if (Device.RuntimePlatform == Device.Android)
                    return "com.ixvafen.fertilizer_mixer";                                   
                return "";
            }
        }

        public static string BannerId
        {
            get
            {
                if (Device.RuntimePlatform == Device.Android)
                    return "YOUR_ADMOB_BANNER_UNIT_ID";
                // Both branches return the same string, so the platform check has no effect on
                // BannerId.
                return "YOUR_ADMOB_BANNER_UNIT_ID";
            }
        }            
    }
}
