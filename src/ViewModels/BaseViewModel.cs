/*
 * Supplies the property-change notification the view models derive from: OnPropertyChanged raises
 * PropertyChanged with the given name, or with the calling member's name when none is passed.
 */
using System.Net.Http;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.ComponentModel;
using DalriVik.Models;
using System.Runtime.CompilerServices;

namespace DalriVik.ViewModels
{
    public class BaseViewModel: INotifyPropertyChanged
    {


        public BaseViewModel()
        {

        }


        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
