/*
 * Exposes attraction types as the bindable Items collection. On construction it is filled from
 * App.attractionTypes with no network call. loadRemoteData replaces it with the list from the
 * server, showing the loading box during the call and an alert on failure.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DalriVik.Models;
using DalriVik.Utils;
using DalriVik.Views;
using Xamarin.Forms;

namespace DalriVik.ViewModels
{
    public class TypeViewModel : BaseViewModel
    {
        BasePage page;

        private ObservableCollection<AttractionType> _items;
        

        public ObservableCollection<AttractionType> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                OnPropertyChanged("Items");
            }
        }

        public TypeViewModel(BasePage page)
        {
            this.page = page;
            loadLocalData(App.attractionTypes);
        }

        public async void loadRemoteData(AttractionType type)
        {
            try
            {
                page.boxLoading.IsVisible = true;
         
                List<AttractionType> lists = await new ClientHttp<AttractionType>().getResult("/api/v1/atypes");
                Items = new ObservableCollection<AttractionType>(lists);
                page.boxLoading.IsVisible = false;
            }
            catch (Exception ex)
            {
                page.boxLoading.IsVisible = false;
                await page.DisplayAlert("Errore", ex.Message, "OK");
            }
        }

        /// <summary>
        /// The new collection copies the list's elements, so adding or removing items in Items
        /// leaves the passed list's membership unchanged.
        /// </summary>
        public void loadLocalData(List<AttractionType> types)
        {
            Items = new ObservableCollection<AttractionType>(types);
        }
    }
}
