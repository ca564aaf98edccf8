using Xamarin.Forms;

namespace DalriBex.Stripe
{
    /// <summary>
    /// The payment page in progress. RichiestaPagamentoPage hides its box of buttons while a payment
    /// is confirmed (RichiestaConfermaPagamentoPopupPage) and, after a Stripe call or a wallet
    /// answer, shows it again through WarningFrame, so the user can read the warning and retry
    /// or leave.
    /// </summary>
    public static class Main
    {
        public static VisualElement WarningFrame { get; set; } = new Frame();
    }
}
