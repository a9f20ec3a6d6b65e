/*
 * Plain data for one opening-hours rule: id, name, note, and day, time and date ranges, all kept
 * as unparsed strings.
 */
namespace DalriVik.Models
{
    public class OpeningTime
    {
        public int id { get; set; }
        public string name { get; set; }
        public string note { get; set; }
        public string day_start { get; set; }
        public string day_end { get; set; }
        public string time_start { get; set; }
        public string time_end { get; set; }
        public string date_start { get; set; }
        public string date_end { get; set; }
    }
}
