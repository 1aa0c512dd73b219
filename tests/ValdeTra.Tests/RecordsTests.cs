using System;
using System.Buffers.Binary;
using ValdeTra.Mpp;
using Xunit;
using static ValdeTra.Tests.TestProject;

namespace ValdeTra.Tests
{
    public class RecordsTests
    {
        private const int Header = 48;
        // Meta records and fixed data records are both 202 bytes.
        private const int Record = 202;
        private const int Fixed2MetaSize = 8;
        private const int Fixed2DataSize = 168;

        // Mon 2027-01-04 08:00: summary S (ID 1) over A (ID 2, 2 days, Mon 08:00 - Tue 17:00, with
        // notes) and milestone M (ID 3, 0 days at Mon 08:00), then a null row (ID 4). A drives the
        // finish, so it is critical; M has the slack up to Tue 17:00, so it is not. The null row
        // is added before A, so the unique IDs are S 1, null 2, A 3, M 4. AllTasks: 0, S, A, M, null.
        private static MPPFile Example(out Task s, out Task a, out Task m)
        {
            MPPFile file = NewProject();
            s = Add(file, "S");
            file.AddTask().SetNull(true);
            a = Add(file, "A", "2d", s);
            a.SetField(94, "Call the supplier");
            m = Add(file, "M", "0d", s);
            return file;
        }

        private static int Int(byte[] data, int offset)
        {
            return BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(offset));
        }

        private static double Double(byte[] data, int offset)
        {
            return BinaryPrimitives.ReadDoubleLittleEndian(data.AsSpan(offset));
        }

        private static int Minutes(DateTime date)
        {
            return (int)(date.Ticks / TimeSpan.TicksPerMinute);
        }

        private static byte[] Entry(MPPFile file, string doc)
        {
            return file.GetDocumentEntry(1, "TBkndTask", doc);
        }

        [Fact]
        public void MetaHeaderCountsRecordsAndEachRecordPointsAtItsDataRecord()
        {
            MPPFile file = Example(out _, out _, out _);

            file.WriteTaskRecords();

            byte[] meta = Entry(file, "FixedMeta");
            byte[] data = Entry(file, "FixedData");
            // Five meta records of 202 bytes behind the header. Data records are 202 bytes, the
            // null task's last one 16, so the running offset ends at the end of the data block:
            // 48 + 4 * 202 + 16 = 872.
            Assert.Equal(Header + 5 * Record, meta.Length);
            Assert.Equal(5, Int(meta, 8));
            Assert.Equal(872, Int(meta, 12));
            Assert.Equal(872, data.Length);
            for (int k = 0; k < 5; k++)
            {
                int dataOffset = Int(meta, Header + k * Record + 4);
                Assert.Equal(Header + k * Record, dataOffset);
                Assert.Equal(file.AllTasks[k].UniqueID, Int(data, dataOffset));
            }
            // The null task's record at 856: unique ID 2 (above), ID 4 and ID + 1 as a double.
            Assert.Equal(4, Int(data, 856 + 4));
            Assert.Equal(5.0, Double(data, 856 + 8));
        }

        [Fact]
        public void WritingAgainStartsFromTheBlankBlocks()
        {
            MPPFile file = Example(out _, out _, out _);

            file.WriteTaskRecords();
            file.WriteTaskRecords();

            Assert.Equal(5, Int(Entry(file, "FixedMeta"), 8));
            Assert.Equal(Header + 4 * Record + 16, Entry(file, "FixedData").Length);
        }

