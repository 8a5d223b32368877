/*
 * Pairs a name with a double-array parameter; the copying constructor keeps only the source's
 * UserValue string, not the source object.
 */
namespace Renbevia.Data
{
    public class NamedDoubleArrayParameter : DoubleArrayParameter
    {
        public string Name { get; set; }

        public NamedDoubleArrayParameter()
        {

        }
        public NamedDoubleArrayParameter(string name, DoubleArrayParameter parameter) : base(parameter.UserValue)
        {
            Name = name;
        }
    }
}
