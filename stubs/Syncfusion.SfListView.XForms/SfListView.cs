// Stand-in for Syncfusion's SfListView (Syncfusion.ListView.XForms): a vertical list that draws each item
// of ItemsSource through ItemTemplate (a View template) and raises ItemTapped when an item is tapped.
// The list is a StackLayout of one tappable wrapper per item, redrawn on the UI thread whenever
// ItemsSource, ItemTemplate or the source collection changes. When a redraw has more items than the
// one before, VisualContainer.ScrollRows raises Changed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using Syncfusion.GridCommon.ScrollAxis;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode
    {
        None,
        Height,
        DynamicHeight
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public object ItemData { get; set; }
    }

    public class VisualContainer
    {
        public ScrollAxisBase ScrollRows { get; } = new ScrollAxisBase();
    }

    public class SfListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null,
                propertyChanged: (b, o, n) => ((SfListView)b).ItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null,
                propertyChanged: (b, o, n) => ((SfListView)b).ScheduleRedraw());

        public static readonly BindableProperty AutoFitModeProperty =
            BindableProperty.Create(nameof(AutoFitMode), typeof(AutoFitMode), typeof(SfListView), AutoFitMode.None,
                propertyChanged: (b, o, n) => ((SfListView)b).ScheduleRedraw());

        public static readonly BindableProperty ItemSizeProperty =
            BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfListView), 40d,
                propertyChanged: (b, o, n) => ((SfListView)b).ScheduleRedraw());

        public static readonly BindableProperty SelectionBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectionBackgroundColor), typeof(Color), typeof(SfListView), Color.Default);

        readonly StackLayout items = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
        int redrawPending;
        int drawnCount;

        public SfListView()
        {
            Content = items;
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public AutoFitMode AutoFitMode
        {
            get { return (AutoFitMode)GetValue(AutoFitModeProperty); }
            set { SetValue(AutoFitModeProperty, value); }
        }

        public double ItemSize
        {
            get { return (double)GetValue(ItemSizeProperty); }
            set { SetValue(ItemSizeProperty, value); }
        }

        public Color SelectionBackgroundColor
        {
            get { return (Color)GetValue(SelectionBackgroundColorProperty); }
            set { SetValue(SelectionBackgroundColorProperty, value); }
        }

        public VisualContainer VisualContainer { get; } = new VisualContainer();

        void ItemsSourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= SourceCollectionChanged;
            if (newSource is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += SourceCollectionChanged;
            ScheduleRedraw();
        }

        void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ScheduleRedraw();
        }

        // Callers change the source from background threads too: the redraw always runs on the UI
        // thread, and changes that arrive while one is queued are drawn by that one.
        void ScheduleRedraw()
        {
            if (!Device.IsInvokeRequired)
            {
                Redraw();
                return;
            }
            if (Interlocked.Exchange(ref redrawPending, 1) == 1)
                return;
            Device.BeginInvokeOnMainThread(() =>
            {
                Interlocked.Exchange(ref redrawPending, 0);
                Redraw();
            });
        }

        void Redraw()
        {
            List<object> source;
            try
            {
                source = ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            }
            catch (InvalidOperationException)
            {
                // Changed while being read on another thread; that change queues the next redraw.
                return;
            }

            items.Children.Clear();
            DataTemplate template = ItemTemplate;
            if (template != null)
            {
                foreach (object item in source)
                    items.Children.Add(CreateItem(template, item));
            }

            int before = drawnCount;
            drawnCount = items.Children.Count;
            if (drawnCount > before)
                VisualContainer.ScrollRows.RaiseChanged();
        }

        View CreateItem(DataTemplate template, object item)
        {
            View view = (View)template.CreateContent();
            view.BindingContext = item;

            ContentView wrapper = new ContentView { Content = view, BindingContext = item };
            if (AutoFitMode == AutoFitMode.None)
                wrapper.HeightRequest = ItemSize;
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => ItemTapped?.Invoke(this, new ItemTappedEventArgs { ItemData = item });
            wrapper.GestureRecognizers.Add(tap);
            return wrapper;
        }
    }
}
