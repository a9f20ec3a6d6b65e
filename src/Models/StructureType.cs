/*
 * A bindable category of a structure, with id, name and colour string, plus selection and
 * background state that are raised to bindings. IsSelected starts as true, and setSelected is a
 * method form of its setter. SetColors picks the background from a flag: the LightGrayBackground
 * resource when selected, white otherwise. It does not change IsSelected, so selection and colour
 * are set separately.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace DalriVik.Models
{
    public class StructureType : INotifyPropertyChanged
    {
        private Color _backgroundColor;
        public int id { get; set; }

        public string name { get; set; }

        public string color { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        bool _isSelected = true;
        public Color BackgroundColor
        {
            get { 
                return _backgroundColor; 
            }
            set 
            { 
                _backgroundColor = value;
                if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("BackgroundColor")); }
            }
        }
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected =  value;
                if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("IsSelected")); }
            }
        }
        public void setSelected(bool isSelected)
        {
            this.IsSelected = isSelected;
        }

        public void SetColors(bool isSelected)
        {
            if (isSelected)
            {
                // This cast needs the LightGrayBackground resource to be a Color.
                this.BackgroundColor = (Color)Application.Current.Resources["LightGrayBackground"];
            }
            else
            {
                this.BackgroundColor = Color.White;
            }
        }
    }
}
