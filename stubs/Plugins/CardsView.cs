// Stand-in for the CardsView package (PanCardView), which no registry here serves. The carousel
// shows its selected item through the item template; SelectedIndex is two-way.
using System.Collections;
using Xamarin.Forms;

namespace PanCardView
{
    public class CardsView : AbsoluteLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(CardsView), null, propertyChanged: OnCardChanged);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView), null, propertyChanged: OnCardChanged);
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), 0, BindingMode.TwoWay, propertyChanged: OnCardChanged);

        View currentCard;

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        static void OnCardChanged(BindableObject bindable, object oldValue, object newValue) => ((CardsView)bindable).showSelectedCard();

        /// <summary>
        /// Only the selected card is built and nothing here swipes; the package's CardsView pans
        /// between cards and updates SelectedIndex.
        /// </summary>
        void showSelectedCard()
        {
            if (currentCard != null)
                Children.Remove(currentCard);
            currentCard = null;
            if (ItemsSource == null || ItemTemplate == null || SelectedIndex < 0 || SelectedIndex >= ItemsSource.Count)
                return;
            currentCard = (View)ItemTemplate.CreateContent();
            currentCard.BindingContext = ItemsSource[SelectedIndex];
            SetLayoutBounds(currentCard, new Rectangle(0, 0, 1, 1));
            SetLayoutFlags(currentCard, AbsoluteLayoutFlags.All);
            Children.Insert(0, currentCard);
        }
    }
}

namespace PanCardView.Controls
{
    /// <summary>
    /// Draws nothing in this stub; the package's control shows a dot per card.
    /// </summary>
    public class IndicatorsControl : StackLayout
    {
    }
}
