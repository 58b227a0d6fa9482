/*
 * Defines a Xamarin.Forms view whose only own state is a bindable ad unit id string, which
 * defaults to empty.
 */
using Xamarin.Forms;

namespace Fertilizer_mixer
{    
    public class AdMobView : View
    {
        public static readonly BindableProperty AdUnitIdProperty = BindableProperty.Create(nameof(AdUnitId), typeof(string), typeof(AdMobView), string.Empty);

        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }     
    }
}
