/*
 * Holds the tunable settings of the discrete PID block: gains, initial integral, output limits,
 * the anti-windup method and the back-calculation factor. Each lowercase field marked
 * ObservableParameter is paired with a public partial property of the same name, and the
 * attributes on that property set its category, label, tooltip and position in the property grid.
 * Kb is the one setting whose editability changes at run time, and the constructor and the
 * IntegrationMethod change hook in the other part of the class keep it in step with the chosen
 * method.
 */
using System.ComponentModel;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using System.Windows.Controls.WpfPropertyGrid;
using WpfPropertyGrid = System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Control.Discrete;

public partial class DiscretePID : ControlDevice
{
    #region Parameters

    /// <summary>
    /// The number given here is converted to a DoubleParameter, so the default reads as a plain
    /// literal.
    /// </summary>
    [ObservableParameter]DoubleParameter kp = 1.0;
    
    /// <summary>
    /// PropertyOrder numbers run from 0 to 8 down this file, so the grid lists the settings in the
    /// same order they are declared.
    /// </summary>
    [Category("General")]
    [DisplayName("Kp")]
    [Description("Proportional gain, must be > 0")]
    [WpfPropertyGrid.PropertyOrder(0)]
    public partial DoubleParameter Kp { get; set; }
    
    [ObservableParameter] DoubleParameter kd = 0.1;
    
    [Category("General")]
    [DisplayName("Kd")]
    [Description("Derivative gain, must be > 0")]
    [WpfPropertyGrid.PropertyOrder(1)]
    public partial DoubleParameter Kd { get; set; }
    
    /// <summary>
    /// A default of zero leaves the derivative term unfiltered, as the description of Kf states.
    /// </summary>
    [ObservableParameter] DoubleParameter kf = 0;
    
    [Category("General")]
    [DisplayName("Kf")]
    [Description("Derivative low-pass filter gain, if = 0, no filter")]
    [WpfPropertyGrid.PropertyOrder(2)]
    public partial DoubleParameter Kf { get; set; }
    
    
    [ObservableParameter] DoubleParameter ki = 0.01;
    
    [Category("General")]
    [DisplayName("Ki")]
    [Description("Integral gain, must be > 0")]
    [WpfPropertyGrid.PropertyOrder(3)]
    public partial DoubleParameter Ki { get; set; }
    
    [ObservableParameter] DoubleParameter iinit = 0;
    
    [Category("General")]
    [DisplayName("Iinit")]
    [Description("Initial integral contribution")]
    [WpfPropertyGrid.PropertyOrder(4)]
    public partial DoubleParameter Iinit { get; set; }
    
    /// <summary>
    /// Umin and Umax take text defaults rather than numbers, so DoubleParameter must also accept a
    /// string conversion.
    /// </summary>
    [ObservableParameter] DoubleParameter umin = "-inf";
    
    [Category("General")]
    [DisplayName("Umin")]
    [Description("Minimal saturation, must be < Umax")]
    [WpfPropertyGrid.PropertyOrder(5)]
    public partial DoubleParameter Umin { get; set; }
    
    [ObservableParameter] DoubleParameter umax = "inf";
    
    [Category("General")]
    [DisplayName("Umax")]
    [Description("Maximal saturation, must be > Umin")]
    [WpfPropertyGrid.PropertyOrder(6)]
    public partial DoubleParameter Umax { get; set; }
    
    /// <summary>
    /// NoAntiWindup is the default, and with it Kb stays locked.
    /// </summary>
    [ObservableParameter] PIDIntegrationMethodParameter integrationMethod = PIDIntegrationMethodType.NoAntiWindup;
    
    [Category("General")]
    [DisplayName("Anti-Windup Integration method")]
    [Description("Integration method when antiwind-up is enabled.")]
    [WpfPropertyGrid.PropertyOrder(7)]
    public partial PIDIntegrationMethodParameter IntegrationMethod { get; set; }
    
    /// <summary>
    /// Kb starts out locked (Editable = false) and is only unlocked once IntegrationMethod is
    /// BackCalculation.
    /// </summary>
    [ObservableParameter] DoubleParameter kb = new DoubleParameter(0.0){Editable = false};
    
    [Category("General")]
    [DisplayName("Kb")]
    [Description("Antiwindup Back calculation correction factor, commonly Ki")]
    [WpfPropertyGrid.PropertyOrder(8)]
    public partial DoubleParameter Kb { get; set; }

    #endregion
}
