/*
 * Models a control-diagram gain block: a 4-unit box with an input pin on the west side, an output
 * pin on the east side, labels for its value and name, and probes on both signals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using static Renbevia.Drawing.TextShape;

namespace Renbevia.Data.Model.Control.Math
{
    public class Gain : Device
    {
        /// <summary>
        /// Assignments are ignored, so the name always reads "Gain".
        /// </summary>
        public override string LibraryItemName { get => "Gain"; set { } }
        public override ModelType ModelType => ModelType.ControlGainType;
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override List<Scope> Scopes { get; set; }
        public override string Prefix { get; set; } = "G";

        /// <summary>
        /// Defaults to 1 through DoubleParameter's conversion from a number; NotMapped keeps it out
        /// of the data mapping.
        /// </summary>
        [Category("General")]
        [DisplayName("Value")]
        [Description("Gain value")]
        [NotMapped]
        public DoubleParameter Value { get; set; } = 1;

        /// <summary>
        /// These index Pins by position, so the constructor must keep the input pin first and the
        /// output pin second.
        /// </summary>
        public DevicePin In => Pins[0];
        public DevicePin Out => Pins[1];

        public Gain()
        {
            UnrotatedHeight = 4;
            UnrotatedWidth = 4;
            // The text delegates re-read Value and Name each time the text is produced, so edits
            // show up without rebuilding the shapes.
            Shapes = new List<IDeviceShape>() {
                new DeviceSegmentShape(0, 0.1, .5, .5, this),
                new DeviceSegmentShape(.9, 1, .5, .5, this),
                new DeviceRectangleShape((.1, .1), (.9, .9), this),
                new DeviceTextShape(new PointF { X=.5f, Y=.5f }, 3, delegate { return Value.ToString(); }, this, .65f),
                new DeviceTextShape(new PointF { X=.5f, Y=-.1f }, 3, delegate { return Name; }, this, .65f),
            };
            // The output pin is placed at UnrotatedWidth, so the size has to be set before this
            // list is built.
            Pins = new List<DevicePin>() {
                new DevicePin(0,2,SignalType.ControlIn, "In", Direction.West, this, 1),
                new DevicePin(UnrotatedWidth, 2,SignalType.ControlOut,"Out",Direction.East, this, 1 )
            };
            SetColors(signalType: SignalType.ControlOut);

            Scopes = new List<Scope> {
                new Scope("In", ScopeType.ControlInValue, false, 0),
                new Scope("Out", ScopeType.ControlOutValue, false, 0),
            };
        }


    }
}
