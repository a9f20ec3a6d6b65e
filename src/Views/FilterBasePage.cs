/*
 * Builds a filter page where the user picks an organization and a distance in km, plus either a
 * date range or a category strip, then applies the filter through App static fields and the list
 * view models. The type string decides the layout: "event" adds two date pickers and the event
 * apply handler, and any other value adds categories and the place apply handler. Both
 * constructors build the controls first, hand them to BasePage through mainLayout and
 * setPageContent, and only then set a FilterViewModel as the binding context. The property
 * bindings below resolve against that view model. A non-zero slider value, times 1000, becomes the
 * distance filter string.
 */
using DalriVik.Models;
using DalriVik.Utils;
using DalriVik.ViewModels;
using System;
using Xamarin.Forms;

namespace DalriVik.Views
{
    public class FilterBasePage : BasePage
    {
        /// <summary>
        /// Holds the sections top to bottom: city and distance, then dates or categories, then the
        /// buttons, because each is added in that order.
        /// </summary>
        private StackLayout mainStackLayout;
        private StackLayout cityStackLayout, dateStackLayout, categoryStackLayout;
        private Picker cityList;
        private Slider distance;
        private DatePicker dateFrom, dateTo;
        /// <summary>
        /// Binding context for the city picker and, in the events constructor, for the date
        /// pickers; DateFrom_DateSelected also calls into it.
        /// </summary>
        private FilterViewModel filterViewModel;
        /// <summary>
        /// Step in km that the slider snaps to inside its ValueChanged handlers.
        /// </summary>
        private const double STEP_VALUE = 5.0;
        private Button btnApply;
        /// <summary>
        /// Set only by the second constructor; it stays null after the first, which is why
        /// BtnApply_Clicked_POI calls it with ?..
        /// </summary>
        private PoiListViewModel poiListViewModel;
        private PoiEventViewModel poiEventViewModel;
        /// <summary>
        /// Compared with "event" to pick the layout and with "poi" in
        /// CityList_SelectedIndexChanged; a null value throws at the first Equals call.
        /// </summary>
        private string type;
        /// <summary>
        /// Events constructor: its date pickers are bound to the view model, it adds a Reset
        /// button, and its view model is built with the given type.
        /// </summary>
        public FilterBasePage(string type, PoiEventViewModel poiEventViewModel)
        {
            this.type = type;
            this.poiEventViewModel = poiEventViewModel;
            this.Title = "Filtra per";
            mainStackLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            cityStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(30),
                Margin = new Thickness(10, 50, 10, 10),
                Spacing = 20
            };
            dateStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(30),
                Spacing = 20
            };
            categoryStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(30)
            };
            StackLayout cityLayout = new StackLayout { Spacing = 10 };
            StackLayout distanceLayout = new StackLayout { Spacing = 10 };
            StackLayout dateLayout = new StackLayout { Spacing = 10, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
            Label cityLabel = new Label { Text = AppResources.CITY, TextColor = (Color)Application.Current.Resources["LightGray"] };
            Label distLabel = new Label { Text = AppResources.DISTANCE, TextColor = (Color)Application.Current.Resources["LightGray"] };
            Label dateTitle = new Label { Text = AppResources.DATE, TextColor = (Color)Application.Current.Resources["LightGray"] };
            cityList = new Picker { Title = AppResources.SELECT_CITY, BackgroundColor = Color.White, TitleColor = (Color)Application.Current.Resources["LightGray"] };
            cityList.SetAppThemeColor(Picker.TextColorProperty, (Color)Application.Current.Resources["LightGray"], (Color)Application.Current.Resources["LightGray"]);
            cityLayout.Children.Add(cityLabel);
            cityLayout.Children.Add(cityList);
            // Items come from the view model's Organizations and are shown by their name property;
            // SelectedItem binds two-way by default, so a pick also reaches SelectedOrganization.
            cityList.SetBinding(Picker.ItemsSourceProperty, "Organizations");
            cityList.ItemDisplayBinding = new Binding("name");
            
            cityList.SetBinding(Picker.SelectedItemProperty, "SelectedOrganization");
            cityList.SelectedIndexChanged += CityList_SelectedIndexChanged;
            distance = getDistSlider();
            // Restores the last applied event distance; the other constructor reads App.distance,
            // so events and places keep separate distances.
            distance.Value = App.eventDistance;
            // The starting text is not rounded; the stored value was snapped to a step when it was
            // chosen.
            Label distanceValue = new Label { Text = string.Format("{0} Km", distance.Value), TextColor = (Color)Application.Current.Resources["LightGray"], FontSize = 14, HorizontalOptions = LayoutOptions.EndAndExpand };
            // Assigning the rounded value raises ValueChanged again, but a multiple of 5 rounds to
            // itself, so the second call changes nothing and the chain stops.
            distance.ValueChanged += delegate (object sender, ValueChangedEventArgs args)
            {
                // The slider snaps to the nearest multiple of 5, so the label shows the value that
                // the apply handlers save and send. Math.Round rounds halves to even: 12.6 gives
                // 2.52, then 3, then 15 km, but 12.5 gives 2.5, then 2, then 10 km.
                distance.Value = Math.Round(args.NewValue / STEP_VALUE) * STEP_VALUE;
                distanceValue.Text = String.Format("{0} Km", distance.Value);
            };
            distanceLayout.Children.Add(distLabel);
            distanceLayout.Children.Add(distanceValue);
            distanceLayout.Children.Add(distance);
            

            cityStackLayout.Children.Add(cityLayout);
            cityStackLayout.Children.Add(distanceLayout);
            btnApply = new Button
            {
                Text = "Applica",
                BackgroundColor = (Color)Application.Current.Resources["AppButton"],
                CornerRadius = 5,
                TextColor = Color.White,
                WidthRequest = 200, 
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 20, 0, 20)
            };
            
            
            // Annulla only closes the page; nothing typed into the filter is stored.
            Button btnAnn = getBtnAnn();
            btnAnn.Clicked += BtnExit_Clicked;
            Button btnReset = new Button
            {
                Text = "Reset",
                BackgroundColor = Color.White,
                BorderColor = Color.Transparent,
                CornerRadius = 5,
                BorderWidth = 3,
                TextColor = (Color)Application.Current.Resources["DarkText"], 
                WidthRequest = 200, 
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 20, 0, 20)
            };
            // Only this constructor adds a Reset button.
            btnReset.Clicked += BtnReset_Clicked;

            mainStackLayout.Children.Add(cityStackLayout);
            if (type.Equals("event"))
            {
                dateFrom = new DatePicker();
                // The start date and its lower limit come from the view model; dateTo below gets
                // its own lower limit from minimumDateTo.
                dateFrom.SetBinding(DatePicker.DateProperty, "dateFrom");
                dateFrom.SetBinding(DatePicker.MinimumDateProperty, "minimumDateFrom");
                dateFrom.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.White);
                dateFrom.SetAppThemeColor(Picker.TextColorProperty, Color.Black, Color.Black);


                dateTo = new DatePicker { HorizontalOptions = LayoutOptions.EndAndExpand };
                dateTo.SetBinding(DatePicker.DateProperty, "dateTo");
                dateTo.SetBinding(DatePicker.MinimumDateProperty, "minimumDateTo");
                dateTo.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.White);
                dateTo.SetAppThemeColor(Picker.TextColorProperty, Color.Black, Color.Black);

                // Only the start picker reports changes to the view model; dateTo is read directly
                // when Applica is pressed.
                dateFrom.DateSelected += DateFrom_DateSelected;
                
                dateLayout.Children.Add(dateFrom);
                dateLayout.Children.Add(dateTo);
                dateStackLayout.Children.Add(dateTitle);
                dateStackLayout.Children.Add(dateLayout);
                mainStackLayout.Children.Add(dateStackLayout);
                btnApply.Clicked += BtnApply_Clicked_Event;
            }
            else
            {
                // The category strip lands after the city section and before the buttons, which
                // are added below.
                loadCategories(poiEventViewModel);
                btnApply.Clicked += BtnApply_Clicked_POI;
            }
            mainStackLayout.Children.Add(btnApply);
            mainStackLayout.Children.Add(btnAnn);
            mainStackLayout.Children.Add(btnReset);
            // The layout must be complete here, since setPageContent takes mainLayout as it is at
            // this point.
            mainLayout = mainStackLayout;
            setPageContent();
            // The context is set last; bindings declared earlier pick up its values once it is
            // assigned.
            filterViewModel = new FilterViewModel(type);
            this.BindingContext = filterViewModel;

        }
        /// <summary>
        /// Range 0 to 100 km; 0 is the value the apply handlers treat as no distance filter.
        /// </summary>
        private Slider getDistSlider()
        {
            return new Slider
            {
                Maximum = 100,
                Minimum = 0,
                ThumbColor = (Color)Application.Current.Resources["DarkText"],
                MinimumTrackColor = (Color)Application.Current.Resources["DarkText"]
            };
        }
        /// <summary>
        /// Places constructor: it keeps the list view model, has no Reset button, and for "event"
        /// makes unbound date pickers.
        /// </summary>
        public FilterBasePage(string type, PoiListViewModel poiListViewModel, PoiEventViewModel poiEventViewModel)
        {
            this.type = type;
            this.poiListViewModel = poiListViewModel;
            this.poiEventViewModel = poiEventViewModel;
            this.Title = "Filtra per";
            mainStackLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            cityStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(30),
                Margin = new Thickness(10, 50, 10, 10),
                Spacing = 20
            };
            dateStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(30),
                Spacing = 20
            };
            categoryStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(30)
            };
            StackLayout cityLayout = new StackLayout { Spacing = 10 };
            StackLayout distanceLayout = new StackLayout { Spacing = 10 };
            StackLayout dateLayout = new StackLayout { Spacing = 10, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
            Label cityLabel = new Label { Text = AppResources.CITY, TextColor = (Color)Application.Current.Resources["LightGray"], };
            Label distLabel = new Label { Text = AppResources.DISTANCE, TextColor = (Color)Application.Current.Resources["LightGray"]};
            Label dateTitle = new Label { Text = AppResources.DATE, TextColor = (Color)Application.Current.Resources["LightGray"] };
            cityList = new Picker { Title = AppResources.SELECT_CITY, BackgroundColor = Color.White, TitleColor = (Color)Application.Current.Resources["LightGray"] };
            cityLayout.Children.Add(cityLabel);
            cityLayout.Children.Add(cityList);
            cityList.SetAppThemeColor(Picker.TextColorProperty, (Color)Application.Current.Resources["LightGray"], (Color)Application.Current.Resources["LightGray"]);
            cityList.SetBinding(Picker.ItemsSourceProperty, "Organizations");
            cityList.ItemDisplayBinding = new Binding("name");
            cityList.SetBinding(Picker.SelectedItemProperty, "SelectedOrganization");
            cityList.SelectedIndexChanged += CityList_SelectedIndexChanged;
            distance = getDistSlider();
            // Places distance, kept apart from App.eventDistance.
            distance.Value = App.distance;
           
            Label distanceValue = new Label { Text = String.Format("{0} Km", distance.Value), TextColor = (Color)Application.Current.Resources["LightGray"], FontSize = 14, HorizontalOptions = LayoutOptions.EndAndExpand };
            distance.ValueChanged += delegate (object sender, ValueChangedEventArgs args)
            {
                // Same rounding as the event constructor: the slider snaps to steps of 5, so 12.6
                // shows "15 Km" and 15 is what gets saved and sent.
                distance.Value = Math.Round(args.NewValue / STEP_VALUE) * STEP_VALUE;
                distanceValue.Text = String.Format("{0} Km", distance.Value);
            };

            distanceLayout.Children.Add(distLabel);
            distanceLayout.Children.Add(distanceValue);
            distanceLayout.Children.Add(distance);
            
            
            cityStackLayout.Children.Add(cityLayout);
            cityStackLayout.Children.Add(distanceLayout);
            btnApply = new Button
            {
                Text = "Applica",
                BackgroundColor = (Color)Application.Current.Resources["AppButton"],
                CornerRadius = 5,
                TextColor = Color.White,
                WidthRequest = 200,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 20, 0, 20)
            };
            Button btnAnn = getBtnAnn();
            btnAnn.Clicked += BtnExit_Clicked;
            mainStackLayout.Children.Add(cityStackLayout);
            if (type.Equals("event"))
            {
                // Both pickers start at the current date and nothing is bound or handled;
                // BtnApply_Clicked_Event reads their Date when pressed.
                dateFrom = new DatePicker { Date = DateTime.Now };
                dateTo = new DatePicker { Date = DateTime.Now, HorizontalOptions = LayoutOptions.EndAndExpand };
                dateFrom.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.White);
                dateTo.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.White);
                dateLayout.Children.Add(dateFrom);
                dateLayout.Children.Add(dateTo);
                dateStackLayout.Children.Add(dateTitle);
                dateStackLayout.Children.Add(dateLayout);
                mainStackLayout.Children.Add(dateStackLayout);
                btnApply.Clicked += BtnApply_Clicked_Event;
            }
            else
            {
                loadCategories(poiEventViewModel);
                btnApply.Clicked += BtnApply_Clicked_POI;
            }
            mainStackLayout.Children.Add(btnApply);
            mainStackLayout.Children.Add(btnAnn);
            mainLayout = mainStackLayout;
            setPageContent();
            // Always "poi", whatever type was passed, while the city handler still stores by type.
            filterViewModel = new FilterViewModel("poi");
            this.BindingContext = filterViewModel;

        }

       
        

        /// <summary>
        /// Hides the BasePage loading box and reloads events with no distance and the flag set to
        /// true; the slider, dates, App values and the page itself stay as they are.
        /// </summary>
        private async void BtnReset_Clicked(object sender, EventArgs e)
        {
            boxLoading.IsVisible = false;
            await poiEventViewModel.loadRemoteEvent(null, true);
        }

        /// <summary>
        /// Closes the page by popping the modal stack, so it assumes this page is the top modal.
        /// </summary>
        private async void BtnExit_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Hands each new start date to the view model.
        /// </summary>
        private void DateFrom_DateSelected(object sender, DateChangedEventArgs e)
        {
            filterViewModel.setDate(e.NewDate);
        }

        /// <summary>
        /// Saves the slider value in App.distance, then turns km into a metre string: 15 gives
        /// "15000", and 0 gives null, meaning no filter. The page closes after the reload call.
        /// </summary>
        private async void BtnApply_Clicked_POI(object sender, EventArgs e)
        {
            App.distance = distance.Value;
           
            string distance_filter = null;
            if (distance.Value != 0)
            {
                distance_filter = (1000 * distance.Value).ToString();
            }

            // The events constructor has no places list to reload; the distance is only saved.
            poiListViewModel?.loadRemoteData(distance_filter);
            await Navigation.PopModalAsync();
        }
        /// <summary>
        /// Saves distance and both dates in App, then reloads events with the same km-to-metre
        /// string as the places handler, 0 giving null; unlike that handler it leaves the page
        /// open.
        /// </summary>
        private async void BtnApply_Clicked_Event(object sender, EventArgs e)
        {
            App.eventDistance = distance.Value;
            App.AppDateStart = dateFrom.Date;
            App.AppDateEnd= dateTo.Date;
            string distance_filter = null;
            if (distance.Value != 0)
            {
                distance_filter = (1000 * distance.Value).ToString();
            }

            // Passes false, where Reset passes true together with a null filter.
            await poiEventViewModel.loadRemoteEvent(distance_filter, false);
        }

        /// <summary>
        /// Copies the picked organization into the App field for places or for events, using the
        /// item at the selected index, which must be an Organization or the cast throws.
        /// </summary>
        private void CityList_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker cityList = (Picker)sender;
            int selectedIndex = cityList.SelectedIndex;
           

            // An index of -1 means nothing is selected; the App fields then keep their earlier
            // value.
            if (selectedIndex != -1)
            {
                if (type.Equals("poi"))
                    App.selectedOrganization = (Organization)cityList.ItemsSource[selectedIndex];
                else
                    App.eventSelectedOrganization = (Organization)cityList.ItemsSource[selectedIndex];
            }

        }

        /// <summary>
        /// Builds a horizontal category strip: a TypeViewModel built with this page supplies Items,
        /// and each item's template is built from the events view model.
        /// </summary>
        private void loadCategories(PoiEventViewModel poiEventViewModel)
        {
            TypeViewModel viewModel = new TypeViewModel(this);
            HVScrollGridView typeScrollView = new HVScrollGridView
            {
                ListOrientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 5,
                ItemTemplate = new TypeHorizontalDataTemplate(poiEventViewModel).template
            };
            typeScrollView.SetBinding(HVScrollGridView.ItemsSourceProperty, "Items");
            // The strip gets its own binding context, so its Items binding resolves against the
            // TypeViewModel and not the page's FilterViewModel.
            typeScrollView.BindingContext = viewModel;

            categoryStackLayout.Children.Add(typeScrollView);
            mainStackLayout.Children.Add(categoryStackLayout);
        }
        /// <summary>
        /// Builds the Annulla button; the caller attaches the click handler.
        /// </summary>
        private Button getBtnAnn()
        {
            Button btnAnn = new Button
            {
                Text = "Annulla",
                BackgroundColor = Color.White,
                BorderColor = (Color)Application.Current.Resources["DarkText"],
                CornerRadius = 5,
                BorderWidth = 3,
                TextColor = (Color)Application.Current.Resources["DarkText"],
                WidthRequest = 200,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 20, 0, 20)
            };
            return btnAnn;
        }
    }
}
