/*
 * Lists the set cells of a boolean grid in the order a chosen walk visits them. A walk runs along
 * rows or along columns, and at each edge it steps to the next row or column. For the alternating
 * movements it also reverses direction, so the path zigzags. InitSnake fixes the starting corner,
 * the step on each axis and whether the inner step flips. OrderByMovement then steps cell by cell,
 * using IsHorizontal and IsVertical to pick the inner axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimerel.MIP.Platform.Common
{
    public static class Snake
    {
        /// <summary>
        /// The first part of each name is the inner walk and the last part the outer step; in code,
        /// row index 0 is the top and column index 0 the left.
        /// </summary>
        public enum Movement
        {
            NotSupported,
            LeftRightTopDown,
            RightLeftTopDown,
            LeftRightAlternatingTopDown,
            RightLeftAlternatingTopDown,
            TopDownLeftRight,
            DownTopLeftRight,
            TopDownAlternatingLeftRight,
            DownTopAlternatingLeftRight,
        }

        public static IList<Point2D> OrderByMovement(Snake.Movement movement, IList<Point2D> source)
        {
            // The whole grid is walked, so every given point comes back in the movement's order.
            var array = Platform.Common.BoolArrayToHexMaskConverter.PointSequenceToBoolArray(source);
            return OrderByMovement(movement, array);
        }

        public static IList<Point2D> OrderByMovement(Snake.Movement movement, bool[,] array, int numberOfPoints = 0)
        {
            IList<Point2D> sequence = new List<Point2D>();

            // Dimension 0 is the column count and dimension 1 the row count, so each point is
            // built as (column, row).
            int columns = array.GetLength(0);
            int rows = array.GetLength(1);

            /* Localization of variable names
             * x and o are not consistent horizontal vs vertical movement.
             * But snaketoide variable names are same for vertical and horizontal movement.
             */
            int startX, startY, 
                xStepper, yStepper,
                xSnake, ySnake;

            InitSnake(movement, columns, rows, out startX, out startY, out xStepper, out yStepper, out xSnake, out ySnake);

            // A positive numberOfPoints limits how many cells are visited, not how many points are
            // returned; otherwise every cell is visited once.
            var pointCount = numberOfPoints > 0 ? numberOfPoints : columns * rows;

            for (int n = 0; n < pointCount; n++)
            {
                // Only cells holding true are added. After the last cell, a wrap can move the
                // position past the grid, but the loop ends before that position is read.
                if (array[startX, startY])
                    sequence.Add(new Point2D(startX, startY));

                if (IsHorizontal(movement))
                {
                    startX = startX + xStepper;
                    // Leaving the row moves to the next row, and multiplying by xSnake keeps the
                    // direction when it is 1 or reverses it when it is -1. Example:
                    // LeftRightAlternatingTopDown on 3 columns visits x 0, 1, 2 on row 0, then
                    // xStepper becomes -1 and row 1 runs 2, 1, 0.
                    if (startX < 0 || startX >= columns)
                    {
                        startY = startY + yStepper;

                        xStepper = xStepper * xSnake;

                        // The new direction picks the restart column: rightward starts at column
                        // 0, leftward at the last column.
                        if (xStepper == 1)
                            startX = 0;
                        else
                            startX = columns - 1;
                    }
                }
                else if (IsVertical(movement))
                {
                    startY = startY + yStepper;
                    // The same wrap applied to columns: DownTopAlternatingLeftRight on 2 rows
                    // visits column 0 at rows 1, 0, then yStepper flips to 1 and column 1 runs 0,
                    // 1. The column step stays 1 for every vertical movement.
                    if (startY < 0 || startY >= rows)
                    {
                        startX = startX + xStepper;
                        yStepper = yStepper * ySnake;

                        if (yStepper == 1)
                            startY = 0;
                        else
                            startY = rows - 1;
                    }
                }
            }

            return sequence;
        }

        /// <summary>
        /// The defaults equal LeftRightTopDown, so a movement matched by no case keeps them. A
        /// snake factor of -1 is what makes a movement alternate, and right or down starts set the
        /// matching stepper to -1 and begin at the last column or row.
        /// </summary>
        private static void InitSnake(Snake.Movement movement, int columns, int rows, out int startX, out int startY,
                                      out int xStepper, out int yStepper,
                                      out int xSnake, out int ySnake)
        {
            xStepper = 1;
            yStepper = 1;
            xSnake = 1;
            ySnake = 1;
            startX = 0;
            startY = 0;

            switch (movement)
            {
                case Snake.Movement.LeftRightTopDown:
                    {
                        startX = 0;
                        startY = 0;
                        xStepper = 1;
                        yStepper = 1;
                        xSnake = 1;
                        ySnake = 1;
                        break;
                    }
                case Snake.Movement.RightLeftTopDown:
                    {
                        startX = columns - 1;
                        startY = 0;
                        xStepper = -1;
                        yStepper = 1;
                        xSnake = 1;
                        ySnake = 1;
                        break;
                    }
                case Snake.Movement.LeftRightAlternatingTopDown:
                    {
                        startX = 0;
                        startY = 0;
                        xStepper = 1;
                        yStepper = 1;
                        xSnake = -1;
                        ySnake = 1;
                        break;
                    }
                case Snake.Movement.RightLeftAlternatingTopDown:
                    {
                        startX = columns - 1;
                        startY = 0;
                        xStepper = -1;
                        yStepper = 1;
                        xSnake = -1;
                        ySnake = 1;
                        break;
                    }
                // Same values as LeftRightTopDown; only IsVertical makes this walk go down the
                // columns first.
                case Snake.Movement.TopDownLeftRight:
                    {
                        startX = 0;
                        startY = 0;
                        xStepper = 1;
                        yStepper = 1;
                        xSnake = 1;
                        ySnake = 1;
                        break;
                    }
                case Snake.Movement.DownTopLeftRight:
                    {
                        startX = 0;
                        startY = rows - 1;
                        xStepper = 1;
                        yStepper = -1;
                        xSnake = 1;
                        ySnake = 1;
                        break;
                    }
                case Snake.Movement.TopDownAlternatingLeftRight:
                    {
                        startX = 0;
                        startY = 0;
                        xStepper = 1;
                        yStepper = 1;
                        xSnake = 1;
                        ySnake = -1;
                        break;
                    }
                case Snake.Movement.DownTopAlternatingLeftRight:
                    {
                        startX = 0;
                        startY = rows - 1;
                        xStepper = 1;
                        yStepper = -1;
                        xSnake = 1;
                        ySnake = -1;
                        break;
                    }
            }
        }

        private static bool IsVertical(Snake.Movement type)
        {
            return type == Snake.Movement.TopDownLeftRight
                || type == Snake.Movement.DownTopLeftRight
                || type == Snake.Movement.TopDownAlternatingLeftRight
                || type == Snake.Movement.DownTopAlternatingLeftRight;
        }

        private static bool IsHorizontal(Snake.Movement type)
        {
            return type == Snake.Movement.LeftRightTopDown 
                || type == Snake.Movement.RightLeftTopDown 
                || type == Snake.Movement.LeftRightAlternatingTopDown 
                || type == Snake.Movement.RightLeftAlternatingTopDown;
        }
    }
}
