/*
 * Holds a yes/no confirmation flag and a description for a warning; a null description becomes
 * empty.
 */
namespace Else.Base.Validation
{
    public class Confirmation
    {
        public Confirmation(string desc = null)
        {
            Description = desc != null ? desc : "";
        }

        public bool Confirmed { get; set; }

        public string Description { get; set; }
    }
}
