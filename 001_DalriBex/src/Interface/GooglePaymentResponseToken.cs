namespace DalriBex.Interface
{
    /// <summary>
    /// Token that Google Pay returns in paymentMethodData.tokenizationData.token; Id is the payment token id.
    /// </summary>
    public class GooglePaymentResponseToken
    {
        public string Id { get; set; }
    }
}
