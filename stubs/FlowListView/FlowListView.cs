// Stand-in for DLToolkit's FlowListView: a Xamarin.Forms ListView that lays FlowItemsSource out
// FlowColumnCount items to a row. Its own ItemsSource is the list of rows and its ItemTemplate a ViewCell
// per row holding a Grid of FlowColumnCount columns, each the view made from FlowColumnTemplate with the
// item as BindingContext. The rows are rebuilt on the UI thread whenever FlowItemsSource (or its
// collection), FlowColumnCount or FlowColumnTemplate changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty =
            BindableProperty.Create(nameof(FlowItemsSource), typeof(IEnumerable), typeof(FlowListView), null,
                propertyChanged: (b, o, n) => ((FlowListView)b).FlowItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty FlowColumnCountProperty =
            BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1,
                propertyChanged: (b, o, n) => ((FlowListView)b).ScheduleRows());

        public static readonly BindableProperty FlowColumnTemplateProperty =
            BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView), null,
                propertyChanged: (b, o, n) => ((FlowListView)b).ScheduleRows());

        /// <summary>
        /// FlowTappedBackgroundColor is stored but never read in this stub, so a tapped item keeps
        /// its normal background, unlike DLToolkit's FlowListView, which paints the tapped item
        /// with this color.
        /// </summary>
        public static readonly BindableProperty FlowTappedBackgroundColorProperty =
            BindableProperty.Create(nameof(FlowTappedBackgroundColor), typeof(Color), typeof(FlowListView), Color.Transparent);

        public static readonly BindableProperty FlowRowBackgroundColorProperty =
            BindableProperty.Create(nameof(FlowRowBackgroundColor), typeof(Color), typeof(FlowListView), Color.Transparent);

        public FlowListView()
        {
            ItemTemplate = new DataTemplate(() => new FlowRowCell(this));
        }

        public IEnumerable FlowItemsSource
        {
            get { return (IEnumerable)GetValue(FlowItemsSourceProperty); }
            set { SetValue(FlowItemsSourceProperty, value); }
        }

        public int FlowColumnCount
        {
            get { return (int)GetValue(FlowColumnCountProperty); }
            set { SetValue(FlowColumnCountProperty, value); }
        }

        public DataTemplate FlowColumnTemplate
        {
            get { return (DataTemplate)GetValue(FlowColumnTemplateProperty); }
            set { SetValue(FlowColumnTemplateProperty, value); }
        }

        public Color FlowTappedBackgroundColor
        {
            get { return (Color)GetValue(FlowTappedBackgroundColorProperty); }
            set { SetValue(FlowTappedBackgroundColorProperty, value); }
        }

        public Color FlowRowBackgroundColor
        {
            get { return (Color)GetValue(FlowRowBackgroundColorProperty); }
            set { SetValue(FlowRowBackgroundColorProperty, value); }
        }

        void FlowItemsSourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= FlowCollectionChanged;
            if (newSource is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += FlowCollectionChanged;
            ScheduleRows();
        }

        void FlowCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ScheduleRows();
        }

        void ScheduleRows()
        {
            if (Device.IsInvokeRequired)
                Device.BeginInvokeOnMainThread(BuildRows);
            else
                BuildRows();
        }

        void BuildRows()
        {
            List<object> source;
            try
            {
                source = FlowItemsSource?.Cast<object>().ToList();
            }
            catch (InvalidOperationException)
            {
                // Changed while being read on another thread; that change queues the next rebuild.
                return;
            }
            if (source == null)
            {
                ItemsSource = null;
                return;
            }

            int columns = Math.Max(1, FlowColumnCount);
            List<List<object>> rows = new List<List<object>>();
            for (int i = 0; i < source.Count; i += columns)
                rows.Add(source.Skip(i).Take(columns).ToList());
            ItemsSource = rows;
        }

        // One row: a Grid of FlowColumnCount equal columns, filled when the cell gets its row.
        class FlowRowCell : ViewCell
        {
            readonly FlowListView owner;

            public FlowRowCell(FlowListView owner)
            {
                this.owner = owner;
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();

                Grid grid = new Grid { ColumnSpacing = 0, RowSpacing = 0, BackgroundColor = owner.FlowRowBackgroundColor };
                int columns = Math.Max(1, owner.FlowColumnCount);
                for (int c = 0; c < columns; c++)
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                DataTemplate template = owner.FlowColumnTemplate;
                if (BindingContext is List<object> row && template != null)
                {
                    for (int c = 0; c < row.Count; c++)
                    {
                        View view = (View)template.CreateContent();
                        view.BindingContext = row[c];
                        Grid.SetColumn(view, c);
                        grid.Children.Add(view);
                    }
                }
                View = grid;
            }
        }
    }
}
