/*
 * Attraction data built on the shared base fields. It adds organizations, categories, a type,
 * structures and events, plus one string that joins all organization names for display.
 */
using System.Collections.Generic;

namespace DalriVik.Models
{
    public class Attraction : BaseModel
    {
        public string created_at { get; set; }
        public string updated_at { get; set; }

        public List<Organization> organizations { get; set; }
        public List<Category> categories { get; set; }

        public AttractionType type { get; set; }

        public List<Structure> structures { get; set; }

        public List<Event> events { get; set; }

        /// <summary>
        /// Appends each name followed by a space, so two organizations named A and B give "A B "
        /// with a trailing space. It reads organizations directly, so that list must be set.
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

    }
}
