/*
 * Round-trips CtHF images from the CtHF helper through HierarchyFile and TgmStorage. Load attaches
 * a TgmEntryCreateStrategy and then loads the image. AssertSame walks the written and loaded trees
 * side by side, checking count, type and tag and comparing leaf values read by reflection. The
 * fixed Tree covers the scalar and array entry types plus nested and empty directories. The other
 * tests damage its image, check the file-type test on disk, and check how TgmStorage joins the
 * vertices of a level and a face.
 */
using System;
using System.IO;
using Net.DalbeTor.SOLLETIX.Datapage.CoreviewConverter;
using Xunit;
using static Tests.Coreview.CtHF;

namespace Tests.Coreview
{
    public class HierarchyFileTests
    {
        static HierarchyFile Load(byte[] data)
        {
            HierarchyFile file = new HierarchyFile();
            file.EntryCreator.Strategy = new TgmEntryCreateStrategy();
            file.load(new MemoryStream(data));
            return file;
        }

        static void AssertSame(CtHF[] written, Net.DalbeTor.SOLLETIX.Datapage.CoreviewConverter.Directory loaded)
        {
            Assert.Equal(written.Length, (int)loaded.getEntriesNumber());
            for (int i = 0; i < written.Length; i++)
            {
                HierarchyFileEntry entry = loaded.getAt(i);
                Assert.Equal(written[i].Type, entry.getType());
                Assert.Equal(written[i].Tag, entry.Tag);
                if (written[i].Data is CtHF[] children)
                    AssertSame(children, (Net.DalbeTor.SOLLETIX.Datapage.CoreviewConverter.Directory)entry);
                else
                {
                    // Scalar entries expose Value and array entries expose Values, an ArrayList
                    // turned into object[] so it compares element by element with Expected from
                    // CtHF.Array. If Value is missing or null, Values is read instead.
                    object value = entry.GetType().GetProperty("Value")?.GetValue(entry) ?? ((System.Collections.ArrayList)entry.GetType().GetProperty("Values").GetValue(entry)).ToArray();
                    Assert.Equal(written[i].Expected, value);
                }
            }
        }

        static readonly CtHF[] Tree =
        {
            Dir(EntryTag.ENT_ROOT_DIRECTORY_TAG,
                Inline(EntryType.ENT_UNSIGNED_CHAR_TYPE, EntryTag.ENT_POINTS_TAG, 0x1FE, (byte)0xFE),
                Inline(EntryType.ENT_SHORT_TYPE, EntryTag.ENT_NORMALS_TAG, 0x1FFFF, (short)-1),
                Inline(EntryType.ENT_INT_TYPE, EntryTag.ENT_AREAS_TAG, 0xFFFFFFFE, -2),
                Inline(EntryType.ENT_LONG_TYPE, EntryTag.ENT_UV_TAG, 7, 7),
                Inline(EntryType.ENT_FLOAT_TYPE, EntryTag.ENT_OFFSET_ATTR_TAG, BitConverter.ToUInt32(BitConverter.GetBytes(1.5f), 0), 1.5f),
                Inline(EntryType.ENT_UNSIGNED_SHORT_TYPE, EntryTag.ENT_VERTICES_TAG, 0xFFFF, (ushort)0xFFFF),
                Inline(EntryType.ENT_UNSIGNED_INT_TYPE, EntryTag.ENT_TRIANGLES_TAG, 0xFFFFFFFF, 0xFFFFFFFF),
                Inline(EntryType.ENT_UNSIGNED_LONG_TYPE, EntryTag.ENT_VERTICES_NUM_TAG, 9, 9u),
                Dir(EntryTag.ENT_ATTRIBUTES_TAG,
                    new CtHF { Type = EntryType.ENT_DOUBLE_TYPE, Tag = EntryTag.ENT_CHECKPOINTS_TAG, Data = BitConverter.GetBytes(-2.25), Expected = -2.25 },
                    String(EntryTag.ENT_POLYGON_TAG, "part A"),
                    Array(EntryType.ENT_UNSIGNED_CHAR_ARRAY_TYPE, EntryTag.ENT_POINTS_TAG, b => new[] { b }, (byte)1, (byte)255),
                    Array(EntryType.ENT_SHORT_ARRAY_TYPE, EntryTag.ENT_POINTS_TAG, BitConverter.GetBytes, (short)-3, (short)4),
                    Array(EntryType.ENT_INT_ARRAY_TYPE, EntryTag.ENT_POINTS_TAG, BitConverter.GetBytes, -5, 6),
                    Array(EntryType.ENT_LONG_ARRAY_TYPE, EntryTag.ENT_POINTS_TAG, BitConverter.GetBytes, -7, 8),
                    Array(EntryType.ENT_FLOAT_ARRAY_TYPE, EntryTag.ENT_POINTS_TAG, BitConverter.GetBytes, 0.5f, -1f),
                    Doubles(EntryTag.ENT_POINTS_TAG, 1e-9, -3.5),
                    Array(EntryType.ENT_UNSIGNED_LONG_ARRAY_TYPE, EntryTag.ENT_POINTS_TAG, BitConverter.GetBytes, 0u, 0xFFFFFFFFu),
                    Dir(EntryTag.ENT_FACE_GROUP_TAG)))
        };

