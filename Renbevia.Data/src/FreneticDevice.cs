using Renbevia.Helper;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Renbevia.Data
{
    /// <summary>
    /// Represents a device that interacts with Frenetic systems, providing configuration options for base frequency,
    /// number of exported periods, and winding count.
    /// </summary>
    /// <remarks>FreneticDevice extends the Device class and encapsulates parameters specific to Frenetic
    /// integration. Use this class to configure and manage device behavior when communicating with or controlling
    /// Frenetic-based systems. All properties are decorated with metadata to support UI configuration and data
    /// persistence.</remarks>
    public abstract class FreneticDevice : Device
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FreneticDevice"/> class.
        /// </summary>
        protected FreneticDevice()
        {
        }

        /// <summary>
        /// Gets or sets the base frequency, in hertz, used to export magnetic waveforms to Frenetic.
        /// </summary>
        /// <remarks>
        /// The base frequency determines the fundamental time interval for exported magnetic data sets used in
        /// Frenetic analysis. Adjust this value to match the expected operating frequency of the device or experiment.
        /// </remarks>
        [Category("Frenetic")]
        [DisplayName("Base Frequency [Hz]")]
        [Description("Base Frequency used to export magnetic waveforms to Frenetic")]
        [NotMapped]
        [Disabled]
        public DoubleParameter BaseFrequency { get; set; } = "1k";

        /// <summary>
        /// Gets or sets the number of periods to be exported in the generated data set.
        /// </summary>
        /// <remarks>
        /// Use this property to control how many completed periods are included in the exported data. Adjusting this value
        /// affects the size of the exported data set. The default value is 1, which exports a single
        /// period.
        /// </remarks>
        [Category("Frenetic")]
        [DisplayName("Number of Exported Periods")]
        [Description("Number of periods exported to Frenetic")]
        [NotMapped]
        [Disabled]
        public IntParameter NumberOfExportedPeriods { get; set; } = 1;

        /// <summary>
        /// Gets the total number of windings present in the device.
        /// </summary>
        /// <returns>An integer representing the number of windings in the device. The value is zero if the device has no
        /// windings.</returns>
        public abstract int GetNumberOfWindings();

        // SVG CONFIGURATION
        protected static string svg_d = "M23.54 1.59323e-06C24.3661 0.0104818 25.1708 0.263764 25.8539 0.728298C26.5371 1.19283 27.0684 1.84809 27.3818 2.61245C27.6953 3.3768 27.7769 4.21648 27.6165 5.02689C27.4562 5.83729 27.0609 6.58261 26.48 7.17L21.55 12.17C21.1059 12.6841 20.8616 13.3407 20.8616 14.02C20.8616 14.6993 21.1059 15.3559 21.55 15.87L26.48 20.87C27.0477 21.4592 27.4314 22.201 27.5841 23.0048C27.7369 23.8086 27.6522 24.6395 27.3403 25.3959C27.0284 26.1523 26.5029 26.8014 25.828 27.2639C25.153 27.7264 24.358 27.9822 23.54 28C22.9928 28.0005 22.451 27.892 21.9463 27.6808C21.4415 27.4696 20.9838 27.16 20.6 26.77L15.67 21.77C15.1689 21.3195 14.5188 21.0703 13.845 21.0703C13.1712 21.0703 12.5211 21.3195 12.02 21.77L7.09 26.77C6.70618 27.16 6.24852 27.4696 5.74374 27.6808C5.23896 27.892 4.69717 28.0005 4.15 28C3.04313 27.9921 1.98459 27.5454 1.2066 26.7581C0.428604 25.9707 -0.00532545 24.9069 -8.63241e-07 23.8C-0.00421294 23.2442 0.101394 22.6931 0.310757 22.1783C0.52012 21.6635 0.829115 21.1951 1.22 20.8L6.41 15.55C6.72948 15.085 6.9005 14.5341 6.9005 13.97C6.9005 13.4059 6.72948 12.855 6.41 12.39L1.22 7.17C0.437883 6.37942 -0.000555477 5.31208 -8.63241e-07 4.2C-0.00532545 3.09311 0.428604 2.02931 1.2066 1.24194C1.98459 0.454571 3.04313 0.00793304 4.15 1.59323e-06C4.69717 -0.000479591 5.23896 0.108039 5.74374 0.319222C6.24852 0.530405 6.70618 0.840023 7.09 1.23L12.02 6.23C12.5211 6.68046 13.1712 6.92966 13.845 6.92966C14.5188 6.92966 15.1689 6.68046 15.67 6.23L20.6 1.23C20.9838 0.840023 21.4415 0.530405 21.9463 0.319222C22.451 0.108039 22.9928 -0.000479591 23.54 1.59323e-06ZM31.85 9.8C32.6823 9.79208 33.4983 10.0316 34.1942 10.4883C34.8901 10.945 35.4347 11.5981 35.7587 12.3648C36.0827 13.1315 36.1716 13.9772 36.0141 14.7946C35.8566 15.6119 35.4598 16.364 34.874 16.9554C34.2883 17.5468 33.54 17.9508 32.7242 18.1161C31.9084 18.2815 31.0619 18.2007 30.2921 17.884C29.5223 17.5673 28.864 17.029 28.4007 16.3375C27.9374 15.646 27.69 14.8324 27.69 14C27.6874 13.4511 27.7929 12.907 28.0005 12.3989C28.2082 11.8907 28.5138 11.4284 28.9001 11.0384C29.2864 10.6484 29.7458 10.3383 30.2519 10.1258C30.758 9.91334 31.3011 9.80262 31.85 9.8Z";
        /// <summary>
        /// Static icon settings shared by every FreneticDevice subclass; being static and
        /// non-readonly, a change made through one subclass is seen by all of them.
        /// </summary>
        protected static System.Drawing.Color svg_fill_color = System.Drawing.ColorTranslator.FromHtml("#00E1FF");
        /// <summary>
        /// Icon size, kept next to the path data above; changing one without the other may crop or
        /// shrink the drawn shape.
        /// </summary>
        protected static float svg_size = 36;
    }
}
