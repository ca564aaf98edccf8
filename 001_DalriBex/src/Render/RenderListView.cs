using Xamarin.Forms;

namespace DalriBex.Render
{
    /// <summary>
    /// ListView with its own platform renderer (no separators or scroll bars drawn by the system);
    /// it adds no members.
    /// </summary>
    public class RenderListView : ListView
    {
    }
}
