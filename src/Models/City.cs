/*
 * City record holding the name, district_abbreviation and cap text fields.
 */
namespace DalriVik.Models
{
    public class City
    {
        public string name { get; set; }
        public string district_abbreviation { get; set; }
        public string cap { get; set; }
    }
}
