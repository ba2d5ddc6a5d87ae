/*
 * Name and value pair attached to a log event; the setters keep at most 128 characters of the name
 * and 4096 of the value, and pass null through.
 */
namespace Dradario.Isupos.Client.Base.Modules.AppsLogging.Models
{
    public class Tag
    {
        string _name;
        string _value;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value.Truncate(128);
            }
        }
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value.Truncate(4096);
            }
        }
    }
}
