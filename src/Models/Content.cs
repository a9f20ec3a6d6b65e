/*
 * One localized text block for an item, tagged with its language and carrying an audio_guide file
 * reference.
 */
namespace DalriVik.Models
{
    public class Content
    {
        public int id { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string extra { get; set; }
        public FileReaource audio_guide { get; set; }

        public Language language { get; set; }


    }
}
