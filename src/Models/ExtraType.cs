/*
 * Type tag for an extra: a type string and its description.
 */
using System;



namespace DalriVik.Models
{
    public class ExtraType
    {
        public String type { get; set; }
        public String description { get; set; }
    }
}
