/*
 * Builds the DataTemplate for one chat message cell on the reservations page: a bordered frame
 * holding the note text above its right-aligned date, with the background colour and horizontal
 * position taken from each bound item.
 */
using Plugin.Badge.Abstractions;
using Syncfusion.ListView.XForms;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using System.Runtime.CompilerServices;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Plugin.Badge;



namespace DalriBex.View
{
	public partial class PrenotazioniPage : ContentPage, INotifyPropertyChanged
	{

		#region -----Costruttori-----



		#endregion


		#region -----Metodi Xaml-----

		// Template della cella di un messaggio della chat
		private DataTemplate CreaTemplateChat()
		{
			// The factory runs for every cell created, so each cell gets its own labels and frame,
			// and the bindings resolve against the item set as that cell's BindingContext.
			return new DataTemplate(() =>
			{
				var nota = new Label
				{
					FontSize = Device.Idiom == TargetIdiom.Phone ? 10 : 16,
					TextColor = Color.FromRgb(0, 62, 102)
				};
				nota.SetBinding(Label.TextProperty, "NotaChat");

				var data = new Label
				{
					FontSize = Device.Idiom == TargetIdiom.Phone ? 8 : 16,
					TextColor = Color.FromRgb(159, 180, 194),
					HorizontalTextAlignment = TextAlignment.End
				};
				data.SetBinding(Label.TextProperty, "DataChatStr");

				var stack = new StackLayout
				{
					Margin = new Thickness(10, 0, 10, 0)
				};
				stack.Children.Add(nota);
				stack.Children.Add(data);

				var frame = new Frame
				{
					BorderColor = Color.FromRgb(210, 211, 212),
					HasShadow = false,
					CornerRadius = 5,
					Margin = new Thickness(0, 2, 0, 2)
				};

				// Frame padding differs by platform; on any other platform the Frame keeps its
				// default padding.
				switch (Device.RuntimePlatform)
				{
					case Device.Android:
						frame.Padding = 2;
						break;
					case Device.iOS:
						frame.Padding = 3;
						break;
					case Device.UWP:
						frame.Padding = -2;
						break;
				}

				frame.SetBinding(Xamarin.Forms.VisualElement.BackgroundColorProperty, "ColoreChat");
				// For these bindings to apply, PosizioneChat must supply a LayoutOptions value and
				// ColoreChat a Color.
				frame.SetBinding(Xamarin.Forms.View.HorizontalOptionsProperty, "PosizioneChat");
				frame.Content = stack;

				return new ViewCell { View = frame };
			});
		}

		#endregion


		#region -----Metodi Privati-----


		#endregion


		#region implementazione Interfacce

		#endregion

	}
}
