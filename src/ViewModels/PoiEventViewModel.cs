/*
 * Drives the map of sights and the event list, sharing cached data through static fields on App.
 * Built with a map, it fetches attraction types, sights, events and organizations into those
 * fields once. It then marks which types are shown through setAttractionTypeSelected, and redraws
 * pins via loadPinInMap, which only the map constructor enables. Built without a map, it fetches
 * the event list alone. loadRemoteEvent reloads events for a date range, organization and optional
 * distance. getSearchResults filters whatever list was last stored in the events field.
 * setAttractionTypeSelected acts on App.selectedAttractionType, so that must be set before each
 * call.
 */
using System;
using Newtonsoft.Json;
using DalriVik.Models;
using DalriVik.Utils;
using DalriVik.Views;
using Xamarin.Forms;
using Point = Xamarin.Forms.GoogleMaps.Position;
using Pin = Xamarin.Forms.GoogleMaps.Pin;
using System.Collections.Generic;
using Xamarin.Essentials;
using System.Collections.ObjectModel;
using Xamarin.Forms.GoogleMaps;
using DalriVik.Helper;
using System.Linq;

namespace DalriVik.ViewModels
{
    public class PoiEventViewModel : BaseViewModel
    {
        public Xamarin.Forms.GoogleMaps.Map map;

        public BasePage page;

        /// <summary>
        /// Only the map constructor sets this true. It gates the pin redraw at the end of
        /// setAttractionTypeSelected, since map stays null in the other constructor.
        /// </summary>
        public bool isActiveLoadPin;

        string _backGroundColor;

        public string BackGroundColor
        {
            get { return _backGroundColor; }
            set
            {

                _backGroundColor = value;
                OnPropertyChanged("BackGroundColor");
            }
        }

        public bool emptyVisibility;

        public bool EmptyVisibility
        {
            get { return emptyVisibility; }
            set
            {

                emptyVisibility = value;
                OnPropertyChanged("EmptyVisibility");
            }
        }

        /// <summary>
        /// Source list for getSearchResults. Each load replaces it, while Events holds the bound
        /// and possibly filtered copy.
        /// </summary>
        List<Event> events;

        ObservableCollection<Event> _events;

        public ObservableCollection<Event> Events
        {
            get { return _events; }
            set
            {
                _events = value;
                OnPropertyChanged("Events");
            }
        }

        ObservableCollection<AttractionType> _aTypes; 

        public ObservableCollection<AttractionType> Atypes
        {
            get { return _aTypes; }
            set
            {
                _aTypes = value; OnPropertyChanged("Atypes");
            }
        }

        string type;

        ObservableCollection<Attraction> _selectedPoi;
        /// <summary>
        /// Holds at most the one sight set by setClickedPoi, as a one-element collection.
        /// </summary>
        public ObservableCollection<Attraction> selectedPoi
        {
            get { return _selectedPoi; }
            set { _selectedPoi = value; OnPropertyChanged("selectedPoi"); }
        }


        public PoiEventViewModel(Xamarin.Forms.GoogleMaps.Map map, BasePage page)
        {
            this.map = map;
            isActiveLoadPin = true;
            this.page = page;

            loadRemoteData();
        }

        /// <summary>
        /// Only "event" starts a load; any other type leaves Events null and fetches nothing.
        /// </summary>
        public PoiEventViewModel(BasePage page, string type = "event")
        {
            this.page = page;
            isActiveLoadPin = false;
            if (type.Equals("event"))
            {
                loadRemoteEvents();
            }
        }

