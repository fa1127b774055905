namespace CaldeTo.Core.Assets
{
    /// <summary>
    /// Where the app's shared image files live.
    /// </summary>
    public static class GitHubUrls
    {
        /// <summary>
        /// Prefix of a store logo: LOGO_PATH + the store's logo file name.
        /// </summary>
        public const string LOGO_PATH = "images/logos/";
    }
}
