/*
 * Holds the list of attractions shown by a page. The list is either handed in by the caller or
 * downloaded from the server, filtered by the attraction types selected app-wide and by the
 * selected organization's id, and optionally by distance from the user's current position. The
 * unfiltered list is kept in the private pois property, while Pois is the bindable collection that
 * each load or search replaces wholesale. EmptyVisibility is recomputed whenever the server load
 * or a search finishes. Remote loading shows the page's loading box for the length of the call and
 * reports any exception in an alert.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalriVik.Helper;
using DalriVik.Models;
using DalriVik.Utils;
using DalriVik.Views;
using Xamarin.Forms;

namespace DalriVik.ViewModels
{
    public class PoiListViewModel : BaseViewModel
    {
        BasePage page;
        /// <summary>
        /// True when the last remote load or search produced no items. Because the field is public,
        /// writing it directly skips the change notification that the property raises.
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

        /// <summary>
        /// Pois is always replaced with a new collection rather than edited in place, so bindings
        /// learn of every change through the "Pois" notification.
        /// </summary>
        private ObservableCollection<Attraction> _pois;

        public ObservableCollection<Attraction> Pois
        {
            get
            {
                return _pois;
            }
            set
            {
                _pois = value;
                OnPropertyChanged("Pois");
            }
        }

        /// <summary>
        /// The unfiltered source list. Searches always filter this list and never the current Pois,
        /// so successive searches do not narrow one another: searching "ar" and then "a" matches
        /// against the full list both times.
        /// </summary>
        List<Attraction> pois
        {
            get; set;
        }

        /// <summary>
        /// A null query becomes "". Because Contains("") is true for every name, an empty or null
        /// query restores the full list.
        /// </summary>
        public void getSearchResults(string query)
        {
            string normalizedQuery = query?.ToLower() ?? "";
            // Both the query and each name are lower-cased, so matching ignores case. For example,
            // "Torre" matches the query "torr".
            Pois = new ObservableCollection<Attraction>((from f in pois where f.name.ToLower().Contains(normalizedQuery) select f).ToList());
            if(Pois.Count>0)
            {
                EmptyVisibility = false;
            }
            else
            {
                EmptyVisibility = true;
            }
        }

        /// <summary>
        /// Uses the supplied list as both the source and the initial display, with no network call.
        /// </summary>
        public PoiListViewModel(BasePage page, List<Attraction> pois)
        {
            this.page = page;
            this.pois = pois;
            loadLocalData();
        }

        public PoiListViewModel(BasePage page)
        {
            this.page = page;
            // loadRemoteData is async void, so the constructor returns before the data arrives,
            // and Pois stays null until the download completes.
            loadRemoteData(null);
        }

        public void loadLocalData()
        {
            Pois = new ObservableCollection<Attraction>(pois);
        }

        public async void loadRemoteData(string distance)
        {
            try
            {
                page.boxLoading.IsVisible = true;
                // Takes only the selected types and skips the entry with id -1. Selected ids 3, 5
                // and -1 produce "3,5"; with nothing selected, the ids parameter is sent empty.
                int[] ids = App.attractionTypes.Where(a => a.IsSelected == true && a.id != -1).Select(a => a.id).ToArray();
                string u_position = null;
                string join = String.Join(",", ids);
                string urlRequest = "/api/v1/attractions/types?ids=" + join + "&city="+App.selectedOrganization.id;
                // The distance filter is added only when a position was actually obtained. If
                // location is unavailable, the alert is shown and the request goes out without
                // distance or position.
                if(!String.IsNullOrEmpty(distance))
                {
                    if (Helper.Helper.IsLocationAvailable())
                    {
                            u_position= await Helper.Helper.currentPosition(page);
                    }
                    else
                    {
                        await page.DisplayAlert("Errore Posizione", "Non è stato possibile rilavare la tua posizione", "OK");
                    }
                        if(u_position!=null)
                    {
                        urlRequest += "&distance=" + distance + "&u_position=" + u_position;
                    }
                    
                }
               
                // The source list is replaced as well, so later searches run against the newly
                // downloaded list.
                pois = await new ClientHttp<Attraction>().getResult(urlRequest);
                Pois = new ObservableCollection<Attraction>(pois);
                if (Pois.Count > 0)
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
                await page.DisplayAlert("Error", "An error occurred when downloading the list of attractions", "OK");
            }
        }
    }
}
