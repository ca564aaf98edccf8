// Stand-in for Rg.Plugins.Popup's PopupPage: a ContentPage shown over the app by PopupNavigation.
// PopupNavigation.PushAsync calls the appearing animation hooks around the animation's time (nothing is drawn).
// SendBackgroundClick is the stand-in's own entry for the phone: a tap outside the popup.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public static readonly BindableProperty IsAnimationEnabledProperty =
            BindableProperty.Create(nameof(IsAnimationEnabled), typeof(bool), typeof(PopupPage), true);

        public static readonly BindableProperty HasSystemPaddingProperty =
            BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);

        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(ScaleAnimation), typeof(PopupPage), null);

        public bool CloseWhenBackgroundIsClicked
        {
            get { return (bool)GetValue(CloseWhenBackgroundIsClickedProperty); }
            set { SetValue(CloseWhenBackgroundIsClickedProperty, value); }
        }

        public bool IsAnimationEnabled
        {
            get { return (bool)GetValue(IsAnimationEnabledProperty); }
            set { SetValue(IsAnimationEnabledProperty, value); }
        }

        public bool HasSystemPadding
        {
            get { return (bool)GetValue(HasSystemPaddingProperty); }
            set { SetValue(HasSystemPaddingProperty, value); }
        }

        public ScaleAnimation Animation
        {
            get { return (ScaleAnimation)GetValue(AnimationProperty); }
            set { SetValue(AnimationProperty, value); }
        }

        // A tap on the background: asks the page, and closes it when the page says so.
        public Task SendBackgroundClick()
        {
            if (OnBackgroundClicked())
                return PopupNavigation.Implementation.RemovePageAsync(this);
            return Task.CompletedTask;
        }

        protected virtual bool OnBackgroundClicked()
        {
            return CloseWhenBackgroundIsClicked;
        }

        // The appearing animation as the real PushAsync runs it: begin hook, the animation's time, end hook.
        internal async Task Apparizione(bool animate)
        {
            OnAppearingAnimationBegin();
            if (animate && IsAnimationEnabled)
                await Task.Delay(200);
            await OnAppearingAnimationEndAsync();
        }

        protected virtual void OnAppearingAnimationBegin()
        {
        }

        protected virtual Task OnAppearingAnimationEndAsync()
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnDisappearingAnimationBeginAsync()
        {
            return Task.CompletedTask;
        }
    }
}
