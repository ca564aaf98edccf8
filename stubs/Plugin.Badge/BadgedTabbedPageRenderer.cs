// Stand-in for Plugin.Badge's Android tab renderer (Plugin.Badge.Droid), which MainActivity imports.
// The stand-in phone draws the tab bar itself, reading TabBadge.BadgeText, so this renderer does nothing.
namespace Plugin.Badge.Droid
{
    public class BadgedTabbedPageRenderer
    {
    }
}
