/*
 * Names a string parameter; the copying constructor takes only the source's UserValue string, so
 * the source object is not retained.
 */
namespace Renbevia.Data
{
    public class NamedStringParameter : StringParameter
    {
        public string Name { get; set; }

        public NamedStringParameter() 
        {

        }

        public NamedStringParameter (string name, StringParameter parameter) : base(parameter.UserValue)
        {
            Name = name;
        }
    }
}
