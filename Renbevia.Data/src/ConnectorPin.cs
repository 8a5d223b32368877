/*
 * Places a pin at one end of a connector segment and derives both its position and its facing from
 * that segment on every read, so the pin follows the segment without cached state. Direction
 * compares the pin's end with the opposite end along the segment's axis, using OtherExtremity to
 * find that opposite end.
 */
using Renbevia.Drawing;

namespace Renbevia.Data
{
    public class ConnectorPin : Pin
    {
       public ConnectorSegment ConnectorSegment { get; private set; }
       public SegmentExtremity Extremity { get; private set; }

        public override Direction Direction
        {

            get
            {
                // The pin faces away from the other end. On a vertical segment with this end at
                // Y=10 and the other at Y=2, 10 >= 2 gives South. Equal coordinates give South or
                // East.
                switch (ConnectorSegment.GetOrientation())
                {
                    case SegmentOrientation.Vertical:
                        int Position = ConnectorSegment.ExtremityPosition(Extremity).Y;
                        int OtherPosition = ConnectorSegment.ExtremityPosition(OtherExtremity(Extremity)).Y;
                        return (Position >= OtherPosition) ? Direction.South : Direction.North;
                    case SegmentOrientation.Horizontal:
                        Position = ConnectorSegment.ExtremityPosition(Extremity).X;
                        OtherPosition = ConnectorSegment.ExtremityPosition(OtherExtremity(Extremity)).X;
                        return (Position >= OtherPosition) ? Direction.East : Direction.West;
                    default:
                        throw new System.Exception("Unhandled type");
                }
            }
        }

        public override PointI Position
        {
            get
            {
                return ConnectorSegment.ExtremityPosition(Extremity);
            }
        }

        public ConnectorPin(SignalType type, string name, ConnectorSegment connectorSegment, SegmentExtremity extremity, int size=1) : base(type, size, name)
        {
            ConnectorSegment = connectorSegment;
            Extremity = extremity;
        }

        /// <summary>
        /// Maps start to end and end to start; any other value throws.
        /// </summary>
        private SegmentExtremity OtherExtremity (SegmentExtremity extremity)
        {
            switch (extremity)
            {
                case SegmentExtremity.start:
                    return SegmentExtremity.end;
                case SegmentExtremity.end:
                    return SegmentExtremity.start;
                default:
                    throw new System.Exception("Unhandled type");
            }
        }
    }
}
