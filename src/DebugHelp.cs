/*
 * Renders sets of well positions and boolean grids as text for debugging, with X as the column and
 * Y as the row. The plate overload of VisualizeArea keeps the points of one plate Id and passes
 * them to the Point2D overload, which fills a bool grid indexed [column,row] and prints it. The
 * FormatBoolArray overloads convert their input to jagged column arrays and print the same
 * header-plus-rows layout. ShowDebug2D writes such a grid and extra lines to the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Brimerel.MIP.Platform.Common
{
    public static class DebugHelp
    {
        /// <summary>
        /// Lists points sorted by X, then Y, each with a leading space, so (2,0) and (0,1) give "
        /// [0,1] [2,0]".
        /// </summary>
        public static string FormatAreaToString(IEnumerable<Point2D> area)
        {
            if (area == null)
            {
                return "(area definition is null)";
            }

            if (area.Count() == 0)
            {
                return "(No wells in area)";
            }

            StringBuilder builder = new StringBuilder();
            foreach (Point2D point2D in area.OrderBy(x => x.X).ThenBy(y => y.Y))
            {
                builder.AppendFormat(" [{0},{1}]", point2D.X, point2D.Y);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Each plate needs an entry in dimensions, read as (columns, rows). Plates are labelled
        /// from 1 in enumeration order, not by Guid.
        /// </summary>
        public static string VisualizeArea(IEnumerable<PointGuid> area,
                                           IEnumerable<Guid> plates,
                                           IDictionary<Guid, Tuple<uint, uint>> dimensions)
        {
            StringBuilder builder = new StringBuilder();
            if (plates == null || plates.Count() == 0)
            {
                builder.Append("( ");
                builder.Append("no plates");

                // The area note is added only when plates are missing too; with plates but no
                // points, each plate prints as an empty selection.
                if (area == null || area.Count() == 0)
                {
                    builder.Append(", ");
                    builder.Append("no well locations in area definition");
                }
                builder.Append(" )");
            }
            else
            {
                int i = 1;
                foreach (Guid plate in plates)
                {
                    builder.AppendLine(string.Format("Plate {0}:", i++));
                    builder.AppendLine(VisualizeArea(area, plate, dimensions[plate].Item1, dimensions[plate].Item2));
                    builder.AppendLine();
                }
            }
            return builder.ToString();
        }

        public static string VisualizeArea(IEnumerable<PointGuid> area,
                                           Guid plate,
                                           uint columns = 0,
                                           uint rows = 0)
        {
            // Only points whose Id matches the plate are kept; 0 for columns or rows lets the next
            // overload size the grid from those points.
            IEnumerable<Point2D> p2d = from p in area where p.Id == plate select new Point2D(p.X, p.Y);
            return VisualizeArea(p2d, columns, rows);
        }

        public static string VisualizeArea(IEnumerable<Point2D> area,
                                           uint columns = 0,
                                           uint rows = 0)
        {
            StringBuilder builder = new StringBuilder();
            if ((area != null) && (area.Count() > 0))
            {
                // Zero means size to fit: points (0,0) and (3,1) give 4 columns and 2 rows.
                // Explicit sizes must cover every point, or writing into fields throws
                // IndexOutOfRangeException.
                if (columns == 0)
                {
                    columns = (uint)(from a in area select a.X).Max() + 1;
                }
                if (rows == 0)
                {
                    rows = (uint)(from a in area select a.Y).Max() + 1;
                }

                bool[,] fields = new bool[columns,rows];

                foreach (Point2D point2D in area)
                {
                    fields[point2D.X,point2D.Y] = true;
                }

                // The output is a header of column numbers followed by one line per row, e.g. "[
                // ][00][01]" then "[00][x] [ ] "; numbers above 99 widen their cell and shift the
                // alignment.
                builder.Append("[  ]");
                for (uint x = 0; x < columns; x++)
                {
                    builder.Append(string.Format("[{0:d2}]",x));
                }
                builder.AppendLine();
                for (uint y = 0; y < rows; y++)
                {
                    builder.Append(string.Format("[{0:d2}]",y));
                    for (uint x = 0; x < columns; x++)
                    {
                        if (fields[x, y])
                        {
                            builder.Append("[x] ");
                        }
                        else
                        {
                            builder.Append("[ ] ");
                        }
                    }
                    builder.AppendLine();
                }
            }
            else
            {
                builder.Append("(Area selection is empty)");
            }

            return builder.ToString();
        }

        /// <summary>
        /// A single array becomes one column, so each element is printed on its own row.
        /// </summary>
        public static string FormatBoolArray(bool[] array)
        {
            return DebugHelp.FormatBoolArray(new bool[][] { array });
        }

        /// <summary>
        /// The first dimension is taken as columns and the second as rows, matching the
        /// [column][row] layout of the jagged overload.
        /// </summary>
        public static string FormatBoolArray(bool[,] boolArray)
        {
            int numColumns = boolArray.GetLength(0);
            int numRows = boolArray.GetLength(1);

            bool[][] converted = new bool[numColumns][];

            for (int column = 0; column < numColumns; column++)
            {
                converted[column] = new bool[numRows];
                for (int row = 0; row < numRows; row++)
                {
                    converted[column][row] = boolArray[column, row];
                }
            }

            return DebugHelp.FormatBoolArray(converted);
        }

        /// <summary>
        /// The outer index is the column and the inner index is the row. The row count comes from
        /// the first column, so an empty outer array throws, and every column must be at least that
        /// long.
        /// </summary>
        public static string FormatBoolArray(bool[][] boolArray)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("[  ]");

            int numColumns = boolArray.Length;

            for (int i = 0; i < numColumns; i++)
            {
                builder.Append(string.Format("[{0:d2}]", i));
            }

            builder.AppendLine(string.Empty);

            int numRows = boolArray[0].Length;

            for (int r = 0; r < numRows; r++)
            {
                builder.Append(string.Format("[{0:d2}]", r));

                for (int c = 0; c < numColumns; c++)
                {
                    if (boolArray[c][r])
                    {
                        builder.Append("[x] ");
                    }
                    else
                    {
                        builder.Append("[ ] ");
                    }
                }

                builder.AppendLine();
            }

            return builder.ToString();
        }

        /// <summary>
        /// Prints the grid, then each string of buffers on its own line.
        /// </summary>
        public static void ShowDebug2D(bool[][] array, IEnumerable<string> buffers)
        {
            Console.WriteLine(FormatBoolArray(array));
            foreach (string arrayAsString in buffers)
            {
                Console.WriteLine(arrayAsString);
            }
        }
    }
}
