/*
 * Platform contract giving the base location that HelpPage prefixes to HTML file names.
 */
namespace Fertilizer_mixer
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public interface IBaseUrl
    {
        string Get();
    }
}
