/*
 * Category record holding an id, a name, a code and an icon file.
 */
namespace DalriVik.Models
{
    public class Category
    {
        public int id { get; set; }
        public string name { get; set; }
        public string code { get; set; }

        public FileReaource icon { get; set; }
    }
}
