// Stand-in for FFImageLoading's ImageService: a load request puts the image's source (its URL or
// drawable) into the target view as an image URI, without fetching or decoding anything.
using System;

namespace FFImageLoading
{
    /// <summary>
    /// Entry point of the image loader.
    /// </summary>
    public class ImageService
    {
        static readonly ImageService instance = new ImageService();

        ImageService()
        {
        }

        /// <summary>
        /// The image loader.
        /// </summary>
        public static ImageService Instance => instance;

        /// <summary>
        /// Starts a request for the image at this URL.
        /// </summary>
        public Work.TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null)
        {
            return new Work.TaskParameter(Work.ImageSource.Url, url);
        }

        /// <summary>
        /// Starts a request for the app's drawable of this name.
        /// </summary>
        public Work.TaskParameter LoadCompiledResource(string resourceName)
        {
            return new Work.TaskParameter(Work.ImageSource.CompiledResource, resourceName);
        }

        /// <summary>
        /// Empties the memory cache; no decoded image is ever held here, so there is nothing to free.
        /// </summary>
        public void InvalidateMemoryCache()
        {
        }
    }
}
