/*
 * Empty type: only a parameterless constructor, no state or behavior.
 */
namespace DalriVik.Utils
{
    public class CustomPin
    {
        public CustomPin()
        {
        }
    }
}
