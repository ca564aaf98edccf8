namespace DalriBex
{
    /// <summary>
    /// Supplier of the shop's products (FornitoriGet); the app only lists them, no field is read.
    /// </summary>
    public class CmpFornitori
    {
    }
}
