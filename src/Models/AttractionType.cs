/*
 * Selectable attraction category that raises change notifications for its selection flag and its
 * background color, so bound chips and list rows redraw when either one changes. Selection and
 * coloring are kept separate: callers set IsSelected and then call SetColors with the same flag to
 * make the look match.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace DalriVik.Models
{
    public class AttractionType : INotifyPropertyChanged
    {
        public int id { get; set; }
        public string name { get; set; }

        public string color { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private Color _backgroundColor;
        public Color BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                _backgroundColor = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BackgroundColor)));
            }
        }

        /// <summary>
        /// Starts selected, so every type counts as chosen until a filter clears it.
        /// </summary>
        private Boolean _isSelected = true;
        public Boolean IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }
        public void setSelected(bool isSelected)
        {
            IsSelected = isSelected;
        }

        /// <summary>
        /// Selected gives the LightGrayBackground app resource and unselected gives white. That
        /// resource must exist and hold a Color, or the cast fails.
        /// </summary>
        public void SetColors(bool isSelected)
        {
            if (isSelected)
            {
                BackgroundColor = (Color)Application.Current.Resources["LightGrayBackground"];
            }
            else
            {
                BackgroundColor = Color.White;
            }
        }
    }
}
