namespace DalriBex
{
    /// <summary>
    /// Licence type sent by the server (InitGet field 6, 0..6). Only DalriBex and ExpiredTime
    /// change the app's behaviour; the other values are accepted and act as DalriBex.
    /// </summary>
    public enum TipoLicenza_
    {
        DalriBex = 0,
        ExpiredTime = 1,
        Licenza2 = 2,
        Licenza3 = 3,
        Licenza4 = 4,
        Licenza5 = 5,
        Licenza6 = 6
    }
}
