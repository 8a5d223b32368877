/*
 * Wraps a circuit definition as a single device whose square symbol and outer pins come from the
 * pin elements inside that definition. Assigning Definition registers the circuit in the shared
 * definition pool and then calls DefinitionUpdated. DefinitionUpdated groups the inner pin
 * elements by the side they face, sizes the symbol, spaces the pins evenly along each edge, and
 * rebuilds Pins and Shapes from scratch. PinDistribution supplies the start offset and spacing for
 * each edge, and PinType maps each inner pin element to the signal type of its outer pin.
 */
using Renbevia.Drawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using static Renbevia.Drawing.TextShape;

namespace Renbevia.Data
{
    public class Subcircuit : Device
    {
        public const char SubcircuitPathSeparator = ':';

        /// <summary>
        /// Assign through Definition rather than directly, so that the pool entry and the pin
        /// layout stay in step with the field.
        /// </summary>
        private Circuit definition;

        [Browsable(false)]
        public Circuit Definition
        {
            get { return definition; }
            // The field is assigned before DefinitionUpdated runs because that method reads
            // Definition. The pool stores the circuit under its Id, so assigning a circuit whose
            // Id is already pooled replaces the earlier entry.
            set
            {
                definition = value;
                SubcircuitDefinitionPool.Instance.Add(definition);
                this.DefinitionUpdated();
            }
        }

        public override ModelType ModelType => ModelType.SubcircuitType;

        [DisplayName("Subcircuit Name")]
        [Description("Subcircuit Name")]
        [Browsable(true)]
        public override string LibraryItemName
        {
            get => Definition?.Name;
            // Renaming writes through to the definition, so every subcircuit holding the same
            // Circuit instance reports the new name. With no definition, only the change
            // notification is raised.
            set
            {
                if (Definition != null)
                    Definition.Name = value;
                OnPropertyChanged();
            }
        }

        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }

        public override string Prefix { get; set; } = "Sc";

        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        public Subcircuit() : base()
        {
        }

        public Subcircuit(Circuit definition) : this()
        {
            Definition = definition;            
        }

        /// <summary>
        /// Maps an inner pin element to the signal type of the outer pin. Any other device type
        /// throws, so the definition may hold only control-in, control-out, electrical, thermal and
        /// rotational-mechanical pins.
        /// </summary>
        private SignalType PinType(Device pinDevice)
        {
            if (pinDevice is Renbevia.Data.Model.Pins.ControlInPin)
            {
                return SignalType.ControlIn;
            }
            if (pinDevice is Renbevia.Data.Model.Pins.ControlOutPin)
            {
                return SignalType.ControlOut;
            }
            if (pinDevice is Renbevia.Data.Model.Pins.ElectricalPin)
            {
                return SignalType.Electrical;
            }
            if (pinDevice is Renbevia.Data.Model.Pins.ThermalPin)
            {
                return SignalType.Thermal;
            }
            if (pinDevice is Renbevia.Data.Model.Pins.RotationalMechanicalPin)
            {
                return SignalType.RotationalMechanical;
            }
            throw new Exception("Pintype not supported");
        }

        /// <summary>
        /// Returns the first pin position and the step between pins, in symbol units. Two units are
        /// kept free at each end, and the remainder left by the floor spacing is split over both
        /// sides. For size 10 and 3 pins: remaining is 6, spacing 2 and used 4, so the offset is 2
        /// + 1 = 3, giving positions 3, 5 and 7 around the midpoint 5. With 0 pins the result goes
        /// unused, because the caller's loop for that edge is empty.
        /// </summary>
        private (int offset, int spacing) PinDistribution(int size, int numberOfPins)
        {
            int leadOffset = 2;
            int remainingSpace = size - 2 - leadOffset;
            int floorSpacing = (int)Math.Floor((double)remainingSpace / numberOfPins);
            int usedSpace = floorSpacing * (numberOfPins - 1);

            return (leadOffset + (remainingSpace - usedSpace) / 2, floorSpacing);
        }            

