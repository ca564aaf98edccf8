// Stand-in for Rg.Plugins.Popup's MoveAnimationOptions: the positions the app's XAML names in
// ScaleAnimation.PositionIn / PositionOut.
namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Bottom
    }
}
