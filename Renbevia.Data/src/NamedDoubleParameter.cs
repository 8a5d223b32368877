/*
 * Adds a name to a double parameter; the copying constructor takes the source's UserValue string
 * and keeps no reference to it.
 */
namespace Renbevia.Data
{
    public class NamedDoubleParameter : DoubleParameter
    {
        public string Name { get; set; }

        public NamedDoubleParameter()
        {

        }

        public NamedDoubleParameter(string name, DoubleParameter doubleParameter):base(doubleParameter.UserValue)
        {
            Name = name;
        }
    }
}
