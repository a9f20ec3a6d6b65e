/*
 * One dated showing of an event. The raw date and time strings are parsed with the invariant
 * culture on every read, then reformatted for display: day/month/year for the date and 24-hour
 * HH:mm for times.
 */
using System;
using System.Globalization;

namespace DalriVik.Models
{
    public class EventOccurrence : BaseModel
    {
        public string date { get; set; }
        public string time_start { get; set; }
        public string time_end { get; set; }

        public string dateStart
        {
            get
            {
                // A null or unparseable date makes DateTime.Parse throw, so this getter does not
                // return empty text for bad input.
                DateTime dt = DateTime.Parse(date, CultureInfo.InvariantCulture);
                return dt.ToString("dd/MM/yyyy");
            }
        }

        public string timeStart
        {
            get
            {
                DateTime dt = DateTime.Parse(time_start, CultureInfo.InvariantCulture);
                return dt.ToString("HH:mm");
            }
        }

        public string timeEnd
        {
            get
            {
                // The end time is optional: a null or empty value gives null instead of a
                // formatted time.
                if (!String.IsNullOrEmpty(time_end))
                {
                    DateTime dt = DateTime.Parse(time_end, CultureInfo.InvariantCulture);
                    return dt.ToString("HH:mm");
                }
                return null;
            }
        }

        public Event @event { get; set; }

        /// <summary>
        /// Joins the two formatted parts into the shape "dd/MM/yyyy - HH:mm".
        /// </summary>
        public string date_time
        {
            get
            {
                return dateStart + " - " + timeStart;
            }
        }
    }
}
