/*
 * Builds a two-row page. The top row holds a search entry and two tappable icons, and the bottom
 * row lists the supplied items using a cell template chosen by the type string. The constructor
 * assembles the whole view tree and stores it in the inherited mainLayout field. It then calls
 * setPageContent, so the layout has to be assigned before that call. Tapping the search icon
 * routes to OpenSearch.
 */
using System.Collections.Generic;
using DalriVik.Helper;
using DalriVik.Models;
using Xamarin.Forms;

namespace DalriVik.Views
{
    public class ItemListBasePage<T> : BasePage
    {
        private ListView itemList;
        Xamarin.Forms.Grid mainGrid;
        Image iconImageSearch = null;
        Image iconImageFilter = null;
        Entry searchField;

        public ItemListBasePage(List<T> items, string type)
        {
            mainGrid = new Grid();
            mainGrid.BackgroundColor = (Color)Application.Current.Resources["DarkGray"];
            // Star heights are proportional, so 0.08 and 0.7 give the search row about 10% of the
            // height (0.08 / 0.78) and the list the remaining 90%.
            mainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0.08, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0.7, GridUnitType.Star) });

            var searchLayout = new Grid()
            {
                Margin = new Thickness(15, 5, 15, 0)
            };

            // Widths split in the ratio 0.6 : 0.1 : 0.1, so the entry gets three quarters of the
            // row and each icon one eighth.
            searchLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.6, GridUnitType.Star) });
            searchLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.1, GridUnitType.Star) });
            searchLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.1, GridUnitType.Star) });

            this.searchField = new Entry()
            {
                WidthRequest = 1000,
                Placeholder = "Cerca...",
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = true,
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
            };

            this.iconImageSearch = new Image()
            {
                Source = "search.png",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };
            // The tap runs through the gesture's Command, which calls OpenSearch.
            this.iconImageSearch.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    OpenSearch();
                })
            });

            this.iconImageFilter = new Image()
            {
                Source = "filter_icon.png",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };
            this.iconImageFilter.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {

                })
            });

            // Children.Add(view, column, row) puts the entry in column 0 and the two icons in
            // columns 1 and 2, all in row 0.
            searchLayout.Children.Add(this.searchField, 0, 0);
            searchLayout.Children.Add(iconImageSearch, 1, 0);
            searchLayout.Children.Add(iconImageFilter, 2, 0);

            itemList = new ListView
            {
                Margin = new Thickness(15, 15, 15, 0),
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                RowHeight = 90
            };

            // The list shows the same List instance that was passed in. A plain List raises no
            // change notifications, so items added to it later only appear if ItemsSource is set
            // again.
            itemList.ItemsSource = items;
            // The cell template comes from LayoutHelper.getCellList, keyed by the type string
            // given to the constructor.
            itemList.ItemTemplate = LayoutHelper.getCellList(type);

            mainGrid.Children.Add(searchLayout, 0, 0);
            mainGrid.Children.Add(itemList, 0, 1);

            // setPageContent runs last, after mainLayout holds the finished grid.
            this.mainLayout = mainGrid;
            setPageContent();
        }

        private async void OpenSearch()
        {

        }
    }
}
