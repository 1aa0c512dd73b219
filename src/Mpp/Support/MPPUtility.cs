using System;
using System.Buffers.Binary;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Reads and writes little-endian values and flag bits in byte arrays.
    /// </summary>
    public static class MPPUtility
    {
        public static int getInt(byte[] data, int offset)
        {
            return BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(offset));
        }

        public static void setInt(byte[] data, int offset, int value)
        {
            BinaryPrimitives.WriteInt32LittleEndian(data.AsSpan(offset), value);
        }

        public static void setDouble(byte[] data, int offset, double value)
        {
            BinaryPrimitives.WriteDoubleLittleEndian(data.AsSpan(offset), value);
        }

        public static void setByte(byte[] data, int offset, int value)
        {
            data[offset] = (byte)value;
        }

        /// <summary>Sets the bits of flag in the byte at offset.</summary>
        public static void setFlag(byte[] data, int offset, int flag)
        {
            data[offset] |= (byte)flag;
        }

        /// <summary>Clears the bits of flag in the byte at offset.</summary>
        public static void removeFlag(byte[] data, int offset, int flag)
        {
            data[offset] &= (byte)~flag;
        }

        /// <summary>Adds value to the int at offset.</summary>
        public static void IntAdd(byte[] data, int offset, int value)
        {
            setInt(data, offset, getInt(data, offset) + value);
        }
    }
}
