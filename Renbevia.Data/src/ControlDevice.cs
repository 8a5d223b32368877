using Renbevia.Data.Repository;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data
{
    /// <summary>
    /// Represents a control device in the Renbevia framework.
    /// </summary>
    /// <remarks>The ControlDevice class serves as the base class for all control devices within Renbevia,
    /// providing a common configuration for sampling time. This class is not
    /// intended to be instantiated directly.</remarks>
    public abstract class ControlDevice : Device
    {
        /// <summary>
        /// Initializes a new instance of the ControlDevice class.
        /// </summary>
        protected ControlDevice() 
        {
        }

        /// <summary>
        /// Sampling Time of the Control Device
        /// </summary>
        /// <remarks>
        /// If set to "none", the device will use the inherit default.
        /// </remarks>
        [DisplayName("Sampling Time [s]")]
        [Category("Sampling Time")]
        [Description("Use auto to inherit sampling time.")]
        [PropertyOrder(int.MinValue + 1)]
        [NotMapped]
        public DoubleParameter SamplingTime { get; set; } = "none";
    }
}
