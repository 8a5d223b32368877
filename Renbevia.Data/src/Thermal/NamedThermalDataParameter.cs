using System.Linq;

namespace Renbevia.Data.Thermal
{
    /// <summary>
    /// Extension of thermal data to be reserved for heatsinks
    /// this allows for multiple thermal datas to be referred from the same NamedThermalDataParameter.
    /// This parameter must be implemented for the family of thermal data that describes the same
    /// heatsink.
    /// </summary>
    public class NamedThermalDataParameter : EntityBase
    {
        public string ParameterName { get; set; }
        public ThermalData thermalData { get; set; }


        public NamedThermalDataParameter(string parameterName, ThermalData parameter)
        {
            ParameterName = parameterName;
            thermalData = parameter;
        }

        public NamedThermalDataParameter() { }
    }
}
