/*
 * Groups numeric error codes as public static fields inside nested static classes.
 */
namespace DalriBex.ViewModels
{
    public static class ErroriModel
    {
        public static class CmpErrori
        {
            public static int SpeseGestione = 1001;
        }
    }
}
