namespace DalriBex
{
    /// <summary>
    /// Language of the app, stored as its number under the DataStore value "Lingua" (default "0").
    /// </summary>
    public enum Lingua_
    {
        Italiano = 0,
        English = 1
    }
}
