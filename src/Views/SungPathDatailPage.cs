/*
 * Builds a detail page with a map across its top half and, below it, a list bound to the
 * Structures of a SungPathViewModel created for the given id. The constructor lays out the
 * controls first, because the view model is handed the map and the list must exist before its
 * binding and template are set.
 */
using Xamarin.Forms;
using DalriVik.Utils;
using DalriVik.ViewModels;
using Xamarin.Forms.GoogleMaps;

namespace DalriVik.Views
{
    public class SungPathDatailPage : BasePage
    {
        private ListView sungPathList;
        private ScrollView scrollView;
        private AbsoluteLayout mainAbsoluteLayout;
        private Grid mainGrid;
        private Map map;

        private ImageButton btnDownload;

        private SungPathViewModel viewModel;

        public SungPathDatailPage(int id)
        {
            // setPage must run first: it creates map, which is passed to the view model, and
            // sungPathList, which is bound below.
            setPage();
            viewModel = new SungPathViewModel(this, map, id);
            this.BindingContext = viewModel;

            sungPathList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Structures");
            // The row template receives the same view model instance that serves as the binding
            // context.
            sungPathList.ItemTemplate = new SungPathItemTemplate(viewModel).template;
        }


     

        private void setPage()
        {
            Title = AppResources.AUDIOPATH;

            mainGrid = new Grid();
            mainGrid.RowSpacing = 0;
            // The first row is fixed at half the screen height and holds the map; the second row
            // takes the remaining height for the list.
            mainGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(50 / 100.0 * App.ScreenHeight)
            });
            mainGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(1, GridUnitType.Star)
            });
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);

            mainAbsoluteLayout = new AbsoluteLayout();
            mainAbsoluteLayout.Children.Add(mainGrid);

            // The map sits in its own absolute layout and fills the first row through proportional
            // bounds (0,0,1,1).
            AbsoluteLayout mapAbsoluteLayout = new AbsoluteLayout();

            map = new Map()
            {
                MapType = MapType.None
            };
            // Zoom buttons are hidden while drag scrolling stays on.
            map.UiSettings.ZoomControlsEnabled = false;
            map.UiSettings.ScrollGesturesEnabled = true;
            AbsoluteLayout.SetLayoutBounds(map, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(map, AbsoluteLayoutFlags.All);

            mapAbsoluteLayout.Children.Add(map);

            AbsoluteLayout containerAbsoluteLayout = new AbsoluteLayout()
            {
                Padding = new Thickness(15),
                BackgroundColor = (Color)Application.Current.Resources["LightGrayBackground"]
            };


            // Row height scales with the screen: at a height of 800, 800 × 0.13 = 104, plus 20
            // gives 124.
            sungPathList = new ListView()
            {
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                RowHeight = (int)(App.ScreenHeight * 0.13) + 20
            };

            AbsoluteLayout.SetLayoutBounds(sungPathList, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(sungPathList, AbsoluteLayoutFlags.All);
            containerAbsoluteLayout.Children.Add(sungPathList);

            mainGrid.Children.Add(mapAbsoluteLayout, 0, 0);
            mainGrid.Children.Add(containerAbsoluteLayout, 0, 1);

            // The finished layout is handed to the base page's mainLayout before setPageContent is
            // called.
            mainLayout = mainAbsoluteLayout;

            setPageContent();
        }
    }
}
