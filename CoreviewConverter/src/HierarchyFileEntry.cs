/*
 * Holds the building blocks for reading a hierarchy file: the entry type and tag enums, an
 * abstract entry that loads itself from mapped file data and reports its size and type, the header
 * fields, a 32-bit byte swap, and a factory that turns a type read from the file into an empty
 * entry object to load. ULongArrayEntry is one such entry; it reads a run of 32-bit values
 * starting at the current entry's pointer. The types are internal, and the attribute below opens
 * them to the Tests assembly.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

namespace Net.DalbeTor.SOLLETIX.Datapage.CoreviewConverter
{
	// The types HierarchyFile.cs reads with. The file gives no numbers for EntryType and EntryTag:
	// they are numbered in the order HierarchyFile.cs first names them.
	enum EntryType
	{
		ENT_GENERAL_DIRECTORY_TYPE,
		ENT_ROOT_NODE_TYPE,
		ENT_PART_NODE_TYPE,
		ENT_LEVEL_NODE_TYPE,
		ENT_FACE_NODE_TYPE,
		ENT_DOUBLE_ARRAY_TYPE,
		ENT_UNSIGNED_LONG_ARRAY_TYPE,
		ENT_UNSIGNED_LONG_TYPE,
		ENT_UNSIGNED_CHAR_TYPE,
		ENT_SHORT_TYPE,
		ENT_INT_TYPE,
		ENT_LONG_TYPE,
		ENT_FLOAT_TYPE,
		ENT_UNSIGNED_SHORT_TYPE,
		ENT_UNSIGNED_INT_TYPE,
		ENT_DOUBLE_TYPE,
		ENT_STRING_TYPE,
		ENT_UNSIGNED_CHAR_ARRAY_TYPE,
		ENT_SHORT_ARRAY_TYPE,
		ENT_INT_ARRAY_TYPE,
		ENT_LONG_ARRAY_TYPE,
		ENT_FLOAT_ARRAY_TYPE
	}

	enum EntryTag
	{
		ENT_ROOT_DIRECTORY_TAG,
		ENT_ATTRIBUTES_TAG,
		ENT_OFFSET_ATTR_TAG,
		ENT_POLYGON_TAG,
		ENT_VERTICES_TAG,
		ENT_POINTS_TAG,
		ENT_NORMALS_TAG,
		ENT_UV_TAG,
		ENT_CHECKPOINTS_TAG,
		ENT_AREAS_TAG,
		ENT_TRIANGLES_TAG,
		ENT_VERTICES_NUM_TAG,
		ENT_TRIANGLES_NUM_TAG,
		ENT_ROOT_NODE_TAG,
		ENT_PART_GROUP_TAG,
		ENT_PART_NODE_TAG,
		ENT_LEVEL_GROUP_TAG,
		ENT_LEVEL_NODE_TAG,
		ENT_FACE_GROUP_TAG,
		ENT_FACE_NODE_TAG
	}

	abstract class HierarchyFileEntry
	{
		public EntryTag Tag { get; set; }

		public abstract void load(MappedFileDetails fileDetails);
		public abstract UInt32 getOwnSize();
		public abstract UInt32 getFullOwnedTreeSize();
		public abstract EntryType getType();
	}

	class HierarchyFileHeader
	{
		public string fileType;
		public byte version;
		public UInt32 mainDirectoryOffest;
	}

	static class Endian
	{
		public static UInt32 SwapUInt32(UInt32 value)
		{
			// Reverses the four bytes: 0x11223344 gives 0x44332211. The first term moves the top
			// byte down, and the last term moves the bottom byte up.
			return (value >> 24) | ((value >> 8) & 0xFF00) | ((value << 8) & 0xFF0000) | (value << 24);
		}
	}

	abstract class EntryCreateStrategy
	{
		public abstract HierarchyFileEntry create(EntryType entryType);
	}

	class TgmEntryCreateStrategy: EntryCreateStrategy
	{
		/// <summary>
		/// Each of the 22 named EntryType values has a case. Only a value outside them, such as an
		/// integer cast from file data, reaches the null return, so callers must check for null.
		/// </summary>
		override public HierarchyFileEntry create(EntryType entryType)
		{
			switch(entryType) {
				case EntryType.ENT_GENERAL_DIRECTORY_TYPE: return new Directory();
				case EntryType.ENT_ROOT_NODE_TYPE: return new RootTgmNodeEntry();
				case EntryType.ENT_PART_NODE_TYPE: return new PartTgmNodeEntry();
				case EntryType.ENT_LEVEL_NODE_TYPE: return new LevelTgmNodeEntry();
				case EntryType.ENT_FACE_NODE_TYPE: return new FaceTgmNodeEntry();
				case EntryType.ENT_UNSIGNED_CHAR_TYPE: return new ByteEntry();
				case EntryType.ENT_SHORT_TYPE: return new ShortEntry();
				case EntryType.ENT_INT_TYPE: return new IntEntry();
				case EntryType.ENT_LONG_TYPE: return new LongEntry();
				case EntryType.ENT_FLOAT_TYPE: return new FloatEntry();
				case EntryType.ENT_UNSIGNED_SHORT_TYPE: return new UShortEntry();
				case EntryType.ENT_UNSIGNED_INT_TYPE: return new UIntEntry();
				case EntryType.ENT_UNSIGNED_LONG_TYPE: return new ULongEntry();
				case EntryType.ENT_DOUBLE_TYPE: return new DoubleEntry();
				case EntryType.ENT_STRING_TYPE: return new StringEntry();
				case EntryType.ENT_UNSIGNED_CHAR_ARRAY_TYPE: return new ByteArrayEntry();
				case EntryType.ENT_SHORT_ARRAY_TYPE: return new ShortArrayEntry();
				case EntryType.ENT_INT_ARRAY_TYPE: return new IntArrayEntry();
				case EntryType.ENT_LONG_ARRAY_TYPE: return new LongArrayEntry();
				case EntryType.ENT_FLOAT_ARRAY_TYPE: return new FloatArrayEntry();
				case EntryType.ENT_DOUBLE_ARRAY_TYPE: return new DoubleArrayEntry();
				case EntryType.ENT_UNSIGNED_LONG_ARRAY_TYPE: return new ULongArrayEntry();
			}
			return null;
		}
	}

	struct Vec3
	{
		public double X;
		public double Y;
		public double Z;

		public Vec3(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}
	}

	class ULongArrayEntry: SingleEntry
	{
		// Value
		protected ArrayList m_values = new ArrayList();
		public System.Collections.ArrayList Values 
		{
			get 
			{
				return m_values;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			byte* tmpPtr = fileDetails.getCurrEntryPtr();
			// The sum is taken as ulong so that offset plus size can't wrap around before it is
			// compared with dataSize.
			if((ulong)fileDetails.currEntryOffset + fileDetails.currEntrySize > fileDetails.dataSize)
				throw new InvalidDataException("Invalid entry size");
			// Only whole 32-bit values are read: a 10-byte entry gives 2 values, and its last 2
			// bytes are not read.
			uint numberOfElem = fileDetails.currEntrySize / sizeof(UInt32);
			for(int index = 0; index < numberOfElem; ++index) {
				// Each value is read in the machine's byte order with no swap, boxed as UInt32 and
				// appended. A second load therefore adds to the values already held.
				m_values.Add(*(UInt32*)tmpPtr);
				tmpPtr += sizeof(UInt32);
			}
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			// This counts the values held, not the size of the loaded entry: after the 10-byte
			// example it returns 8.
			return (uint)(m_values.Count) * sizeof(UInt32);
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_UNSIGNED_LONG_ARRAY_TYPE;
		}
	}
}
