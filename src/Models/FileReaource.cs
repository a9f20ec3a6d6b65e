/*
 * Metadata for a stored file, such as name, size, content type, title, sort order and timestamps.
 * It also holds the path and extension that image views bind to.
 */
namespace DalriVik.Models
{
    public class FileReaource
    {
        public int id { get; set; }
        public string file_name { get; set; }
        public int file_size { get; set; }
        public string content_type { get; set; }
        public string title { get; set; }
        public object description { get; set; }
        public string field { get; set; }
        public int sort_order { get; set; }
        public string created_at { get; set; }
        public string updated_at { get; set; }

        public string path { get; set; }

        public string extension { get; set; }

    }
}