        public void DefinitionUpdated()
        {
            if (Definition is null)
                throw new Exception("Circuit definition cannot be null");

            var devices = Definition.Devices;

            // Pins and Shapes are replaced rather than appended to, so calling this again does not
            // accumulate pins from earlier layouts.
            Pins = new List<DevicePin>();

            // Inner pin elements are recognised by model type. Each element's first pin gives both
            // its facing direction and its position, so an element with no pins makes First()
            // throw.
            IEnumerable<Device> allPins = devices.Where(d => d.ModelType == ModelType.SubcircuitPinType);

            // East and west sides are ordered top to bottom by Y, south and north left to right by
            // X, so the outer pins keep the order they have inside the definition.
            List<Device> eastPins = allPins.Where(p => p.Pins.First().Direction == Direction.East).OrderBy(d => d.Pins.First().Position.Y).ToList();
            List<Device> westPins = allPins.Where(p => p.Pins.First().Direction == Direction.West).OrderBy(d => d.Pins.First().Position.Y).ToList();
            List<Device> southPins = allPins.Where(p => p.Pins.First().Direction == Direction.South).OrderBy(d => d.Pins.First().Position.X).ToList();
            List<Device> northPins = allPins.Where(p => p.Pins.First().Direction == Direction.North).OrderBy(d => d.Pins.First().Position.X).ToList();

            int maxHorizontalPins = Math.Max(eastPins.Count, westPins.Count);
            int maxVerticalPins = Math.Max(southPins.Count, northPins.Count);

            //defaults
            int minSize = 8;
            // Each dimension is 8 plus the larger pin count of its two opposing sides, rounded up
            // to even. For example, 3 east and 2 west pins give 8 + 3 + 1 = 12, and 1 south with 0
            // north gives 10, so the square symbol is 12 by 12.
            int dynamicHorizontalSize = minSize + maxHorizontalPins + maxHorizontalPins % 2;
            int dynamicVerticalSize = minSize + maxVerticalPins + maxVerticalPins % 2;

            //square
            int symbolSize = Math.Max(dynamicHorizontalSize, dynamicVerticalSize);

            UnrotatedHeight = symbolSize;
            UnrotatedWidth = symbolSize;

            // Shapes use fractions of the symbol from 0 to 1, while the pin positions below are in
            // symbol units. Both labels read LibraryItemName and Name through delegates, so they
            // return the values current at the time the text is requested.
            Shapes = new List<IDeviceShape>
                    {
                        new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9), this),
                        new DeviceTextShape((0.5, 0.5), 5, new GetTextDelegate(() =>{ return LibraryItemName; }), this, 0.65f),
                        new DeviceTextShape((0.5, 0.25), 5, new GetTextDelegate(() =>{ return Name; }), this, 0.65f)
                    };
            this.SetColors(SignalType.Auto);

            //East pins
            var (start, distance) = PinDistribution(symbolSize, eastPins.Count);
            int pos = start;
            foreach (Device pin in eastPins)
            {
                // The pin position is converted to a fraction for drawing; for example, pos 3 on a
                // 12-unit symbol gives y = 0.25.
                float y = (float)pos / UnrotatedHeight;
                var p1 = new System.Drawing.PointF(0, y);
                var p2 = new System.Drawing.PointF(0.1f, y);

                Shapes.Add(new DeviceSegmentShape(p1, p2, this));

                // PinType throws on an unsupported element, leaving Pins and Shapes holding only
                // what was placed before it.
                SignalType pinType = PinType(pin);
                // An inner pin facing east becomes an outer pin on the left edge at x 0 facing
                // west. The other loops mirror the same way: west maps to the right edge, south to
                // the top and north to the bottom.
                Pins.Add(new DevicePin(0, pos, pinType, pin.Name, Direction.West, this));

                Shapes.Add(new DeviceSegmentShape(p1, p2, this));
                Shapes.Last().SetColors(pinType);

                Shapes.Add(new DeviceTextShape((0.2, y), 3, pin.Name, this, 0.45f));
                Shapes.Last().SetColors(pinType);

                pos += distance;
            }

            //West pin
            (start, distance) = PinDistribution(symbolSize, westPins.Count);
            pos = start;
            foreach (Device pin in westPins)
            {
                float y = (float)pos / UnrotatedHeight;
                var p1 = new System.Drawing.PointF(0.9f, y);
                var p2 = new System.Drawing.PointF(1, y);

                Shapes.Add(new DeviceSegmentShape(p1, p2, this));

                SignalType pinType = PinType(pin);
                Pins.Add(new DevicePin(UnrotatedWidth, pos, pinType, pin.Name, Direction.East, this));

                // Shapes.Last() here is the lead segment just added, so SetColors must run before
                // the label is appended; the label is coloured separately afterwards.
                Shapes.Last().SetColors(pinType);
                Shapes.Add(new DeviceTextShape((0.8, y), 3, pin.Name, this, 0.45f));
                Shapes.Last().SetColors(pinType);
                pos += distance;
            }

            //South Pin
            (start, distance) = PinDistribution(symbolSize, southPins.Count);
            pos = start;
            foreach (Device pin in southPins)
            {
                float x = (float)pos / UnrotatedWidth;
                var p1 = new System.Drawing.PointF(x, 0);
                var p2 = new System.Drawing.PointF(x, 0.1f);

                Shapes.Add(new DeviceSegmentShape(p1, p2, this));

                SignalType pinType = PinType(pin);
                // Y 0 is the top edge, matching the segment drawn from fraction 0 to 0.1.
                Pins.Add(new DevicePin(pos, 0, pinType, pin.Name, Direction.North, this));

                Shapes.Last().SetColors(pinType);
                Shapes.Add(new DeviceTextShape((x, 0.2), 3, pin.Name, this, 0.45f));
                Shapes.Last().SetColors(pinType);
                pos += distance;
            }

            //North Pin
            (start, distance) = PinDistribution(symbolSize, northPins.Count);
            pos = start;
            foreach (Device pin in northPins)
            {
                float x = (float)pos / UnrotatedWidth;
                var p1 = new System.Drawing.PointF(x, 0.9f);
                var p2 = new System.Drawing.PointF(x, 1);

                Shapes.Add(new DeviceSegmentShape(p1, p2, this));

                SignalType pinType = PinType(pin);
                Pins.Add(new DevicePin(pos, UnrotatedHeight, pinType, pin.Name, Direction.South, this));

                Shapes.Last().SetColors(pinType);
                Shapes.Add(new DeviceTextShape((x, 0.8), 3, pin.Name, this, 0.45f));
                Shapes.Last().SetColors(pinType);
                pos += distance;
            }

            // Every inner device, not only the pin elements, is linked to the definition circuit.
            foreach (Device d in devices)
            {
                d.Circuit = definition;
            }

            Footprint = null;
        }
    }
}
