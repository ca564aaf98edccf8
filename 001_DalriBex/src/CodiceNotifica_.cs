namespace DalriBex
{
    /// <summary>
    /// Code of a push notification, stored under the DataStore value "code" (default "1").
    /// </summary>
    public enum CodiceNotifica_
    {
        Notifica = 1,
        Recensione = 2,
        Chat = 3
    }
}
