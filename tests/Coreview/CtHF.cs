/*
 * Builds CtHF byte images in memory for the Coreview tests. A tree of CtHF values made with the
 * static factories is laid out by Write and WriteDir, and each leaf also carries the value a
 * reader should give back for it. Write emits a 13-byte header and then the root directory.
 * WriteDir reserves a directory's record table, appends each entry's payload or child directory
 * after it, and only then fills the records with the offsets known by that point. Tgm and Polygon
 * build one fixed part, level and face model whose vertex values follow a formula, so tests can
 * predict them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Net.DalbeTor.SOLLETIX.Datapage.CoreviewConverter;

namespace Tests.Coreview
{
    // Test helper: writes a CtHF file the way HierarchyFile reads it. An entry's Data is a uint (kept
    // in the record itself), a byte[] (stored at an offset) or an entry list (a directory).
    class CtHF
    {
        public EntryType Type;
        public EntryTag Tag;
        /// <summary>
        /// Its runtime type picks the layout in WriteDir: uint goes into the record, byte[] is
        /// appended and referenced by offset, and CtHF[] becomes a child directory; anything else
        /// fails the cast there.
        /// </summary>
        public object Data;
        /// <summary>
        /// What the loaded entry should equal; it is null for directories and for the Tgm entries
        /// that are not compared.
        /// </summary>
        public object Expected;

        public static CtHF Dir(EntryTag tag, params CtHF[] entries) => Node(EntryType.ENT_GENERAL_DIRECTORY_TYPE, tag, entries);
        public static CtHF Node(EntryType type, EntryTag tag, params CtHF[] entries) => new CtHF { Type = type, Tag = tag, Data = entries };
        public static CtHF Inline(EntryType type, EntryTag tag, uint raw, object expected) => new CtHF { Type = type, Tag = tag, Data = raw, Expected = expected };
        /// <summary>
        /// Expected holds the values as an object[], matching the array a loaded entry gives in the
        /// tests. bytes converts one value, so the element width is whatever it returns, for
        /// example 4 bytes for an int.
        /// </summary>
        public static CtHF Array<T>(EntryType type, EntryTag tag, Func<T, byte[]> bytes, params T[] values) =>
            new CtHF { Type = type, Tag = tag, Data = values.SelectMany(bytes).ToArray(), Expected = values.Cast<object>().ToArray() };
        public static CtHF Doubles(EntryTag tag, params double[] values) => Array(EntryType.ENT_DOUBLE_ARRAY_TYPE, tag, BitConverter.GetBytes, values);
        /// <summary>
        /// Characters take one byte each when the platform's default char size is 1 and UTF-16
        /// otherwise, and a NUL is added, so "part A" takes 7 or 14 bytes.
        /// </summary>
        public static CtHF String(EntryTag tag, string value) => new CtHF { Type = EntryType.ENT_STRING_TYPE, Tag = tag, Expected = value,
            Data = (Marshal.SystemDefaultCharSize == 1 ? Encoding.ASCII : Encoding.Unicode).GetBytes(value + "\0") };

        public static byte[] Write(params CtHF[] content)
        {
            // The header is the ASCII magic with four NULs followed by the bytes 1,0,0,0,13, 13
            // bytes in all, so the root directory's entry count starts at offset 13.
            List<byte> file = new List<byte>(Encoding.ASCII.GetBytes("CtHF\0\0\0\0")) { 1, 0, 0, 0, 13 };
            WriteDir(file, content);
            return file.ToArray();
        }

        static uint WriteDir(List<byte> file, CtHF[] entries)
        {
            // Offset of this directory's count field; the parent stores it as the entry's value.
            int at = file.Count;
            file.AddRange(BitConverter.GetBytes((uint)entries.Length));
            // The records are zero-filled placeholders because payloads and child directories are
            // appended after the table, and their offsets are known only once written.
            file.AddRange(new byte[16 * entries.Length]);
            for (int i = 0; i < entries.Length; i++)
            {
                uint size = 0, value;
                if (entries[i].Data is uint raw)
                    value = raw;
                else if (entries[i].Data is byte[] bytes)
                {
                    // The payload goes at the current end of the file, after this table and after
                    // any earlier sibling's payload or subdirectory.
                    value = (uint)file.Count;
                    size = (uint)bytes.Length;
                    file.AddRange(bytes);
                }
                else
                    value = WriteDir(file, (CtHF[])entries[i].Data);
                // Type, tag, size and value are four uints in the machine's byte order, 16 bytes.
                // For example, entry 2 of a directory at offset 13 is written at 13 + 4 + 32 = 49.
                byte[] record = new[] { (uint)entries[i].Type, (uint)entries[i].Tag, size, value }.SelectMany(BitConverter.GetBytes).ToArray();
                for (int k = 0; k < 16; k++)
                    file[at + 4 + 16 * i + k] = record[k];
            }
            return (uint)at;
        }

        // One part, one level holding vertex 0, one face holding vertices 1-3 and the triangle (0,1,2) of its own.
        public static byte[] Tgm() => Write(
            Inline(EntryType.ENT_UNSIGNED_LONG_TYPE, EntryTag.ENT_VERTICES_NUM_TAG, 4, null),
            Inline(EntryType.ENT_UNSIGNED_LONG_TYPE, EntryTag.ENT_TRIANGLES_NUM_TAG, 1, null),
            Dir(EntryTag.ENT_ROOT_DIRECTORY_TAG,
                Node(EntryType.ENT_ROOT_NODE_TYPE, EntryTag.ENT_ROOT_NODE_TAG),
                Dir(EntryTag.ENT_PART_GROUP_TAG, Dir(0,
                    Node(EntryType.ENT_PART_NODE_TYPE, EntryTag.ENT_PART_NODE_TAG),
                    Dir(EntryTag.ENT_LEVEL_GROUP_TAG, Dir(0,
                        Node(EntryType.ENT_LEVEL_NODE_TYPE, EntryTag.ENT_LEVEL_NODE_TAG, Polygon(new[] { 0 })),
                        Dir(EntryTag.ENT_FACE_GROUP_TAG, Dir(0,
                            Node(EntryType.ENT_FACE_NODE_TYPE, EntryTag.ENT_FACE_NODE_TAG, Polygon(new[] { 1, 2, 3 },
                                Dir(EntryTag.ENT_TRIANGLES_TAG, Array(EntryType.ENT_UNSIGNED_LONG_ARRAY_TYPE, EntryTag.ENT_VERTICES_TAG, BitConverter.GetBytes, 0u, 1u, 2u))))))))))));

        // Vertex n: point (n, 2n, 3n), normal (0, 0, 1), check point (n, 2n, 3n + 0.5), area n / 10.
        static CtHF Polygon(int[] n, params CtHF[] triangles) => Dir(EntryTag.ENT_POLYGON_TAG, triangles.Prepend(Dir(EntryTag.ENT_VERTICES_TAG,
            Doubles(EntryTag.ENT_POINTS_TAG, n.SelectMany(i => new double[] { i, 2 * i, 3 * i }).ToArray()),
            Doubles(EntryTag.ENT_NORMALS_TAG, n.SelectMany(i => new double[] { 0, 0, 1 }).ToArray()),
            Doubles(EntryTag.ENT_CHECKPOINTS_TAG, n.SelectMany(i => new double[] { i, 2 * i, 3 * i + 0.5 }).ToArray()),
            Doubles(EntryTag.ENT_AREAS_TAG, n.Select(i => i / 10.0).ToArray()))).ToArray());
    }
}
