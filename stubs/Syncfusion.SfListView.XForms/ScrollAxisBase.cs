// Stand-in for Syncfusion.GridCommon.ScrollAxis: the scroll axis of a list's rows and its Changed event.
// SfListView raises Changed when its drawn list grows (items appended), which is when a list scrolled
// to its end would scroll on.
using System;

namespace Syncfusion.GridCommon.ScrollAxis
{
    public delegate void ScrollChangedEventHandler(object sender, ScrollChangedEventArgs e);

    public class ScrollChangedEventArgs : EventArgs
    {
    }

    public class ScrollAxisBase
    {
        public event ScrollChangedEventHandler Changed;

        internal void RaiseChanged()
        {
            Changed?.Invoke(this, new ScrollChangedEventArgs());
        }
    }
}
