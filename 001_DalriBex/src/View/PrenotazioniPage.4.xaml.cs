using DalriBex.Model;
using DalriBex.Render;
using DalriBex.SingleTons;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.ComponentModel;
using DalriBex.localizzation;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace DalriBex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrenotazioniPage : ContentPage, INotifyPropertyChanged
    {
        public PrenotazioniPage()
        {
            InitializeComponent();
            // Binding context is this page, so the ItemsSource binding reads
            // ElencoPrenotazioniEffettuateLocal from the page itself.
            PrenotazionilstView.BindingContext = this;
        }

        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            Resources.Add("converterDataOr", new ConverterDataOr());
            Resources.Add("converterRichiestaDataOr", new ConverterRichiestaDataOr());
            Resources.Add("converterServizio", new ConverterServizio());
            Resources.Add("converterFontSizeServizio", new DalriBex.Converter.ConverterFontSizeServizio());
            Resources.Add("convertAccountFotoExist", new ConvertAccountFotoExist());
            Resources.Add("negateBooleanConverterstr", new DalriBex.Converter.NegateBooleanConverterstr());
            Resources.Add("negateBooleanConverter", new DalriBex.Converter.NegateBooleanConverter());

            PrenotazioniAbsoluteLayout = new Grid
            {
                BackgroundColor = Color.White
            };

            PrenotazioniStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 2,
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(PrenotazioniStackLayout, 0);

            var titoloLabel = new Label
            {
                Margin = new Thickness(0, 5, 0, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                Text = CmpLingua.PRENOTAZIONI_EFFETTUATE,
                FontSize = 25,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromRgb(11, 45, 79)
            };
            PrenotazioniStackLayout.Children.Add(titoloLabel);

            LicenzeAggiuntiveStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 100,
                IsVisible = false
            };
            var licenzeDettaglioStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            LicenzeAggiuntiveNomeLabel = new Label
            {
                FontSize = 20,
                HorizontalTextAlignment = TextAlignment.Center
            };
            licenzeDettaglioStack.Children.Add(LicenzeAggiuntiveNomeLabel);
            LicenzeAggiuntiveIndirizzoLabel = new Label
            {
                FontSize = 15,
                HorizontalTextAlignment = TextAlignment.Center
            };
            licenzeDettaglioStack.Children.Add(LicenzeAggiuntiveIndirizzoLabel);
            LicenzeAggiuntiveStackLayout.Children.Add(licenzeDettaglioStack);
            PrenotazioniStackLayout.Children.Add(LicenzeAggiuntiveStackLayout);

            PremioPresentaAmiciStack = new StackLayout
            {
                BackgroundColor = CmpColore.ButtonColor_clr
            };
            var premioRigaStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10)
            };
            PremioPresentaAmiciImage = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 60,
                HeightRequest = 30,
                Source = ImageSource.FromFile("amici.png"),
                Margin = new Thickness(10, 0, 0, 0)
            };
            premioRigaStack.Children.Add(PremioPresentaAmiciImage);
            var premioTitoloLabel = new Label
            {
                Text = "Premio porta un amico:",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            premioRigaStack.Children.Add(premioTitoloLabel);
            var premioFrame = new Frame
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 30,
                WidthRequest = 30,
                CornerRadius = 15f,
                BackgroundColor = Color.White,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            var premioValoreStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            PremioPresentaAmiciLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18,
                TextColor = CmpColore.ButtonColor_clr,
                FontFamily = "Poppins-Bold"
            };
            premioValoreStack.Children.Add(PremioPresentaAmiciLabel);
            premioFrame.Content = premioValoreStack;
            premioRigaStack.Children.Add(premioFrame);
            PremioPresentaAmiciStack.Children.Add(premioRigaStack);
            PrenotazioniStackLayout.Children.Add(PremioPresentaAmiciStack);

            PrenotazionilstView = new ListView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                SelectionMode = ListViewSelectionMode.None,
                HeightRequest = 3000
            };
            PrenotazionilstView.SetBinding(ListView.ItemsSourceProperty, "ElencoPrenotazioniEffettuateLocal");
            var caricatoreTemplate = new dp { root = this };
            var prenotazioneTemplate = new DataTemplate(caricatoreTemplate.LoadDataTemplate);
            caricatoreTemplate.parentValues = new object[] { prenotazioneTemplate, PrenotazionilstView, PrenotazioniStackLayout, PrenotazioniAbsoluteLayout, this };
            PrenotazionilstView.ItemTemplate = prenotazioneTemplate;
            PrenotazioniStackLayout.Children.Add(PrenotazionilstView);

            PrenotazioniAbsoluteLayout.Children.Add(PrenotazioniStackLayout);

            MessaggioNessunaPrenotazione = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var nessunaPrenotazioneLabel = new Label
            {
                Text = CmpLingua.Non_ci_sono_prenotazioni_in_corso,
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            MessaggioNessunaPrenotazione.Children.Add(nessunaPrenotazioneLabel);

            AggiornaPageButton = new Button
            {
                Text = CmpLingua.AGGIORNA,
                FontSize = 15,
                TextColor = Color.White,
                BackgroundColor = CmpColore.ButtonColor_clr,
                HeightRequest = 50,
                MinimumHeightRequest = 50,
                CornerRadius = 25,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(20)
            };
            AggiornaPageButton.Clicked += AggiornaPageButton_Clicked;
            Grid.SetColumn(AggiornaPageButton, 0);
            MessaggioNessunaPrenotazione.Children.Add(AggiornaPageButton);

            PrenotazioniAbsoluteLayout.Children.Add(MessaggioNessunaPrenotazione);

            Content = PrenotazioniAbsoluteLayout;
        }

        protected override void OnAppearing()
        {
            // The refresh is queued on the main thread and not awaited.
            Device.InvokeOnMainThreadAsync(() => AggiornaPrenotazioniSeNoConnessione());
           
        }

        async void AggiornaPageButton_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
            // The page reloads by popping itself and pushing a fresh instance, so the constructor
            // reruns and rebuilds every view and binding from scratch.
            await Navigation.PushAsync(new PrenotazioniPage());
        }

    }
}
