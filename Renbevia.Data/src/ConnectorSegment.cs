/*
 * Represents one axis-aligned piece of a connector, stored as four integer coordinates, with
 * geometry tests against other segments and movement through the owning connector's circuit.
 * Setting Start or End recomputes the bounding footprint and reports the old and new footprints to
 * the owning Connector, if there is one. The orientation, overlap and crossing tests assume the
 * segment is horizontal or vertical; a zero-length or diagonal segment makes GetOrientation throw.
 * Move and CanMove work on the footprint, so a moved segment is rebuilt from its top-left corner
 * to its bottom-right corner.
 */
using Renbevia.Drawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;

namespace Renbevia.Data
{
    public class ConnectorSegment : EntityBase, IMovable, ICopiable
    {
        [Browsable(false)] public Guid Id { get; set; }

        [Browsable(false)] public Data.Connector Connector { get; set; }
        [Browsable(false)] public int StartX { get; set; }
        [Browsable(false)] public int StartY { get; set; }
        [Browsable(false)] public int EndX { get; set; }
        [Browsable(false)] public int EndY { get; set; }

        /// <summary>
        /// Reads and writes the owning connector's name; without a connector it reads as empty and
        /// ignores writes.
        /// </summary>
        [NotMapped]
        public string Name {
            get
            {
                if (Connector == null) return "";
                return Connector.Name;
            }
            set
            {
                if (Connector != null) Connector.Name = value;
            }
        }


        [NotMapped]
        [Browsable(false)]
        public PointI Start
        {
            get { return new PointI { X = StartX, Y = StartY }; }
            set {
                // The footprint is captured before the coordinates change so the connector
                // receives both the old and the new bounds, and it is notified only after both
                // coordinates are set.
                var oldFp = Footprint;
                StartX = value.X;
                StartY = value.Y;
                Connector?.OnConnectorSegmentPositionChanged(this, oldFp, Footprint);
            }
        }

        [NotMapped]
        [Browsable(false)]
        public PointI End
        {
            get { return new PointI { X = EndX, Y = EndY }; }
            set {
                var oldFp = Footprint;
                EndX = value.X;
                EndY = value.Y;
                Connector?.OnConnectorSegmentPositionChanged(this, oldFp, Footprint);
            }
        }



        /// <summary>
        /// Vertical needs equal X and different Y, horizontal the reverse: (3,1)-(3,5) is vertical,
        /// while (3,1)-(3,1) or (1,1)-(2,2) throw.
        /// </summary>
        public SegmentOrientation GetOrientation()
        {
            if (Start.X == End.X && Start.Y != End.Y)
                return SegmentOrientation.Vertical;
            else if (Start.Y == End.Y && Start.X != End.X)
                return SegmentOrientation.Horizontal;
            else
                throw new Exception("Invalid Segment Start & End Position");
        }

        /// <summary>
        /// Returns null when the orientations differ, the segments lie on different lines or a gap
        /// separates them; otherwise it returns their union, or their common part when intersection
        /// is true. Example: verticals at x=2 spanning y 0..4 and 3..8 give the union (2,0)-(2,8)
        /// and the intersection (2,3)-(2,4). Both segments must have a valid orientation, since
        /// GetOrientation throws for either one.
        /// </summary>
        public (PointI Start,PointI End)? OverlappingSegment(ConnectorSegment segment,bool intersection = false)
        {
            if (segment == null) return null;
            
            if (segment.GetOrientation() != GetOrientation()) return null;
            PointI rStart,rEnd;

            switch (GetOrientation())
            {
                case SegmentOrientation.Vertical:
                    if (Start.X != segment.Start.X) return null;
                    var ayMin = Math.Min(Start.Y,End.Y);
                    var ayMax = Math.Max(Start.Y, End.Y); ;
                    var byMin = Math.Min(segment.Start.Y, segment.End.Y);
                    var byMax = Math.Max(segment.Start.Y, segment.End.Y);
                    // The comparisons are strict, so segments that only share an endpoint still
                    // overlap; for 0..4 and 4..8 the intersection is the single point (2,4)-(2,4).
                    if (ayMax < byMin || byMax < ayMin) return null;//if there is no intersection
                    var yMin = intersection ? Math.Max(ayMin, byMin) : Math.Min(ayMin, byMin);
                    var yMax = intersection ? Math.Min(ayMax, byMax) : Math.Max(ayMax, byMax);
                    rStart = new PointI { X = Start.X, Y = yMin };
                    rEnd = new PointI { X = Start.X, Y = yMax };
                    break;
                case SegmentOrientation.Horizontal:
                    if (Start.Y != segment.Start.Y) return null;
                    var axMin = Math.Min(Start.X, End.X);
                    var axMax = Math.Max(Start.X, End.X);
                    var bxMin = Math.Min(segment.Start.X, segment.End.X);
                    var bxMax = Math.Max(segment.Start.X, segment.End.X);
                    if (axMax < bxMin || bxMax < axMin) return null;//if there is no intersection
                    var xMin = intersection ? Math.Max(axMin, bxMin) : Math.Min(axMin, bxMin);
                    var xMax = intersection ? Math.Min(axMax, bxMax) : Math.Max(axMax, bxMax);
                    rStart = new PointI { X = xMin, Y = Start.Y };
                    rEnd = new PointI { X = xMax, Y = Start.Y };
                    break;
                default:
                    throw new Exception("Unknozn Orientation");
            }
            return (rStart, rEnd); 
        }

