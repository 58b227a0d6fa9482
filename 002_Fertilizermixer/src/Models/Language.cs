/*
 * Pairs a language's display name with its short code, such as "th".
 */
namespace Fertilizer_mixer.Models
{
    public class Language
    {
        public string DisplayName { set; get; }
        public string ShortName { set; get; }
    }
}
