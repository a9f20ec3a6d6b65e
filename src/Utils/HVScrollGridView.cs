/*
 * Keeps a StackLayout as the ScrollView content and fills it with one view per ItemsSource
 * element, each made by ItemTemplate and bound to its element. When ItemsSource changes, the
 * CollectionChanged handler moves from the old collection to the new one, so only the current
 * source can trigger a reload. ItemTemplate is a plain field rather than a bindable property, and
 * its setter reloads at once. ListOrientation turns the stack and the scroll direction together.
 */
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace DalriVik.Utils
{
    /// <summary>
    /// Scrolling strip, horizontal or vertical, with one view per item built from ItemTemplate;
    /// the views are rebuilt whenever the items change.
    /// </summary>
    public class HVScrollGridView : ScrollView
    {
        /// <summary>
        /// A source that does not implement INotifyCollectionChanged reaches the handler as null,
        /// so it is shown once and later edits to it go unseen until ItemsSource is set again.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(HVScrollGridView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((HVScrollGridView)bindable).itemsSourceChanged(oldValue as INotifyCollectionChanged, newValue as INotifyCollectionChanged));

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(HVScrollGridView), null, BindingMode.TwoWay);

        private StackLayout itemsLayout = new StackLayout();
        private DataTemplate itemTemplate;

        public HVScrollGridView()
        {
            Content = itemsLayout;
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return itemTemplate; }
            set { itemTemplate = value; loadItems(); }
        }

        public StackOrientation ListOrientation
        {
            get { return itemsLayout.Orientation; }
            set
            {
                itemsLayout.Orientation = value;
                // Without this the ScrollView keeps its own direction, so a horizontal stack
                // inside a vertical scroller could not be scrolled sideways.
                Orientation = value == StackOrientation.Horizontal ? ScrollOrientation.Horizontal : ScrollOrientation.Vertical;
            }
        }

        public double Spacing
        {
            get { return itemsLayout.Spacing; }
            set { itemsLayout.Spacing = value; }
        }

        private void itemsSourceChanged(INotifyCollectionChanged oldItems, INotifyCollectionChanged newItems)
        {
            // Unhooking the old collection stops a replaced source from rebuilding this strip when
            // it changes later.
            if (oldItems != null)
                oldItems.CollectionChanged -= itemsChanged;
            if (newItems != null)
                newItems.CollectionChanged += itemsChanged;
            loadItems();
        }

        private void itemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            loadItems();
        }

        private void loadItems()
        {
            // Clearing first means a null source or a null template leaves the strip empty instead
            // of showing the old views.
            itemsLayout.Children.Clear();
            if (ItemsSource == null || itemTemplate == null)
                return;
            foreach (var item in ItemsSource)
            {
                // The template must build a View: a template that builds a cell, such as the
                // ViewCell of the list rows, makes this cast throw.
                var view = (View)itemTemplate.CreateContent();
                view.BindingContext = item;
                itemsLayout.Children.Add(view);
            }
        }
    }
}
