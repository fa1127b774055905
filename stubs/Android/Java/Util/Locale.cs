// Stands in for Java.Util.Locale (Mono.Android). Created minimal by the core part of the stand-in
// (Configuration.Locale chooses the strings' language); the other part may extend it.
namespace Java.Util
{
    /// <summary>
    /// A language and country.
    /// </summary>
    public sealed partial class Locale : Java.Lang.Object
    {
        static Locale _default = new Locale("en", "US");

        public Locale(string language, string country)
        {
            Language = (language ?? "").ToLowerInvariant();
            Country = (country ?? "").ToUpperInvariant();
        }

        public string Language { get; }

        public string Country { get; }

        public static Locale Default
        {
            get => _default;
            set => _default = value;
        }

        public override string ToString()
        {
            return Country.Length == 0 ? Language : Language + "_" + Country;
        }
    }
}
