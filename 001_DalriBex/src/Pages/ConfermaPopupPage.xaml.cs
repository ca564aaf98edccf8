using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace DalriBex.Pages
{
    public partial class ConfermaPopupPage : PopupPage
    {
        /// <summary>
        /// Il tempo in cui il popup rimane aperto
        /// </summary>
        private int Tempo;

        /// <summary>
        /// Task che viene completato quando il popup viene chiuso. Ti permette di vedere se il
        /// popup sia ancora aperto
        /// </summary>
        private TaskCompletionSource<bool> taskCompletionSource;
        /// <summary>
        /// Null until OnAppearing runs, and replaced at each appearing, so read it only after the
        /// page has shown.
        /// </summary>
        public Task PopupClosedTask => taskCompletionSource.Task;

        /// <summary>
        /// Crea una schermata di tipo popup che si chiude automaticamente passato un determinato tempo
        /// </summary>
        /// <param name="titolo">Il titolo del popup</param>
        /// <param name="descrizione">La descrizione che può essere lasciata vuota</param>
        /// <param name="FotoPath">Il percorso della foto</param>
        /// <param name="tempo">Il tempo in cui il messaggio rimane visibile</param>
        public ConfermaPopupPage(string titolo, string descrizione, string FotoPath,int tempo = 3000)
        {
            InitializeComponent();
            //Definisco se si deve chiudere cliccando al di fuori dello schermo del popup
            this.CloseWhenBackgroundIsClicked = false;
            // Must be set before ClosePopup starts, since ClosePopup reads Tempo.
            this.Tempo = tempo;
            //Imposto il titolo label
            TitoloLabel.Text = titolo;
            //Prendo il background passato ed impongo che diventi il colore di background per il Frame
            FrameContainer.BackgroundColor = App.BackgroundColorGet();
            //Controllo se la descrizione è vuota così da poter nascondere la Label se è vuota
            if (descrizione != "")
            {
                DescrizioneLabel.Text = descrizione;
                DescrizioneLabel.IsVisible = true;
            }
            else
            {
                // Only the exact empty string hides the label; null takes the branch above.
                DescrizioneLabel.IsVisible = false;
            }

            FotoImage.Source = FotoPath;

            //Parte la funzione che chiude il popup passato in "Tempo" 
            ClosePopup();
        }

        /// <summary>
        /// Funzione Asyncrona in attesa di "Tempo" punti da raggiungere, poi chiude il popup 
        /// </summary>
        async void ClosePopup()
        {
            // Async void, so an exception not caught here would reach no caller.
            try
            {
                // Milliseconds, counted from construction rather than from appearing: 2000 waits 2
                // s, then the 400 ms closing animation runs.
                await Task.Delay(Tempo);
                // PopAllAsync closes every open popup, not only this one.
                await PopupNavigation.Instance.PopAllAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Override della funzione OnAppearing imposta un TaskCompletionSource che viene segnato come completato quando si verifica il Disappearing.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.taskCompletionSource = new TaskCompletionSource<bool>();
        }

        /// <summary>
        /// Override della funzione OnDisappearing segna come completato il TaskCompletionSource impostato in OnAppearing.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // SetResult throws if this source is already completed, so each Disappearing needs the
            // fresh source that OnAppearing creates.
            this.taskCompletionSource.SetResult(true);
        }
    }
}
