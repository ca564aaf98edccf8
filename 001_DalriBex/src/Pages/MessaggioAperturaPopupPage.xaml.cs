/*
 * Shows an opening-message popup with a title, an optional logo, a message whose web addresses
 * become tappable "Link" buttons, and a photo carousel. The constructor copies gallery entries
 * from App.cmpLinkSito into the local LinkSito.Gallery bound to the carousel. It then starts a
 * timer that advances the carousel every 4 seconds. A manual swipe stops the timer, and the
 * ModificaDaTimer flag tells timer moves apart from user moves. OnAppearing creates the
 * TaskCompletionSource that OnDisappearing completes, so PopupClosedTask is null until the popup
 * has appeared.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using System;
using System.Timers;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessaggioAperturaPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        private TaskCompletionSource<bool> taskCompletionSource;
        private System.Timers.Timer timerCarosello;
        /// <summary>
        /// Set true just before the timer moves the carousel and reset a second later, so the
        /// PositionChanged handler ignores the timer's own move.
        /// </summary>
        private Boolean ModificaDaTimer = false;
        private int SlidePosition = 0;
        public Task PopupClosedTask => taskCompletionSource.Task;
        public CmpLinkSito LinkSito = new CmpLinkSito();
        public MessaggioAperturaPopupPage()
        {
            InitializeComponent();
            BindingContext = this;
            //Configure Popup settings
            CloseWhenBackgroundIsClicked = true;
            CaroselloCarouselView.ItemsSource = LinkSito.Gallery;
            TitoloLabel.Text = App.cmpLinkSito.Titolo;
            MessaggioContentSet(App.cmpLinkSito.Messaggio);
            try
            {
                if (App.cmpLinkSito.NomeLogo != null && App.cmpLinkSito.NomeLogo.Length > 0)
                {
                    LogoImage.Source = App.cmpLinkSito.NomeLogo;
                    LogoImage.IsVisible = true;
                }
                // Copying stops at the first empty entry, so ["a.jpg","","b.jpg"] yields only
                // a.jpg.
                foreach (String photo in App.cmpLinkSito.Gallery)
                {
                    if (photo.Length <= 0)
                        break;
                    LinkSito.Gallery.Add(photo);
                }
                // A System.Timers.Timer raises Elapsed on a worker thread, which is why the
                // handler moves the carousel through the main thread.
                timerCarosello = new Timer() { Interval = 4000 };
                timerCarosello.Elapsed += TimerCarosello;
                timerCarosello.Start();
            }
            catch (Exception ex) { }
        }
        private void MessaggioContentSet(String MessaggioStr)
        {
            try
            {
                var layout = new StackLayout() { Margin = 0, Padding = 0, Spacing = 0 };
                var MessaggioItem = MessaggioStr;
                bool interrotto = false;
                // The match ignores case because both strings are uppercased; the loop runs once
                // per link found.
                while (MessaggioItem.ToUpper().Contains("HTTP"))
                {
                    try
                    {
                        // Newlines become spaces, so a link also ends at a line break.
                        MessaggioItem = MessaggioItem.Replace("\r", " ");
                        MessaggioItem = MessaggioItem.Replace("\n", " ");
                        int pos = MessaggioItem.ToUpper().IndexOf("HTTP"); ;
                        int posBlank = MessaggioItem.ToUpper().IndexOf(" ", pos);
                        if (posBlank == -1)
                            posBlank = MessaggioItem.ToUpper().IndexOf("\r", pos);
                        // With no blank after the link, the link runs to the end of the string.
                        if (posBlank == -1)
                            posBlank = MessaggioItem.Length;
                        int lnCopy = 0;
                        // When pos is 0 the message starts with a link, so no leading text label
                        // is added.
                        if (pos > 0)
                        {
                            lnCopy = pos;
                            string testo = MessaggioItem.Substring(0, lnCopy);
                            layout.Children.Add(LabelSet(testo));
                        }
                        lnCopy = posBlank - pos;
                        string link = MessaggioItem.Substring(pos, lnCopy);
                        layout.Children.Add(FrameSet(link));
                        // Trim drops the blank that ended the link, so the next text label does
                        // not begin with a space.
                        MessaggioItem = MessaggioItem.Substring(posBlank).Trim();
                    }
                    catch (Exception ex) { interrotto = true; break; }
                }
                // After a failure inside the loop, the remaining text is not shown.
                if (!interrotto)
                    layout.Children.Add(LabelSet(MessaggioItem));
                var frame = new ContentView();
                frame.Content = layout;
                MessaggioContentView.Content = frame;
            }
            catch (Exception ex) { }
        }
        private Label LabelSet(String messaggio)
        {
            Label LabelWrk = new Label();
            try
            {
                LabelWrk.Text = messaggio;
                LabelWrk.LineBreakMode = LineBreakMode.WordWrap;
                LabelWrk.FontSize = 16;
                // On Android the negative vertical padding tightens the gap between stacked
                // labels.
                if (Device.RuntimePlatform == "Android")
                    LabelWrk.Padding = new Thickness(0, -3, 0, -3);
                else
                    LabelWrk.Padding = new Thickness(0);
                LabelWrk.Margin = 0;
            }
            catch (Exception ex) { }
            return LabelWrk;
        }
        private Frame FrameSet(String link)
        {
            Frame FrameWrk = new Frame();
            try
            {
                Label LabelButton = new Label();
                LabelButton.Text = "Link";
                LabelButton.LineBreakMode = LineBreakMode.WordWrap;
                LabelButton.FontSize = 16;
                LabelButton.Margin = new Thickness(15, 2, 15, 0);
                LabelButton.TextColor = Color.White;
                LabelButton.VerticalTextAlignment = TextAlignment.Center;
                // Each frame captures its own link, and a tap opens that link in the
                // system-preferred browser; open errors are swallowed.
                LabelButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(async () =>
                {
                    try
                    {
                        await Xamarin.Essentials.Browser.OpenAsync(link, Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
                    }
                    catch (Exception ex) { }
                })});
                FrameWrk.HorizontalOptions = LayoutOptions.Start;
                FrameWrk.Padding = 0;
                FrameWrk.HasShadow = false;
                FrameWrk.CornerRadius = 10.0f;
                FrameWrk.BorderColor = Color.Transparent;
                // CmpColore.ButtonColor is read as a hex color string.
                FrameWrk.BackgroundColor = Color.FromHex(CmpColore.ButtonColor);
                FrameWrk.Content = LabelButton;
            }
            catch (Exception ex) { }
            return FrameWrk;
        }
        private void TimerCarosello(object sender, ElapsedEventArgs e)
        {
            try
            {
                ModificaDaTimer = true;
                Task.Run(() =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The position wraps to 0 after the last photo, so with 3 photos it steps
                        // through 1, 2, 0.
                        SlidePosition += 1;
                        if (SlidePosition == LinkSito.Gallery.Count)
                            SlidePosition = 0;
                        CaroselloCarouselView.Position = SlidePosition;
                        // The delay keeps the flag set while PositionChanged fires for this move.
                        await Task.Delay(1000);
                        ModificaDaTimer = false;
                    });
                });
            }
            catch (Exception ex) { }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            taskCompletionSource = new TaskCompletionSource<Boolean>();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops the timer so it does not keep moving the carousel after the popup is gone.
            try { timerCarosello.Stop(); } catch (Exception ex) { }
            // Completes the task that callers of PopupClosedTask are awaiting.
            taskCompletionSource.SetResult(true);
        }
        async void EsciButton_Clicked(object sender, System.EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    timerCarosello.Stop();
                }
                catch (Exception ex) { }
                // PopAllAsync closes every popup on the popup stack, not only this one.
                await PopupNavigation.Instance.PopAllAsync(true);
            });
        }

        private void CaroselloCarouselView_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            try
            {
                // Only a user swipe reaches this point with the flag false, and it stops autoplay
                // for the rest of this popup's life.
                if (!ModificaDaTimer)
                    timerCarosello.Stop();
            }
            catch (Exception ex) { }
        }

        private void BoxMessaggio_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Tapping hides the message grid, and none of this code shows it again.
                BoxMessaggioGrid.IsVisible = false;
            }
            catch (Exception ex) { }
        }
    }
}