        async void loadRemoteData()
        {

            try
            {
                page.boxLoading.IsVisible = true;

                // Each shared list is fetched only when it is null or empty, so later instances
                // reuse the cached App data without network calls.
                if (App.attractionTypes == null || App.attractionTypes.Count == 0)
                {
                    App.attractionTypes = await new ClientHttp<AttractionType>().getResult("/api/v1/atypes");

                    //aggiungo categoria vuota
                    App.attractionTypes.Insert(0, new AttractionType
                    {
                        id = -1,
                        color = "#BBBBBB",
                        name = "Tutte",
                    });
                    // The placeholder "Tutte" with id -1 sits at index 0 and starts as the
                    // selection. setAttractionTypeSelected treats id -1 as selecting every type
                    // and checks index 0 to know whether "all" is on. After the insert the list is
                    // never empty, so it is not fetched again.
                    App.selectedAttractionType = App.attractionTypes[0];
                }

                if (App.pois == null || App.pois.Count == 0)
                {
                    App.pois = await new ClientHttp<Attraction>()
                        .getResult("/api/v1/attractions");
                }

                if (App.events == null || App.events.Count == 0)
                {
                    App.events = await new ClientHttp<Event>()
                        .getResult("/api/v1/events");
                }

                if (App.organizations == null || App.organizations.Count == 0)
                {
                    App.organizations = await new ClientHttp<Organization>()
                        .getResult("/api/v1/organizations");
                    //aggiungo categoria vuota
                    App.organizations.Insert(0, new Organization
                    {
                        id = -1,
                        name = "Tutte"
                    });
                    // Both the map filter and the event filter start on the id -1 placeholder;
                    // loadRemoteEvent sends eventSelectedOrganization.id as the city parameter.
                    App.selectedOrganization = App.organizations[0];
                    App.eventSelectedOrganization = App.organizations[0];
                }

                if (App.attractionTypes.Count > 0)
                {
                    // Running the selection pass here, with the placeholder selected, switches
                    // every type on and, since this constructor enables pins, draws the first set
                    // of pins.
                    Atypes = new ObservableCollection<AttractionType>(App.attractionTypes);

                    setAttractionTypeSelected();
                }

                // The search filters events, so it starts from the shared list too.
                events = App.events;
                if (App.events.Count > 0)
                {
                    Events = new ObservableCollection<Event>(App.events);
                    EmptyVisibility = false;
                }
                else
                {
                    EmptyVisibility = true;
                }

                page.boxLoading.IsVisible = false;

            }
            catch (Exception)
            {
                // Any failure in the chain hides the box and shows a generic message without the
                // exception text; lists fetched before the failure stay cached in App.
                page.boxLoading.IsVisible = false;
                await page.DisplayAlert("Messaggio di errore", "Errore durante il caricamente dei dati. Prova a riavviare l'app", "OK");

            }
        }

        /// <summary>
        /// The box of the selected sights is kept as the largest and smallest latitude and longitude.
        /// Starting at ±180 means the first selected sight always replaces them.
        /// </summary>
        public void loadPinInMap()
        {

            // Pins are rebuilt from scratch on every call, so types switched off disappear from
            // the map.
            map.Pins.Clear();

            double minLatitude = 180;
            double maxLatitude = -180;
            double minLongitude = 180;
            double maxLongitude = -180;

            // The try wraps each sight on its own, so a sight with a missing type or position is
            // only logged and skipped. Once a pin is placed, the region move runs inside the loop
            // after every sight, even unselected ones.
            foreach (Attraction poi in App.pois)
            {
                try
                {
                    // Selection is read from each sight's own type object, which
                    // setAttractionTypeSelected updates alongside the entries of the type list.
                    if (poi.type.IsSelected)
                    {
                        if (poi.position.latitude > maxLatitude)
                        {
                            maxLatitude = poi.position.latitude;
                        }
                        if (poi.position.latitude < minLatitude)
                        {
                            minLatitude = poi.position.latitude;
                        }

                        if (poi.position.longitude > maxLongitude)
                        {
                            maxLongitude = poi.position.longitude;
                        }
                        if (poi.position.longitude < minLongitude)
                        {
                            minLongitude = poi.position.longitude;
                        }

                        Point position = new Point(poi.position.latitude, poi.position.longitude);

                        Pin pin = new Pin
                        {
                            
                            Position = position,

                            Label = string.Empty
                        };

                        // Each pin icon is a 55×55 transparent view holding a size-40 glyph in the
                        // sight's type colour, rendered to a bitmap below; the pin label is empty.
                        ContentView icon = new ContentView
                        {
                            WidthRequest = 55.0,
                            HeightRequest = 55.0,
                            BackgroundColor = Color.Transparent,
                            Content = LayoutHelper.labelIcon("\uf3c5", 40, poi.type.color, "FontAwesomeSolid"),
                           
                        };

                        pin.Icon = BitmapDescriptorFactory.FromView(icon);

                        // The sight is kept as the pin's binding context, so code handling the pin
                        // can read the sight back from it.
                        pin.BindingContext = poi;

                        map.Pins.Add(pin);
                    }

                    // The ±0.02 degree margin widens the box on each side. With no selected sight
                    // the values stay at -180/180, so the map is left where it is.
                    Point northEast = new Point(maxLatitude+0.02, maxLongitude+0.02);
                    Point southWest = new Point(minLatitude - 0.02, minLongitude - 0.02);
                    // The south-west corner comes first: the smallest latitude and longitude.
                    Bounds boundsRect = new Bounds(southWest, northEast);

                    // Worked example: selected sights at latitudes 45.1 and 45.3 and longitudes
                    // 9.0 and 9.2 give a box from (45.08, 8.98) to (45.32, 9.22), and the move is
                    // animated.
                    if (map.Pins.Count > 0)
                        map.MoveToRegion(
                            Xamarin.Forms.GoogleMaps.MapSpan.FromBounds(boundsRect),
                            true);

                }
                catch (Exception ex) { Console.WriteLine(ex.Message); }
            }
        }

