namespace DalriBex.Interface
{
    /// <summary>
    /// Push notification topics; the platform head implements it.
    /// </summary>
    public interface IFirebase
    {
        void NotificaDeleteTopic(string topic);
    }
}