        /// <summary>
        /// Returns the point where two perpendicular segments cross strictly inside both of them.
        /// Example: horizontal (0,5)-(10,5) against vertical (4,0)-(4,9) gives (4,5), while
        /// vertical (10,0)-(10,9) only touches the end and gives null.
        /// </summary>
        public PointI? CrossSegment(ConnectorSegment segment)
        {
            if (segment == null) return null;


            if (segment.GetOrientation() == GetOrientation()) return null;
            // A crossing at this segment's start point is treated as a connection, not a crossing.
            if (Start == segment.Start || Start == segment.End) return null;
            if(GetOrientation() == SegmentOrientation.Horizontal)
            {
                var yMin = Math.Min(segment.Start.Y, segment.End.Y);
                var yMax = Math.Max(segment.Start.Y, segment.End.Y);
                var y1 = Start.Y;
                if (y1 >= yMax || y1 <= yMin) return null;
                var x1 = segment.Start.X;
                var x1Min = Math.Min(Start.X,End.X);
                var x1Max = Math.Max(Start.X, End.X);
                if (x1 <= x1Min || x1 >= x1Max) return null;
                return new PointI { X = segment.Start.X, Y = Start.Y };
            }
            else if(GetOrientation() == SegmentOrientation.Vertical)
            {
                var xMin = Math.Min(segment.Start.X, segment.End.X);
                var xMax = Math.Max(segment.Start.X, segment.End.X);
                var x1 = Start.X;
                if (x1 >= xMax || x1 <= xMin) return null;
                var y1 = segment.Start.Y;
                var y1Min = Math.Min(Start.Y, End.Y);
                var y1Max = Math.Max(Start.Y, End.Y);
                if (y1 <= y1Min || y1 >= y1Max) return null;
                return new PointI { X = Start.X, Y = segment.Start.Y };
            }
            return null;
        }


        /// <summary>
        /// True when any endpoint of one segment equals any endpoint of the other; s must not be
        /// null.
        /// </summary>
        public bool IsDirectlyConnectedTo(ConnectorSegment s)
        {
            return (Start == s.Start || Start == s.End || End == s.Start || End == s.End);
        }


        public override string ToString()
        {
            return $"Start:{Start} End:{End}";
        }



        #region Constructors
        /// <summary>
        /// The chained constructor assigns the connector first, so setting Start and then End each
        /// notifies it.
        /// </summary>
        public ConnectorSegment(PointI start, PointI end, Connector c = null) : this(c)
        {
            Start = start;
            End = end;
        }

        public ConnectorSegment(Connector C) : this()
        {
            Connector = C;
        }

        public ConnectorSegment()
        {
            Id = Guid.NewGuid();
        }
        #endregion

        #region Connector/device commons

        /// <summary>
        /// The rectangle is normalized and has zero width or height for a valid segment:
        /// (5,2)-(1,2) gives left 1, top 2, right 5 and bottom 2.
        /// </summary>
        public RectangleI Footprint => new RectangleI(
            Math.Min(Start.X, End.X),
            Math.Min(Start.Y, End.Y),
            Math.Max(Start.X, End.X),
            Math.Max(Start.Y, End.Y));

