/*
 * Turns text into GZip-compressed UTF-8 bytes and back, and DecompressString reads what
 * CompressString writes.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace ValdeTra.support.Compressor
{
    /// <summary>
    /// Compresses text (UTF-8) with GZip and back, e.g. the restriction model saved with a file.
    /// </summary>
    public static class StringCompressor
    {
        public static byte[] CompressString(string text)
        {
            var output = new MemoryStream();
            // The GZip stream has to be disposed before ToArray, since disposing writes its last
            // block and trailer; MemoryStream.ToArray still works after the stream is closed.
            using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                gzip.Write(bytes, 0, bytes.Length);
            }
            return output.ToArray();
        }

        public static string DecompressString(byte[] data)
        {
            using (var gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
