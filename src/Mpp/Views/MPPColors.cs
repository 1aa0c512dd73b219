namespace ValdeTra.Mpp
{
    /// <summary>
    /// Turns a stored colour into an MPPColor: either an index into the palette or an RGB value.
    /// </summary>
    public static class MPPColors
    {
        // The 16 basic colours: black, red, yellow, lime, aqua, blue, fuchsia, white, maroon,
        // green, olive, navy, purple, teal, gray, silver.
        private static readonly int[] Palette =
        {
            0x000000, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF,
            0x800000, 0x008000, 0x808000, 0x000080, 0x800080, 0x008080, 0x808080, 0xC0C0C0
        };

        /// <summary>
        /// With rgb, color is 0xRRGGBB; otherwise it is a palette index, and an index outside
        /// the palette gives black.
        /// </summary>
        public static MPPColor GetColor(int color, bool rgb)
        {
            if (!rgb)
            {
                if (color < 0 || color >= Palette.Length) { return MPPColor.Black; }
                color = Palette[color];
            }
            return new MPPColor((color >> 16) & 0xFF, (color >> 8) & 0xFF, color & 0xFF);
        }
    }
}
