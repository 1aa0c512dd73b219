namespace ValdeTra.Mpp
{
    /// <summary>
    /// A colour by its red, green and blue parts.
    /// </summary>
    public struct MPPColor
    {
        public int R;
        public int G;
        public int B;

        public MPPColor(int r, int g, int b)
        {
            R = r;
            G = g;
            B = b;
        }

        public static readonly MPPColor Black = new MPPColor(0, 0, 0);
    }
}
