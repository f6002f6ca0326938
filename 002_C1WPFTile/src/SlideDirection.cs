using System;

namespace C1.WPF.Tile
{

    /// <summary>
    /// Defines the direction of a slide animation.
    /// </summary>
    [Flags]
    public enum SlideDirection
    {
        /// <summary>
        /// The animation is up.
        /// </summary>
        Up = 0x1,

        /// <summary>
        /// The animation is left.
        /// </summary>
        Left = 0x2,

        /// <summary>
        /// The animation is down.
        /// </summary>
        Down = 0x4,

        /// <summary>
        /// The animation is right.
        /// </summary>
        Right = 0x8,

        /// <summary>
        /// The animation is all in four.
        /// </summary>
        All = Up | Down | Left | Right
    }
}
