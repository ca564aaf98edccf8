using DalriBex.Pages;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.IO;
using System.Threading.Tasks;

namespace DalriBex.Foto
{
    /// <summary>
    /// Photo of an account: taken with the camera or picked in the gallery, then sent to the server
    /// as photo 1 of the account (AccountImgSet), which serves it from
    /// {ServerFoto}/account/{Prefisso}/{Username}_1.jpg.
    /// </summary>
    public class FotoAccount
    {
        private const int FotoID = 1;

        public async Task FotoCameraAccountGet(CmpAccount account)
        {
            try
            {
                await CrossMedia.Current.Initialize();
                MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "ZenreVio",
                    Name = account.Username + "_" + FotoID + ".jpg",
                    PhotoSize = PhotoSize.Medium,
                    CompressionQuality = 80
                });
                await FotoInvia(account, file);
            }
            catch (Exception)
            {
                await Avviso(CmpLingua.Problemi_di_accesso_a_memoria_o_fotocamera_verificare_le_autorizzazioni_dell_app);
            }
        }

        public async Task FotoGalleriaAccountGet(CmpAccount account)
        {
            try
            {
                await CrossMedia.Current.Initialize();
                MediaFile file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    PhotoSize = PhotoSize.Medium,
                    CompressionQuality = 80
                });
                await FotoInvia(account, file);
            }
            catch (Exception)
            {
                await Avviso(CmpLingua.Non_è_permesso_l_accesso_alla_galleria_immagini);
            }
        }

        /// <summary>
        /// A null file means the user went back without a photo: nothing is sent.
        /// </summary>
        private async Task FotoInvia(CmpAccount account, MediaFile file)
        {
            if (file == null)
                return;

            byte[] foto;
            using (MemoryStream ms = new MemoryStream())
            {
                using (Stream stream = file.GetStream())
                {
                    stream.CopyTo(ms);
                }
                foto = ms.ToArray();
            }
            file.Dispose();

            DataReader dataReader = new DataReader();
            string risultato = await Task.Run(() => dataReader.AccountImgSet(account.Username, FotoID, foto));
            if (risultato != "OK")
            {
                await Avviso(CmpLingua.Errore_invio_riprovare);
            }
        }

        private async Task Avviso(string messaggio)
        {
            AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.Attenzione, messaggio, false);
            await PopupNavigation.Instance.PushAsync(page, true);
            await page.PopupClosedTask;
        }
    }
}
