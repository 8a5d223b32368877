using System.Collections.Generic;

namespace Renbevia.Data
{
    /// <summary>
    /// Orthogonal A* wire router on the integer grid: moves of cost 1 to the 4 neighbours plus
    /// TurnPenalty for each change of direction. An instance keeps its work arrays between calls
    /// and is not thread-safe.
    /// </summary>
    public class PathFinder
    {
        private static readonly int[] DX = { 1, 0, -1, 0 };
        private static readonly int[] DY = { 0, 1, 0, -1 };
        private static readonly Comparer<Entry> Order = Comparer<Entry>.Create((a, b) =>
            a.F != b.F ? a.F.CompareTo(b.F) : a.H != b.H ? a.H.CompareTo(b.H) : a.State.CompareTo(b.State));

        private readonly Func<int, int, GridNode> grid;
        private readonly RectangleI bounds;
        private readonly int width, height;
        private readonly PriorityQueueB<Entry> open = new PriorityQueueB<Entry>(Order);
        // Indexed by state = cell * 4 + direction of arrival; stamp marks seen (2 * generation)
        // or closed (2 * generation + 1) so that nothing is cleared between calls.
        private int[] g, parent, stamp;
        private int generation;

        private readonly record struct Entry(int F, int H, int State);

        /// <summary>
        /// Creates a router over grid (what is at cell x, y) limited to bounds (inclusive).
        /// </summary>
        public PathFinder(Func<int, int, GridNode> grid, RectangleI bounds)
        {
            this.grid = grid ?? throw new ArgumentNullException(nameof(grid));
            this.bounds = bounds ?? throw new ArgumentNullException(nameof(bounds));
            width = bounds.Right - bounds.Left + 1;
            height = bounds.Bottom - bounds.Top + 1;
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("Empty search area.", nameof(bounds));
            }
        }

        /// <summary>
        /// Distance estimate to the end, multiplied by HeuristicEstimate.
        /// </summary>
        public HeuristicFormula Formula { get; set; } = HeuristicFormula.Manhattan;

        /// <summary>
        /// Weight of the heuristic: 1 gives least-cost paths, larger values search faster but
        /// may return slightly longer paths.
        /// </summary>
        public int HeuristicEstimate { get; set; } = 1;

        /// <summary>
        /// Extra cost of a change of direction, so that paths with few bends are preferred.
        /// </summary>
        public int TurnPenalty { get; set; } = 2;

        /// <summary>
        /// Maximum number of closed nodes before the search gives up.
        /// </summary>
        public int SearchLimit { get; set; } = 100000;

        /// <summary>
        /// Path from start to end inclusive (PX/PY = previous node), or null when there is none,
        /// an end lies outside the bounds or SearchLimit is hit. Start and end may be any cell.
        /// </summary>
        public List<PathFinderNode> FindPath(PointI start, PointI end)
        {
            if (!Inside(start.X, start.Y) || !Inside(end.X, end.Y))
            {
                return null;
            }
            var first = new PathFinderNode { X = start.X, Y = start.Y, PX = start.X, PY = start.Y };
            first.H = first.F = Heuristic(start.X, start.Y, -1, end);
            if (start == end)
            {
                return new List<PathFinderNode> { first };
            }
            if (g == null)
            {
                g = new int[width * height * 4];
                parent = new int[g.Length];
                stamp = new int[g.Length];
            }
            if (++generation >= int.MaxValue / 2)
            {
                Array.Clear(stamp);
                generation = 1;
            }
            int seen = 2 * generation, closed = seen + 1, closedCount = 0;
            int startCell = Cell(start.X, start.Y), endCell = Cell(end.X, end.Y);
            open.Clear();
            Expand(start.X, start.Y, -1, 0, -1, startCell, endCell, end, seen);
            while (open.Count > 0)
            {
                int s = open.Pop().State;
                if (stamp[s] == closed)
                {
                    continue;
                }
                stamp[s] = closed;
                int cell = s >> 2;
                if (cell == endCell)
                {
                    return Build(s, first, end);
                }
                if (++closedCount > SearchLimit)
                {
                    return null;
                }
                Expand(bounds.Left + cell % width, bounds.Top + cell / width, s & 3, g[s], s, startCell, endCell, end, seen);
            }
            return null;
        }

