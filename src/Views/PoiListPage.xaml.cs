/*
 * Shows a searchable list of points of interest bound to a PoiListViewModel, with a header holding
 * a search bar and a filter button. Each change to the search text goes to the view model's
 * getSearchResults. The filter button opens a modal FilterBasePage that receives both the list
 * view model and a PoiEventViewModel. That is the caller's view model when one is passed, or
 * otherwise a new one created for this page.
 */
using System;
using DalriVik.ViewModels;
using Xamarin.Forms;
using DalriVik.Models;
using DalriVik.Utils;
using DalriVik.Helper;

namespace DalriVik.Views
{
    public class PoiListPage : BasePage
    {
        private AbsoluteLayout mainAbsoluteLayout;
        private ListView poiListView;
        private SearchBar searchEntry;
        private PoiListViewModel viewModel;
        private PoiEventViewModel poiEventViewModel;
        public PoiListPage(PoiEventViewModel poiEventViewModel = null)
        {
            Title = AppResources.POI;
            if (poiEventViewModel != null)
            {
                this.poiEventViewModel = poiEventViewModel;
            }
            else
            {
                // With no caller view model, a new one is built from this page and "poi" instead
                // of from a map.
                this.poiEventViewModel = new PoiEventViewModel(this, "poi");
            }
            // Created before setHeader, because setHeader assigns the header grid to
            // poiListView.Header and would throw NullReferenceException on a null list.
            poiListView = new ListView
            {
                RowHeight = (int)(App.ScreenHeight * 0.12) + 15,
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None
            };

            setHeader();

            mainAbsoluteLayout = new AbsoluteLayout();
            mainAbsoluteLayout.BackgroundColor = (Color)Application.Current.Resources["LightGrayBackground"];

            AbsoluteLayout.SetLayoutBounds(poiListView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(poiListView, AbsoluteLayoutFlags.All);

            var messageView = new EmptyMessageView("not_found.png", AppResources.NO_POI, 0.70);
            messageView.SetBinding(IsVisibleProperty, "EmptyVisibility");
            AbsoluteLayout.SetLayoutBounds(messageView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(messageView, AbsoluteLayoutFlags.All);

            // The message is added first and the list is drawn over it with the same full bounds.
            // The list background is transparent, so the message shows through when it is visible.
            mainAbsoluteLayout.Children.Add(messageView);
            mainAbsoluteLayout.Children.Add(poiListView);

            // Pois and EmptyVisibility resolve against viewModel, the page BindingContext, not
            // against poiEventViewModel.
            poiListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("Pois"));
            poiListView.ItemTemplate = new ItemListDataTemplate("poi", this).template;

            mainLayout = mainAbsoluteLayout;

            setPageContent();

            viewModel = new PoiListViewModel(this);

            BindingContext = viewModel;

        }

        private void setHeader()
        {
            var headerGrid = new Grid();
            // Sizes are absolute and taken from the screen. On a 400 by 800 screen the header row
            // is 64 tall, with columns of 320 and 80.
            headerGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(App.ScreenHeight * 0.08, GridUnitType.Absolute) });

            headerGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(App.ScreenWidth * 0.8, GridUnitType.Absolute) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(App.ScreenWidth * 0.2, GridUnitType.Absolute) });


            var imgSearch = new ImageButton
            {
                Source = "search.png",
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent
            };
            imgSearch.Clicked += ImgSearch_Clicked;

            var imgFilter = new ImageButton
            {
                Source = "filter_icon.png",
                Padding = new Thickness(10, 10, 20, 10),
                HorizontalOptions = LayoutOptions.End,
                BackgroundColor = Color.Transparent
            };
            imgFilter.Clicked += ImgFilter_Clicked;

            searchEntry = new SearchBar
            {
                Placeholder = "Cerca...",
                IsVisible = true,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
            };

            searchEntry.TextChanged += SearchEntry_TextChanged;

            // Wrapping the search bar in an AbsoluteLayout with all flags proportional makes it
            // fill column 0.
            AbsoluteLayout childrenLayout = new AbsoluteLayout();

            AbsoluteLayout.SetLayoutBounds(searchEntry, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(searchEntry, AbsoluteLayoutFlags.All);
            childrenLayout.Children.Add(searchEntry);
            headerGrid.Children.Add(childrenLayout, 0, 0);
            headerGrid.Children.Add(imgFilter, 1, 0);


            poiListView.Header = headerGrid;
        }

        private async void ImgFilter_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new FilterBasePage("poi", poiListViewModel: viewModel, poiEventViewModel: poiEventViewModel));
        }

        /// <summary>
        /// Runs on every change, including clearing the box, and passes the bar's current Text to
        /// the view model.
        /// </summary>
        private void SearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchBar = (SearchBar)sender;
            viewModel.getSearchResults(searchBar.Text);
        }

        private void ImgSearch_Clicked(object sender, EventArgs e)
        {

        }
    }
}
