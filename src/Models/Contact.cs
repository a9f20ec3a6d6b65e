/*
 * Contact details for an item, each kept as a plain string: phone, social, name, email and web
 * site.
 */
namespace DalriVik.Models
{
    public class Contact
    {
        public string phone { get; set; }
        public string social { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string web_site { get; set; }
    }
}
