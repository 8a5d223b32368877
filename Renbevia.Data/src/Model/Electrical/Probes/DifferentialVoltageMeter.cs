/*
 * Defines a two-terminal voltage meter symbol: a circled V in series between pins P and N, with no
 * output pin. The constructor sizes a 4 by 2 footprint, draws two leads ending at the circle's
 * edges and places a pin at the outer end of each lead. It then colors everything as electrical,
 * flags the positive pin and gives the device a single branch-voltage scope.
 */
using System.Collections.Generic;
using System.Drawing;
using Renbevia.Data.Drawing;
using Renbevia.Drawing;

namespace Renbevia.Data.Model.Electrical.Probes
{
                /// <summary>
                /// Differential Voltage Meter.
                /// </summary>
                public class DifferentialVoltageMeter : Device
                {
						/// <summary>
						/// The empty setter drops assigned values, keeping the library name fixed.
						/// </summary>
						public override string LibraryItemName { get => "Differential Voltage Meter";set{} }
                        /// <summary>
                        /// Shares its model type with DifferentialVoltageProbe; the two differ in
                        /// pins, prefix and scopes.
                        /// </summary>
                        public override ModelType ModelType => Data.ModelType.DifferientialVoltageProbeType;
                        public override string Prefix { get; set; } = "V";
                        public override IList<DevicePin> Pins { get; protected set; }
                        public override IList<IDeviceShape> Shapes { get; protected set; }
                        public DevicePin P => Pins[0];
                        public DevicePin N => Pins[1];
                        public override List<Scope> Scopes { get; set; }

                public DifferentialVoltageMeter() : base()
                        {
                                UnrotatedHeight = 2;
                                UnrotatedWidth = 4;

                                // With width 4 and height 2, w2 = 0.25, so both radii come to 0.5
                                // units and the ellipse is a circle.
                                double w2 = 0.125 * UnrotatedWidth / UnrotatedHeight;

                                // Unlike the probe, there is no vertical lead, so shape indexes
                                // differ between the two classes.
                                Shapes = new List<IDeviceShape>
                                {
                                                new DeviceSegmentShape (0, 6.0 / 16, 0.5, 0.5, this),
                                                new DeviceSegmentShape (10.0 / 16, 1, 0.5, 0.5, this),
                                                new DeviceEllipseShape   (0.5, 0.5, 0.125, w2, this),
                                                new DeviceTextShape    ((0.5, 0.5), 2  , "V", this),
                                                new DeviceTextShape    (new PointF {X =0.5f, Y = -0.1f}, 3 , ()=>Name, this) 
                                };

                                // Only P and N exist, so P and N are the only pin accessors that
                                // can be used.
                                Pins = new List<DevicePin>
                                {
                                                new DevicePin ( 0 				 ,    1 ,Data.SignalType.Electrical , "P"  , Direction.West , this),
                                                new DevicePin ( UnrotatedWidth   ,    1 ,Data.SignalType.Electrical , "N"  , Direction.East , this),
                                };

                                SetColors(Data.SignalType.Electrical);

                                AddPositivePinFlag(new PointF(0.05f, 0.25f), Data.SignalType.Electrical);
                                // A fresh list is built here instead of starting from
                                // BranchDeviceScopes, so Voltage is the only scope.
                                Scopes = new List<Scope>
                                {
                                    new Scope("Voltage", ScopeType.BranchVoltage, true)
				};
                        }
			}
		}
