/*
 * Keeps a spatial index of a circuit's devices and connector segments by registering each item in
 * every integer grid cell its footprint rectangle covers, with both bounds inclusive. The
 * constructor fills the index from the circuit, the change handlers keep it in step as items are
 * added, removed or moved, and the query methods read cells back and filter candidates by distance
 * or by rectangle containment. The nested grid class owns all storage and drops emptied cells, so
 * bounds are computed only from occupied cells. Removal that uses an item's current footprint must
 * run before that footprint changes, or the old cells keep the item.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;

namespace Renbevia.Data
{
    /// <summary>
    /// This class allows to easily retrieve the list of selectable items at any place, 
    /// and to make the modifications needed to keep this map updated when anything in the circuit changes.
    /// The map is stored as a grid of lists of IMovable items, indexed by their x and y coordinates.
    /// </summary>
    public class CircuitMap
    {
        /// <summary>
        /// Sparse grid keyed first by x and then by y; a cell exists only while it holds at least
        /// one item.
        /// </summary>
        internal class ItemsLocation
        {
            private Dictionary<int, Dictionary<int, List<IMovable>>> values = new Dictionary<int, Dictionary<int, List<IMovable>>>();

            public void Add(PointI point, IMovable item)
            {
                if (!ContainsKey(point))
                {
                    if (!values.ContainsKey(point.X))
                        values[point.X] = new Dictionary<int, List<IMovable>>();
                    if (!values[point.X].ContainsKey(point.Y))
                        values[point.X][point.Y] = new List<IMovable>();
                }
                // An item is stored at most once per cell, so adding the same footprint twice is
                // harmless.
                if (!values[point.X][point.Y].Contains(item))
                    values[point.X][point.Y].Add(item);
            }
            public void Remove(PointI point, IMovable item)
            {
                // Removing from an unoccupied cell is a no-op.
                if (!ContainsKey(point)) return;
                if (values[point.X][point.Y].Contains(item))
                    values[point.X][point.Y].Remove(item);
                // Emptied inner entries are pruned so that ContainsKey and Area never see empty
                // cells.
                if (values[point.X][point.Y].Count == 0)
                    values[point.X].Remove(point.Y);
                if (values[point.X].Count == 0)
                    values.Remove(point.X);
            }
            /// <summary>
            /// Returns the stored list itself for an occupied cell, and a fresh empty list
            /// otherwise, so callers never get null.
            /// </summary>
            public List<IMovable> this[int x, int y]
            {
                get
                {
                    if (!ContainsKey((x, y)))
                        return new List<IMovable>();
                    return values[x][y];
                }
            }

            /// <summary>
            /// Bounds of all occupied cells. For example, with items at cells (2,5) and (4,1), the
            /// scan gives minX 2, minY 1, maxX 4 and maxY 5, which are passed to the rectangle
            /// constructor in that order.
            /// </summary>
            public RectangleI Area()
            {
                // if values.Count is 0, return an arbitrary starting width and height
                if (values.Keys.Count == 0)
                    return new RectangleI((0, 0), 20, 20);

                int minX = int.MaxValue;
                int minY = int.MaxValue;
                int maxX = int.MinValue;
                int maxY = int.MinValue;
                // Every x key has at least one y key because Remove prunes empty columns, so all
                // four extremes get set.
                foreach (var valuesX in values.Keys)
                {
                    minX = valuesX < minX ? valuesX : minX;
                    maxX = valuesX > maxX ? valuesX : maxX;
                    foreach (var valueY in values[valuesX].Keys)
                    {
                        minY = valueY < minY ? valueY : minY;
                        maxY = valueY > maxY ? valueY : maxY;
                    }
                }

                return new RectangleI(minX, minY, maxX, maxY);
            }

            private bool ContainsKey(PointI point) =>
                values.ContainsKey(point.X) && values[point.X].ContainsKey(point.Y);
        }
        private ItemsLocation itemsLocation { get; set; }

        /// <summary>
        /// Only connector segments are indexed, not the connectors themselves, so hits on wiring
        /// return segments.
        /// </summary>
        public CircuitMap(Circuit circuit)
        {
            itemsLocation = new ItemsLocation();
            foreach (var device in circuit.Devices)
                AddFootprint(device);
            foreach (var connector in circuit.Connectors)
                foreach (var connectorSegement in connector.Segments)
                    AddFootprint(connectorSegement);
        }
        public List<IMovable> GetSelectableItemAt(PointI p)
        {
            return itemsLocation[p.X, p.Y];
        }
        /// <summary>
        /// Scans the cells from the floor to the ceiling of each coordinate: one cell when p is
        /// integral, up to four otherwise. For p = (3.4, 7.0), the cells are (3,7) and (4,7). Only
        /// items registered in those cells are candidates, and they are kept if their footprint
        /// lies within maxDistance of p.
        /// </summary>
        public List<IMovable> GetSelectableItemAt(PointF p, double maxDistance)
        {
            var list = new HashSet<IMovable>(); // HashSet to avoid duplicates
            for (int x = (int)System.Math.Floor(p.X); x <= System.Math.Ceiling(p.X); x++)
            {
                for (int y = (int)System.Math.Floor(p.Y); y <= System.Math.Ceiling(p.Y); y++)
                {
                    foreach (var item in GetSelectableItemAt((x, y)))
                    {
                        if (item.Footprint.DistanceTo(p) <= maxDistance)
                            list.Add(item);
                    }
                }
            }
            return new List<IMovable>(list);
        }
        /// <summary>
        /// Visits every cell of r, bounds inclusive. An item spanning several cells is seen once
        /// per cell, and the set keeps one copy of it.
        /// </summary>
        public List<IMovable> GetSelectableItemsIn(RectangleI r, bool entirelyInside)
        {
            var list = new HashSet<IMovable>(); // HashSet to avoid duplicates
            for (int x = r.Left; x <= r.Right; x++)
            {
                for (int y = r.Top; y <= r.Bottom; y++)
                {
                    foreach (var item in GetSelectableItemAt((x, y)))
                    {
                        if (entirelyInside)
                        {
                            if (item.Footprint.IsContainedIn(r))
                                list.Add(item);
                        }
                        else
                        {
                            if (item.Footprint.IsPartiallyContainedIn(r, false))
                                list.Add(item);
                        }
                    }
                }
            }
            return new List<IMovable>(list);
        }
        /// <summary>
        /// Old items are removed before new ones are added, so a replace event leaves each item
        /// indexed at its current footprint. Every element must be a Device, or the cast in the
        /// foreach throws.
        /// </summary>
        public void OnDeviceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems is not null)
                foreach (Device d in e.OldItems)
                    RemoveFootprint(d);
            if (e.NewItems is not null)
                foreach (Device d in e.NewItems)
                    AddFootprint(d);
        }

        /// <summary>
        /// Clears the cells of the given old rectangle, then registers the device at its current
        /// footprint.
        /// </summary>
        public void OnDeviceFootprintChanged(Device device, RectangleI oldFootprint)
        {
            // available for device footprint changes outside of the scope of MoveX/MoveY
            if (oldFootprint != null)
            {
                for (int x = oldFootprint.Left; x <= oldFootprint.Right; x++)
                    for (int y = oldFootprint.Top; y <= oldFootprint.Bottom; y++)
                        itemsLocation.Remove((x, y), device);
            }
            AddFootprint(device);
        }

        public void OnConnectorSegmentCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems is not null)
                foreach (ConnectorSegment c in e.OldItems)
                    RemoveFootprint(c);
            if (e.NewItems is not null)
                foreach (ConnectorSegment c in e.NewItems)
                    AddFootprint(c);
        }
        /// <summary>
        /// A connector's footprint is the union of its segments, so each segment is handled
        /// individually.
        /// </summary>
        public void OnConnectorCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems is not null)
                foreach (Connector c in e.OldItems)
                    foreach (var connectorSegment in c.Segments)
                        RemoveFootprint(connectorSegment);
            if (e.NewItems is not null)
                foreach (Connector c in e.NewItems)
                    foreach (var connectorSegment in c.Segments)
                        AddFootprint(connectorSegment);
        }
        /// <summary>
        /// Either rectangle may be null: a null old footprint only adds the item, and a null new
        /// footprint only removes it.
        /// </summary>
        public void OnItemPositionChanged(IMovable item, RectangleI oldFootprint, RectangleI newFootprint)
        {
            if (oldFootprint != null)
            {
                for (int x = oldFootprint.Left; x <= oldFootprint.Right; x++)
                    for (int y = oldFootprint.Top; y <= oldFootprint.Bottom; y++)
                        itemsLocation.Remove((x, y), item);
            }
            if (newFootprint != null)
            {
                for (int x = newFootprint.Left; x <= newFootprint.Right; x++)
                    for (int y = newFootprint.Top; y <= newFootprint.Bottom; y++)
                        itemsLocation.Add((x, y), item);
            }
        }

        public RectangleI CircuitArea()
        {
            return itemsLocation.Area();
        }

        private void AddFootprint(IMovable item)
        {
            for (int x = item.Footprint.Left; x <= item.Footprint.Right; x++)
                for (int y = item.Footprint.Top; y <= item.Footprint.Bottom; y++)
                    itemsLocation.Add((x, y), item);
        }
        /// <summary>
        /// Walks the item's current footprint, so it must be called while that footprint still
        /// matches the cells the item was added under.
        /// </summary>
        private void RemoveFootprint(IMovable item)
        {
            for (int x = item.Footprint.Left; x <= item.Footprint.Right; x++)
                for (int y = item.Footprint.Top; y <= item.Footprint.Bottom; y++)
                    itemsLocation.Remove((x, y), item);
        }
    }
}
