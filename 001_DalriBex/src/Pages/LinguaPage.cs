using System;
using System.Threading.Tasks;
using DalriBex.Data;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace DalriBex.Pages
{
    /// <summary>
    /// Language chooser opened from the LINGUA tile. The choice is written to the "Lingua" value;
    /// the caller applies it with App.LinguSet after PopupClosedTask completes.
    /// </summary>
    public class LinguaPage : PopupPage
    {
        private TaskCompletionSource<bool> taskCompletionSource;
        public Task PopupClosedTask => this.taskCompletionSource.Task;

        public LinguaPage()
        {
            this.CloseWhenBackgroundIsClicked = true;

            StackLayout stack = new StackLayout { Padding = 10 };
            stack.Children.Add(new Label { Text = CmpLingua.LINGUA, FontSize = 22, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center });
            stack.Children.Add(CreaButton("Italiano", Lingua_.Italiano));
            stack.Children.Add(CreaButton("English", Lingua_.English));

            Content = PopupSemplice.Riquadro(stack);
        }

        private Button CreaButton(string testo, Lingua_ lingua)
        {
            Button button = PopupSemplice.Bottone(testo, 150);
            button.Clicked += async (s, e) =>
            {
                DataStore.ValoreSet("Lingua", ((int)lingua).ToString());
                await PopupNavigation.Instance.PopAsync(true);
            };
            return button;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.taskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            this.taskCompletionSource.SetResult(true);
        }
    }
}
