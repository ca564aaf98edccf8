/*
 * Shows a popup with the business's name, address, description and logo, plus tap targets for its
 * social pages, website and phone. The constructor loads everything once through SocialGet, which
 * reads JSON from DataReader into the shared cmpSocial field. The click handlers later read the
 * identifiers from that field. Each handler first fades the tapped image as feedback, then hands a
 * URL or number to the platform through Xamarin.Essentials. Errors in loading or in the handlers
 * are swallowed, so the popup stays open without a message.
 */
using System;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms.Xaml;
using DalriBex.Interface;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialPage : PopupPage
    {
        /// <summary>
        /// Holds the loaded data for the click handlers. The handlers read it only after SocialGet
        /// has replaced it.
        /// </summary>
        CmpSocial cmpSocial = new CmpSocial();
        public SocialPage()
        { 
            InitializeComponent();
            // Background taps are still handled by the OnBackgroundClicked override, which closes
            // the popup through ClosePopup.
            CloseWhenBackgroundIsClicked = false;
            FrameContainer.BackgroundColor = App.BackgroundColorGet();
            SocialGet();
        }
        private void SocialGet()
        {
            try
            {
                // A logo name from the app-wide link settings wins. Otherwise the package name
                // reported by the platform service picks a bundled icon. A package not listed
                // leaves the XAML source unchanged.
                if (App.cmpLinkSito.NomeLogo.Length > 0) LogoImage.Source = App.cmpLinkSito.NomeLogo;
                else
                {
                    string packageName=DependencyService.Get<IAppVersionAndBuild>().GetPackageName();
                    if (packageName == "com.zenrevio.barbier") LogoImage.Source = "icona_dalribex_notifica.png";
                    else if (packageName == "com.zenrevio.dalribex") LogoImage.Source = "icona_barbiere_512.png";
                    else if (packageName == "com.zenrevio.fisioapp") LogoImage.Source = "icona_fisioapp_512.png";
                    else if (packageName == "com.zenrevio.beautyapp") LogoImage.Source = "icona_timebeauty_notifica.png";
                    else if (packageName == "com.zenrevio.fitnesstime") LogoImage.Source = "icona_fitnesstime_notifica.png";
                    else if (packageName == "com.zenrevio.servicetime") LogoImage.Source = "icona_servicetime_notifica.png";
                    else if (packageName == "splash_screen_jalritra") LogoImage.Source = "icona_jalritra_notifica.png";
                }
                // All four buttons start hidden and are shown again only for fields that hold
                // text. If an exception occurs past this point, they stay hidden.
                FacebookButton.IsVisible = false;
                TwitterButton.IsVisible = false;
                InstagramButton.IsVisible = false;
                WebButton.IsVisible = false;
                DataReader dataReader = new DataReader();
                cmpSocial = JsonConvert.DeserializeObject<CmpSocial>(dataReader.SocialGet());
                // An empty Nome is treated as no data, so the labels keep their XAML text and the
                // buttons stay hidden.
                if (cmpSocial != null && cmpSocial.Nome != "")
                {
                    NomeLabel.Text = cmpSocial.Nome;
                    IndirizzoLabel.Text = cmpSocial.Indirizzo;
                    DescrizioneLabel.Text = cmpSocial.Descrizione;
                    // The Facebook, Twitter and Instagram buttons can appear only on Android. The
                    // web button below can appear on any platform.
                    if (Device.RuntimePlatform == "Android")
                    {
                        if (cmpSocial.FacebookId.Length > 0) FacebookButton.IsVisible = true;
                        if (cmpSocial.TwitterId.Length > 0) TwitterButton.IsVisible = true;
                        if (cmpSocial.InstagramId.Length > 0) InstagramButton.IsVisible = true;
                    }
                    if (cmpSocial.WWW.Length > 0) WebButton.IsVisible = true;
                }            
            }
            catch (Exception)
            {}
        }
        void OnCloseButtonTapped(object sender, EventArgs e)
        {
            ClosePopup();
        }
        protected override bool OnBackgroundClicked()
        {
            ClosePopup();               
            // Returning false stops further handling, because ClosePopup has already closed the
            // popup itself.
            return false;
        }
        /// <summary>
        /// PopAsync(true) animates the removal. Because the method is async void, callers do not
        /// wait for the popup to close.
        /// </summary>
        private async void ClosePopup()
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        async void TwitterButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                Image vImg = sender as Image;
                // These two 30 ms fades dim the image to half opacity and back as tap feedback.
                // The same pair is used in each handler before launching.
                await vImg.FadeTo(0.5, 30);
                await vImg.FadeTo(1, 30);
                // CanOpenAsync is checked first, so if no installed app handles the twitter
                // scheme, the tap does nothing.
                bool UrlStato = await Launcher.CanOpenAsync("twitter://user?user_id=" + cmpSocial.TwitterId);
                if (UrlStato) await Launcher.OpenAsync("twitter://user?user_id=" + cmpSocial.TwitterId);
            }
            catch (Exception)
            {}
        }
        async void InstagramButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                Image vImg = sender as Image;
                await vImg.FadeTo(0.5, 30);
                await vImg.FadeTo(1, 30);
                bool UrlStato = await Launcher.CanOpenAsync("instagram://user?username=" + cmpSocial.InstagramId);
                if (UrlStato) await Launcher.OpenAsync("instagram://user?username=" + cmpSocial.InstagramId);
            }
            catch (Exception)
            {}
        }
        async void WebButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                Image vImg = sender as Image;
                await vImg.FadeTo(0.5, 30);
                await vImg.FadeTo(1, 30);
                if (cmpSocial.WWW.Substring(0, 4) != "http") cmpSocial.WWW = "http://" + cmpSocial.WWW;
                bool UrlStato = await Launcher.CanOpenAsync(cmpSocial.WWW);
                if (UrlStato) await Launcher.OpenAsync(cmpSocial.WWW);
            }
            catch (Exception)
            {}
        }
        async void FacebookButton_Clicked(object sender, EventArgs e)
        {
            try 
            {
                Image vImg = sender as Image;
                await vImg.FadeTo(0.5, 30);
                await vImg.FadeTo(1, 30);
                string url = "";
                if (Device.RuntimePlatform == "iOS") url = "fb://profile/"+ cmpSocial.FacebookId;
                else url = "fb://page/" + cmpSocial.FacebookId;
                // The check and launch run in a lambda on the main thread. An exception thrown
                // inside it is not caught by the surrounding try.
                Device.BeginInvokeOnMainThread(async () => {
                    bool UrlStato = await Launcher.CanOpenAsync(url);
                    if (UrlStato) await Launcher.OpenAsync(url);
                });
            }
            catch (Exception)
            {}            
        }
        async void ChiamaButton_Clicked(object sender, EventArgs e)
        {           
            try
            {
                Image vImg = sender as Image;
                await vImg.FadeTo(0.5, 30);
                await vImg.FadeTo(1, 30);
                // Opens the dialer with the Contatto value. Any failure, such as a device without
                // a dialer, is swallowed.
                PhoneDialer.Open(cmpSocial.Contatto);
            }
            catch (Exception)
            {}
        }
    }
}
