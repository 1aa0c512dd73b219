namespace ValdeTra.support.Compressor
{
    public static class StringCompressor
    {
        public static byte[] CompressString(string text)
        {
            throw new System.NotImplementedException();
        }

        public static string DecompressString(byte[] data)
        {
            throw new System.NotImplementedException();
        }
    }
}
