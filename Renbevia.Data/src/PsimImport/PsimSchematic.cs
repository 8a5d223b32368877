using System.Xml;
using System.Xml.Serialization;

namespace Renbevia.Data.PsimImport
{
    /// <summary>
    /// Represents the root element of a PSIM schematic file.
    /// </summary>
    public class PsimSchematic
    {
        /// <summary>
        /// Gets or sets the version of the PSIM file format.
        /// </summary>
        [XmlAttribute]
        public string PSIM_VERSION;

        /// <summary>
        /// Gets or sets the timer settings for the schematic.
        /// </summary>
        public CTimer CTimer { get; set; }
        /// <summary>
        /// Gets or sets the TI DMC version.
        /// </summary>
        public int TI_DMC_VERSION { get; set; }
        /// <summary>
        /// Gets or sets the circuit contained within the PSIM schematic.
        /// </summary>
        public CCircuit CCircuit { get; set; }
    }

    /// <summary>
    /// Contains timer settings and related configuration elements.
    /// </summary>
    public class CTimer
    {
        /// <summary>
        /// Gets or sets the simulation time step.
        /// </summary>
        [XmlAttribute]
        public string Tstep;

        /// <summary>
        /// Gets or sets the total simulation time.
        /// </summary>
        [XmlAttribute]
        public string Ttotal;

        /// <summary>
        /// Gets or sets the time interval for printing results.
        /// </summary>
        [XmlAttribute]
        public string Tprint;

        /// <summary>
        /// Gets or sets the iteration print setting.
        /// </summary>
        [XmlAttribute]
        public string Iprint;

        /// <summary>
        /// Gets or sets the load setting.
        /// </summary>
        [XmlAttribute]
        public string Iload;

        /// <summary>
        /// Gets or sets the save setting.
        /// </summary>
        [XmlAttribute]
        public string Isave;

        /// <summary>
        /// Gets or sets the close PSIM setting.
        /// </summary>
        [XmlAttribute]
        public string ClosePsim;

        /// <summary>
        /// Gets or sets the free-run setting.
        /// </summary>
        [XmlAttribute]
        public string FreeRun;

        /// <summary>
        /// Gets or sets the SimCoder setting.
        /// </summary>
        [XmlAttribute]
        public string SimCoder;

        /// <summary>
        /// Gets or sets the solver type used for simulation.
        /// </summary>
        [XmlAttribute]
        public string Solver;

        /// <summary>
        /// Gets or sets the ratio setting.
        /// </summary>
        [XmlAttribute]
        public string Ratio;


        /// <summary>
        /// Gets or sets the default engine settings.
        /// </summary>
        public Engine_Default ENGINE_DEFAULT { get; set; }

        /// <summary>
        /// Gets or sets the DSED settings.
        /// </summary>
        public Dsed DSED { get; set; }
    }

    /// <summary>
    /// Contains default engine configuration for the PSIM simulation.
    /// </summary>
    public class Engine_Default
    {
        /// <summary>
        /// Gets or sets the resistance value when a switch is in the "on" state.
        /// </summary>
        [XmlAttribute]
        public string RSwitchOn;

        /// <summary>
        /// Gets or sets the resistance value when a switch is in the "off" state.
        /// </summary>
        [XmlAttribute]
        public string RSwitchOff;
    }
}
