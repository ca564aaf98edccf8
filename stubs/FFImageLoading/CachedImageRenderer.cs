// Stand-in for FFImageLoading's Android renderer entry point (CachedImageRenderer.Init), called by MainActivity.
// There is no renderer to register: the stand-in phone shows images as their source names.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool enableFastRenderer)
        {
        }
    }
}
