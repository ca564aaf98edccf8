// Resource ids of the Android head, as the Android build generates them from Resources/.
namespace DalriBex.Droid
{
    public partial class Resource
    {
        public partial class Layout
        {
            public const int Tabbar = 0x7f0b0001;
            public const int Toolbar = 0x7f0b0002;
        }

        public partial class Mipmap
        {
            public const int icon = 0x7f0c0001;
        }

        public partial class Style
        {
            public const int MainTheme = 0x7f100001;
        }
    }
}