        /// <summary>
        /// Applies a tap on App.selectedAttractionType in four cases. Example, starting with all
        /// on: tapping type 3 leaves only type 3; tapping type 5 then adds it; tapping type 3 again
        /// turns it off, leaving type 5; tapping "Tutte" turns everything back on.
        /// </summary>
        public async void setAttractionTypeSelected()
        {
            try
            {
                if (App.selectedAttractionType.id == -1)//CASO TUTTI
                {
                    // Both the type list entries, with their colours, and each sight's type flag
                    // are set, because the pins read the sight's flag.
                    App.attractionTypes.ForEach(a =>
                    {
                        a.IsSelected = true;
                        a.SetColors(true);
                    });
                    App.pois.ForEach(p =>
                    {
                        p.type.IsSelected = true;
                    });
                }
                else if (App.selectedAttractionType.id != -1 &&
                         App.attractionTypes[0].IsSelected) //Tutti selezionati
                {
                    // Leaving "all": every flag is cleared, including the placeholder at index 0,
                    // then only the tapped id's sights and list entry are switched on. With index
                    // 0 cleared, later taps go to the next two cases.
                    App.pois.ForEach(p =>
                    {
                        p.type.IsSelected = false;
                    });
                    App.attractionTypes.ForEach(a =>
                    {
                        a.IsSelected = false;
                        a.SetColors(false);
                    });
                    App.pois.Where(p => p.type.id == App.selectedAttractionType.id).ToList().ForEach(p =>
                    {
                        p.type.IsSelected = true;
                    });
                    var currentType = App.attractionTypes.FirstOrDefault(a => a.id == App.selectedAttractionType.id);
                    if (currentType != null)
                    {
                        currentType.IsSelected = true;
                        currentType.SetColors(true);
                    }
                }
                else if (App.selectedAttractionType.id != -1 &&
                 !App.attractionTypes[0].IsSelected && !App.selectedAttractionType.IsSelected)
                {
                    // Adding to a partial selection: the tapped type is switched on and nothing
                    // else is cleared.
                    App.pois.Where(p => p.type.id == App.selectedAttractionType.id).ToList().ForEach(p =>
                    {
                        p.type.IsSelected = true;
                    });
                    var currentType = App.attractionTypes.FirstOrDefault(a => a.id == App.selectedAttractionType.id);
                    if (currentType != null)
                    {
                        currentType.IsSelected = true;
                        currentType.SetColors(true);
                    }
                }
                else
                {
                    //Toggle
                    App.selectedAttractionType.setSelected(false);
                    // The tapped type is already on, so it is switched off on the selected object,
                    // on its sights and on the matching list entry. Turning off the last selected
                    // type leaves no pins.
                    App.pois.Where(p => p.type.id == App.selectedAttractionType.id).ToList().ForEach(p =>
                    {
                        p.type.IsSelected = false;
                    });
                    var currentType = App.attractionTypes.FirstOrDefault(a => a.id == App.selectedAttractionType.id);
                    if (currentType != null)
                    {
                        currentType.IsSelected = false;
                        currentType.SetColors(false);
                    }
                }

                // The redraw follows every case, and only on the map instance.
                if (isActiveLoadPin)
                {
                    loadPinInMap();
                }

            }
            catch (Exception ex)
            {
                await page.DisplayAlert(AppResources.MESSAGE, ex.Message, "OK");
            }
        }