        public PointI Position => Footprint.TopLeft;

        /// <summary>
        /// A null delta means no offset. With a connector, the segment is not changed in place: the
        /// circuit must accept a new connection at the moved position, and only then is this
        /// segment removed. A rejected connection returns false and leaves the segment as it was.
        /// Without a connector, the coordinates are set directly and the result is true.
        /// </summary>
        public bool Move(PointI? delta, int rotationAngle = 0, bool horizontalFlip = false,bool verticalFlip = false)
        {
            if (delta == null) delta = new PointI { };
            RectangleI newFP = newFootPrint((PointI)delta,rotationAngle);
            var start = new PointI { X = newFP.Left, Y = newFP.Top };
            var end = new PointI { X = newFP.Right, Y = newFP.Bottom };
            if (Connector != null)
            {
                var circuit = Connector.Circuit;
                // Adding before removing means that a rejected placement keeps the original
                // segment in the circuit.
                if (circuit.AddConnection(start, end) == null) return false;
                circuit.Remove(this);
            }
            else
            {
                Start = start;
                End = end;
            }
            return true;
        }

        public bool Move(int deltaX, int deltaY, int rotationAngle = 0, bool horizontalFlip = false, bool verticalFlip = false)
        {
            return Move(new PointI { X = deltaX, Y = deltaY }, rotationAngle, horizontalFlip,verticalFlip);
        }

        /// <summary>
        /// Returns false without a connector. The segment's own connector is ignored during the
        /// check. Perpendicular segments found in the new footprint are also ignored unless one of
        /// their endpoints lands on a corner of the footprint, so crossing a wire passes, while
        /// touching one or lying along one is left for the circuit to judge.
        /// </summary>
        public bool CanMove(PointI? delta, int rotationAngle = 0, bool horizontalFlip = false,bool verticalFlip = false,IList<IMovable> itemsToIgnore = null)
        {
            if (delta == null) delta = new PointI { };
            if (Connector == null) return false;
            var af = newFootPrint((PointI)delta,rotationAngle);
            if (itemsToIgnore == null)
            {
                itemsToIgnore = new List<IMovable>();
            }
            // Entries are appended to the caller's list when one is passed in, so that list grows
            // with every call.
            Connector.Segments.ToList().ForEach(segment =>
            {
                if(segment != this)
                    itemsToIgnore.Add(segment);
            });
            if (!itemsToIgnore.Contains(this)) itemsToIgnore.Add(this);
            var others = Connector.Circuit.GetSelectableItemsIn(af);
            // Equal X at both corners means vertical; anything else, including a zero-length
            // footprint, counts as horizontal.
            SegmentOrientation so = af.TopLeft.X == af.BottomRight.X ? SegmentOrientation.Vertical : SegmentOrientation.Horizontal;
            foreach(var other in others)
            {
                if (other is ConnectorSegment cs && !itemsToIgnore.Contains(cs) && so != cs.GetOrientation() && cs.Start != af.TopLeft && cs.Start != af.BottomRight && cs.End != af.TopLeft && cs.End != af.BottomRight)
                {
                    itemsToIgnore.Add(cs);
                }
            }
            return Connector.Circuit.CanPlaceItemAt(af, itemsToIgnore);
        }

        public bool CanMove(int deltaX, int deltaY, int rotationAngle = 0, bool horizontalFlip = false, bool verticalFlip = false, IList<IMovable> itemsToIgnore = null)
        {
            return CanMove(new PointI { X = deltaX, Y = deltaY }, rotationAngle, horizontalFlip,verticalFlip, itemsToIgnore);
        }


        private RectangleI newFootPrint(PointI delta, int rotationAngle)
        {
            return Geometry.NewFootPrint(Footprint, delta, rotationAngle);
        }


        /// <summary>
        /// Wraps this segment so that CopiableConnector can store it and later rebuild it.
        /// </summary>
        public ISerializable SerializableCopy => new CopiableElements<ConnectorSegment>(this);

        #endregion

        /// <summary>
        /// Only start and end are mapped to a point; any other value throws.
        /// </summary>
        public PointI ExtremityPosition(SegmentExtremity extremity)
        {
            switch (extremity)
            {
                case SegmentExtremity.start: return Start;
                case SegmentExtremity.end: return End;
                default: throw new Exception("UnhAndled extremity type");
            }
        }
    }
}
