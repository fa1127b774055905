// Stand-in for FFImageLoading.Transformations: the transformations the app names. No image is
// decoded here, so none has pixels to change.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    /// <summary>
    /// Crops the image to a circle.
    /// </summary>
    public class CircleTransformation : ITransformation
    {
    }

    /// <summary>
    /// Blurs the image.
    /// </summary>
    public class BlurredTransformation : ITransformation
    {
    }

    /// <summary>
    /// Rounds the image's corners.
    /// </summary>
    public class RoundedCornersTransformation : ITransformation
    {
    }
}