        /// <summary>
        /// Reloads events from the server filtered by date range, organization and optional
        /// distance, then closes the modal page on top of the stack. With reset, from and to stay
        /// null and concatenate as empty strings, giving for example "from=&amp;to=&amp;city=-1".
        /// </summary>
        internal async System.Threading.Tasks.Task loadRemoteEvent(string distance, bool reset = false)
        {
            try
            {
                page.boxLoading.IsVisible = true;

                string from = null;
                string to = null;
                if (!reset)
                {
                    // Dates go through ToString and back through Parse, then out as yyyy-MM-dd for
                    // the query.
                    from = DateTime.Parse(App.AppDateStart.ToString()).ToString("yyyy-MM-dd");
                    to = DateTime.Parse(App.AppDateEnd.ToString()).ToString("yyyy-MM-dd");

                }

                string url = "/api/v1/events/between?from=" + from + "&to=" + to + "&city=" + App.eventSelectedOrganization.id;

                // The distance is added only if a position was obtained. When location is
                // unavailable an alert shows, and the request still runs without the distance
                // filter.
                if (distance != null)
                {
                    string u_position = null;
                    if (Helper.Helper.IsLocationAvailable())
                    {
                        u_position = await Helper.Helper.currentPosition(page);
                    }
                    else
                    {
                        await page.DisplayAlert("Errore Posizione", "Non è stato possibile rilavare la tua posizione", "OK");
                    }
               
                    if (u_position != null)
                    {
                        url += "&distance=" + distance + "&u_position=" + u_position;
                    }

                }

                // Stored in events too, so a later search filters these results rather than the
                // full list; App.events is left unchanged.
                events = await new ClientHttp<Event>().getResult(url);

                Events = new ObservableCollection<Event>(events);

                if (Events.Count > 0)
                {
                    EmptyVisibility = false;
                    // The background follows the empty state: light grey behind results, white
                    // behind the empty message.
                    BackGroundColor = "#EFEFEF";
                }
                else
                {
                    EmptyVisibility = true;
                    BackGroundColor = Color.White.ToHex();
                }

                page.boxLoading.IsVisible = false;

                // The modal is popped only on success; on failure the catch shows the alert and
                // the modal stays open.
                await page.Navigation.PopModalAsync();

            }
            catch (Exception ex)
            {
                page.boxLoading.IsVisible = false;
                await page.DisplayAlert("Errore", ex.Message, "ok");
            }

        }

        /// <summary>
        /// Builds a new one-element collection, so selectedPoi raises a change and the previous
        /// selection is replaced rather than extended.
        /// </summary>
        internal void setClickedPoi(Attraction poi)
        {
            List<Attraction> pois = new List<Attraction>();

            pois.Add(poi);

            selectedPoi = new ObservableCollection<Attraction>(pois);
        }


        /// <summary>
        /// Always fetches all events from the server, neither reading nor filling App.events.
        /// </summary>
        public async void loadRemoteEvents()
        {
            try
            {
                page.boxLoading.IsVisible = true;


                events = await new ClientHttp<Event>().getResult("/api/v1/events");


                Events = new ObservableCollection<Event>(events);

                if (Events.Count > 0)
                {
                    EmptyVisibility = false;
                }
                else
                {
                    EmptyVisibility = true;
                }



                page.boxLoading.IsVisible = false;


            }
            catch (Exception)
            {
                page.boxLoading.IsVisible = false;
                await page.DisplayAlert("Errore", "Errore durante la fase di recupero informazioni eventi. Prova più tardi.", "OK");
            }

        }

        public void getSearchResults(String query)
        {
            // A null query becomes empty, and Contains with an empty string matches every name, so
            // clearing the search restores the full list. Both sides are lowered, so "fest"
            // matches "Summer Festival".
            var normalizedQuery = query?.ToLower() ?? "";

            // Each search filters the stored events list, not the current Events, so both
            // narrowing and widening a query work.
            Events = new ObservableCollection<Event>(events
                                        .Where(f => f.name
                                              .ToLower()
                                               .Contains(normalizedQuery))
                                         .ToList());

            if (Events.Count > 0)
            {
                EmptyVisibility = false;
            }
            else
            {
                EmptyVisibility = true;
            }
        }
    }
}
