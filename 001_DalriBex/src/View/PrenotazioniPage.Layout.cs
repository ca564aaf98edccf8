/*
 * Builds the bookings page in code. A single Grid cell holds two layers: a stack with the title,
 * the additional-licence panel, the invite-a-friend prize banner and the bookings ListView, and on
 * top of it the empty-list message with its refresh button. The list binds to
 * ElencoPrenotazioniEffettuateLocal on the page's BindingContext. TemplatePrenotazione builds each
 * row and wires its buttons to page handlers. The converters are registered in Resources first
 * because the template looks them up by key whenever it builds a row.
 */
using DalriBex.Render;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.ComponentModel;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace DalriBex.View
{
    public partial class PrenotazioniPage : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Despite its name this is a Grid; both layers sit in its row 0 and overlap.
        /// </summary>
        private Grid PrenotazioniAbsoluteLayout;
        private StackLayout PrenotazioniStackLayout;
        /// <summary>
        /// Starts hidden (IsVisible false).
        /// </summary>
        private StackLayout LicenzeAggiuntiveStackLayout;
        private Label LicenzeAggiuntiveNomeLabel;
        private Label LicenzeAggiuntiveIndirizzoLabel;
        private StackLayout PremioPresentaAmiciStack;
        private Image PremioPresentaAmiciImage;
        private Label PremioPresentaAmiciLabel;
        /// <summary>
        /// The row template receives this list and its parents through parentValues.
        /// </summary>
        private ListView PrenotazionilstView;
        /// <summary>
        /// Contains both the empty-list label and the refresh button, so the button shares its
        /// visibility.
        /// </summary>
        private Grid MessaggioNessunaPrenotazione;
        private Button AggiornaPageButton;

        /// <summary>
        /// Turns on the iOS safe area, registers the converters by key, then builds both layers.
        /// The stack is added to the Grid before the message, so the message is drawn above it.
        /// </summary>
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
            var caricatoreTemplate = new TemplatePrenotazione { pagina = this };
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

        /// <summary>
        /// Row template of the booking list (PrenotazionilstView), one ViewCell per CmpPrenotazioni
        /// with the fields VerificaLayout prepares. The row buttons carry the booking in
        /// CommandParameter, and the editable fields are bound two-way to it, so the row handlers
        /// of the page read everything from the booking. CmpPrenotazioni sends no change
        /// notices, so a row is redrawn by replacing its item in ElencoPrenotazioniEffettuateLocal.
        /// </summary>
        private class TemplatePrenotazione
        {
            /// <summary>
            /// Supplies Resources and the row handlers; it must be set before the list builds any
            /// row.
            /// </summary>
            public PrenotazioniPage pagina;
            /// <summary>
            /// The template and the views above it (list, stack, grid, page), as the page sets them.
            /// </summary>
            public object[] parentValues;

            /// <summary>
            /// The DataTemplate calls this for every row and builds a new ViewCell each time. Each
            /// row's BindingContext is its CmpPrenotazioni, so every path below names a member of
            /// the booking.
            /// </summary>
            public object LoadDataTemplate()
            {
                var righe = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(5) };

                // NoWrap keeps the time on one line.
                var orarioLabel = new Label { FontSize = 18, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.NoWrap };
                orarioLabel.SetBinding(Label.TextProperty, "OrarioStr");
                righe.Children.Add(orarioLabel);

                // Account, service and operator, each with its photo when the file exists.
                var dettagli = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
                // Riga takes, in order: the photo path member, the caption, the value member, the
                // text converter and the font-size converter. A null converter shows the raw
                // value.
                dettagli.Children.Add(Riga("AccountFotoPath", "Account: ", "No", null, null));
                // Only the service row converts its value, both for the text and for the font
                // size.
                dettagli.Children.Add(Riga("ServizioFotoPath", CmpLingua.Servizio, "Ti", (IValueConverter)pagina.Resources["converterServizio"], (IValueConverter)pagina.Resources["converterFontSizeServizio"]));
                dettagli.Children.Add(Riga("OperatoreFotoPath", CmpLingua.Con_, "Pa", null, null));

                var eliminaButton = new Button
                {
                    Text = CmpLingua.ELIMINA,
                    FontSize = 12,
                    TextColor = Color.White,
                    BackgroundColor = CmpColore.ButtonColor_clr,
                    CornerRadius = 15,
                    HeightRequest = 30,
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(10, 0, 10, 0)
                };
                // "." binds the whole booking, so the handler receives the button as sender and
                // finds the booking in its CommandParameter.
                eliminaButton.SetBinding(Button.CommandParameterProperty, ".");
                eliminaButton.Clicked += pagina.ElimiaPrenotazioneButton_Clicked;

                var corpo = new StackLayout { Orientation = StackOrientation.Horizontal };
                corpo.Children.Add(dettagli);
                corpo.Children.Add(eliminaButton);
                righe.Children.Add(corpo);

                // Fidelity: reward or double points image, and the points of this booking.
                var fidelityStack = new StackLayout { Orientation = StackOrientation.Horizontal };
                var fidelityImage = new Image { WidthRequest = 40, HeightRequest = 40 };
                fidelityImage.SetBinding(Image.SourceProperty, "FidelityImageSource");
                fidelityImage.SetBinding(VisualElement.IsVisibleProperty, "FidelityImageVisibile");
                fidelityStack.Children.Add(fidelityImage);
                var puntiLabel = new Label { FontSize = 15, VerticalOptions = LayoutOptions.Center, TextColor = CmpColore.ButtonColor_clr };
                // Pn is formatted into the localized points caption. For example, with Pn 12 the
                // label reads the caption followed by " 12".
                puntiLabel.SetBinding(Label.TextProperty, new Binding("Pn", stringFormat: CmpLingua.Punti + " {0}"));
                puntiLabel.SetBinding(VisualElement.IsVisibleProperty, "FidelityPuntiVisibili");
                fidelityStack.Children.Add(puntiLabel);
                righe.Children.Add(fidelityStack);

                // Payment: total, amount paid, prize, and the balance still due.
                righe.Children.Add(Importo(CmpLingua.Totale, "PgtLocal", null));
                // With no visibility member given, Importo derives the row's visibility from the
                // amount itself through negateBooleanConverterstr.
                righe.Children.Add(Importo(CmpLingua.Pagato, "PgeLocal", null));
                // The discount row uses its own flag, PrmVisibile, for visibility.
                righe.Children.Add(Importo(CmpLingua.Sconto, "PrmVal", "PrmVisibile"));
                var attesaSaldoLabel = new Label { Text = CmpLingua.Il_saldo_verrà_addebitato_24_ore_prima_del_servizio, FontSize = 12 };
                attesaSaldoLabel.SetBinding(VisualElement.IsVisibleProperty, "InAttesaSaldo24OrePrima");
                righe.Children.Add(attesaSaldoLabel);
                var rifiutatoLabel = new Label { Text = CmpLingua.Pagamento_rifiutato, FontSize = 14, FontAttributes = FontAttributes.Bold, TextColor = Color.Red };
                rifiutatoLabel.SetBinding(VisualElement.IsVisibleProperty, "PagamentoRifiutato");
                righe.Children.Add(rifiutatoLabel);
                var saldoButton = new Button
                {
                    FontSize = 14,
                    TextColor = Color.White,
                    BackgroundColor = CmpColore.ButtonColor_clr,
                    CornerRadius = 20,
                    HeightRequest = 40,
                    Margin = new Thickness(20, 5, 20, 5)
                };
                // Text, booking and visibility of the balance button all come from the booking.
                saldoButton.SetBinding(Button.TextProperty, "SaldoLabel");
                saldoButton.SetBinding(Button.CommandParameterProperty, ".");
                saldoButton.SetBinding(VisualElement.IsVisibleProperty, "SaldaPagamentoVisibile");
                saldoButton.Clicked += pagina.PagamentoSaldoButton_Clicked;
                righe.Children.Add(saldoButton);

                // The chat and the ExpiredTime details come last; each hides itself through its
                // own flag on the booking.
                righe.Children.Add(Chat());
                righe.Children.Add(NotaExpiredTime());

                var frame = new Frame
                {
                    BorderColor = Color.FromHex("#D2D3D4"),
                    HasShadow = false,
                    Margin = new Thickness(5),
                    BackgroundColor = Color.Transparent,
                    CornerRadius = 3,
                    Content = righe
                };
                // Padding is 2 on Android, -2 on UWP and 0 on every other platform.
                frame.Padding = Device.RuntimePlatform == Device.Android ? 2 : (Device.RuntimePlatform == Device.UWP ? -2 : 0);

                // The frame sits inside a transparent stack that fills the cell width.
                return new ViewCell { View = new StackLayout { BackgroundColor = Color.Transparent, HorizontalOptions = LayoutOptions.Fill, Children = { frame } } };
            }

            /// <summary>
            /// Builds a row of a circular photo and a caption above a value. The photo shows only
            /// when convertAccountFotoExist, applied to the same path, returns true.
            /// </summary>
            private Xamarin.Forms.View Riga(string fotoPath, string titolo, string valore, IValueConverter convertitore, IValueConverter convertitoreFont)
            {
                var foto = new ImageCircle.Forms.Plugin.Abstractions.CircleImage { HeightRequest = 40, WidthRequest = 40, Aspect = Aspect.AspectFill, VerticalOptions = LayoutOptions.Center };
                foto.SetBinding(Image.SourceProperty, fotoPath);
                foto.SetBinding(VisualElement.IsVisibleProperty, new Binding(fotoPath, converter: (IValueConverter)pagina.Resources["convertAccountFotoExist"]));

                var valoreLabel = new Label { FontSize = 20, LineBreakMode = LineBreakMode.NoWrap, HorizontalOptions = LayoutOptions.StartAndExpand };
                valoreLabel.SetBinding(Label.TextProperty, new Binding(valore, converter: convertitore));
                // Font size is bound only when a converter is given, otherwise the label keeps
                // size 20.
                if (convertitoreFont != null)
                    valoreLabel.SetBinding(Label.FontSizeProperty, new Binding(valore, converter: convertitoreFont));

                var testi = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };
                testi.Children.Add(new Label { Text = titolo, FontSize = 10 });
                testi.Children.Add(valoreLabel);

                var riga = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Fill };
                riga.Children.Add(foto);
                riga.Children.Add(testi);
                return riga;
            }

            /// <summary>
            /// Builds a caption and a bold amount on one line. Visibility comes from the visibile
            /// member when one is given, otherwise from the amount through
            /// negateBooleanConverterstr.
            /// </summary>
            private Xamarin.Forms.View Importo(string titolo, string valore, string visibile)
            {
                var importoLabel = new Label { FontSize = 15, FontAttributes = FontAttributes.Bold };
                importoLabel.SetBinding(Label.TextProperty, valore);
                var riga = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new Label { Text = titolo, FontSize = 15 }, importoLabel } };
                if (visibile != null)
                    riga.SetBinding(VisualElement.IsVisibleProperty, visibile);
                else
                    riga.SetBinding(VisualElement.IsVisibleProperty, new Binding(valore, converter: (IValueConverter)pagina.Resources["negateBooleanConverterstr"]));
                return riga;
            }

            /// <summary>
            /// Chat with the shop: the messages of NoteChatInterno, scrolled to the last one when
            /// they appear, and the editor with the send button.
            /// </summary>
            private Xamarin.Forms.View Chat()
            {
                // The height is fixed at 150 so the chat scrolls inside the row. The page supplies
                // the message template.
                var chatListView = new ListView
                {
                    HasUnevenRows = true,
                    SeparatorVisibility = SeparatorVisibility.None,
                    SelectionMode = ListViewSelectionMode.None,
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 150,
                    ItemTemplate = pagina.CreaTemplateChat()
                };
                chatListView.SetBinding(ListView.ItemsSourceProperty, "NoteChatInterno");
                // The page handler receives every message as it appears, as the summary above
                // describes.
                chatListView.ItemAppearing += pagina.ChatListView_ItemAppearing;

                var notaEditor = new Editor { Placeholder = CmpLingua.invia_messaggio, FontSize = 14, HorizontalOptions = LayoutOptions.FillAndExpand, AutoSize = EditorAutoSizeOption.TextChanges };
                // Two-way, so the typed text lands on the booking's NotaEditorAdd, where the send
                // handler can read it from the CommandParameter.
                notaEditor.SetBinding(Editor.TextProperty, "NotaEditorAdd", BindingMode.TwoWay);

                var inviaButton = new ImageButton { Source = "send.png", Padding = new Thickness(5), WidthRequest = 40, HeightRequest = 40, BackgroundColor = Color.Transparent, VerticalOptions = LayoutOptions.End };
                inviaButton.SetBinding(ImageButton.CommandParameterProperty, ".");
                inviaButton.Clicked += pagina.InserisciNotaButton_Clicked;

                var chatStack = new StackLayout { Orientation = StackOrientation.Vertical };
                chatStack.Children.Add(chatListView);
                chatStack.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { notaEditor, inviaButton } });
                // NotaVisibile hides the whole chat, editor and send button included.
                chatStack.SetBinding(VisualElement.IsVisibleProperty, "NotaVisibile");
                return chatStack;
            }

            /// <summary>
            /// Details of an ExpiredTime booking, bound two-way to the booking and saved by
            /// SalvaExpiredNotaButton_Clicked.
            /// </summary>
            private Xamarin.Forms.View NotaExpiredTime()
            {
                var expiredStack = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 2 };

                // A null caption adds the field on its own; a caption puts it after a 120-wide
                // label.
                expiredStack.Children.Add(Campo(CmpLingua.Ora_ritrovo, new TimePicker(), TimePicker.TimeProperty, "OraRitrovoTimePicker"));
                expiredStack.Children.Add(Campo(null, new Entry { Placeholder = "Luogo ritrovo" }, Entry.TextProperty, "LuogoRitrovoEntry"));
                expiredStack.Children.Add(Campo(CmpLingua.Ora_funzione, new TimePicker(), TimePicker.TimeProperty, "OraFunzioneTimePicker"));
                expiredStack.Children.Add(Campo(null, new Entry { Placeholder = "Nome chiesa" }, Entry.TextProperty, "NomeChiesaEntry"));
                expiredStack.Children.Add(Campo(CmpLingua.Ora_cimitero, new TimePicker(), TimePicker.TimeProperty, "OraCimiteroTimePicker"));
                expiredStack.Children.Add(Campo(null, new Entry { Placeholder = "Nome cimitero" }, Entry.TextProperty, "NomeCimiteroEntry"));
                expiredStack.Children.Add(Campo(null, new Entry { Placeholder = "Nome defunto" }, Entry.TextProperty, "NomeDefuntoEntry"));
                // Dates appear as day/month/four-digit year.
                expiredStack.Children.Add(Campo(CmpLingua.Nato_il, new DatePicker { Format = "dd/MM/yyyy" }, DatePicker.DateProperty, "DataNasciaDatePicker"));
                expiredStack.Children.Add(Campo(CmpLingua.Morto_il, new DatePicker { Format = "dd/MM/yyyy" }, DatePicker.DateProperty, "DataMorteDatePicker"));
                expiredStack.Children.Add(Campo(null, new Entry { Placeholder = "Nota" }, Entry.TextProperty, "NotaExpiredEntry"));

                var salvaButton = new Button
                {
                    Text = CmpLingua.SALVA_NOTA,
                    FontSize = 14,
                    TextColor = Color.White,
                    BackgroundColor = CmpColore.ButtonColor_clr,
                    CornerRadius = 20,
                    HeightRequest = 40,
                    Margin = new Thickness(20, 5, 20, 5)
                };
                salvaButton.SetBinding(Button.CommandParameterProperty, ".");
                // Enabled only when SalvaNotaSolaLettura is false; the same flag sets the text
                // fields to read-only in Campo.
                salvaButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("SalvaNotaSolaLettura", converter: (IValueConverter)pagina.Resources["negateBooleanConverter"]));
                salvaButton.Clicked += pagina.SalvaExpiredNotaButton_Clicked;
                expiredStack.Children.Add(salvaButton);

                expiredStack.SetBinding(VisualElement.IsVisibleProperty, "NotaExpiredTimeVisibile");
                return expiredStack;
            }

            /// <summary>
            /// Binds the field two-way to valore, so edits go straight into the booking before
            /// saving. Only InputView fields, such as Entry, also get the read-only binding;
            /// TimePicker and DatePicker are not InputView, so they skip it.
            /// </summary>
            private Xamarin.Forms.View Campo(string titolo, Xamarin.Forms.View campo, BindableProperty proprieta, string valore)
            {
                campo.SetBinding(proprieta, valore, BindingMode.TwoWay);
                if (campo is InputView)
                    campo.SetBinding(InputView.IsReadOnlyProperty, "SalvaNotaSolaLettura");
                // A field without a caption is returned as it is, with no wrapper row.
                if (titolo == null)
                    return campo;
                var riga = new StackLayout { Orientation = StackOrientation.Horizontal };
                // The fixed 120 width lines up the captioned fields.
                riga.Children.Add(new Label { Text = titolo, FontSize = 14, VerticalOptions = LayoutOptions.Center, WidthRequest = 120 });
                riga.Children.Add(campo);
                return riga;
            }
        }
    }
}
