namespace DalriBex.Interface
{
    /// <summary>
    /// Asks the store for the app's review dialog; the platform head implements it.
    /// </summary>
    public interface IRequestReviewServices
    {
        void RichiestaRecensione();
    }
}
