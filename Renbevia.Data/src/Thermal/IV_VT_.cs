/*
 * EI_VT and IV_T each hold a two-column table of characterization points, plus the temperature
 * (and, for EI_VT, the voltage) it was taken at. The stored table keeps entry order. Sorted_EI and
 * Sorted_IV return a separate copy ordered by the first column. Setting NumberOfPoints builds a
 * new array that replaces the stored one, and the copy constructors clone the table so copy and
 * source can be edited apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renbevia.Data.Thermal
{
    public class EI_VT : EntityBase
    {

        /// <summary>
        /// Sorts a clone, so EI keeps its row order; each call builds a new array.
        /// </summary>
        public double[,] Sorted_EI()
        {
            return SortByFirstColumn(EI);
        }

        private double temperature;
        public double Temperature { get => temperature; set => SetProperty(ref temperature, value); }

        private double voltage;
        public double Voltage { get => voltage; set => SetProperty(ref voltage, value); }

        private double[,] ei;
        public double[,] EI { get => ei; set => SetProperty(ref ei, value); }

        /// <summary>
        /// The points as stored, unsorted.
        /// </summary>
        public double[,] EIRaw => EI;

        /// <summary>
        /// Number of characterization points
        /// </summary>
        public int NumberOfPoints
        {
            // Row count of the table; the empty array made by the default constructor gives 0.
            get => EI.GetLength(0);
            set
            {
                // Setting the current count does nothing, so the array reference is kept.
                if (value != NumberOfPoints)
                {
                    ResizeArray(value);
                }
            }
        }

        public EI_VT()
        {
            EI = new double[,] { };
        }

        public EI_VT(EI_VT ei_vt)
        {
            this.Temperature = ei_vt.Temperature;
            this.Voltage = ei_vt.Voltage;
            // Cloning a double array copies every value, so resizing or editing one object's
            // points never touches the other's.
            this.EI = (double[,])ei_vt.EI.Clone();
        }

        /// <summary>
        /// Copies the overlapping part into a new N×2 array. Growing 3 rows to 5 leaves rows 3 and
        /// 4 as (0, 0), and shrinking to 2 drops the last row. A 0×0 source copies nothing because
        /// its column count is 0, and a negative count makes the allocation throw
        /// OverflowException.
        /// </summary>
        private void ResizeArray(int numberOfPoints)
        {
            const int COLUMN_NUMBER = 2;
            double[,] resizedArray = new double[numberOfPoints, COLUMN_NUMBER];
            for (int row = 0; row < Math.Min(numberOfPoints, EI.GetLength(0)); row++)
            {
                for (int col = 0; col < Math.Min(COLUMN_NUMBER, EI.GetLength(1)); col++)
                {
                    resizedArray[row, col] = EI[row, col];
                }
            }
            EI = resizedArray;
        }

        /// <summary>
        /// Reads array[row, columnNumber] for each row. An array with no rows gives an empty
        /// result, and a column outside the array throws IndexOutOfRangeException once a row is
        /// read.
        /// </summary>
        public static T[] GetColumn<T>(T[,] array, int columnNumber)
        {
            return Enumerable.Range(0, array.GetLength(0))
                    .Select(x => array[x, columnNumber])
                    .ToArray();
        }


        /// <summary>
        /// Sorts a permutation of row indices by first-column value, then moves whole rows into
        /// place cycle by cycle, using one saved row as scratch. Array.Sort is not stable, so rows
        /// with equal first values may come out in any order.
        /// </summary>
        private static T[,] SortByFirstColumn<T>(T[,] array, IComparer<T> comparer = null)
        {
            var ret = (T[,])array.Clone();
            var indices = new int[ret.GetLength(0)];

            for (int i = 0; i < indices.Length; i++)
                indices[i] = i;

            if (comparer == null)
                comparer = Comparer<T>.Default;

            Array.Sort(indices, (a, b) => comparer.Compare(ret[a, 0], ret[b, 0]));

            var savedRow = new T[ret.GetLength(1)];

            // indices[k] names the source row for position k; visited slots are marked with
            // indices[k] = k so later passes skip them. Example, first column 3, 1, 2: indices is
            // 1, 2, 0. Row 0 is saved, rows 1 and 2 move up one place, and the saved row lands at
            // 2, giving 1, 2, 3.
            for (int i = 0; i < indices.Length; i++)
            {
                if (indices[i] != i)
                {
                    for (int j = 0; j < savedRow.Length; j++)
                        savedRow[j] = ret[i, j];
                    var index = i;
                    while (true)
                    {
                        var newIndex = indices[index];
                        indices[index] = index;
                        // Back at the cycle's start, so the last slot takes the saved row rather
                        // than a row already overwritten.
                        if (newIndex == i)
                            break;
                        for (int j = 0; j < savedRow.Length; j++)
                            ret[index, j] = ret[newIndex, j];
                        index = newIndex;
                    }
                    for (int j = 0; j < savedRow.Length; j++)
                        ret[index, j] = savedRow[j];
                }
            }

            return ret;
        }
    }

    /// <summary>
    /// Same layout as EI_VT with a temperature and a voltage/current table; its resize, column and
    /// sort helpers match EI_VT's step for step.
    /// </summary>
    public class IV_T : EntityBase
    {

        /// <summary>
        /// Returns a sorted copy; IV and IVRaw keep entry order.
        /// </summary>
        public double[,] Sorted_IV()
        {
            return SortByFirstColumn(IV);
        }

        /// <summary>
        /// Temperature (°C) at which the provided characterization has beeen done.
        /// </summary>
        private double temperature;
        public double Temperature { get => temperature; set => SetProperty(ref temperature, value); }

        /// <summary>
        /// Arrays of voltage (V) and current (A) characterization points.
        /// The first column is voltage (V), the second current (A).
        /// </summary>
        private double[,] iv;
        public double[,] IV { get => iv; set => SetProperty(ref iv, value); }

        /// <summary>
        /// The points as stored, unsorted.
        /// </summary>
        public double[,] IVRaw => IV;

        /// <summary>
        /// Number of characterization points
        /// </summary>
        public int NumberOfPoints
        {
            get => IV.GetLength(0);
            set
            {
                if (value != NumberOfPoints)
                {
                    ResizeArray(value);
                }
            }
        }

        public IV_T()
        {
            IV = new double[,] { };
        }

        public IV_T(IV_T iv_t)
        {
            this.Temperature = iv_t.Temperature;
            // Independent copy of the points, as in EI_VT.
            this.IV = (double[,])iv_t.IV.Clone();
        }

        /// <summary>
        /// Zero-pads or truncates rows exactly as EI_VT's resize does.
        /// </summary>
        private void ResizeArray(int numberOfPoints)
        {
            const int COLUMN_NUMBER = 2;
            double[,] resizedArray = new double[numberOfPoints, COLUMN_NUMBER];
            for (int row = 0; row < Math.Min(numberOfPoints, IV.GetLength(0)); row++)
            {
                for (int col = 0; col < Math.Min(COLUMN_NUMBER, IV.GetLength(1)); col++)
                {
                    resizedArray[row, col] = IV[row, col];
                }
            }
            IV = resizedArray;
        }

        public static T[] GetColumn<T>(T[,] array, int columnNumber)
        {
            return Enumerable.Range(0, array.GetLength(0))
                    .Select(x => array[x, columnNumber])
                    .ToArray();
        }


        /// <summary>
        /// Same index-permutation and cycle-move sort as in EI_VT.
        /// </summary>
        private static T[,] SortByFirstColumn<T>(T[,] array, IComparer<T> comparer = null)
        {
            var ret = (T[,])array.Clone();
            var indices = new int[ret.GetLength(0)];

            for (int i = 0; i < indices.Length; i++)
                indices[i] = i;

            if (comparer == null)
                comparer = Comparer<T>.Default;

            Array.Sort(indices, (a, b) => comparer.Compare(ret[a, 0], ret[b, 0]));

            var savedRow = new T[ret.GetLength(1)];

            for (int i = 0; i < indices.Length; i++)
            {
                if (indices[i] != i)
                {
                    for (int j = 0; j < savedRow.Length; j++)
                        savedRow[j] = ret[i, j];
                    var index = i;
                    while (true)
                    {
                        var newIndex = indices[index];
                        indices[index] = index;
                        if (newIndex == i)
                            break;
                        for (int j = 0; j < savedRow.Length; j++)
                            ret[index, j] = ret[newIndex, j];
                        index = newIndex;
                    }
                    for (int j = 0; j < savedRow.Length; j++)
                        ret[index, j] = savedRow[j];
                }
            }

            return ret;
        }
    }
}
