/*
 * Lists sung paths, with a search bar in the list header and a message that shows when the view
 * model reports no results. The constructor creates the list, builds the header into it, stacks
 * the empty message and the list in one full-size absolute layout and binds both. Last, it sets a
 * SungPathViewModel with id -1 as the binding context. Each edit of the search text is passed to
 * the view model's getSearchResults.
 */
using Xamarin.Forms;
using DalriVik.Utils;
using Xamarin.Forms.GoogleMaps;
using DalriVik.ViewModels;

namespace DalriVik.Views
{
    public class SungPathListPage : BasePage
    {
        private AbsoluteLayout mainAbsoluteLayout;
        private ListView sungPathList;

        private SearchBar searchEntry;

        public SungPathListPage()
        {

            Title = AppResources.AUDIOPATHS;

            // The list is created before setHeader runs, because setHeader assigns its Header. At
            // a screen height of 800, the row height is 800 × 0.12 = 96, plus 15 gives 111.
            sungPathList = new ListView()
            {
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                RowHeight = (int)(App.ScreenHeight * 0.12) + 15
            };


            setHeader();

            mainAbsoluteLayout = new AbsoluteLayout()
            {
                BackgroundColor = (Color)Application.Current.Resources["LightGrayBackground"]
            };

            AbsoluteLayout.SetLayoutBounds(sungPathList, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(sungPathList, AbsoluteLayoutFlags.All);


            EmptyMessageView emptyMessageView = new EmptyMessageView("not_found.png", AppResources.NO_SUNG_PATH, .7);
            emptyMessageView.SetBinding(View.IsVisibleProperty, "EmptyVisibility");

            AbsoluteLayout.SetLayoutBounds(emptyMessageView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(emptyMessageView, AbsoluteLayoutFlags.All);

            // The empty message is added before the list, so the list is drawn above it in the
            // same area. The message's visibility follows the view model's EmptyVisibility.
            mainAbsoluteLayout.Children.Add(emptyMessageView);
            mainAbsoluteLayout.Children.Add(sungPathList);


            sungPathList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "SungPaths");
            sungPathList.ItemTemplate = new ItemListDataTemplate("sungpath", this).template;

            mainLayout = mainAbsoluteLayout;

            setPageContent();

            // The bindings declared above resolve once this view model becomes the BindingContext.
            viewModel = new SungPathViewModel(this, -1);
            BindingContext = viewModel;

        }




        /// <summary>
        /// The header grid has one row at 8% of the screen height and two star columns that split
        /// the width 0.8 to 0.2. The search bar fills the wider column.
        /// </summary>
        private void setHeader()
        {
            Grid poiSungPathHeaderGrid = new Grid();
            poiSungPathHeaderGrid.Padding = new Thickness(15, 5, 15, 5);
            poiSungPathHeaderGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(8 / 100.0 * App.ScreenHeight)
            });
            poiSungPathHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(0.8, GridUnitType.Star)
            });
            poiSungPathHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(0.2, GridUnitType.Star)
            });



            ImageButton ibtSungPathSearch = new ImageButton()
            {
                Source = "search.png"
            };
            ibtSungPathSearch.BackgroundColor = Color.Transparent;
            ibtSungPathSearch.HorizontalOptions = LayoutOptions.End;
            searchEntry = new SearchBar()
            { Placeholder = "Cerca...", IsVisible = true, HorizontalOptions = LayoutOptions.CenterAndExpand };
            searchEntry.BackgroundColor = Color.Transparent;
            searchEntry.HorizontalTextAlignment = TextAlignment.Center;


            searchEntry.TextChanged += SearchEntry_TextChanged;
            AbsoluteLayout searchEntryAbsLayout = new AbsoluteLayout();


            AbsoluteLayout.SetLayoutBounds(searchEntry, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(searchEntry, AbsoluteLayoutFlags.All);
            searchEntryAbsLayout.Children.Add(searchEntry);

            poiSungPathHeaderGrid.Children.Add(searchEntryAbsLayout, 0, 0);
            sungPathList.Header = poiSungPathHeaderGrid;

        }

        SungPathViewModel viewModel;

        /// <summary>
        /// Each change sends the full current text, so every keystroke runs a new search.
        /// </summary>
        private void SearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            SearchBar searchBar = (SearchBar)sender;

            viewModel.getSearchResults(searchBar.Text);
        }
    }
}
