/*
 * A plain pair of a language code and its display name.
 */
namespace DalriVik.Models
{
    public class Language
    {
        public string code { get; set; }
        public string name { get; set; }
    }
}
