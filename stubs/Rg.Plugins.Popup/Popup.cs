// Stand-in for Rg.Plugins.Popup's Android entry point (Rg.Plugins.Popup.Popup.Init), called by MainActivity.
// There is no platform layer to set up: the stand-in phone shows the popup stack itself.
namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Android.Content.Context context)
        {
            IsInitialized = true;
        }
    }
}
