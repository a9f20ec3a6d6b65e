/*
 * Backs a details screen for one sight, event or event date, chosen by a type string and an id
 * passed to the constructor. The constructor picks one of three loaders. Each fetches the item
 * from the REST API by id, stores the raw model in the matching public field, and copies its text,
 * colour, cover and lists into properties that raise change notifications for binding. The loaders
 * are async void and not awaited, so the constructor returns before data arrives and bindings fill
 * in later. The share and detail actions read the same type field and stored model, so they only
 * act once the matching load has finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Plugin.FirebasePushNotification;
using DalriVik.Models;
using DalriVik.Utils;
using DalriVik.Views;
using Xamarin.Forms;

namespace DalriVik.ViewModels
{
    /// <summary>
    /// Inherits the audio properties AudioTitle, Url and HasAudio; within this class only the sight
    /// loader sets them.
    /// </summary>
    public class PoiEventDetailsViewModel : AudioPlayerViewModel
    {

        string _name;
        string _colorCategory;
        public string Name
        {
            get => _name;
            set { _name = value; OnPropertyChanged("Name"); }
        }

        public string ColorCategory
        {
            get => _colorCategory;
            set { _colorCategory = value; OnPropertyChanged("ColorCategory"); }
        }

        string _title;
        public string Title
        {
            get => _title;
            set { _title = value; OnPropertyChanged("Title"); }
        }

        string _description;
        public string Description
        {
            get => _description;
            set { _description = value; OnPropertyChanged("Description"); }
        }

        string _city;
        public string City { get => _city; set { _city = value; OnPropertyChanged("City"); } }

        string _address;
        public string Address { get => _address; set { _address = value; OnPropertyChanged("Address"); } }

        string _date;
        public string Date { get => _date; set { _date = value; OnPropertyChanged("Date"); } }

        int _currentIndex;
        public int CurrentIndex
        {
            get => _currentIndex;
            set { _currentIndex = value; OnPropertyChanged("CurrentIndex"); }
        }

        /// <summary>
        /// Only the sight loader fills this, from the sight's own events list; for the event and
        /// event-date types it stays null.
        /// </summary>
        ObservableCollection<Event> _events;
        public ObservableCollection<Event> Events
        {
            get => _events;
            set { _events = value; OnPropertyChanged("Events"); }
        }

        string _cover;
        public string Cover
        {
            get => _cover;
            set { _cover = value; OnPropertyChanged("Cover"); }
        }

        /// <summary>
        /// Raw models from the last load. Only the one matching type is assigned, and the other two
        /// stay null; openDetail and the share actions read them.
        /// </summary>
        public Attraction poi;
        public Event @event;
        public EventOccurrence occurrence;

        List<FileReaource> _images;

        public List<FileReaource> Images
        {
            get => _images;
            set { _images = value; OnPropertyChanged("Images"); }
        }

        ObservableCollection<Structure> _structures;

        public ObservableCollection<Structure> Structures
        {
            get => _structures;
            set { _structures = value; OnPropertyChanged("Structures"); }
        }

        AudioPlayerViewModel _audioViewModel;

        public AudioPlayerViewModel AudioViewModel
        {
            get => _audioViewModel;
            set { _audioViewModel = value; OnPropertyChanged("AudioViewModel"); }
        }


        /// <summary>
        /// The type is one of those the constructor accepts: a sight ("poi") shares under its
        /// name, an event or event date under its title.
        /// </summary>
        public ICommand PerformOpenShare
        {
            // The getter builds a new Command on every read. A type other than the three accepted
            // shares nothing, and an exception from the share sheet ends in an alert rather than
            // propagating.
            get => new Command( async() =>
            {
                string url = StaticParameters.SHARE_URL;
                try
                {
                    if (type.Equals("poi"))
                    {
                        await Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest
                        {
                            Uri = url,
                            Text = "Scopri " + poi.name + " - Scarica l'app #SelbeVex e ottieni tutte le informazioni. ",
                            Title = poi.name
                        });
                    }
                    // A separate if rather than else-if; since the conditions exclude each other,
                    // at most one share request runs.
                    if (type.Equals("event") || type.Equals("occurrence"))
                    {
                        await Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest
                        {
                            Uri = url,
                            Text = "Visita  " + Title + " - Scarica l'app #SelbeVex e ottieni tutte le informazioni. ",
                            Title = Title
                        });
                    }
                }
                catch (Exception ex)
                {
                    await page.DisplayAlert("Errore", ex.Message, "ok");
                }

            });
        }

        /// <summary>
        /// A sight shares under its name; an event or event date, which has no poi, under its title.
        /// </summary>
        public async void openShare()
        {

            // Unlike PerformOpenShare, the text is built from localized resources around Title,
            // and there is no try or error alert.
            await Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest
            {
                Uri = StaticParameters.SHARE_URL,
                Text = AppResources.SHARE_BEFORE + Title + AppResources.SHARE_AFTER,
                Title = poi?.name ?? Title
            });

        }


        public ICommand PerformOpenDetail
        {
            get => new Command(async () =>
            {
                await openDetail();
            });
        }

        public async Task openDetail()
        {
            try
            {
                // The loading box is shown before navigation and hidden on both paths. If type is
                // set but its model is still null (load not finished or failed), no page is pushed
                // and the box hides again.
                page.boxLoading.IsVisible = true;
                if (!string.IsNullOrEmpty(type))
                {
                    if (type.Equals("poi") && poi != null)
                    {
                        await page.Navigation.PushAsync(new InfoPage(poi));
                    }
                    else if (type.Equals("event") && @event != null)
                    {
                        await page.Navigation.PushAsync(new InfoPage(@event));
                    }else if(type.Equals("occurrence") && occurrence != null)
                    {
                        await page.Navigation.PushAsync(new InfoPage(occurrence));
                    }
                }
                else
                {
                    // A null or empty type goes to the catch, which hides the box and shows this
                    // message.
                    throw new Exception("Type not available");
                }
                page.boxLoading.IsVisible = false;

            }
            catch (Exception ex)
            {
                page.boxLoading.IsVisible = false;
                await page.DisplayAlert("Errore", ex.Message, "ok");
            }
            
        }

        string type;
        int id;

        BasePage page;

        /// <summary>
        /// type must be non-null, since Equals is called on it directly, and matching is
        /// case-sensitive, so "Poi" falls to the invalid branch. id is appended to the endpoint
        /// path of the chosen loader.
        /// </summary>
        public PoiEventDetailsViewModel(string type, int id, BasePage p)
        {
            this.type = type;
            this.id = id;
            this.page = p;

            if (type.Equals("poi"))
            {
                loadPoisFromRemote();
            }
            else if (type.Equals("event"))
            {
                loadEventsFromRemote();
            }else if (type.Equals("occurrence"))
            {
                loadOccurrenceFromRemote();
            }
            else
            {
                // The alert is not awaited, as a constructor cannot await; no loader runs and
                // every property stays null.
                page.DisplayAlert("Error", "Invalid type", "ok");
            }

            
        }

        public async void loadOccurrenceFromRemote()
        {
            page.boxLoading.IsVisible = true;


            try
            {
                // For example, id 42 requests /api/v1/event/occurrence/42.
                occurrence = await new ClientHttp<EventOccurrence>().getSingleResult("/api/v1/event/occurrence/" + id);

                if (occurrence == null)
                {
                    throw new Exception("Evento non valido");
                }
                // City and position come from the parent event, not from the occurrence itself; a
                // missing position shows "N.D.".
                City = occurrence.@event.organization;
                if (occurrence.@event.position == null)
                    Address = "N.D.";
                else
                    Address = occurrence.@event.position.address;

                // An empty title or description also falls back to "N.D.", unlike the event
                // loader, which copies them as given.
                if (string.IsNullOrEmpty(occurrence.content.title))
                    Title = "N.D.";
                else
                    Title = occurrence.content.title;

                if (string.IsNullOrEmpty(occurrence.content.description))
                    Description = "N.D.";
                else
                    Description = occurrence.content.description;

                // Without an event type the colour is blue as a hex string, while the event loader
                // falls back to grey "#AAA5A5" and the sight loader has no fallback.
                if(occurrence.@event.type != null)
                    ColorCategory = occurrence.@event.type.color;
                else
                    ColorCategory = Color.Blue.ToHex();

                // The occurrence's own images win over the parent event's: own cover, own icon,
                // event cover, event icon, then the bundled "no_image.png".
                if (occurrence.cover != null)
                    Cover = occurrence.cover.path;
                else if (occurrence.icon != null)
                    Cover = occurrence.icon.path;
                else if (occurrence.@event.cover != null)
                    Cover = occurrence.@event.cover.path;
                else if (occurrence.@event.icon != null)
                    Cover = occurrence.@event.icon.path;
                else
                    Cover = "no_image.png";

                page.boxLoading.IsVisible = false;

            }
            catch (Exception ex)
            {
                page.boxLoading.IsVisible = false;
                await page.DisplayAlert("Errore", ex.Message, "ok");
            }

            page.boxLoading.IsVisible = false;


        }

        public async void loadPoisFromRemote()
        {

            try
            {
                page.boxLoading.IsVisible = true;
                // The loading box is shown inside the try here, so any exception still reaches the
                // catch that hides it.
                poi = await new ClientHttp<Attraction>().getSingleResult("/api/v1/attraction/" + id);

                if (poi == null)
                {
                    throw new Exception("Attrazione non valida");
                }

                // Sight fields are copied without null checks: a missing position, content,
                // structures list or type throws, the catch shows the message, and the properties
                // after that point stay unset.
                Name = poi.name;
                City = poi.organization;
                Address = poi.position.address;
                Title = poi.content.title;
                Description = poi.content.description;
                Images = poi.images;
                Structures = new ObservableCollection<Structure>(poi.structures);
                ColorCategory = poi.type.color;


                // The inherited audio properties are set only when there is an audio guide;
                // otherwise they keep whatever values they had.
                if (poi.content.audio_guide != null)
                {
                    AudioTitle = poi.content.audio_guide.title;
                    Url = poi.content.audio_guide.path;
                    HasAudio = true;
                }


                if (poi.cover != null)
                    Cover = poi.cover.path;
                else if (poi.icon != null)
                    Cover = poi.icon.path;
                else
                    Cover = "no_image.png";


           
                // Events is assigned last, so the list of the sight's events appears only after
                // every earlier step has succeeded.
                Events = new ObservableCollection<Event>(poi.events);

                page.boxLoading.IsVisible = false;

            }
            catch (Exception ex)
            {
                page.boxLoading.IsVisible = false;
                await page.DisplayAlert("Errore", ex.Message, "ok");
            }
            
        }

        public async void loadEventsFromRemote()
        {
            try
            {
                page.boxLoading.IsVisible = true;
                // Fetched from /api/v1/event/{id}; a missing content object throws on the title
                // line below and ends in the error alert.
                @event = await new ClientHttp<Event>().getSingleResult("/api/v1/event/" + id);

                if (@event == null)
                {
                    throw new Exception("Evento non valido");
                }
                City = @event.organization;

                if (@event.position == null)
                    Address = "N.D.";
                else
                    Address = @event.position.address;

                // Title and description are copied even when empty, with no "N.D." substitute.
                Title = @event.content.title;

                Description = @event.content.description;

                if (@event.type != null)
                    ColorCategory = @event.type.color;
                else
                    ColorCategory = "#AAA5A5";

                if (@event.cover != null)
                    Cover = @event.cover.path;
                else if (@event.icon != null)
                    Cover = @event.icon.path;
                else
                    Cover = "no_image.png";




                page.boxLoading.IsVisible = false;

            }
            catch (Exception ex)
            {
                page.boxLoading.IsVisible = false;
                await page.DisplayAlert("Errore", ex.Message, "ok");
            }
        }
    }
}
