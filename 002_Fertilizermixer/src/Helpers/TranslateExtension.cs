/*
 * XAML markup extension that treats Text as a key into the assembly's AppResources resources and
 * returns the string for Culture.
 */
using Fertilizer_mixer.Resources;
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fertilizer_mixer.Helpers
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        const string ResourceId = "Fertilizer_mixer.Resources.AppResources";

        public string Text { get; set; }
        public CultureInfo Culture { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // With no key there is nothing to look up, so XAML receives null.
            if (Text == null)
                return null;

            // A new ResourceManager is built on every call; a missing key makes GetString return
            // null.
            ResourceManager resmgr = new ResourceManager(ResourceId,
                                     typeof(TranslateExtension).GetTypeInfo().Assembly);

            // A null Culture makes the lookup use the current UI culture.
            return resmgr.GetString(Text, Culture);
        }
    }
}