        [Fact]
        public void LoadGivesTheWrittenTreeBack()
        {
            AssertSame(Tree, Load(Write(Tree)).Content);
        }

        [Fact]
        public void IsHierarchyFileTellsCtHFFromOtherFiles()
        {
            // The second file also starts with "CtHF", so it is told apart only if the check reads
            // past those four bytes.
            string cthf = Path.GetTempFileName(), other = Path.GetTempFileName();
            File.WriteAllBytes(cthf, Write(Tree));
            File.WriteAllText(other, "CtHFX not one");
            // A file that another reader holds open is still checked.
            using (File.Open(cthf, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The holder allows only other readers, so this passes only if isHierarchyFile
                // opens the file just for reading.
                Assert.True(HierarchyFile.isHierarchyFile(cthf));
            }
            Assert.False(HierarchyFile.isHierarchyFile(other));
            File.Delete(cthf);
            File.Delete(other);
        }

        [Theory]
        [InlineData(12, 0u, "Invalid ValneNo hierarchy file size")]
        [InlineData(-8, 0u, "Invalid entry size")]
        [InlineData(0, 1000u, "Invalid directory entries number")]
        public void DamagedFileThrows(int cut, uint count, string message)
        {
            byte[] data = Write(Tree);
            // A positive cut is the new length and a negative one is taken off the end. 12 leaves
            // less than the 13-byte header, and -8 removes the empty face group's 4-byte count and
            // the last 4 bytes of the unsigned long array payload before it.
            System.Array.Resize(ref data, cut > 0 ? cut : data.Length + cut);
            if (count > 0)
                BitConverter.GetBytes(count).CopyTo(data, 13);
            Assert.Equal(message, Assert.Throws<InvalidDataException>(() => Load(data)).Message);
        }

        [Fact]
        public void TgmStorageFlattensPartLevelAndFace()
        {
            TgmStorage storage = new TgmStorage();
            storage.load(new MemoryStream(Tgm()));
            // Level vertex 0 and face vertices 1-3 are joined into one list of four, and Polygon's
            // formulas give the values checked below.
            Assert.Equal(4u, storage.NumVertices);
            Assert.Equal(1u, storage.NumTriangles);
            for (int n = 0; n < 4; n++)
            {
                Assert.Equal(new Vec3(n, 2 * n, 3 * n), storage.Vertices[n]);
                Assert.Equal(new Vec3(0, 0, 1), storage.Normals[n]);
                Assert.Equal(new Vec3(n, 2 * n, 3 * n + 0.5), storage.CheckPts[n]);
                Assert.Equal(n / 10.0, storage.Areas[n]);
            }
            // the face's indices count from its own first vertex, which follows the level's vertex
            Assert.Equal(new uint[] { 1, 2, 3 }, storage.IndexedTriangleStrip);
        }
    }
}
