using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;

using DalriBex.ModelliGenerali;

namespace DalriBex.Stripe
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DettagliPagamentoPage : Rg.Plugins.Popup.Pages.PopupPage
	{
		/// <summary>
		/// Wired from the XAML "Clicked" attribute on EsciButton; renaming it requires updating the
		/// markup.
		/// </summary>
		async void EsciButton_Clicked(System.Object sender, System.EventArgs e)
		{
			// Pops this pop-up off the popup stack, playing the 400 ms scale-out animation.
			await Navigation.PopPopupAsync();
		}
	}
}
