/*
 * Builds the same circle-and-leads thermal body as the heat flow meter and adds a third
 * control-output pin, Out, at the bottom centre (2, 2). A vertical lead reaches Out from the
 * circle. A Gain parameter is shown in the property grid. Its scopes are the shared branch thermal
 * set plus an "Out" control value.
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;

namespace Renbevia.Data.Model.Thermal.Probes
{
    /// <summary>
    /// Control Probe that measures the thermal current flowing through the branch (in W)
    /// </summary>
    public class HeatFlowProbe : Device
    {
        public override string LibraryItemName { get => "Heat Flow Probe"; set { } }
        public override ModelType ModelType => ModelType.CurrentProbeType;
        public override string Prefix { get; set; } = "CP";
        /// <summary>
        /// NotMapped keeps Gain out of database mapping. The description gives the output as Gain
        /// times the measured flow, with a default gain of 1.
        /// </summary>
        [Category("Gain")]
        [DisplayName("Gain")]
        [Description("Out = Gain * W")]
        [NotMapped]
        public DoubleParameter Gain { get; set; } = 1.0;
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }

        public override List<Scope> Scopes { get; set; }

        public DevicePin P => Pins[0];
        public DevicePin N => Pins[1];
        /// <summary>
        /// Out is Pins[2], so the pin order P, N, Out must be kept.
        /// </summary>
        public DevicePin Out => Pins[2];
        public HeatFlowProbe()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 4;

            double radiusY = 0.125*UnrotatedWidth/UnrotatedHeight;

            // The third shape is the output lead. It runs from the circle's bottom at 1 - radiusY
            // = 0.75 down to the box edge where Out sits. Its position as Shapes[2] is relied on
            // for recoloring below.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape( 0, 0.375, 0.5, 0.5, this),
                new DeviceSegmentShape( 0.625, 1, 0.5, 0.5, this),
                new DeviceSegmentShape( 0.5, 0.5, 1-radiusY, 1, this),
                new DeviceEllipseShape( 0.5, 0.5, 0.125, radiusY, this),
                new DeviceTextShape((0.5, 0.5), textHeight:2, "W", this, 0.65f),
                new DeviceTextShape(new PointF(){X = 0.5f, Y = -0.10f}, textHeight:3f, ()=>{return Name;}, this, 0.65f )
            };

            Pins = new List<DevicePin>()
            {
                new DevicePin(0, 1, SignalType.Thermal, "P", Direction.West, this),
                new DevicePin(UnrotatedWidth, 1, SignalType.Thermal, "N", Direction.East, this),
                new DevicePin(UnrotatedWidth/2, 2, SignalType.ControlOut, "Out", Direction.South, this)
            };
            SetColors(SignalType.Thermal);
            // Recolors Shapes[2], the output lead, after the device-wide thermal call. Inserting a
            // shape earlier in the list would recolor a different shape.
            Shapes[2].SetColors(SignalType.ControlOut);
            AddPositivePinFlag(new PointF(0.05f, 0.25f), SignalType.Thermal);
            // Takes the shared thermal scope list and appends the Out value before assigning it,
            // so the extra scope belongs to this device's list.
            var scopes = Scope.BranchThermalDeviceScopes();
            scopes.Add(new Scope("Out", ScopeType.ControlOutValue, false));
            Scopes = scopes;
        }

    }
}
