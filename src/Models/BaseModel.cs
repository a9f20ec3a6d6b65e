/*
 * Shared fields for map items: id, name, slug, images, localized contents, contacts, extras and
 * position. On top of these it derives two values: a fallback picture, and the content that
 * matches the current UI language.
 */
using System.Collections.Generic;

namespace DalriVik.Models
{
    public class BaseModel
    {
        public int id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public FileReaource icon { get; set; }
        public FileReaource cover { get; set; }
        public List<FileReaource> images { get; set; }

        public List<Content> contents { get; set; }

        public List<Contact> contacts { get; set; }
        public List<Extra> extras { get; set; }

        public GeoPosition position { get; set; }

        /// <summary>
        /// Returns the first picture found, checking icon, then cover, then the first gallery
        /// image. If there is none, it returns a new file pointing at no_image.png, so image
        /// bindings always get a path.
        /// </summary>
        public FileReaource Icon
        {
            get
            {
                if (icon != null)
                {
                    return icon;
                }
                else if (cover != null)
                {
                    return cover;
                }
                else if (images != null && images.Count > 0)
                {
                    return images[0];
                }
                return new FileReaource
                {
                    path = "no_image.png",
                    content_type = "no_type",
                    extension = ".png"
                };
            }
        }
        /// <summary>
        /// Builds a map from language code to content and returns the entry for the two-letter code
        /// of AppResources.Culture. If no entry matches, it returns the first content. If there are
        /// no contents at all, it returns a new content whose title is the item name.
        /// </summary>
        public Content content
        {
            get
            {
                var dict = new Dictionary<string, Content>();
                foreach (var cont in contents)
                {
                    // Two contents with the same language code make Dictionary.Add throw, and
                    // contents must be non-null for the loop to run.
                    dict.Add(cont.language.code, cont);
                }
                Content content = null;
                if (dict == null || dict.Count == 0)
                {
                    content = new Content
                    {
                        title = name,
                        description = AppResources.NOTITLE,
                        language = new Language()
                    };
                }
                else if (dict.Count >= 1 && dict.ContainsKey(AppResources.Culture.TwoLetterISOLanguageName))
                {
                    content = dict[AppResources.Culture.TwoLetterISOLanguageName];
                }

                // Reached when contents exist but none matches the UI language. For example,
                // culture "de" with only "it" and "en" contents returns the first one listed.
                if (content == null)
                {
                    content = contents[0];
                }

                return content;
            }
        }
    }
}
