/*
 * Converts boolean grids to compact hex text masks and back; each grid column becomes one hex
 * string whose least significant bit is the column's first element. Point sequences or a frame
 * grid are first expanded into a larger jagged grid by stamping a detail tile at scaled offsets.
 * The BoolArrayToHexMasks overloads then encode that grid column by column through
 * BoolArrayToColumnMask and GetMask. The GetBits overloads fill a bool[,] back from a start column
 * and space-separated masks. The other static helpers compare, reshape, reduce or extract grids
 * and convert grids to point lists and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Brimerel.MIP.Platform.Common
{
    public static class BoolArrayToHexMaskConverter
    {
        /// <summary>
        /// This function converts a position of a measure point
        /// </summary>
        /// <param name="measurePointX">Position of the measure point in X</param>
        /// <param name="measurePointY">Position of the measure point in Y</param>
        /// <param name="numberOfCellPointsX">Total number of points in a cell in X</param>
        /// <param name="numberOfCellPointsY">Total number of points in a cell in Y</param>
        public static void ConvertMeasurePointToCellAndPoint(uint measurePointX, uint measurePointY,
            uint numberOfCellPointsX, uint numberOfCellPointsY,
            out uint cellX, out uint cellY, out uint pointX, out uint pointY)
        {
            // Integer division gives the cell and the remainder gives the point inside it. For
            // example, measure point 10 with 4 points per cell gives cell 2, point 2. A cell size
            // of zero throws DivideByZeroException.
            cellX = measurePointX / numberOfCellPointsX;
            cellY = measurePointY / numberOfCellPointsY;
            pointX = measurePointX % numberOfCellPointsX;
            pointY = measurePointY % numberOfCellPointsY;
        }

        /// <summary>
        /// Reads the column from its highest index down, emitting the most significant hex digit
        /// first, so the result is the column read as a binary number with element i worth 2^i.
        /// Example: six elements with indices 1 and 5 set give "22" (0x22 = 2 + 32). found is true
        /// when any element is set. With suppressLeadingZeros, leading "0" digits are dropped, an
        /// all-false column gives "0" and an empty column gives an empty string.
        /// </summary>
        public static string BoolArrayToColumnMask(bool[] column, out bool found, bool suppressLeadingZeros = true)
        {
            StringBuilder sb = new StringBuilder();
            string theNum = string.Empty;
            int theCount = column.Length - 1;
            // A length that is not a multiple of four leaves one to three top elements, which form
            // a first, partial digit padded with false high bits. For length 6, (6-1)&3 is 1, so
            // elements 4 and 5 form that digit and theCount drops to 3. For a multiple of four the
            // remainder is 3, no branch runs and theNum stays empty.
            if ((theCount & 3) == 0)
            {
                theNum = GetMask(new bool[] { column[theCount], false, false, false });
                theCount--;
            }
            else if ((theCount & 3) == 1)
            {
                theNum = GetMask(new bool[] { column[theCount - 1], column[theCount], false, false });
                theCount -= 2;
            }
            else if ((theCount & 3) == 2)
            {
                theNum = GetMask(new bool[] { column[theCount - 2], column[theCount - 1], column[theCount], false });
                theCount -= 3;
            }

            if (!string.IsNullOrEmpty(theNum) && theNum != "0")
            {
                found = true;
            }
            else
            {
                found = false;
            }

            if (found || !suppressLeadingZeros)
            {
                sb.Append(theNum);
            }

            // When the loop starts, theCount is three below a multiple of four, or -1. Each pass
            // takes elements theCount-3 to theCount as one digit, and the loop ends at -1 once
            // element 0 has been used.
            while (theCount > 0)
            {
                theNum = GetMask(new bool[] { column[theCount - 3], column[theCount - 2], column[theCount - 1], column[theCount] });
                if (!found && theNum != "0")
                {
                    found = true;
                }
                if (found || !suppressLeadingZeros)
                {
                    sb.Append(theNum);
                }
                theCount -= 4;
            }

            // When nothing is set and zeros are suppressed, the last digit computed is emitted,
            // which is "0" for any non-empty column, so the column still yields one digit.
            if (!found & suppressLeadingZeros)
            {
                sb.Append(theNum);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Keeps only points whose Z equals z and passes their X and Y on to the Point2D overload.
        /// </summary>
        public static IEnumerable<string> BoolArrayToHexMasks(
            bool[,] detailArray, uint maxBufferSize,
            IEnumerable<Point> points,
            uint columns, uint rows,
            int z = 0,
            bool truncateTrailingZeroMasks = true,
            bool suppressLeadingZeros = true)
        {
            var point2Ds = points
                .Where(p => p.Z == z)
                .Select(s => new Point2D(s.X, s.Y));

            return BoolArrayToHexMasks(detailArray, maxBufferSize,
                point2Ds, columns, rows, truncateTrailingZeroMasks, suppressLeadingZeros);
        }

        /// <summary>
        /// Builds a grid of columns*Dx by rows*Dy elements and stamps detailArray at (Dx*X, Dy*Y)
        /// for each point; grid cells with no point stay false. Example: a 2x3 detail with columns
        /// 4 and rows 5 gives an 8x15 grid, and point (1, 2) fills columns 2-3 and rows 6-8. A
        /// point outside columns by rows throws IndexOutOfRangeException from CopyArray.
        /// </summary>
        public static IEnumerable<string> BoolArrayToHexMasks(
            bool[,] detailArray, uint maxBufferSize,
            IEnumerable<Point2D> points,
            uint columns, uint rows, bool truncateTrailingZeroMasks = true, bool suppressLeadingZeros = true)
        {
            int Dx = detailArray.GetLength(0);
            int Dy = detailArray.GetLength(1);
            long Lx = columns * Dx;
            long Ly = rows * Dy;

            var detailsArray = BoolArrayToHexMaskConverter.CreateArray((int)Lx, (int)Ly);
            foreach (var point in points)
            {
                BoolArrayToHexMaskConverter.CopyArray(detailsArray, Dx * point.X, Dy * point.Y, detailArray);
            }

            return BoolArrayToHexMasks(detailsArray, maxBufferSize, truncateTrailingZeroMasks, suppressLeadingZeros);
        }

        public static string PointSequenceToHexMasks(
            bool[,] detailArray, uint maxBufferSize,
            IEnumerable<Point> points,
            uint columns, uint rows,
            out bool bufferOverFlow,
            int z = 0,
            bool truncateTrailingZeroMasks = true,
            bool suppressLeadingZeros = true)
        {
            var point2Ds = points
                .Where(p => p.Z == z)
                .Select(s => new Point2D(s.X, s.Y));

            return PointSequenceToHexMasks(detailArray, maxBufferSize,
                point2Ds, columns, rows, out bufferOverFlow, truncateTrailingZeroMasks, suppressLeadingZeros);
        }

        /// <summary>
        /// Expands the points the same way as the Point2D BoolArrayToHexMasks overload, but sends
        /// the grid to the single-string encoder. The result is therefore one string, or on
        /// overflow an empty string with bufferOverFlow set.
        /// </summary>
        public static string PointSequenceToHexMasks(
            bool[,] detailArray, uint maxBufferSize,
            IEnumerable<Point2D> points,
            uint columns, uint rows,
            out bool bufferOverFlow,
            bool truncateTrailingZeroMasks = true,
            bool suppressLeadingZeros = true)
        {
            int Dx = detailArray.GetLength(0);
            int Dy = detailArray.GetLength(1);
            long Lx = columns * Dx;
            long Ly = rows * Dy;

            var detailsArray = BoolArrayToHexMaskConverter.CreateArray((int)Lx, (int)Ly);
            foreach (var point in points)
            {
                BoolArrayToHexMaskConverter.CopyArray(detailsArray, Dx * point.X, Dy * point.Y, detailArray);
            }

            // The single-string overload takes suppressLeadingZeros before
            // truncateTrailingZeroMasks, the reverse of this method's parameter order.
            return BoolArrayToHexMasks(detailsArray, maxBufferSize, out bufferOverFlow, suppressLeadingZeros, truncateTrailingZeroMasks);
        }

        /// <summary>
        /// Stamps detailArray into every true cell of frameArray before encoding; CombineArrays
        /// sets the grid size.
        /// </summary>
        public static IEnumerable<string> BoolArrayToHexMasks(
            bool[,] frameArray, bool[,] detailArray, uint maxBufferSize,
            bool truncateTrailingZeroMasks = true, bool suppressLeadingZeros = true)
        {
            return BoolArrayToHexMasks(CombineArrays(frameArray, detailArray), maxBufferSize,
                truncateTrailingZeroMasks, suppressLeadingZeros);
        }

        /// <summary>
        /// Encodes all columns into one string: the one-based index of the first column with a set
        /// bit, then a space and a mask for each column from there on. Example: columns giving "0",
        /// "3", "0", "1", "0" produce "2 3 0 1". A grid with no set bit gives "0". If the text is
        /// longer than maxBufferSize, the result is empty and bufferOverflow is true.
        /// </summary>
        public static string BoolArrayToHexMasks(bool[][] boolArray, uint maxBufferSize, out bool bufferOverflow, bool suppressLeadingZeros = true, bool truncateTrailingZeroMasks = true)
        {
            bufferOverflow = false;
            int startMask = -1;

            StringBuilder cellBlock = new StringBuilder();
            StringBuilder trailingZeros = new StringBuilder();

            for (int i = 0; i < boolArray.Length; i++)
            {
                bool found;
                string columnMask = BoolArrayToColumnMask(boolArray[i], out found, suppressLeadingZeros);
                if (found && startMask == -1)
                {
                    startMask = i;
                }

                if (startMask != -1)
                {
                    // Empty columns inside the range are kept as " 0". They are buffered, so empty
                    // columns after the last set one are dropped unless truncation is off.
                    string block = string.Format(" {0}", columnMask);
                    if (found || !truncateTrailingZeroMasks)
                    {
                        cellBlock.Append(trailingZeros);
                        trailingZeros.Clear();
                        cellBlock.Append(block);
                        if (cellBlock.Length > maxBufferSize)
                        {
                            // Stops scanning once the accumulated masks alone pass the limit; the
                            // length check below then reports overflow, since the prefix only
                            // makes the result longer.
                            break;
                        }
                    }
                    else
                    {
                        trailingZeros.Append(block);
                    }
                }
            }

            // startMask + 1 makes the start column one-based, and -1 (nothing set) becomes 0.
            string result = string.Format("{0}{1}", startMask + 1, cellBlock);
            if (result.Length > maxBufferSize)
            {
                bufferOverflow = true;
                result = string.Empty;
            }
            else
            {
                bufferOverflow = false;
            }

            return result;
        }

        /// <summary>
        /// Splits the encoding into several strings, each a zero-based start column followed by
        /// space-separated masks, so GetBits(bool[,], string) reads the number directly as a column
        /// index. No set bit gives an empty list. Empty columns between set ones are kept, and with
        /// truncation on, empty columns after a segment's last set column are dropped.
        /// </summary>
        public static IEnumerable<string> BoolArrayToHexMasks(bool[][] boolArray, uint maxBufferSize, bool truncateTrailingZeroMasks = true, bool suppressLeadingZeros = true)
        {
            List<string> result = new List<string>();
            bool overflow = false;
            int startMask = -1;

            StringBuilder cellBlock = new StringBuilder();
            StringBuilder trailingZeros = new StringBuilder();

            for (int i = 0; i < boolArray.Length; i++)
            {
                bool found;
                string columnMask = BoolArrayToColumnMask(boolArray[i], out found, suppressLeadingZeros);
                if (found && startMask == -1)
                {
                    startMask = i;
                }

                if (startMask != -1)
                {
                    string block = string.Format(" {0}", columnMask);
                    if (found || !truncateTrailingZeroMasks)
                    {
                        if (trailingZeros.Length > 0)
                        {
                            cellBlock.Append(trailingZeros);
                            trailingZeros.Clear();
                        }
                        cellBlock.Append(block);
                    }
                    else
                    {
                        trailingZeros.Append(block);
                    }

                    // When the estimated length, which includes the current block, passes
                    // maxBufferSize, the segment is closed below with this column as its last. The
                    // next segment starts at the next column with a set bit.
                    if (startMask.ToString().Length + cellBlock.Length + trailingZeros.Length + block.Length > maxBufferSize)
                    {
                        overflow = true;
                    }
                }

                // A segment is also closed at the last column. Pending trailing zeros are
                // discarded and the state is reset, so the next set column opens a new start
                // index.
                if (overflow || i == boolArray.Length - 1)
                {
                    if (cellBlock.Length > 0)
                    {
                        string cellMasks = string.Format("{0}{1}", startMask, cellBlock);
                        result.Add(cellMasks);

                        cellBlock.Clear();
                        trailingZeros.Clear();
                        startMask = -1;
                        overflow = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The result has dx1*dx2 columns and dy1*dy2 rows. Each frame cell maps to one
        /// detail-sized block, which gets a copy of detailArray when the frame cell is true and
        /// stays false otherwise. Example: a 2x2 frame and a 3x4 detail give a 6x8 grid, and frame
        /// cell (1, 0) fills columns 3-5 and rows 0-3.
        /// </summary>
        public static bool[][] CombineArrays(bool[,] frameArray, bool[,] detailArray)
        {
            int dx1 = frameArray.GetLength(0);
            int dy1 = frameArray.GetLength(1);
            int dx2 = detailArray.GetLength(0);
            int dy2 = detailArray.GetLength(1);
            int Lx = dx1 * dx2;
            int Ly = dy1 * dy2;

            bool[][] result = CreateArray(Lx, Ly);

            for (int i = 0; i < dx1; i++)
            {
                for (int j = 0; j < dy1; j++)
                {
                    if (frameArray[i, j] == true)
                    {
                        CopyArray(result, dx2 * i, dy2 * j, detailArray);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes source into target with source[0, 0] at (x, y). False values are written too, so
        /// an overlapping earlier copy is overwritten. Any part past the target's bounds throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static void CopyArray(bool[][] target, int x, int y, bool[,] source)
        {
            int Dx = source.GetLength(0);
            int Dy = source.GetLength(1);

            for (int i = 0; i < Dx; i++)
            {
                for (int j = 0; j < Dy; j++)
                {
                    target[x + i][y + j] = source[i, j];
                }
            }
        }

        public static void CopyArray(bool[,] target, int x, int y, bool[,] source)
        {
            int Dx = source.GetLength(0);
            int Dy = source.GetLength(1);

            for (int i = 0; i < Dx; i++)
            {
                for (int j = 0; j < Dy; j++)
                {
                    target[x + i, y + j] = source[i, j];
                }
            }
        }

        /// <summary>
        /// The outer index is the column and each inner array holds one column's rows, the layout
        /// the mask encoders walk column by column.
        /// </summary>
        public static bool[][] CreateArray(int columns, int rows)
        {
            var result = new bool[columns][];
            for (int i = 0; i < result.GetLength(0); i++)
            {
                result[i] = new bool[rows];
            }

            return result;
        }

        /// <summary>
        /// The arrays are equal only when both dimensions match and every element matches; the two
        /// checks below together reject any pair that differs.
        /// </summary>
        public static bool AreEqual(bool[,] arr1, bool[,] arr2)
        {
            if (arr1.GetLength(0) != arr2.GetLength(0))
            {
                return false;
            }
            if (arr1.GetLength(1) != arr2.GetLength(1))
            {
                return false;
            }

            for (int i = 0; i < arr1.GetLength(0); i++)
            {
                for (int j = 0; j < arr1.GetLength(1); j++)
                {
                    if (arr1[i, j] && !arr2[i, j])
                    {
                        return false;
                    }
                    if (!arr1[i, j] && arr2[i, j])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public static bool AreEqual(bool[] arr1, bool[] arr2)
        {
            if (arr1.Length != arr2.Length)
            {
                return false;
            }

            for (int i = 0; i < arr1.Length; i++)
            {
                if (arr1[i] && !arr2[i])
                {
                    return false;
                }
                if (!arr1[i] && arr2[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The second dimension is the length of the longest inner array; shorter inner arrays
        /// leave their remaining elements false.
        /// </summary>
        public static bool[,] ConvertJaggedArrayTo2DArray(bool[][] source)
        {
            int maxLen = source.Length;
            int maxWidth = 0;
            bool[,] array;
            for (int i = 0; i < maxLen; i++)
                if (source[i].Length > maxWidth)
                    maxWidth = source[i].Length;
            array = new bool[maxLen, maxWidth];
            for (int i = 0; i < maxLen; i++)
            {
                bool[] temp = source[i];
                for (int j = 0; j < temp.Length; j++)
                    array[i, j] = source[i][j];
            }
            return array;
        }

        /// <summary>
        /// Returns the mask (as hex string) representing the four array members.
        /// The first member as least significant bit, the forth member as most significant bit.
        /// </summary>
        public static string GetMask(bool[] bits)
        {
            ushort digit = 0;
            if (bits[3]) digit |= 8;
            if (bits[2]) digit |= 4;
            if (bits[1]) digit |= 2;
            if (bits[0]) digit |= 1;

            // Base 16 gives one lowercase digit from 0 to f; elements past index 3 are ignored,
            // and fewer than four throw.
            return Convert.ToString(digit, 16);
        }

        /// <summary>
        /// The part before the first space is the start column,
        /// the following parts are the column masks.
        /// </summary>
        public static void GetBits(bool[,] bits, string masks, bool clear = false)
        {
            // The text before the first space is the start column; without a space, IndexOf
            // returns -1 and Substring throws.
            int i = masks.IndexOf(' ');
            int startColumn = Convert.ToInt32(masks.Substring(0, i));
            GetBits(bits, startColumn, masks.Substring(i + 1), clear);
        }

        /// <summary>
        /// Without clear, bits are only ever set, so the masks are merged with whatever the array
        /// already holds. Successive masks go to startColumn, startColumn + 1 and so on.
        /// </summary>
        public static void GetBits(bool[,] bits, int startColumn, string masks, bool clear = false)
        {
            if (clear)
            {
                Clear(bits);
            }

            string[] columnMasks = masks.Split(' ');
            int currentColumn = startColumn;
            foreach (var columnMask in columnMasks)
            {
                GetBits(bits, currentColumn, columnMask);
                currentColumn = currentColumn + 1;
            }
        }

        /// <summary>
        /// Takes a hex mask and sets the bits of the given column.
        /// Each character of the mask will be converted into four boolean values.
        /// The last character of the input string will be converted into the
        /// first four values of the column and so on.
        /// The input must not contain a start column number, only a mask.
        /// </summary>
        public static void GetBits(bool[,] bits, int column, string mask)
        {
            // Works from the last character, so each character fills the next four rows; for
            // example, "a2" sets rows 1, 5 and 7. A non-hex character makes Convert.ToUInt16 throw
            // FormatException.
            char[] chars = mask.ToCharArray();
            int index = 0;
            for (int i = chars.Length - 1; i >= 0; i--)
            {
                UInt16 digit = Convert.ToUInt16(new string(chars[i], 1), 16);
                if ((digit & 1) == 1)
                {
                    bits[column, index] = true;
                }
                index++;

                // The 2, 4 and 8 bits are skipped when their row lies past the end of the column,
                // so the padding bits of a partial top digit are not written.
                if ((digit & 2) == 2 && index < bits.GetLength(1))
                {
                    bits[column, index] = true;
                }
                index++;

                if ((digit & 4) == 4 && index < bits.GetLength(1))
                {
                    bits[column, index] = true;
                }
                index++;

                if ((digit & 8) == 8 && index < bits.GetLength(1))
                {
                    bits[column, index] = true;
                }
                index++;
            }
        }

        public static void Clear(bool[,] bits)
        {
            for (int x = 0; x < bits.GetLength(0); x++)
            {
                for (int y = 0; y < bits.GetLength(1); y++)
                {
                    bits[x, y] = false;
                }
            }
        }

        /// <summary>
        /// Returns four elements per character, last character first, so the length is always a
        /// multiple of four even when the encoded column was shorter. For example, "1f" sets
        /// elements 0 to 4.
        /// </summary>
        public static bool[] GetBits(string mask)
        {
            char[] chars = mask.ToCharArray();
            int maskCount = chars.Length;
            bool[] result = new bool[4 * maskCount];
            int index = 0;
            for (int i = maskCount - 1; i >= 0; i--)
            {
                bool[] masks = GetBits(chars[i]);
                for (int j = 0; j < 4; j++)
                {
                    result[index++] = masks[j];
                }
            }

            return result;
        }

        public static bool[] GetBits(char mask)
        {
            UInt32 digit = Convert.ToUInt32(new string(mask, 1), 16);
            bool[] result = new bool[4];

            if ((digit & 1) == 1)
            {
                result[0] = true;
            }
            if ((digit & 2) == 2)
            {
                result[1] = true;
            }
            if ((digit & 4) == 4)
            {
                result[2] = true;
            }
            if ((digit & 8) == 8)
            {
                result[3] = true;
            }

            return result;
        }

        /// <summary>
        /// Shrinks the grid by blocks of x by y, and each output cell is true when any element of
        /// its block is true. Example: a 6x4 grid with x = 3 and y = 2 gives a 2x2 grid. A zero x
        /// or y throws DivideByZeroException at the modulo check.
        /// </summary>
        public static bool[,] Reduce(bool[,] bits, int x, int y)
        {
            int lx = bits.GetLength(0);
            int ly = bits.GetLength(1);
            if (lx % x != 0)
            {
                throw new Exception("Can not reduce, lenX is not multiple of X");
            }
            if (ly % y != 0)
            {
                throw new Exception("Can not reduce, lenY is not multiple of Y");
            }

            int maskLenX = lx / x;
            int maskLenY = ly / y;
            bool[,] mask = new bool[maskLenX, maskLenY];
            for (int i = 0; i < maskLenX; i++)
            {
                for (int j = 0; j < maskLenY; j++)
                {
                    bool[,] cell = ExtractCell(bits, i, j, x, y);
                    mask[i, j] = Reduce(cell);
                }
            }

            return mask;
        }

        /// <summary>
        /// Copies the dx by dy rectangle whose corner is (x, y); a rectangle that runs past the
        /// edge throws IndexOutOfRangeException.
        /// </summary>
        public static bool[,] Extract(bool[,] bits, int x, int y, int dx, int dy)
        {
            var result = new bool[dx, dy];

            for (int i = 0; i < dx; i++)
            {
                for (int j = 0; j < dy; j++)
                {
                    result[i, j] = bits[x + i, y + j];
                }
            }
            return result;
        }

        /// <summary>
        /// x and y count cells rather than elements, so cell (2, 1) with 3x2 cells starts at
        /// element (6, 2).
        /// </summary>
        public static bool[,] ExtractCell(bool[,] bits, int x, int y, int dx, int dy)
        {
            int sx = x * dx;
            int sy = y * dy;

            return Extract(bits, sx, sy, dx, dy);
        }

        /// <summary>
        /// Returns true if one member of the array is true
        /// </summary>
        public static bool Reduce(bool[,] bits)
        {
            for (int i = 0; i < bits.GetLength(0); i++)
            {
                for (int j = 0; j < bits.GetLength(1); j++)
                {
                    if (bits[i, j])
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only points whose Z equals z are marked; all others are dropped.
        /// </summary>
        public static bool[,] PointSequenceToBoolArray(IEnumerable<Point> points, uint columns, uint rows, uint z = 0)
        {
            var point2Ds = points
                .Where(p => p.Z == z)
                .Select(p => new Point2D(p.X, p.Y));

            return PointSequenceToBoolArray(point2Ds, columns, rows);
        }

        /// <summary>
        /// Duplicate points set the same element again. A point outside columns by rows throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static bool[,] PointSequenceToBoolArray(IEnumerable<Point2D> points, uint columns, uint rows)
        {
            var pointsArray = new bool[columns, rows];

            foreach (var point in points)
            {
                pointsArray[point.X, point.Y] = true;
            }

            return pointsArray;
        }

        /// <summary>
        /// Sizes the grid as the largest X plus one by the largest Y plus one, so the grid just
        /// fits the points. An empty sequence makes Max throw InvalidOperationException. The
        /// sequence is enumerated three times.
        /// </summary>
        public static bool[,] PointSequenceToBoolArray(IEnumerable<Point2D> points)
        {
            var columns = (uint)points.Select(p => p.X).Max() + 1;
            var rows = (uint)points.Select(p => p.Y).Max() + 1;

            return PointSequenceToBoolArray(points, columns, rows);
        }

        /// <summary>
        /// Lists set elements column by column, with rows ascending within each column, which
        /// reverses PointSequenceToBoolArray for the set cells.
        /// </summary>
        public static IEnumerable<Point2D> BoolArrayToPointSequence(bool[,] grid)
        {
            List<Point2D> frames = new List<Point2D>();
            int columns = grid.GetLength(0);
            int rows = grid.GetLength(1);
            for (int i = 0; i < columns; i++)
            {
                for (int j = 0; j < rows; j++)
                {
                    if (grid[i, j])
                    {
                        frames.Add(new Point2D(i, j));
                    }
                }
            }

            return frames;
        }
    }
}
