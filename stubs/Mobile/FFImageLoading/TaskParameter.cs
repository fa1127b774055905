// Stand-in for FFImageLoading's load requests (TaskParameter, ImageSource, IScheduledWork,
// ITransformation): Into shows the request's source in the view as an image URI, without a network
// fetch; the placeholder is shown when there is no source to load.
using System;
using Android.App;
using Android.Widget;
using Uri = Android.Net.Uri;

namespace FFImageLoading.Work
{
    /// <summary>
    /// Where an image comes from.
    /// </summary>
    public enum ImageSource
    {
        Filepath = 0,
        Url = 1,
        CompiledResource = 3
    }

    /// <summary>
    /// A load that has been handed to a view.
    /// </summary>
    public interface IScheduledWork
    {
    }

    /// <summary>
    /// A change applied to the decoded image.
    /// </summary>
    public interface ITransformation
    {
    }

    /// <summary>
    /// A request to load one image into a view.
    /// </summary>
    public class TaskParameter : IScheduledWork
    {
        readonly ImageSource source;
        readonly string path;
        ImageSource placeholderSource;
        string placeholderPath;
        Action<IScheduledWork> onFinish;

        internal TaskParameter(ImageSource source, string path)
        {
            this.source = source;
            this.path = path;
        }

        /// <summary>
        /// The image shown while the image loads, and when there is nothing to load.
        /// </summary>
        public TaskParameter LoadingPlaceholder(string path, ImageSource source = ImageSource.Filepath)
        {
            placeholderPath = path;
            placeholderSource = source;
            return this;
        }

        /// <summary>
        /// The size to decode the image at; no image is decoded here, so the size changes nothing.
        /// </summary>
        public TaskParameter DownSample(int width = 0, int height = 0)
        {
            return this;
        }

        /// <summary>
        /// A change to the decoded image; no image is decoded here, so it changes nothing.
        /// </summary>
        public TaskParameter Transform(ITransformation transformation)
        {
            return this;
        }

        /// <summary>
        /// Called when the load has ended.
        /// </summary>
        public TaskParameter Finish(Action<IScheduledWork> action)
        {
            onFinish = action;
            return this;
        }

        /// <summary>
        /// Shows the image's source in the view (on the UI thread), then calls the Finish action.
        /// </summary>
        public IScheduledWork Into(ImageView imageView)
        {
            if (imageView == null)
            {
                return this;
            }
            Action show = () =>
            {
                if (!string.IsNullOrWhiteSpace(path))
                {
                    imageView.SetImageURI(ToUri(imageView, source, path));
                }
                else
                {
                    imageView.SetImageURI(string.IsNullOrWhiteSpace(placeholderPath) ? null : ToUri(imageView, placeholderSource, placeholderPath));
                }
                onFinish?.Invoke(this);
            };
            if (imageView.Context is Activity activity)
            {
                activity.RunOnUiThread(show);
            }
            else
            {
                show();
            }
            return this;
        }

        /// <summary>
        /// A URL or file path as it is; an app drawable as android.resource://package/drawable/name.
        /// </summary>
        static Uri ToUri(ImageView view, ImageSource source, string path)
        {
            if (source == ImageSource.CompiledResource)
            {
                return Uri.Parse("android.resource://" + view.Context.PackageName + "/drawable/" + path);
            }
            return Uri.Parse(path);
        }
    }
}
