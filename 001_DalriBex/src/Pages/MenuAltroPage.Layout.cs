/*
 * Builds the menu page in code: 100×100 tappable frames, each holding an icon and a caption, are
 * placed in a two-column grid inside a scroll view, and red badge frames sit over three of the
 * tiles.
 */
using Xamarin.Forms;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalriBex.Pages
{
    public partial class MenuAltroPage : ContentPage
    {
        private Image PagametriButton, ContattiButton, NotificheButton, BuoniScontoButton, CondividiButton, LinguaButton,
            RichiesteCodaButton, GoogleMapsButton, ImpostaPagamentiButton, ElencoPagamentiButton, ElencoAmiciPresentatiButtonImage;
        /// <summary>
        /// Tiles and badges are kept in fields. The parametri and contatti frames stay local.
        /// </summary>
        private Frame NotificheAbsoluteLayout, BuoniAbsoluteLayout, CondividiAbsoluteLayout, LinguaAbsoluteLayout, RichiesteCodaAbsoluteLayout,
            GoogleMapsAbsoluteLayout, ImpostaPagamentiAbsoluteLayout, ElencoPagamentiAbsoluteLayout, ElencoAmiciPresentatiAbsoluteLayout,
            PresentaUnAmicoStackLayout, BuoniBadgeFrame, NotificheBadgeFrame, PagametriBadgeFrame;
        private Label BuoniBadgeLabel, NotificheBadgeLabel, PagametriBadgeLabel, CodiceAmicoLabel;
        private StackLayout MenuAltroStackLayout;

        /// <summary>
        /// Each badge is added after the tile in its cell, so it draws on top of that tile.
        /// </summary>
        private void InitializeComponent()
        {
            On<global::Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            var parametriTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            parametriTap.Tapped += ParametriButton_Clicked;
            PagametriButton = new Image { Source = "parametri.png", HeightRequest = 60, WidthRequest = 60, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 0, 10) };
            var parametriFrame = new Frame
            {
                BackgroundColor = CmpColore.ButtonColor_clr, CornerRadius = 10, HasShadow = false, HeightRequest = 100, WidthRequest = 100, Padding = new Thickness(0),
                GestureRecognizers = { parametriTap },
                Content = new Grid
                {
                    Children =
                    {
                        PagametriButton,
                        new Label { Text = CmpLingua.PARAMETRI, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End, TextColor = Color.White, Margin = new Thickness(0, 0, 0, 5), FontSize = 13 }
                    }
                }
            };

            var contattiTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            contattiTap.Tapped += ContattiButton_Clicked;
            ContattiButton = new Image { Source = "telefono2.png", HeightRequest = 50, WidthRequest = 50, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 0, 10) };
            var contattiFrame = new Frame
            {
                BackgroundColor = CmpColore.ButtonColor_clr, CornerRadius = 10, HasShadow = false, HeightRequest = 100, WidthRequest = 100, Padding = new Thickness(0),
                GestureRecognizers = { contattiTap },
                Content = new Grid
                {
                    Children =
                    {
                        ContattiButton,
                        new Label { Text = CmpLingua.CONTATTI, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End, TextColor = Color.White, Margin = new Thickness(0, 0, 0, 5), FontSize = 13 }
                    }
                }
            };

            var notificheTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            notificheTap.Tapped += NotificheButton_Clicked;
            NotificheButton = new Image { Source = "posta.png", HeightRequest = 60, WidthRequest = 60, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 0, 10) };
            var notificheFrame = new Frame
            {
                BackgroundColor = CmpColore.ButtonColor_clr, CornerRadius = 10, HasShadow = false, HeightRequest = 100, WidthRequest = 100, Padding = new Thickness(0), Margin = new Thickness(0, 3, 0, 0),
                GestureRecognizers = { notificheTap },
                Content = new Grid
                {
                    Children =
                    {
                        NotificheButton,
                        new Label { Text = CmpLingua.NOTIFICHE, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End, TextColor = Color.White, Margin = new Thickness(0, 0, 0, 5), FontSize = 13 }
                    }
                }
            };
            NotificheAbsoluteLayout = notificheFrame;

            var buoniTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            buoniTap.Tapped += BuoniScontoButton_Clicked;
            BuoniScontoButton = new Image { Source = "buono.png", HeightRequest = 60, WidthRequest = 60, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 0, 10) };
            var buoniFrame = new Frame
            {
                BackgroundColor = CmpColore.ButtonColor_clr, CornerRadius = 10, HasShadow = false, HeightRequest = 100, WidthRequest = 100, Padding = new Thickness(0), Margin = new Thickness(0, 3, 0, 0),
                GestureRecognizers = { buoniTap },
                Content = new Grid
                {
                    Children =
                    {
                        BuoniScontoButton,
                        new Label { Text = CmpLingua.BUONI, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End, TextColor = Color.White, Margin = new Thickness(0, 0, 0, 5), FontSize = 13 }
                    }
                }
            };
            BuoniAbsoluteLayout = buoniFrame;

            var condividiTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            condividiTap.Tapped += CondividiButton_Clicked;
            CondividiButton = new Image { Source = "condividi.png", HeightRequest = 45, WidthRequest = 45, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.End, Margin = new Thickness(0, 0, 0, 35) };
            var condividiFrame = new Frame
            {
                BackgroundColor = CmpColore.ButtonColor_clr, CornerRadius = 10, HasShadow = false, HeightRequest = 100, WidthRequest = 100, Padding = new Thickness(0), Margin = new Thickness(0, 3, 0, 0),
                GestureRecognizers = { condividiTap },
                Content = new Grid
                {
                    Children =
                    {
                        CondividiButton,
                        new Label { Text = CmpLingua.CONDIVIDI, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End, TextColor = Color.White, Margin = new Thickness(0, 0, 0, 5), FontSize = 13 }
                    }
                }
            };
            CondividiAbsoluteLayout = condividiFrame;

            var linguaTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            linguaTap.Tapped += LinguaRecognizer_Tapped;
            LinguaButton = new Image { Source = "lingua.png", HeightRequest = 50, WidthRequest = 50, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 0, 10) };
            var linguaFrame = new Frame
            {
                BackgroundColor = CmpColore.ButtonColor_clr, CornerRadius = 10, HasShadow = false, HeightRequest = 100, WidthRequest = 100, Padding = new Thickness(0), Margin = new Thickness(0, 3, 0, 0),
                GestureRecognizers = { linguaTap },
                Content = new Grid
                {
                    Children =
                    {
                        LinguaButton,
                        new Label { Text = CmpLingua.LINGUA, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End, TextColor = Color.White, Margin = new Thickness(0, 0, 0, 5), FontSize = 13 }
                    }
                }
            };
            LinguaAbsoluteLayout = linguaFrame;

            BuoniBadgeLabel = new Label { Text = "1+", HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = Color.White, FontAttributes = FontAttributes.Bold, FontSize = 11 };
            BuoniBadgeFrame = new Frame { WidthRequest = 25, HeightRequest = 16, Margin = new Thickness(0, 5, 5, 0), BackgroundColor = Color.Red, CornerRadius = 10, Padding = new Thickness(0), HasShadow = false, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.End, Content = BuoniBadgeLabel };

            NotificheBadgeLabel = new Label { Text = "1+", HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = Color.White, FontAttributes = FontAttributes.Bold, FontSize = 11 };
            NotificheBadgeFrame = new Frame { WidthRequest = 25, HeightRequest = 16, Margin = new Thickness(0, 5, 5, 0), BackgroundColor = Color.Red, CornerRadius = 10, Padding = new Thickness(0), HasShadow = false, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.End, Content = NotificheBadgeLabel };

            PagametriBadgeLabel = new Label { Text = "1+", HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = Color.White, FontAttributes = FontAttributes.Bold, FontSize = 11 };
            PagametriBadgeFrame = new Frame { WidthRequest = 25, HeightRequest = 16, Margin = new Thickness(0, 5, 5, 0), BackgroundColor = Color.Red, CornerRadius = 10, Padding = new Thickness(0), VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.End, Content = PagametriBadgeLabel };

            var richiesteCodaTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            richiesteCodaTap.Tapped += RichiesteCoda_Tapped;
            RichiesteCodaButton = new Image { Source = "Prenotazioni2.png", HeightRequest = 50, WidthRequest = 50, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 0, 10) };
            var richiesteCodaFrame = new Frame
            {
                BackgroundColor = CmpColore.ButtonColor_clr, CornerRadius = 10, HasShadow = false, HeightRequest = 100, WidthRequest = 100, Padding = new Thickness(0), Margin = new Thickness(0, 3, 0, 0),
                GestureRecognizers = { richiesteCodaTap },
                Content = new Grid
                {
                    Children =
                    {
                        RichiesteCodaButton,
                        new Label { Text = CmpLingua.RICHIESTE_IN_CODA, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End, TextColor = Color.White, Margin = new Thickness(0, 0, 0, 5), FontSize = 13 }
                    }
                }
            };
            RichiesteCodaAbsoluteLayout = richiesteCodaFrame;

            var googleMapsTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            googleMapsTap.Tapped += GoogleMapsButton_Tapped;
            GoogleMapsButton = new Image { Source = "maps.png", HeightRequest = 50, WidthRequest = 50, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 0, 10) };
            var googleMapsFrame = new Frame
            {
                BackgroundColor = CmpColore.ButtonColor_clr, CornerRadius = 10, HasShadow = false, HeightRequest = 100, WidthRequest = 100, Padding = new Thickness(0), Margin = new Thickness(0, 3, 0, 0),
                GestureRecognizers = { googleMapsTap },
                Content = new Grid
                {
                    Children =
                    {
                        GoogleMapsButton,
                        new Label { Text = CmpLingua.Naviga, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End, TextColor = Color.White, Margin = new Thickness(0, 0, 0, 5), FontSize = 13 }
                    }
                }
            };
            GoogleMapsAbsoluteLayout = googleMapsFrame;

            var impostaPagamentiTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            impostaPagamentiTap.Tapped += ImpostaPagamenti_Tapped;
            ImpostaPagamentiButton = new Image { Source = "imposta_pagamenti.png", HeightRequest = 50, WidthRequest = 50, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 0, 10) };
            var impostaPagamentiFrame = new Frame
            {
                BackgroundColor = CmpColore.ButtonColor_clr, CornerRadius = 10, HasShadow = false, HeightRequest = 100, WidthRequest = 100, Padding = new Thickness(0), Margin = new Thickness(0, 3, 0, 0),
                GestureRecognizers = { impostaPagamentiTap },
                Content = new Grid
                {
                    Children =
                    {
                        ImpostaPagamentiButton,
                        new Label { Text = CmpLingua.Imposta_pagamenti, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End, TextColor = Color.White, Margin = new Thickness(0, 0, 0, 5), FontSize = 13 }
                    }
                }
            };
            ImpostaPagamentiAbsoluteLayout = impostaPagamentiFrame;

            var elencoPagamentiTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            elencoPagamentiTap.Tapped += ElencoPagamenti_Tapped;
            ElencoPagamentiButton = new Image { Source = "pagamenti.png", HeightRequest = 50, WidthRequest = 50, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 0, 10) };
            var elencoPagamentiFrame = new Frame
            {
                BackgroundColor = CmpColore.ButtonColor_clr, CornerRadius = 10, HasShadow = false, HeightRequest = 100, WidthRequest = 100, Padding = new Thickness(0), Margin = new Thickness(0, 3, 0, 0),
                GestureRecognizers = { elencoPagamentiTap },
                Content = new Grid
                {
                    Children =
                    {
                        ElencoPagamentiButton,
                        new Label { Text = CmpLingua.Elenco_pagamenti, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End, TextColor = Color.White, Margin = new Thickness(0, 0, 0, 5), FontSize = 13 }
                    }
                }
            };
            ElencoPagamentiAbsoluteLayout = elencoPagamentiFrame;

            var elencoAmiciTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            elencoAmiciTap.Tapped += ElencoAmiciPresentatiButton;
            ElencoAmiciPresentatiButtonImage = new Image { Source = "icon_clienti.png", HeightRequest = 50, WidthRequest = 50, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 0, 30) };
            var elencoAmiciFrame = new Frame
            {
                BackgroundColor = CmpColore.ButtonColor_clr, CornerRadius = 10, HasShadow = false, HeightRequest = 100, WidthRequest = 100, Padding = new Thickness(0), Margin = new Thickness(0, 3, 0, 0),
                GestureRecognizers = { elencoAmiciTap },
                Content = new Grid
                {
                    Children =
                    {
                        ElencoAmiciPresentatiButtonImage,
                        new Label { Text = CmpLingua.Elenco_amici_presentati, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End, TextColor = Color.White, Margin = new Thickness(0, 0, 0, 5), FontSize = 13 }
                    }
                }
            };
            ElencoAmiciPresentatiAbsoluteLayout = elencoAmiciFrame;

            var presentaAmicoTap = new TapGestureRecognizer();
            presentaAmicoTap.Tapped += TapGestureRecognizer_Tapped;
            CodiceAmicoLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                TextColor = Color.White,
                Margin = Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.UWP ? new Thickness(0, 0, 0, -5) : new Thickness(0),
                FontSize = 20,
                FontFamily = "Poppins-Bold"
            };
            var presentaAmicoFrame = new Frame
            {
                BackgroundColor = CmpColore.ButtonColor_clr, CornerRadius = 10, HasShadow = false, HeightRequest = 100, WidthRequest = 100, Padding = new Thickness(0), Margin = new Thickness(0, 3, 0, 0),
                GestureRecognizers = { presentaAmicoTap },
                Content = new Grid
                {
                    Children =
                    {
                        new Image { Source = "amici.png", HeightRequest = 50, WidthRequest = 50, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 0, 30) },
                        new Label { Text = CmpLingua.CODICE_AMICO, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End, TextColor = Color.White, Margin = new Thickness(0, 0, 0, 25), FontSize = 13 },
                        CodiceAmicoLabel
                    }
                }
            };
            PresentaUnAmicoStackLayout = presentaAmicoFrame;

            var menuGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(5),
                BackgroundColor = Color.Transparent,
                WidthRequest = 300,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            menuGrid.Children.Add(parametriFrame, 0, 0);
            menuGrid.Children.Add(contattiFrame, 1, 0);
            menuGrid.Children.Add(notificheFrame, 0, 1);
            menuGrid.Children.Add(buoniFrame, 1, 1);
            menuGrid.Children.Add(condividiFrame, 1, 4);
            menuGrid.Children.Add(linguaFrame, 0, 2);
            menuGrid.Children.Add(BuoniBadgeFrame, 1, 1);
            menuGrid.Children.Add(NotificheBadgeFrame, 0, 1);
            menuGrid.Children.Add(PagametriBadgeFrame, 0, 0);
            menuGrid.Children.Add(richiesteCodaFrame, 0, 4);
            menuGrid.Children.Add(googleMapsFrame, 1, 2);
            menuGrid.Children.Add(impostaPagamentiFrame, 0, 3);
            menuGrid.Children.Add(elencoPagamentiFrame, 1, 3);
            menuGrid.Children.Add(elencoAmiciFrame, 0, 5);
            menuGrid.Children.Add(presentaAmicoFrame, 1, 5);

            MenuAltroStackLayout = new StackLayout();
            MenuAltroStackLayout.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
            MenuAltroStackLayout.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
            MenuAltroStackLayout.BackgroundColor = global::Xamarin.Forms.Color.Transparent;
            MenuAltroStackLayout.Children.Add(menuGrid);

            Content = new ScrollView { Content = MenuAltroStackLayout };
        }
    }
}
