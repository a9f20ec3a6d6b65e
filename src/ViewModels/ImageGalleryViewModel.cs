/*
 * Backs an image gallery. Each resource path becomes an item paired with its position and a gray
 * color, and a pan command moves CurrentIndex one step forward or back within the item range,
 * raising PropertyChanged itself.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DalriVik.Models;
using Xamarin.Forms;

namespace DalriVik.ViewModels
{

    public class ImageGalleryViewModel : INotifyPropertyChanged
    {
        private int _currentIndex;

        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand PanPositionChangedCommand { get; }


        public int CurrentIndex
        {
            get => _currentIndex;
            set
            {
                _currentIndex = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentIndex)));
            }
        }

        public ObservableCollection<object> Items { get; }


        public ImageGalleryViewModel(List<FileReaource> imageUrls)
        {
            Items = new ObservableCollection<object>();
            var index = 0;
            foreach(var resource in imageUrls)
            {
                // index++ gives the first item 0 and each following item the next number.
                Items.Add((resource.path, index++, Color.Gray));
            }

            // The parameter must be a bool: true steps forward and false steps back. A step past
            // either end is ignored; with 3 items at index 2, true gives 3, which is not below
            // Count, so CurrentIndex stays 2. With no items, every step is ignored.
            PanPositionChangedCommand = new Command(v =>
            {
                var position = CurrentIndex + ((bool)v ? 1 : -1);
                if (position < 0 || position >= Items.Count)
                    return;

                CurrentIndex = position;
            });
        }
    }
}
