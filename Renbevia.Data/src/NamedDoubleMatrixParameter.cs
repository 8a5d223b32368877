/*
 * Pairs a name with a double-matrix parameter, built from the source's UserValue string; the
 * parameterless constructor leaves Name null.
 */
namespace Renbevia.Data
{
    public class NamedDoubleMatrixParameter : DoubleMatrixParameter
    {
        public string Name { get; set; }

        public NamedDoubleMatrixParameter()
        {

        }

        public NamedDoubleMatrixParameter(string name, DoubleMatrixParameter parameter) : base(parameter.UserValue)
        {
            Name = name;
        }
    }
}
