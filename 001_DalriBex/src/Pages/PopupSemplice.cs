/*
 * Builds the shared parts of the popups made in code: a rounded button in the app's button colour,
 * and a centred, padded frame that wraps any content.
 */
using Xamarin.Forms;

namespace DalriBex.Pages
{
    /// <summary>
    /// The pieces the code-built popups share: the round button and the centred frame holding their content.
    /// </summary>
    static class PopupSemplice
    {
        public static Button Bottone(string testo, double larghezza)
        {
            // CornerRadius 25 is half of the fixed height of 50, so the ends are fully round;
            // larghezza sets only the width.
            return new Button { Text = testo, WidthRequest = larghezza, HeightRequest = 50, CornerRadius = 25, TextColor = Color.White, BackgroundColor = CmpColore.ButtonColor_clr, HorizontalOptions = LayoutOptions.Center };
        }

        public static Xamarin.Forms.View Riquadro(Xamarin.Forms.View contenuto)
        {
            // The frame's colour is read from App.BackgroundColorGet each time this runs, not
            // stored.
            return new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Padding = 5,
                Children = { new Frame { CornerRadius = 10, HasShadow = false, BackgroundColor = App.BackgroundColorGet(), Content = contenuto } }
            };
        }
    }
}