        /// <summary>
        /// Start, end and the points where the path changes direction.
        /// </summary>
        public static List<PointI> Corners(List<PathFinderNode> path)
        {
            var corners = new List<PointI>();
            for (int i = 0; i < (path?.Count ?? 0); i++)
            {
                if (i == 0 || i == path.Count - 1 ||
                    path[i].X - path[i - 1].X != path[i + 1].X - path[i].X ||
                    path[i].Y - path[i - 1].Y != path[i + 1].Y - path[i].Y)
                {
                    corners.Add((PointI)path[i]);
                }
            }
            return corners;
        }

        private void Expand(int x, int y, int dir, int cost, int from, int startCell, int endCell, PointI end, int seen)
        {
            var here = Cell(x, y) == startCell ? GridNode.Open : grid(x, y);
            for (int d = 0; d < 4; d++)
            {
                int nx = x + DX[d], ny = y + DY[d];
                bool horizontal = d % 2 == 0;
                if ((dir >= 0 && d == (dir + 2) % 4) || !Inside(nx, ny) || !Allows(here, horizontal))
                {
                    continue;
                }
                int next = Cell(nx, ny);
                if (next == startCell || (next != endCell && !Allows(grid(nx, ny), horizontal)))
                {
                    continue;
                }
                int s = next * 4 + d, ng = cost + 1 + (dir >= 0 && d != dir ? TurnPenalty : 0);
                if (stamp[s] >= seen && (stamp[s] > seen || ng >= g[s]))
                {
                    continue;
                }
                stamp[s] = seen;
                g[s] = ng;
                parent[s] = from;
                int h = Heuristic(nx, ny, d, end);
                open.Push(new Entry(ng + h, h, s));
            }
        }

        private List<PathFinderNode> Build(int s, PathFinderNode first, PointI end)
        {
            var path = new List<PathFinderNode>();
            for (; s >= 0; s = parent[s])
            {
                int cell = s >> 2, p = parent[s] >> 2;
                var node = new PathFinderNode { X = bounds.Left + cell % width, Y = bounds.Top + cell / width, G = g[s] };
                node.PX = parent[s] < 0 ? first.X : bounds.Left + p % width;
                node.PY = parent[s] < 0 ? first.Y : bounds.Top + p / width;
                node.H = Heuristic(node.X, node.Y, s & 3, end);
                node.F = node.G + node.H;
                path.Add(node);
            }
            path.Add(first);
            path.Reverse();
            return path;
        }

        private int Heuristic(int x, int y, int dir, PointI end)
        {
            int dx = end.X - x, dy = end.Y - y;
            int ax = Math.Abs(dx), ay = Math.Abs(dy), max = Math.Max(ax, ay), min = Math.Min(ax, ay);
            double h = Formula switch
            {
                HeuristicFormula.MaxDXDY => max,
                HeuristicFormula.DiagonalShortCut => max + (Math.Sqrt(2) - 1) * min,
                HeuristicFormula.Euclidean => Math.Sqrt((double)ax * ax + (double)ay * ay),
                HeuristicFormula.EuclideanNoSQR => (double)ax * ax + (double)ay * ay,
                HeuristicFormula.Custom1 => max * 15 / 16.0 + min * 15 / 32.0,
                _ => ax + ay,
            };
            // Fewest turns still needed: 1 when off both axes, 2 when the end is behind.
            int along = dir < 0 ? 0 : dx * DX[dir] + dy * DY[dir];
            int across = dir < 0 ? (ax != 0 && ay != 0 ? 1 : 0) : dx * DY[dir] - dy * DX[dir];
            int turns = dir < 0 ? across : along < 0 ? 2 : across != 0 ? 1 : 0;
            return (int)Math.Min(HeuristicEstimate * h + TurnPenalty * turns, 1 << 28);
        }

        private static bool Allows(GridNode node, bool horizontal) =>
            node == GridNode.Open || node == (horizontal ? GridNode.HorizontalCrossingOnly : GridNode.VerticalCrossingOnly);

        private bool Inside(int x, int y) => x >= bounds.Left && x <= bounds.Right && y >= bounds.Top && y <= bounds.Bottom;

        private int Cell(int x, int y) => (y - bounds.Top) * width + (x - bounds.Left);
    }
}
