/*
 * Adds a name to an int parameter, copying only the source's UserValue string; the parameterless
 * form leaves Name null.
 */
namespace Renbevia.Data
{
    public class NamedIntParameter : IntParameter
    {
        public string Name { get; set; }

        public NamedIntParameter()
        {

        }
        public NamedIntParameter(string name, IntParameter parameter) : base(parameter.UserValue)
        {
            Name = name;
        }
    }
}
