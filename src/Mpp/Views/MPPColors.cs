namespace ValdeTra.Mpp
{
    /// <summary>
    /// Turns a stored colour into an MPPColor: either an index into the palette or an RGB value.
    /// </summary>
    public static class MPPColors
    {
        public static MPPColor GetColor(int color, bool rgb)
        {
            throw new System.NotImplementedException();
        }
    }
}
