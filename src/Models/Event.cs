/*
 * Event data built on the shared base fields, with categories, organizations, a type and dated
 * occurrences. It also provides display strings for its organizers and for its first occurrence.
 */
using System.Collections.Generic;

namespace DalriVik.Models
{
    public class Event : BaseModel
    {
        public List<Category> categories { get; set; }
        public List<Organization> organizations { get; set; }

        public AttractionType type { get; set; }

        public List<EventOccurrence> occurrences { get; set; }


        /// <summary>
        /// Uses the same joining as in Attraction: each organization name followed by a space.
        /// </summary>
        public string organization
        {
            get
            {
                string org = "";
                foreach (Organization organization in organizations)
                {
                    org = org + organization.name + " ";
                }
                return org;
            }
        }

        /// <summary>
        /// Takes the first occurrence in list order, not the earliest by date, and formats it as
        /// "dd/MM/yyyy - HH:mm". With an empty list it returns the fixed fallback text.
        /// </summary>
        public string first_occurrence
        {
            get
            {
                string firstOccurrence = "data non disponibile";
                if (occurrences.Count > 0)
                {
                    firstOccurrence = occurrences[0].dateStart + " - " + occurrences[0].timeStart;
                }

                return firstOccurrence;
            }
        }
    }
}
