/*
 * Named extra attached to an item, with a slug, raw JSON text and a type descriptor.
 */
using Xamarin.Forms;

namespace DalriVik.Models
{
    public class Extra
    {
        public int id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public string json_content { get; set; }
        public ExtraType type { get; set; }
    }
}
