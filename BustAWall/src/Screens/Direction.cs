/*
 * Bit flags for directions that can be combined; Left | Up equals 5.
 */
using System;

namespace BustAWall.Screens
{
    [Flags]
    internal enum Direction
    {
        None = 0,
        Left = 1,
        Right = 2,
        Up = 4,
        Down = 8,
    }
}
