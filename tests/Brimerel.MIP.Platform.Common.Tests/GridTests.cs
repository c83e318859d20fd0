/*
 * Tests the grid helpers. BoolArrayToHexMaskConverter encodes a bool grid column by column as
 * space-separated hex masks, stamps detail patterns into cells, and reduces or extracts cells.
 * Snake orders points along movement patterns, and DebugHelp renders areas as text. Grids are
 * indexed by x (column) first and y (row) second; a column's mask sets bit y for each true row.
 * DebugHelpTests sit in the "Console" collection because one test redirects the process-wide
 * Console.Out, so it must not run in parallel with other tests in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Brimerel.MIP.Platform.Common.Tests
{
    public class HexMaskTests
    {
        /// <summary>
        /// Five columns of eight rows whose column masks are 0, 3, 0, 1f and 0.
        /// </summary>
        private static bool[][] Grid()
        {
            // Column 1 has rows 0 and 1 set, giving mask 3; column 3 has rows 0 to 4 set, giving 5
            // bits, 1f.
            bool[][] grid = BoolArrayToHexMaskConverter.CreateArray(5, 8);
            grid[1][0] = grid[1][1] = true;
            for (int row = 0; row < 5; row++)
            {
                grid[3][row] = true;
            }
            return grid;
        }

        [Fact]
        public void EncodesAGridAsMasksAndDecodesItBack()
        {
            // The first number is the 0-based start column, so the empty column 0 is skipped and
            // trailing empty columns are dropped. Passing false keeps them, and the fourth
            // argument false pads each 8-row mask to two digits.
            Assert.Equal(new[] { "1 3 0 1f" }, BoolArrayToHexMaskConverter.BoolArrayToHexMasks(Grid(), 100));
            Assert.Equal(new[] { "1 3 0 1f 0" }, BoolArrayToHexMaskConverter.BoolArrayToHexMasks(Grid(), 100, false));
            Assert.Equal(new[] { "1 03 00 1f" }, BoolArrayToHexMaskConverter.BoolArrayToHexMasks(Grid(), 100, true, false));

            // A limit of 6 characters splits the output. Each chunk carries its own start column,
            // and the empty column 2 at the boundary is not repeated.
            List<string> split = BoolArrayToHexMaskConverter.BoolArrayToHexMasks(Grid(), 6).ToList();
            Assert.Equal(new[] { "1 3", "3 1f" }, split);

            var decoded = new bool[5, 8];
            foreach (string masks in split)
            {
                // Every chunk writes into the same grid, so together they rebuild the original.
                BoolArrayToHexMaskConverter.GetBits(decoded, masks);
            }
            Assert.True(BoolArrayToHexMaskConverter.AreEqual(BoolArrayToHexMaskConverter.ConvertJaggedArrayTo2DArray(Grid()), decoded));

            // With true the grid is cleared first; afterwards only (0, 0), from start 0 mask 1,
            // remains.
            BoolArrayToHexMaskConverter.GetBits(decoded, "0 1", true);
            Assert.Equal(new[] { new Point2D(0, 0) }, BoolArrayToHexMaskConverter.BoolArrayToPointSequence(decoded));
            // An all-false grid produces no strings at all.
            Assert.Empty(BoolArrayToHexMaskConverter.BoolArrayToHexMasks(BoolArrayToHexMaskConverter.CreateArray(2, 4), 100));
        }

        [Fact]
        public void EncodesAGridAsOneStringWithAOneBasedStart()
        {
            // This single-string overload writes the start 1-based, so column 1 appears as 2.
            Assert.Equal("2 3 0 1f", BoolArrayToHexMaskConverter.BoolArrayToHexMasks(Grid(), 100, out bool overflow));
            Assert.False(overflow);

            // When the text cannot fit in 5 characters, the result is empty and overflow is true.
            Assert.Equal(string.Empty, BoolArrayToHexMaskConverter.BoolArrayToHexMasks(Grid(), 5, out overflow));
            Assert.True(overflow);

            // An all-false grid gives "0" here rather than an empty string.
            Assert.Equal("0", BoolArrayToHexMaskConverter.BoolArrayToHexMasks(BoolArrayToHexMaskConverter.CreateArray(2, 4), 100, out overflow));
        }

        [Fact]
        public void EncodesColumnsOfAnyHeight()
        {
            // Rows 0, 4 and 5 give 1 + 16 + 32 = 0x31; found reports whether any row was set.
            Assert.Equal("31", BoolArrayToHexMaskConverter.BoolArrayToColumnMask(new[] { true, false, false, false, true, true }, out bool found));
            Assert.True(found);
            // Leading zeros are trimmed by default; false keeps the full width of two digits for 8
            // rows.
            Assert.Equal("1", BoolArrayToHexMaskConverter.BoolArrayToColumnMask(new[] { true, false, false, false, false, false, false, false }, out found));
            Assert.Equal("01", BoolArrayToHexMaskConverter.BoolArrayToColumnMask(new[] { true, false, false, false, false, false, false, false }, out found, false));
            Assert.Equal("8", BoolArrayToHexMaskConverter.BoolArrayToColumnMask(new[] { false, false, false, true }, out found));
            Assert.Equal("10", BoolArrayToHexMaskConverter.BoolArrayToColumnMask(new[] { false, false, false, false, true }, out found));
            Assert.Equal("0", BoolArrayToHexMaskConverter.BoolArrayToColumnMask(new bool[7], out found));
            Assert.False(found);

            Assert.Equal(new[] { true, false, false, false, true, true, false, false }, BoolArrayToHexMaskConverter.GetBits("31"));
            var column = new bool[1, 3];
            // "F" holds 4 bits, but the column has only 3 rows, so only rows 0 to 2 are set.
            BoolArrayToHexMaskConverter.GetBits(column, 0, "F");
            Assert.Equal(new[] { new Point2D(0, 0), new Point2D(0, 1), new Point2D(0, 2) }, BoolArrayToHexMaskConverter.BoolArrayToPointSequence(column));
        }

        [Fact]
        public void StampsADetailIntoEachCell()
        {
            var detail = new bool[,] { { true, false }, { false, true } };
            // The second point has Z 1 and is left out unless that layer is asked for.
            var points = new[] { new Point(1, 0), new Point(0, 1) { Z = 1 } };

            // Cell (1, 0) of a 2 x 2 grid of 2 x 2 details covers x 2-3 and y 0-1.
            Assert.Equal(new[] { "2 1 2" }, BoolArrayToHexMaskConverter.BoolArrayToHexMasks(detail, 100, points, 2, 2));
            // Layer 1 selects only cell (0, 1), covering x 0-1 and y 2-3. Detail (0,0) becomes
            // (0,2), bit 4, and detail (1,1) becomes (1,3), bit 8.
            Assert.Equal(new[] { "0 4 8" }, BoolArrayToHexMaskConverter.BoolArrayToHexMasks(detail, 100, points, 2, 2, 1));
            // Same content as the layer-0 result, with the start column written 1-based as 3.
            Assert.Equal("3 1 2", BoolArrayToHexMaskConverter.PointSequenceToHexMasks(detail, 100, points, 2, 2, out bool overflow));
            // With 2 × 3 cells of 2 × 2 the grid has 4 columns of 6 rows. Its masks are padded to
            // two digits and the trailing empty columns are kept.
            Assert.Equal("1 01 02 00 00", BoolArrayToHexMaskConverter.PointSequenceToHexMasks(detail, 100, new[] { new Point2D(0, 0) }, 2, 3, out overflow, false, false));

            var frame = new bool[,] { { false, true }, { true, false } };
            // Each true frame element is a cell that receives the detail. Frame (0,1) yields
            // points (0,2) and (1,3), and frame (1,0) yields (2,0) and (3,1), so the masks read 4,
            // 8, 1, 2.
            bool[][] combined = BoolArrayToHexMaskConverter.CombineArrays(frame, detail);
            Assert.Equal(new[] { "0 4 8 1 2" }, BoolArrayToHexMaskConverter.BoolArrayToHexMasks(frame, detail, 100));
            Assert.Equal(4, combined.Length);
            Assert.True(combined[0][2] && combined[1][3] && combined[2][0] && combined[3][1]);
        }

        [Fact]
        public void ReducesAndExtractsCells()
        {
            bool[,] bits = BoolArrayToHexMaskConverter.PointSequenceToBoolArray(new[] { new Point2D(1, 0), new Point2D(3, 2) }, 4, 4);

            // Each 2 × 2 block becomes one cell that is true if any point falls in it: (1,0) goes
            // to (0,0) and (3,2) to (1,1).
            bool[,] reduced = BoolArrayToHexMaskConverter.Reduce(bits, 2, 2);
            Assert.Equal(new[] { new Point2D(0, 0), new Point2D(1, 1) }, BoolArrayToHexMaskConverter.BoolArrayToPointSequence(reduced));
            // A block size that does not divide the grid length throws a plain Exception with this
            // text.
            Assert.Equal("Can not reduce, lenX is not multiple of X", Assert.Throws<Exception>(() => BoolArrayToHexMaskConverter.Reduce(bits, 3, 2)).Message);
            Assert.Equal("Can not reduce, lenY is not multiple of Y", Assert.Throws<Exception>(() => BoolArrayToHexMaskConverter.Reduce(bits, 2, 3)).Message);

            // Cell (1, 1) of size 2 × 2 covers x 2-3 and y 2-3, so point (3, 2) lands at local (1,
            // 0).
            bool[,] cell = BoolArrayToHexMaskConverter.ExtractCell(bits, 1, 1, 2, 2);
            Assert.Equal(new[] { new Point2D(1, 0) }, BoolArrayToHexMaskConverter.BoolArrayToPointSequence(cell));
        }

        [Fact]
        public void ConvertsPointSequencesAndMeasurePoints()
        {
            // Without explicit sizes the grid is one past the largest coordinate on each axis: 4
            // by 3.
            bool[,] grid = BoolArrayToHexMaskConverter.PointSequenceToBoolArray(new[] { new Point2D(3, 1), new Point2D(0, 2) });
            Assert.Equal(4, grid.GetLength(0));
            Assert.Equal(3, grid.GetLength(1));
            // Points come back ordered by x before y.
            Assert.Equal(new[] { new Point2D(0, 2), new Point2D(3, 1) }, BoolArrayToHexMaskConverter.BoolArrayToPointSequence(grid));

            // The point with Z 2 is not on layer 0 and is left out.
            bool[,] layer = BoolArrayToHexMaskConverter.PointSequenceToBoolArray(new[] { new Point(1, 1), new Point(0, 0) { Z = 2 } }, 2, 2);
            Assert.Equal(new[] { new Point2D(1, 1) }, BoolArrayToHexMaskConverter.BoolArrayToPointSequence(layer));

            // 7 / 3 = 2 remainder 1 and 5 / 2 = 2 remainder 1, giving cell (2, 2) and point (1, 1)
            // inside it.
            BoolArrayToHexMaskConverter.ConvertMeasurePointToCellAndPoint(7, 5, 3, 2, out uint cellX, out uint cellY, out uint pointX, out uint pointY);
            Assert.Equal(new uint[] { 2, 2, 1, 1 }, new[] { cellX, cellY, pointX, pointY });
        }
    }

    public class SnakeTests
    {
        [Fact]
        public void OrdersSparsePointsByTheMovement()
        {
            // LeftRightTopDown orders by row, then x; TopDownLeftRight orders by column, then y.
            Assert.Equal(new[] { new Point2D(0, 1), new Point2D(2, 2) },
                Snake.OrderByMovement(Snake.Movement.LeftRightTopDown, new[] { new Point2D(2, 2), new Point2D(0, 1) }));
            Assert.Equal(new[] { new Point2D(0, 2), new Point2D(1, 1), new Point2D(2, 0) },
                Snake.OrderByMovement(Snake.Movement.TopDownLeftRight, new[] { new Point2D(2, 0), new Point2D(1, 1), new Point2D(0, 2) }));
            // A repeated point is returned once.
            Assert.Equal(new[] { new Point2D(1, 1) }, Snake.OrderByMovement(Snake.Movement.LeftRightTopDown, new[] { new Point2D(1, 1), new Point2D(1, 1) }));
        }

        [Fact]
        public void WalksTheGridInEachDirection()
        {
            var wide = new bool[3, 2] { { true, true }, { true, true }, { true, true } };
            var tall = new bool[2, 3] { { true, true, true }, { true, true, true } };

            // wide is 3 columns by 2 rows. The alternating walk goes right along row 0 and back
            // left along row 1, while RightLeftTopDown starts every row from the right.
            Assert.Equal(new[] { new Point2D(0, 0), new Point2D(1, 0), new Point2D(2, 0), new Point2D(2, 1), new Point2D(1, 1), new Point2D(0, 1) },
                Snake.OrderByMovement(Snake.Movement.LeftRightAlternatingTopDown, wide));
            Assert.Equal(new[] { new Point2D(2, 0), new Point2D(1, 0), new Point2D(0, 0), new Point2D(2, 1), new Point2D(1, 1), new Point2D(0, 1) },
                Snake.OrderByMovement(Snake.Movement.RightLeftTopDown, wide));
            // Column 0 of tall is walked bottom to top, then column 1 top to bottom.
            Assert.Equal(new[] { new Point2D(0, 2), new Point2D(0, 1), new Point2D(0, 0), new Point2D(1, 0), new Point2D(1, 1), new Point2D(1, 2) },
                Snake.OrderByMovement(Snake.Movement.DownTopAlternatingLeftRight, tall));
            // With 2 only (2,0) and (1,0) come back, the start of the walk along row 0 from the
            // right.
            Assert.Equal(new[] { new Point2D(2, 0), new Point2D(1, 0) },
                Snake.OrderByMovement(Snake.Movement.RightLeftAlternatingTopDown, wide, 2));
        }
    }

    [Collection("Console")]
    public class DebugHelpTests
    {
        /// <summary>
        /// Expected texts use the platform newline, because the output is built with it.
        /// </summary>
        private static readonly string NL = Environment.NewLine;

        [Fact]
        public void FormatsAreasAsText()
        {
            Assert.Equal("(area definition is null)", DebugHelp.FormatAreaToString(null));
            Assert.Equal("(No wells in area)", DebugHelp.FormatAreaToString(new Point2D[0]));
            // Points are listed ordered by x, each as " [x,y]".
            Assert.Equal(" [0,2] [1,0]", DebugHelp.FormatAreaToString(new[] { new Point2D(1, 0), new Point2D(0, 2) }));
        }

        [Fact]
        public void VisualizesAreasOfPointsAndPlates()
        {
            // The header row labels columns, and each following row starts with its y label. "[x]
            // " marks a point, so (1,0) sits in row 00 under column 01.
            string grid = "[  ][00][01]" + NL + "[00][ ] [x] " + NL + "[01][x] [ ] " + NL;
            Assert.Equal(grid, DebugHelp.VisualizeArea(new[] { new Point2D(1, 0), new Point2D(0, 1) }));
            Assert.Equal("(Area selection is empty)", DebugHelp.VisualizeArea(new Point2D[0]));

            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            var area = new[]
            {
                new PointGuid { Id = first, X = 1, Y = 0 },
                new PointGuid { Id = first, X = 0, Y = 1 },
                new PointGuid { Id = second, X = 0, Y = 0 }
            };
            var dimensions = new Dictionary<Guid, Tuple<uint, uint>> { { first, Tuple.Create(2u, 2u) }, { second, Tuple.Create(1u, 1u) } };

            // Plates are numbered from 1 in the order of the Guid list. Each grid is sized from
            // the dimensions dictionary, and each section ends with blank lines.
            Assert.Equal("Plate 1:" + NL + grid + NL + NL + "Plate 2:" + NL + "[  ][00]" + NL + "[00][x] " + NL + NL + NL,
                DebugHelp.VisualizeArea(area, new[] { first, second }, dimensions));
            Assert.Equal("( no plates, no well locations in area definition )", DebugHelp.VisualizeArea(new PointGuid[0], null, dimensions));
            Assert.Equal("( no plates )", DebugHelp.VisualizeArea(area, new Guid[0], dimensions));
        }

        [Fact]
        public void FormatsBoolArrays()
        {
            // A one-dimensional array is shown as a single column with one row per element.
            Assert.Equal("[  ][00]" + NL + "[00][x] " + NL + "[01][ ] " + NL, DebugHelp.FormatBoolArray(new[] { true, false }));
            Assert.Equal("[  ][00][01]" + NL + "[00][ ] [x] " + NL, DebugHelp.FormatBoolArray(new bool[,] { { false }, { true } }));
        }

        [Fact]
        public void ShowsTheArrayAndTheBuffersOnTheConsole()
        {
            // Console.Out is restored in finally so later tests write to the real console even if
            // ShowDebug2D throws.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                DebugHelp.ShowDebug2D(new[] { new[] { true }, new[] { false } }, new[] { "0 1", "1 0" });
            }
            finally
            {
                Console.SetOut(console);
            }

            // The grid comes first, then a blank line, then each buffer on its own line.
            Assert.Equal("[  ][00][01]" + NL + "[00][x] [ ] " + NL + NL + "0 1" + NL + "1 0" + NL, output.ToString());
        }
    }
}
