/*
 * Plain data holder pairing a street and a number with a city record.
 */
namespace DalriVik.Models
{
    public class Address
    {
        public string street { get; set; }
        public string number { get; set; }

        public City city { get; set; }
    }
}
