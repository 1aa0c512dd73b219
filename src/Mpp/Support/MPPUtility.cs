namespace ValdeTra.Mpp
{
    /// <summary>
    /// Reads and writes little-endian values and flag bits in byte arrays.
    /// </summary>
    public static class MPPUtility
    {
        public static int getInt(byte[] data, int offset) { throw new System.NotImplementedException(); }
        public static void setInt(byte[] data, int offset, int value) { throw new System.NotImplementedException(); }
        public static void setDouble(byte[] data, int offset, double value) { throw new System.NotImplementedException(); }
        public static void setByte(byte[] data, int offset, int value) { throw new System.NotImplementedException(); }
        public static void setFlag(byte[] data, int offset, int flag) { throw new System.NotImplementedException(); }
        public static void removeFlag(byte[] data, int offset, int flag) { throw new System.NotImplementedException(); }
        public static void IntAdd(byte[] data, int offset, int value) { throw new System.NotImplementedException(); }
    }
}
