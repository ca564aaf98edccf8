/*
 * Declares an empty public class with no members in the DalriBex namespace.
 */
namespace DalriBex
{
    public class CmpLinguaTedesco
    {
    }
}
