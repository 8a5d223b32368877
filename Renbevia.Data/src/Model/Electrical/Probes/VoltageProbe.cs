/*
 * Defines a single-terminal voltage probe symbol: a circled V read from pin P, with the scaled
 * value on an Out control pin on the east edge. The constructor sizes a 4 by 2 footprint, draws
 * leads to both sides of the circle and places a pin at the end of each lead. It then recolors the
 * right lead as control output and adds an Out scope to the base branch scopes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using Renbevia.Data.Drawing;
using Renbevia.Drawing;

namespace Renbevia.Data.Model.Electrical.Probes
{
        /// <summary>
        /// Voltage Probe.
        /// </summary>
        public class VoltageProbe : Device
        {
                public override string LibraryItemName { get => "Voltage Probe"; set { } }
                /// <summary>
                /// Shares its model type with VoltageMeter, which has no Gain or Out pin.
                /// </summary>
                public override ModelType ModelType => Data.ModelType.VoltageProbeType;
                
                [Category("Gain")]
                [DisplayName("Gain")]
                [Description("Out = Gain * V[P]")]
                [NotMapped]
                public DoubleParameter Gain { get; set; } = 1.0;

                public override string Prefix { get; set; } = "VP";
                public override IList<DevicePin> Pins { get; protected set; }
                public override IList<IDeviceShape> Shapes { get; protected set; }

                public DevicePin P => Pins[0];
                public DevicePin Out => Pins[1];

                public override List<Scope> Scopes { get; set; }

                public VoltageProbe() : base()
                {
                        UnrotatedHeight = 2;
                        UnrotatedWidth = 4;

                        // w2 = 0.125 * 4 / 2 = 0.25, which makes both radii 0.5 units so the
                        // circle stays round.
                        double w2 = 0.125 * UnrotatedWidth / UnrotatedHeight;

                        // The right lead, from 10/16 to 1, carries the output rather than a second
                        // electrical terminal, so it ends where Out is placed.
                        Shapes = new List<IDeviceShape>
                        {
                                        new DeviceSegmentShape (0, 6.0 / 16, 0.5, 0.5, this),
                                        new DeviceSegmentShape (10.0 / 16, 1, 0.5, 0.5, this),
                                        new DeviceEllipseShape   (0.5, 0.5, 0.125, w2, this),
                                        new DeviceTextShape    ((0.5, 0.5), 2  , "V", this),
                                        new DeviceTextShape    (new PointF {X =0.5f, Y = -0.1f}, 3 , ()=>Name, this) 
                        };

                        // Out is at (4, 1), the east end of the right lead at fraction 0.5. The P
                        // and Out accessors depend on this order.
                        Pins = new List<DevicePin>
                        {
                                        new DevicePin ( 0 				 ,    1 ,Data.SignalType.Electrical , "P"  , Direction.West , this),
                                        new DevicePin ( UnrotatedWidth   ,    1 ,Data.SignalType.ControlOut , "Out", Direction.East , this),
                        };

                        SetColors(Data.SignalType.Electrical);
                        // Index 1 is the right lead; it takes the control color after the general
                        // electrical coloring.
                        Shapes[1].SetColors(Data.SignalType.ControlOut);

                        // The base branch scopes are kept and the Out value is added after them.
                        List<Scope> scopes = Data.Scope.BranchDeviceScopes();
                        scopes.Add(new Data.Scope("Out", ScopeType.ControlOutValue, false));

                        Scopes = scopes;
                }
        }
}