        // Template: byte 2 = 0x08, byte 9 = 0x40 (critical). Task 0 keeps it. The summary adds
        // 0x01 at 2, 0x08 at 12, 0x10 at 18 and 0x80 at 26; the milestone 0x02 at 10 and loses
        // the critical bit; notes add 0x10 at 14 and 0x02 at 44. The null task drops 0x08 at 2 and
        // clears bytes 8 to 23.
        [Theory]
        [InlineData(0, 0x08, 0x40, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00)]
        [InlineData(1, 0x09, 0x40, 0x00, 0x08, 0x00, 0x10, 0x80, 0x00)]
        [InlineData(2, 0x08, 0x40, 0x00, 0x00, 0x10, 0x00, 0x00, 0x02)]
        [InlineData(3, 0x08, 0x00, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00)]
        [InlineData(4, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00)]
        public void MetaRecordHoldsTheTaskFlags(int row, int b2, int b9, int b10, int b12, int b14, int b18, int b26, int b44)
        {
            MPPFile file = Example(out _, out _, out _);

            file.WriteTaskRecords();

            byte[] meta = Entry(file, "FixedMeta");
            int r = Header + row * Record;
            Assert.Equal(new[] { b2, b9, b10, b12, b14, b18, b26, b44 },
                new int[] { meta[r + 2], meta[r + 9], meta[r + 10], meta[r + 12], meta[r + 14], meta[r + 18], meta[r + 26], meta[r + 44] });
        }

        [Theory]
        [InlineData(0, 0, 0, 9600)]
        [InlineData(2, 3, 2, 9600)]
        [InlineData(3, 4, 3, 0)]
        public void DataRecordHoldsIdsDatesAndDuration(int row, int uniqueId, int id, double duration)
        {
            MPPFile file = Example(out _, out _, out _);

            file.WriteTaskRecords();

            byte[] data = Entry(file, "FixedData");
            int r = Header + row * Record;
            DateTime finish = duration == 0 ? Jan(4, 8) : Jan(5, 17);
            Assert.Equal(uniqueId, Int(data, r));
            Assert.Equal(id, Int(data, r + 4));
            Assert.Equal(Minutes(Jan(4, 8)), Int(data, r + 8));
            Assert.Equal(Minutes(finish), Int(data, r + 24));
            Assert.Equal(duration, Double(data, r + 40));
        }

        [Fact]
        public void BaselineSetsItsFlagsAndFieldsInTheMetaRecord()
        {
            MPPFile file = Example(out _, out Task a, out _);
            a.SetField(27, "2d");
            a.SetField(6, "500");

            file.WriteTaskRecords();

            byte[] meta = Entry(file, "FixedMeta");
            int r = Header + 2 * Record;
            Assert.Equal(0x04, meta[r + 17] & 0x04);
            Assert.Equal(0x10, meta[r + 27] & 0x10);
            Assert.Equal(9600, Double(meta, r + 56));
            Assert.Equal(500, Double(meta, r + 72));
        }

        [Fact]
        public void FlagFieldsThatAreYesSetTheirBits()
        {
            MPPFile file = Example(out _, out Task a, out _);
            a.SetField(72, "Yes");   // Flag1: bit 0 of byte 32
            a.SetField(292, "Yes");  // Flag11: bit 2 of byte 33
            a.SetField(73, "No");    // Flag2 stays clear

            file.WriteTaskRecords();

            byte[] meta = Entry(file, "FixedMeta");
            int r = Header + 2 * Record;
            Assert.Equal(new byte[] { 0x01, 0x04, 0x00 }, meta.AsSpan(r + 32, 3).ToArray());
        }

        [Fact]
        public void SecondPairHoldsNumberFieldsAtTheirOffsets()
        {
            MPPFile file = Example(out _, out Task a, out _);
            a.SetField(87, "12.5");  // Number1 at 8
            a.SetField(316, "-3");   // Number20 at 8 + 19 * 8 = 160

            file.WriteTaskRecords();

            byte[] meta = Entry(file, "Fixed2Meta");
            byte[] data = Entry(file, "Fixed2Data");
            Assert.Equal(5, Int(meta, 8));
            Assert.Equal(Header + 5 * Fixed2DataSize, Int(meta, 12));
            int r = Int(meta, Header + 2 * Fixed2MetaSize + 4);
            Assert.Equal(Header + 2 * Fixed2DataSize, r);
            Assert.Equal(3, Int(data, r));
            Assert.Equal(12.5, Double(data, r + 8));
            Assert.Equal(-3, Double(data, r + 160));
        }
    }
}
