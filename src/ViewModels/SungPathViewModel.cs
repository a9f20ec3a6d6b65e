/*
 * Backs both the list of sung paths and the detail of a single one. An id of -1 downloads all sung
 * paths into SungPaths, which can be searched by name. Any other id downloads that one path,
 * exposes its structures, and draws them on the map as numbered pins in list order. The unfiltered
 * list is kept in pois, and searches filter it into a new SungPaths collection, updating
 * EmptyVisibility. Loads are async void calls started from the constructors, which show the
 * loading box during the call and display an alert with the exception message on failure.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalriVik.Models;
using DalriVik.Utils;
using DalriVik.Views;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace DalriVik.ViewModels
{
    public class SungPathViewModel : BaseViewModel
    {
        BasePage page;
        Map map;
        /// <summary>
        /// True when the last list load or search returned nothing. Writing the public field
        /// directly skips the change notification.
        /// </summary>
        public bool emptyVisibility = false;
        public bool EmptyVisibility
        {
            get
            {
                return emptyVisibility;
            }
            set
            {
                emptyVisibility = value;
                OnPropertyChanged("EmptyVisibility");
            }
        }

        private ObservableCollection<Attraction> _sungPaths;

        public ObservableCollection<Attraction> SungPaths
        {
            get
            {
                return _sungPaths;
            }
            set
            {
                _sungPaths = value;
                OnPropertyChanged("SungPaths");
            }
        }

        private Attraction _sungPath;

        public Attraction SungPath
        {
            get
            {
                return _sungPath;
            }
            set
            {
                _sungPath = value;
                OnPropertyChanged("SungPath");
            }
        }
        /// <summary>
        /// The unfiltered downloaded list. It is set only by loadRemoteSungPaths, and searches
        /// always filter it.
        /// </summary>
        List<Attraction> pois;

        private ObservableCollection<Structure> _structures;

        public ObservableCollection<Structure> Structures
        {
            get
            {
                return _structures;
            }
            set
            {
                _structures = value;
                OnPropertyChanged("Structures");
            }
        }

        /// <summary>
        /// This constructor leaves map unset, while the single-path load draws pins into map.
        /// </summary>
        public SungPathViewModel(BasePage page,int id=-1)
        {
            this.page = page;
            if (id == -1)
            {
                loadRemoteSungPaths();
            }
            else
            {
                loadRemoteSungPath(id);

            }
                
        }

        /// <summary>
        /// Stores the map before loading, so the pins drawn by loadRemoteSungPath have a map to go
        /// into.
        /// </summary>
        public SungPathViewModel(BasePage page, Map map, int id = -1)
        {
            this.page = page;
            this.map = map;
            if (id == -1)
            {
                loadRemoteSungPaths();
            }
            else
            {
                loadRemoteSungPath(id);

            }
        }

        async void loadRemoteSungPath(int id)
        {
            try
            {
                page.boxLoading.IsVisible = true;
                SungPath = await new ClientHttp<Attraction>().getSingleResult("/api/v1/attraction/sungpath/" + id);
                Structures = new ObservableCollection<Structure>(SungPath.structures);
                // Pins are drawn only when the path has at least one structure. An empty path
                // leaves the map's existing pins untouched.
                if (SungPath.structures.Count > 0)
                    loadPinInMap(SungPath.structures);
                page.boxLoading.IsVisible = false;

            }
            catch (Exception ex)
            {
                page.boxLoading.IsVisible = false;
                await page.DisplayAlert("Errore", ex.Message, "ok");
            }
        }

        async void loadRemoteSungPaths()
        {
            try
            {
                page.boxLoading.IsVisible = true;
                pois = await new ClientHttp<Attraction>().getResult("/api/v1/attractions/sungpaths");
                SungPaths = new ObservableCollection<Attraction>(pois);
                if (SungPaths.Count > 0)
                {
                    EmptyVisibility = false;
                }
                else
                {
                    EmptyVisibility = true;
                }
                page.boxLoading.IsVisible = false;

            }
            catch (Exception ex)
            {
                page.boxLoading.IsVisible = false;
                await page.DisplayAlert("Errore", ex.Message, "ok");
            }
        }

        /// <summary>
        /// Works like the attraction search: a null or empty text matches every name, and the
        /// comparison ignores case.
        /// </summary>
        internal void getSearchResults(string text)
        {
            string normalizedQuery = text?.ToLower() ?? "";
            SungPaths = new ObservableCollection<Attraction>((from f in pois where f.name.ToLower().Contains(normalizedQuery) select f).ToList());
            if (SungPaths.Count > 0)
            {
                EmptyVisibility = false;
            }
            else
            {
                EmptyVisibility = true;
            }
        }


        /// <summary>
        /// Replaces all pins on the map. The camera is centred on the first structure with a
        /// one-mile radius and the move is animated.
        /// </summary>
        void loadPinInMap(List<Structure> structures)
        {
            map.Pins.Clear();
            if (structures.Count > 0)
            {
                map.MoveToRegion(
                    MapSpan.FromCenterAndRadius(
                new Position(structures[0].position.latitude, structures[0].position.longitude), Distance.FromMiles(1)), true);
            }
            int i = 0;
            foreach (Structure structure in structures)
            {
                // The counter is incremented before use, so pin labels are 1-based and follow list
                // order: the third structure shows "3".
                i++;
                var position = new Position(structure.position.latitude, structure.position.longitude);

                // The pin's text label is the structure's content title, while the icon shows only
                // the order number.
                var pin = new Pin
                {
                    Position = position,
                    Label = structure.content.title,

                };



                StackLayout stackLayout = new StackLayout { WidthRequest = 26, HeightRequest = 26 };



                AbsoluteLayout absoluteLayout = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand

                };
                Image mapImage = new Image
                {
                    Source = "ellisse.png"
                };
                Label numberLabel = new Label()
                {
                    FontSize = 10,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = i.ToString(),
                    FontFamily = "RobotoMedium",
                    VerticalTextAlignment = TextAlignment.Center
                };
                // With AbsoluteLayoutFlags.None all bounds are in absolute units, so the image
                // sits at 0,0 and the label at 0.5,0.5, both 25 by 25. The number therefore
                // overlaps the ellipse image.
                AbsoluteLayout.SetLayoutBounds(mapImage, new Rectangle(0, 0, 25, 25));
                AbsoluteLayout.SetLayoutFlags(mapImage, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(numberLabel, new Rectangle(0.5, 0.5, 25, 25));
                AbsoluteLayout.SetLayoutFlags(numberLabel, AbsoluteLayoutFlags.None);
                absoluteLayout.Children.Add(mapImage);
                absoluteLayout.Children.Add(numberLabel);

                stackLayout.Children.Add(absoluteLayout);

                // The layout is rendered to a bitmap that serves as the pin's icon.
                pin.Icon = BitmapDescriptorFactory.FromView(stackLayout);

                // Attaches the structure itself to the pin as its binding context.
                pin.BindingContext = structure;

                map.Pins.Add(pin);
            }
        }
    }
}
