/*
 * Plain data for an organization: id, name and slug, lists of contents and contacts, and a
 * GeoPosition.
 */
using System.Collections.Generic;

namespace DalriVik.Models
{
    public class Organization
    {
        
        public int id { get; set; }

        public string name { get; set; }

        public string slug { get; set; }
        public List<Content> contents { get; set; }

        public List<Contact> contacts { get; set; }
        public GeoPosition position { get; set; }

    }
}
