namespace ValdeTra.Mpp
{
    /// <summary>
    /// A point on the chart in fractional drawing units.
    /// </summary>
    public struct MPPPointF
    {
        public float X;
        public float Y;

        public MPPPointF(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
