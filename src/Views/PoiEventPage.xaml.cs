/*
 * Builds a screen with a terrain map of attractions on top and a list of upcoming events below,
 * all bound to one PoiEventViewModel that also receives the map. The constructor creates the
 * controls and sets mainLayout. It then creates the view model and calls loadData, which places
 * everything in the grid, wires the bindings and subscribes to map events. Selecting a pin asks
 * the view model for that attraction and shows it in a one-row panel over the map. Tapping or
 * dragging the map hides that panel and brings back the filter and list buttons. Other buttons
 * open the point list, the event list, a side panel of attraction types or a modal event filter,
 * and each of these gets the same view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using DalriVik.ViewModels;
using DalriVik.Models;
using DalriVik.Utils;
using DalriVik.Helper;

namespace DalriVik.Views
{
    public class PoiEventPage : BasePage
    {
        /// <summary>
        /// contentGrid is the page root: row 0 stacks the map layer and the floating buttons, and
        /// row 1, added in loadData, holds eventLayout. eventGrid puts a header row above the event
        /// list, and filterMapGrid is the attraction-type side panel.
        /// </summary>
        private Grid contentGrid, eventGrid, filterMapGrid;
        private StackLayout filterMapLayout;
        private ImageButton btnCloseFilterMap;
        private StackLayout eventHeaderLayout;
        private StackLayout mapLayout;
        private AbsoluteLayout eventLayout;
        private AttractionType selectedAttractionType;
        private ListView eventList;
        private Map map;
        private ListView AttractionTypeList;
        private StackLayout buttonFilterLayout;
        private StackLayout buttonListLayout;
        private StackLayout buttonEvent;
        private Frame eventFrame;
        private PoiEventViewModel poiEventViewModel;
        private bool cameraMovingByGesture;
        /// <summary>
        /// Panel showing the attraction of the selected pin. Whenever the map handlers show it they
        /// hide the filter and list buttons, and whenever they hide it they show them.
        /// </summary>
        private StackLayout focusPoiLayout;
        public PoiEventPage()
        {
            // Created first because the view model built at the end of the constructor takes this
            // map.
            map = new Map
            {
                MapType = MapType.Terrain,
            };

            // Starting camera is a fixed centre with a 12-mile radius around it.
            map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(40.21654823346955, 18.20760019108299), Distance.FromMiles(12)));
            Title = "Mappa";
            contentGrid = new Grid();
            contentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            eventGrid = new Grid();
            // The header row gets 0.15 star against 1 for the list, so it takes about 13% of the
            // event area (0.15 / 1.15).
            eventGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0.15, GridUnitType.Star) });
            eventGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

            filterMapGrid = new Grid();
            filterMapGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

            filterMapLayout = new StackLayout
            {
                Padding = new Thickness(5)
            };

            eventList = new ListView
            {
                Margin = new Thickness(5, 15, 5, 15),
                RowHeight = (int)(App.ScreenHeight * 0.12) + 15,
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None
            };


            btnCloseFilterMap = new ImageButton
            {
                Source = "close.png",
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            btnCloseFilterMap.Clicked += closeFilterMap;
            filterMapLayout.Children.Add(btnCloseFilterMap);

            filterMapLayout.BackgroundColor = Color.White;

            filterMapGrid.Children.Add(filterMapLayout, 0, 0);
            // Hidden until BtnOpenFilterMap_Clicked shows it; closeFilterMap and map taps hide it
            // again.
            filterMapGrid.IsVisible = false;

            eventHeaderLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(6, 0, 6, 0)
            };

            var btnFilterEvents = new Image()
            {
                Source = "filter_white.png",
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };

            var btnFilterEventsGesture = new TapGestureRecognizer();
            btnFilterEventsGesture.Tapped += (s, e) =>
            {
                openFilterEvent();
            };

            btnFilterEvents.GestureRecognizers.Add(btnFilterEventsGesture);


            var lblEventHeader = new Label
            {
                Text = AppResources.NEXT_EVENT,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 20,
                TextColor = Color.White,
            };



            eventHeaderLayout.Children.Add(lblEventHeader);
            eventHeaderLayout.Children.Add(btnFilterEvents);


            eventGrid.Children.Add(eventHeaderLayout, 0, 0);

            eventGrid.Children.Add(eventList, 0, 1);


            mapLayout = LayoutHelper.createCellStackLayout(LayoutOptions.FillAndExpand, LayoutOptions.FillAndExpand);

            eventLayout = new AbsoluteLayout();


            var messageView = new EmptyMessageView("no_event.png", AppResources.NO_EVENT, 0.95, Color.White.ToHex());
            // EmptyVisibility resolves against the page BindingContext set at the end of the
            // constructor, which child elements inherit.
            messageView.SetBinding(IsVisibleProperty, "EmptyVisibility");
            AbsoluteLayout.SetLayoutBounds(messageView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(messageView, AbsoluteLayoutFlags.All);

            AbsoluteLayout.SetLayoutBounds(eventGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(eventGrid, AbsoluteLayoutFlags.All);


            // The message is added first, so eventGrid, added next with the same full bounds, is
            // drawn over it. The event list has a transparent background, so the message stays
            // visible beneath it when shown.
            eventLayout.Children.Add(messageView);
            eventLayout.Children.Add(eventGrid);

            buttonFilterLayout = new StackLayout()
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 6, 6, 0)
            };

            buttonListLayout = new StackLayout()
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(6, 6, 6, 0)
            };

            buttonEvent = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            var filterImageButton = new ImageButton()
            {
                Source = "filter_map_icon.png",
                BackgroundColor = Color.Transparent
            };

            filterImageButton.Clicked += BtnOpenFilterMap_Clicked;

            var lblExploreEvent = new Label
            {
                Text = AppResources.EXPLORE_EVENTS,
                TextColor = Color.White,
                FontSize = 20,
                FontFamily = "Roboto",
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(25, 0, 25, 0)
            };


            buttonEvent.Children.Add(lblExploreEvent);



            eventFrame = new Frame()
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center,
                CornerRadius = 30,
                HasShadow = false,
                Margin = new Thickness(50),
                BackgroundColor = (Color)Application.Current.Resources["AppButton"]
            };

            eventFrame.Content = buttonEvent;

            var eventFrameGesture = new TapGestureRecognizer();
            eventFrameGesture.Tapped += (s, e) =>
            {
                openEventPage();
            };
            eventFrame.GestureRecognizers.Add(eventFrameGesture);

            var listFrame = new Frame()
            {
                CornerRadius = 20,
                BackgroundColor = Color.White,
                Padding = 10,
                Margin = 5,
                HasShadow = false
            };

            var lblPoiList = new Label
            {
                Text = AppResources.LIST,
                TextColor = (Color)Application.Current.Resources["DarkText"],
                FontSize = 20,
                FontFamily = "Roboto",
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10, 0, 10, 0)
            };

            listFrame.Content = lblPoiList;

            buttonFilterLayout.Children.Add(filterImageButton);
            buttonListLayout.Children.Add(listFrame);

            var listFrameGesture = new TapGestureRecognizer();
            listFrameGesture.Tapped += (s, e) =>
            {
                openPoiList();
            };
            listFrame.GestureRecognizers.Add(listFrameGesture);


            AttractionTypeList = new ListView();

            // mainLayout and contentGrid are the same Grid object, so children that loadData adds
            // after setPageContent still appear on the page.
            mainLayout = contentGrid;

            setPageContent();
            // loadData's bindings use this view model, which becomes the BindingContext right
            // after. Bindings created before the BindingContext is set still resolve once it is
            // assigned.
            poiEventViewModel = new PoiEventViewModel(map, this);
            loadData();
            BindingContext = poiEventViewModel;

            mainLayout.BackgroundColor = (Color)Application.Current.Resources["Primary"];
        }

        /// <summary>
        /// Shows the side panel and hides its own button so the two never appear together;
        /// closeFilterMap reverses both.
        /// </summary>
        private void BtnOpenFilterMap_Clicked(object sender, EventArgs e)
        {
            filterMapGrid.IsVisible = true;
            buttonFilterLayout.IsVisible = false;
        }

        private async void BtnList_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PoiListPage(poiEventViewModel: poiEventViewModel));
        }

        /// <summary>
        /// Passes the shared view model, so PoiListPage does not create a separate one.
        /// </summary>
        private async void openPoiList()
        {
            await Navigation.PushAsync(new PoiListPage(poiEventViewModel: poiEventViewModel));
        }

        /// <summary>
        /// Passes this page's view model along, as openPoiList does for the point list.
        /// </summary>
        private async void openEventPage()
        {
            await Navigation.PushAsync(new EventListPage(poiEventViewModel));
        }

        private void closeFilterMap(Object sender, EventArgs e)
        {
            filterMapGrid.IsVisible = false;
            buttonFilterLayout.IsVisible = true;
        }

        /// <summary>
        /// Called once from the constructor after the view model exists. It fills contentGrid,
        /// builds the pin-focus panel, attaches the type and event lists and subscribes to map
        /// events.
        /// </summary>
        private void loadData()
        {
            focusPoiLayout = new StackLayout
            {
                IsVisible = false
            };
            var innerPoiList = new ListView
            {
                RowHeight = (int)(App.ScreenHeight * 0.12) + 15
            };
            // Binds to the view model's selectedPoi collection; Map_SelectedPinChanged decides
            // when the panel is visible.
            innerPoiList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "selectedPoi");
            innerPoiList.ItemTemplate = new ItemListDataTemplate("poi", this).template;
            focusPoiLayout.Children.Add(innerPoiList);
            // Position and width are proportional and height is absolute, so the panel spans the
            // full map width at the top and is exactly one list row tall.
            AbsoluteLayout.SetLayoutBounds(focusPoiLayout, new Rectangle(0, 0, 1, (App.ScreenHeight * 0.12) + 15));
            AbsoluteLayout.SetLayoutFlags(focusPoiLayout, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

            var mapAbsoluteLayout = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutBounds(map, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(map, AbsoluteLayoutFlags.All);
            mapAbsoluteLayout.Children.Add(map);
            // With all flags proportional, x = 1 puts the panel's right edge on the map's right
            // edge, at half the map width and full height.
            AbsoluteLayout.SetLayoutBounds(filterMapGrid, new Rectangle(1, 0, 0.5, 1));
            AbsoluteLayout.SetLayoutFlags(filterMapGrid, AbsoluteLayoutFlags.All);
            mapAbsoluteLayout.Children.Add(filterMapGrid);

            // These four children share one cell, and later ones draw on top, so the buttons and
            // the event frame float over the map.
            contentGrid.Children.Add(mapAbsoluteLayout, 0, 0);
            contentGrid.Children.Add(buttonFilterLayout, 0, 0);
            contentGrid.Children.Add(buttonListLayout, 0, 0);
            contentGrid.Children.Add(eventFrame, 0, 0);
            // The event list sits in a dark row of its own below the map.
            contentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0.6, GridUnitType.Star) });
            eventLayout.BackgroundColor = (Color)Application.Current.Resources["BackgroundColor"];
            contentGrid.Children.Add(eventLayout, 0, 1);
            // Must run after filterMapLayout holds the close button, so the type list is
            // placed below it.
            loadAttractionTypes();
            // Added last so the focus panel draws above both the map and the filter side panel.
            mapAbsoluteLayout.Children.Add(focusPoiLayout);

            loadEvent();

            // Subscribed only after every control exists, because the handlers change
            // focusPoiLayout, filterMapGrid and the button layouts.
            map.SelectedPinChanged += Map_SelectedPinChanged;
            map.MapClicked += Map_MapClicked;
            map.CameraMoveStarted += Map_CameraMoveStarted;


        }

        /// <summary>
        /// A tap on the map dismisses both the focus panel and the filter side panel, and brings
        /// both buttons back.
        /// </summary>
        private void Map_MapClicked(object sender, MapClickedEventArgs e)
        {
            focusPoiLayout.IsVisible = false;
            buttonFilterLayout.IsVisible = !focusPoiLayout.IsVisible;
            buttonListLayout.IsVisible = !focusPoiLayout.IsVisible;
            filterMapGrid.IsVisible = false;
            cameraMovingByGesture = true;
        }

        private void Map_CameraMoveStarted(object sender, CameraMoveStartedEventArgs e)
        {
            // Only user gestures dismiss the focus panel; camera moves started from code leave it
            // as it is.
            if (e.IsGesture)
            {
                focusPoiLayout.IsVisible = false;
                buttonFilterLayout.IsVisible = !focusPoiLayout.IsVisible;
                buttonListLayout.IsVisible = !focusPoiLayout.IsVisible;
                cameraMovingByGesture = true;
            }
        }

        /// <summary>
        /// The panel is hidden first. When the pin is null it stays hidden, and the buttons keep
        /// whatever visibility they had.
        /// </summary>
        private void Map_SelectedPinChanged(object sender, SelectedPinChangedEventArgs e)
        {

            focusPoiLayout.IsVisible = false;

            if (e.SelectedPin != null)
            {
                // Each pin must carry an Attraction as its BindingContext, or this cast throws
                // InvalidCastException.
                poiEventViewModel.setClickedPoi((Attraction)e.SelectedPin.BindingContext);
                focusPoiLayout.IsVisible = true;
                buttonListLayout.IsVisible = !focusPoiLayout.IsVisible;
                buttonFilterLayout.IsVisible = !focusPoiLayout.IsVisible;
            }

        }

        private void loadEvent()
        {
            // Events resolves on the view model once it is the BindingContext.
            eventList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("Events"));
            eventList.ItemTemplate = new ItemListDataTemplate("event", this).template;
        }

        private void loadAttractionTypes()
        {
            AttractionTypeList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("Atypes"));
            AttractionTypeList.ItemTemplate = new TypeVerticalDataTemplate().template;
            AttractionTypeList.SeparatorVisibility = SeparatorVisibility.None;
            AttractionTypeList.BackgroundColor = Color.Transparent;
            // ItemTapped fires on every tap, including repeated taps on the same type.
            AttractionTypeList.ItemTapped += OnAttractionTypeSelected;

            filterMapLayout.Children.Add(AttractionTypeList);
        }

        private void openFilterMap()
        {
            filterMapGrid.IsVisible = true;
            buttonFilterLayout.IsVisible = false;
        }

        private async void openFilterEvent()
        {
            await Navigation.PushModalAsync(new FilterBasePage("event", poiEventViewModel: poiEventViewModel));
        }

        private void OnAttractionTypeSelected(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            // setAttractionTypeSelected takes no argument, so the tapped type is stored in the
            // static App.selectedAttractionType before the call.
            App.selectedAttractionType = (AttractionType)e.Item;
            poiEventViewModel.setAttractionTypeSelected();
        }

    }
}
