// Stand-in for DLToolkit's FlowListView: a ListView whose rows each hold FlowColumnCount items made from
// FlowColumnTemplate; a tap on an item raises FlowItemTapped with that item.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        IEnumerable flowItemsSource;

        public int FlowColumnCount { get; set; } = 1;

        public DataTemplate FlowColumnTemplate { get; set; }

        public event System.EventHandler<ItemTappedEventArgs> FlowItemTapped;

        public IEnumerable FlowItemsSource
        {
            get => flowItemsSource;
            set
            {
                flowItemsSource = value;
                ItemTemplate = new DataTemplate(() => new ViewCell { View = new Grid() });
                var items = value.Cast<object>().ToList();
                ItemsSource = Enumerable.Range(0, (items.Count + FlowColumnCount - 1) / FlowColumnCount)
                    .Select(row => items.Skip(row * FlowColumnCount).Take(FlowColumnCount).ToList()).ToList();
            }
        }

        protected override void SetupContent(Cell content, int index)
        {
            base.SetupContent(content, index);
            var grid = (Grid)((ViewCell)content).View;
            grid.Children.Clear();
            var column = 0;
            foreach (var item in (List<object>)content.BindingContext)
            {
                var view = (View)FlowColumnTemplate.CreateContent();
                view.BindingContext = item;
                view.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => FlowItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item))) });
                grid.Children.Add(view, column++, 0);
            }
        }
    }
}
