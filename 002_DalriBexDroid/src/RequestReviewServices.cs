using System;
using Android.Content;
using DalriBex.Droid;
using DalriBex.Interface;
using Xamarin.Forms;

[assembly: Dependency(typeof(RequestReviewServices))]
namespace DalriBex.Droid
{
    /// <summary>
    /// Richiesta di recensione: apre la pagina dell'app nello store.
    /// </summary>
    public class RequestReviewServices : IRequestReviewServices
    {
        public void RichiestaRecensione()
        {
            try
            {
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + Android.App.Application.Context.PackageName));
                Android.App.Application.Context.StartActivity(intent);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
