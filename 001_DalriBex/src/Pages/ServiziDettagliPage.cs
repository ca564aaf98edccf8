using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace DalriBex.Pages
{
    /// <summary>
    /// Details of a service (name, photo and description), opened from ServiziPage.
    /// </summary>
    public class ServiziDettagliPage : PopupPage
    {
        private TaskCompletionSource<bool> taskCompletionSource;
        public Task PopupClosedTask => this.taskCompletionSource.Task;

        public ServiziDettagliPage(string nome, string descrizione, string imgPath)
        {
            this.CloseWhenBackgroundIsClicked = true;

            Button okButton = PopupSemplice.Bottone(CmpLingua.OK, 150);
            okButton.Clicked += async (s, e) => await PopupNavigation.Instance.PopAsync(true);

            StackLayout stack = new StackLayout { Padding = 10 };
            stack.Children.Add(new Label { Text = nome, FontSize = 22, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center });
            stack.Children.Add(new Image { Source = imgPath, HeightRequest = 150 });
            stack.Children.Add(new Label { Text = descrizione, HorizontalTextAlignment = TextAlignment.Center });
            stack.Children.Add(okButton);

            Content = PopupSemplice.Riquadro(new ScrollView { Content = stack });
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
