namespace DalriBex.Interface
{
    /// <summary>
    /// Mobile payment sheet (Google Pay); the platform head implements it.
    /// The token comes back through MessagingCenter "PagamentoConfermato" (sender Application, arg the token id).
    /// </summary>
    public interface IPaymentService
    {
        void AuthorizePayment(decimal amount);
    }
}
