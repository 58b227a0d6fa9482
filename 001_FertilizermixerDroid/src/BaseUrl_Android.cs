using System;
using System.IO;
using Fertilizer_mixer.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(BaseUrl_Android))]
namespace Fertilizer_mixer.Droid
{
    /// <summary>
    /// The folder of the head's Assets, where the help and first-start pages are.
    /// </summary>
    public class BaseUrl_Android : IBaseUrl
    {
        public string Get()
        {
            return Path.Combine(AppContext.BaseDirectory, "Assets");
        }
    }
}
