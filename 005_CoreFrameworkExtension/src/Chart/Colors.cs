/*
 * Shared palette of fixed chart colors. Each color is built once as a static read-only value from
 * red, green and blue components in the range 0 to 255.
 */
using Core.Domain.Primitives;

namespace Core.Framework.Extension.Chart
{
    public static class Colors
    {
        public static readonly Color Red = Color.FromRgb(255, 0, 0);
        public static readonly Color Blue = Color.FromRgb(0, 0, 255);
        public static readonly Color Green = Color.FromRgb(0, 255, 0);
        public static readonly Color Aqua = Color.FromRgb(0, 255, 255);
        public static readonly Color CornflowerBlue = Color.FromRgb(100, 149, 237);
        public static readonly Color DarkGoldenrod = Color.FromRgb(184, 134, 11);
        public static readonly Color Azure = Color.FromRgb(0, 134, 174);
        public static readonly Color Orange = Color.FromRgb(255, 165, 0);
        public static readonly Color Yellow = Color.FromRgb(255, 255, 0);
        public static readonly Color SkyBlue = Color.FromRgb(135, 206, 235);
        public static readonly Color Indigo = Color.FromRgb(75, 0, 130);

        public static readonly Color White = Color.FromRgb(255, 255, 255);
        public static readonly Color Black = Color.FromRgb(0, 0, 0);

        /// <summary>
        /// The transparent pair are built with FromArgb and a leading 0 ahead of the same
        /// components as Black and White, as the transparent counterparts of those two.
        /// </summary>
        public static readonly Color TransparentBlack = Color.FromArgb(0, 0, 0, 0);
        public static readonly Color TransparentWhite = Color.FromArgb(0, 255, 255, 255);

        /// <summary>
        /// Components 142, 142, 147 put blue slightly above red and green, so this gray has a faint
        /// blue tint.
        /// </summary>
        public static readonly Color Gray = Color.FromRgb(142, 142, 147);
    }
}
