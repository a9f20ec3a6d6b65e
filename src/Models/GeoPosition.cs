/*
 * A plain coordinate pair with an address, used as Organization's position.
 */
namespace DalriVik.Models
{
    public class GeoPosition
    {
        public double latitude { get; set; }
        public double longitude { get; set; }
        public string address { get; set; }
    }
}
