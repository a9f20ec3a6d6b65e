/*
 * Holds the state of a filter screen: an organization choice taken from App.organizations and, for
 * any type other than "poi", a date range with a lower bound for each end. The constructor seeds
 * these values from the selections stored on App. setDate keeps the range ordered whenever the
 * start date changes.
 */
using System;
using System.Collections.ObjectModel;
using DalriVik.Models;

namespace DalriVik.ViewModels
{
    public class FilterViewModel : BaseViewModel
    {
        public FilterViewModel(string type = "poi")
        {
            // The list is copied into a new observable collection, so adding or removing items
            // here does not change App.organizations.
            Organizations = new ObservableCollection<Organization>(App.organizations);
            // For "poi" the date fields keep DateTime's default value; any other type takes the
            // date branch.
            if (type.Equals("poi"))
            {
                SelectedOrganization = App.selectedOrganization;
            }
            else
            {
                // dateFrom is set before minimumDateTo because minimumDateTo is copied from it.
                // The start's own lower bound is the current moment.
                dateFrom = App.AppDateStart;
                minimumDateFrom = DateTime.Now;
                minimumDateTo = dateFrom;
                dateTo = App.AppDateEnd;
                SelectedOrganization = App.eventSelectedOrganization;
            }

        }


        private ObservableCollection<Organization> _organizations;

        public ObservableCollection<Organization> Organizations
        {
            get { return _organizations; }
            set { _organizations = value; OnPropertyChanged("Organizations"); }
        }

        private Organization _organization;
        public Organization SelectedOrganization
        {
            get { return _organization; }
            set { _organization = value; OnPropertyChanged("SelectedOrganization"); }
        }


        private DateTime _dateFrom;
        public DateTime dateFrom
        {
            get
            {
                return _dateFrom;
            }
            set
            {
                _dateFrom = value;
                OnPropertyChanged("dateFrom");
            }
        }

        private DateTime _dateTo;
        public DateTime dateTo
        {
            get
            {
                return _dateTo;
            }
            set
            {
                _dateTo = value;
                OnPropertyChanged("dateTo");
            }
        }

        private DateTime _minimumDateFrom;
        public DateTime minimumDateFrom
        {
            get
            {
                return _minimumDateFrom;
            }
            set
            {
                _minimumDateFrom = value;
                OnPropertyChanged("minimumDateFrom");
            }
        }

        private DateTime _minimumDateTo;
        public DateTime minimumDateTo
        {
            get
            {
                return _minimumDateTo;
            }
            set
            {
                _minimumDateTo = value;
                OnPropertyChanged("minimumDateTo");
            }
        }


        /// <summary>
        /// Moves the start to selectedDate and pulls the end along if it would fall before it, then
        /// raises the end's lower bound to the same date. For example, with dateTo three days
        /// before selectedDate, dateTo becomes selectedDate; a later dateTo is left as it is.
        /// </summary>
        internal void setDate(DateTime selectedDate)
        {
            dateFrom = selectedDate;
            if (selectedDate > dateTo)
            {
                dateTo = selectedDate;
            }
            minimumDateTo = selectedDate;
        }
    }
}
