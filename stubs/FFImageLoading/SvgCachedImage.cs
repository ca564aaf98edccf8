// Stand-in for FFImageLoading's cached images: CachedImage and SvgCachedImage are plain Xamarin.Forms
// images (the app only sets Source to image names; no SVG is loaded and nothing is cached).
namespace FFImageLoading.Forms
{
    public class CachedImage : Xamarin.Forms.Image
    {
    }
}

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : FFImageLoading.Forms.CachedImage
    {
    }
}
