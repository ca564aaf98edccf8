// Stand-in for Plugin.Badge's TabBadge: the badge text attached to a tab's page. The stand-in phone shows
// it in the tab bar. SetBadgeText may be called from any thread; the value is set on the UI thread.
using Xamarin.Forms;

namespace Plugin.Badge.Abstractions
{
    public static class TabBadge
    {
        public static readonly BindableProperty BadgeTextProperty =
            BindableProperty.CreateAttached("BadgeText", typeof(string), typeof(TabBadge), default(string));

        public static string GetBadgeText(BindableObject view)
        {
            return (string)view.GetValue(BadgeTextProperty);
        }

        public static void SetBadgeText(BindableObject view, string value)
        {
            if (Device.IsInvokeRequired)
                Device.BeginInvokeOnMainThread(() => view.SetValue(BadgeTextProperty, value));
            else
                view.SetValue(BadgeTextProperty, value);
        }
    }
}
