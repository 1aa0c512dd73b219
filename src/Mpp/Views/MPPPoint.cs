namespace ValdeTra.Mpp
{
    /// <summary>
    /// A point on the chart in whole drawing units.
    /// </summary>
    public struct MPPPoint
    {
        public int X;
        public int Y;

        public MPPPoint(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
