using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Xml.Schema;
using System.Runtime.InteropServices;

namespace Net.DalbeTor.SOLLETIX.Datapage.CoreviewConverter
{
	/// <summary>
	/// Container entry that holds child entries in file order. Nested directories form the tree
	/// that HierarchyFile.Content roots and that TgmStorage walks.
	/// </summary>
	class Directory: HierarchyFileEntry
	{
		public uint getEntriesNumber()
		{
			return (uint)m_entries.Count;
		}
		/// <summary>
		/// Indices follow load order. Entries whose type the creator rejected were never added, so
		/// they shift later indices down. An index outside 0..count-1 makes ArrayList throw.
		/// </summary>
		public HierarchyFileEntry getAt(int entryIndex)
		{
			return m_entries[entryIndex] as HierarchyFileEntry;
		}
		/// <summary>
		/// Linear search that returns the first child with a matching tag. Later children with the
		/// same tag can't be reached this way, and a missing tag gives null.
		/// </summary>
		public HierarchyFileEntry getEntryByTag(EntryTag entryTag)
		{
			foreach(HierarchyFileEntry entry in m_entries) {
				if(entry.Tag == entryTag) {
					return entry;
				}
			}
			return null;
		}

		/// <summary>
		/// Reads one directory block at fileDetails.currEntryOffset: a count followed by fixed-size
		/// records, each naming a child's type, tag, size and value offset. Every child is built
		/// through the entry creator and loaded recursively with its own copy of fileDetails. The
		/// loop pointer tmpPtr is computed once from this directory's offset, so rewriting
		/// currEntryOffset for a child does not move it.
		/// </summary>
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			byte* tmpPtr = fileDetails.getCurrEntryPtr();
			// The 4-byte count itself must lie inside the buffer before it is dereferenced.
			if((ulong)fileDetails.currEntryOffset + sizeof(uint) > fileDetails.dataSize)
				throw new InvalidDataException("Invalid directory offset");
			uint entriesNumber = *(uint*)tmpPtr;
			// Each record is 16 bytes, and the sum is done in ulong so a huge count can't wrap.
			// Example: offset 100 and 3 entries need 100 + 4 + 48 = 152 bytes, so dataSize must be
			// at least 152.
			if((ulong)fileDetails.currEntryOffset + sizeof(uint) + (ulong)entriesNumber * (2 * sizeof(Int32) + 2 * sizeof(UInt32)) > fileDetails.dataSize)
				throw new InvalidDataException("Invalid directory entries number");
			tmpPtr += sizeof(uint);
			for(uint entryIndex = 0; entryIndex < entriesNumber; ++entryIndex) {
				DirectoryEntry currEntry = new DirectoryEntry();
				// Record layout: type, then tag, then size, then valueOffset at byte 12. The
				// fields are read directly with no byte swapping, unlike the header's main offset.
				currEntry.type = (EntryType)(*(int*)tmpPtr);
				currEntry.tag = (EntryTag)(*(int*)(tmpPtr + sizeof(EntryType)));
				currEntry.size = *(uint*)(tmpPtr + sizeof(EntryType) + sizeof(EntryTag));
				currEntry.valueOffset = *(uint*)(tmpPtr + 2 * sizeof(UInt32) + sizeof(Int32));
				tmpPtr += (2 * sizeof(Int32) + 2 * sizeof(UInt32));
				// A null result means the creator has no strategy or rejected the type. Its 16
				// bytes have already been skipped, so parsing continues with the next record and
				// the child is dropped.
				HierarchyFileEntry tfeEntry = fileDetails.currEntryCreator.create(currEntry.type);
				if(tfeEntry != null) {
					tfeEntry.Tag = currEntry.tag;
					// fileDetails is a struct passed by value, so these writes change only this
					// call's copy. The caller's own offset stays as it was.
					fileDetails.currEntryOffset = currEntry.valueOffset;
					fileDetails.currEntrySize = currEntry.size;
					// Pins the record's valueOffset copy and hands its address to the child.
					// Scalar entries read their value straight from these four bytes instead of
					// treating them as a file offset. The pointer is only valid during the child's
					// load call.
					fixed(uint* valPtr = &currEntry.valueOffset) {
						fileDetails.currValuePtr = valPtr;
						tfeEntry.load(fileDetails);
					}
					m_entries.Add(tfeEntry);
				}
			}
		}

		/// <summary>
		/// Covers only this directory's block: the count plus 16 bytes per loaded child. For
		/// example, 3 children give 4 + 48 = 52.
		/// </summary>
		override public uint getOwnSize()
		{
			return (uint)(sizeof(uint) + m_entries.Count * (2 * sizeof(UInt32) + 2 * sizeof(Int32)));
		}
		/// <summary>
		/// Adds each child's full size recursively to this block's size. Skipped entries are
		/// counted nowhere.
		/// </summary>
		override public uint getFullOwnedTreeSize()
		{
			uint fullTreeSize = getOwnSize();
			foreach(HierarchyFileEntry entry in m_entries)
				fullTreeSize += entry.getFullOwnedTreeSize();
			return fullTreeSize;
		}

		override public EntryType getType()
		{
			return EntryType.ENT_GENERAL_DIRECTORY_TYPE;
		}

		// Helpers

		private class DirectoryEntry
		{
			/// <summary>
			/// Defaults only; load overwrites all four fields from each record.
			/// </summary>
			public UInt32 size = 0;
			public UInt32 valueOffset = 0;
			public EntryType type = EntryType.ENT_GENERAL_DIRECTORY_TYPE;
			public EntryTag tag = EntryTag.ENT_ROOT_DIRECTORY_TAG;
		}

		// Members

		private ArrayList m_entries = new ArrayList();
	};

	/// <summary>
	/// Directory-shaped node whose optional attributes subdirectory can hold a float offset.
	/// </summary>
	class TgmNodeEntry: Directory
	{
		/// <summary>
		/// Goes two tag levels down, to attributes and then the offset attribute. It returns false
		/// and leaves the caller's offset untouched if either level is missing. The casts assume
		/// the found entries are a Directory and a FloatEntry.
		/// </summary>
		public bool getOffset(ref float offset)
		{
			bool hasValues = false;
			HierarchyFileEntry attrEntry = getEntryByTag(EntryTag.ENT_ATTRIBUTES_TAG);
			if(attrEntry != null) {
				HierarchyFileEntry offsetEntry = ((Directory)attrEntry).getEntryByTag(EntryTag.ENT_OFFSET_ATTR_TAG);
				if(offsetEntry != null) {
					offset = ((FloatEntry)offsetEntry).Value;
					hasValues = true;
				}
			}
			return hasValues;
		}
	};

	/// <summary>
	/// Differs from TgmNodeEntry only in the type it reports, and so in which creator case produces
	/// it.
	/// </summary>
	class RootTgmNodeEntry: TgmNodeEntry
	{
		override public EntryType getType()
		{
			return EntryType.ENT_ROOT_NODE_TYPE;
		}
	}

	class PartTgmNodeEntry: TgmNodeEntry
	{
		override public EntryType getType()
		{
			return EntryType.ENT_PART_NODE_TYPE;
		}
	}

	class LevelTgmNodeEntry: TgmNodeEntry
	{
		/// <summary>
		/// If there is no polygon subdirectory, or it isn't a general directory, it returns true
		/// with the lists untouched. Callers therefore get empty lists and treat the level as
		/// having no vertices.
		/// </summary>
		public bool getVerticesValues(ArrayList points, ArrayList normals, ArrayList checkpoints, ArrayList areas)
		{
			bool success = true;
			HierarchyFileEntry polyEntry = getEntryByTag(EntryTag.ENT_POLYGON_TAG);
			if(polyEntry != null && polyEntry.getType() == EntryType.ENT_GENERAL_DIRECTORY_TYPE) {
				success = TgmEntryExtractor.getVerticesValues(polyEntry as Directory, points, normals, checkpoints, areas);
			}
			return success;
		}
		override public EntryType getType()
		{
			return EntryType.ENT_LEVEL_NODE_TYPE;
		}
	}

	class FaceTgmNodeEntry: TgmNodeEntry
	{
		/// <summary>
		/// Same rule as the level version: a missing polygon directory yields success with no
		/// vertices. loadHFDBFace uses that empty result to fall back on the level's vertices.
		/// </summary>
		public bool getVerticesValues(ArrayList points, ArrayList normals, ArrayList checkpoints, ArrayList areas)
		{
			bool success = true;
			HierarchyFileEntry polyEntry = getEntryByTag(EntryTag.ENT_POLYGON_TAG);
			if(polyEntry != null && polyEntry.getType() == EntryType.ENT_GENERAL_DIRECTORY_TYPE) {
				success = TgmEntryExtractor.getVerticesValues(polyEntry as Directory, points, normals, checkpoints, areas);
			}
			return success;
		}

		/// <summary>
		/// verticesStartIndex is added to every index read, which turns face-local indices into
		/// positions in TgmStorage's global vertex arrays.
		/// </summary>
		public bool getTrianglesValues(ArrayList indexes, uint verticesStartIndex)
		{
			bool success = true;
			HierarchyFileEntry polyEntry = getEntryByTag(EntryTag.ENT_POLYGON_TAG);
			if(polyEntry != null && polyEntry.getType() == EntryType.ENT_GENERAL_DIRECTORY_TYPE) {
				success = TgmEntryExtractor.getTrianglesValues(polyEntry as Directory, indexes, verticesStartIndex);
			}
			return success;
		}
		
		override public EntryType getType()
		{
			return EntryType.ENT_FACE_NODE_TYPE;
		}
	}

	/// <summary>
	/// Stateless helpers that flatten a polygon directory's typed arrays into per-vertex lists and
	/// global triangle indices.
	/// </summary>
	class TgmEntryExtractor
	{
		/// <summary>
		/// Fills four parallel lists, one element per vertex. They are cleared first, so a failed
		/// or partial lookup leaves them empty rather than holding stale data.
		/// </summary>
		public static bool getVerticesValues(Directory polygonDir, ArrayList points, ArrayList normals, 
												ArrayList checkpoints, ArrayList areas)
		{
			bool success = true;

			// Clear data structures
			points.Clear();
			normals.Clear();
			checkpoints.Clear();
			areas.Clear();

			// Get Vertices directory
			HierarchyFileEntry verticesDirEntry = polygonDir.getEntryByTag(EntryTag.ENT_VERTICES_TAG);
			// Without a vertices directory, or without a double-array points entry, the method
			// returns true with empty lists. Only present-but-short companion arrays count as
			// failure.
			if(verticesDirEntry != null && verticesDirEntry.getType() == EntryType.ENT_GENERAL_DIRECTORY_TYPE) {
				Directory verticesDir = verticesDirEntry as Directory;

				// Extract all data
				HierarchyFileEntry pointsEntry = verticesDir.getEntryByTag(EntryTag.ENT_POINTS_TAG);
				if(pointsEntry != null && pointsEntry.getType() == EntryType.ENT_DOUBLE_ARRAY_TYPE) {
	
					DoubleArrayEntry dblArrPoints = pointsEntry as DoubleArrayEntry;
					HierarchyFileEntry normalsEntry = verticesDir.getEntryByTag(EntryTag.ENT_NORMALS_TAG);
					HierarchyFileEntry uvEntry = verticesDir.getEntryByTag(EntryTag.ENT_UV_TAG);
					HierarchyFileEntry checkpointsEntry = verticesDir.getEntryByTag(EntryTag.ENT_CHECKPOINTS_TAG);
					HierarchyFileEntry areasEntry = verticesDir.getEntryByTag(EntryTag.ENT_AREAS_TAG);

					// Additional validations
					if (normalsEntry == null || normalsEntry.getType() != EntryType.ENT_DOUBLE_ARRAY_TYPE || 
						((DoubleArrayEntry)normalsEntry).Values.Count < dblArrPoints.Values.Count ||
						checkpointsEntry == null || checkpointsEntry.getType() != EntryType.ENT_DOUBLE_ARRAY_TYPE || 
						((DoubleArrayEntry)checkpointsEntry).Values.Count < dblArrPoints.Values.Count ||
						areasEntry == null || areasEntry.getType() != EntryType.ENT_DOUBLE_ARRAY_TYPE || 
						((DoubleArrayEntry)areasEntry).Values.Count < dblArrPoints.Values.Count / 3) {

						// Normals and checkpoints need at least as many doubles as points, and
						// areas need one per vertex. Example: 12 point doubles (4 vertices) need
						// at least 12 normal doubles, 12 checkpoint doubles and 4 areas; extra
						// values beyond these are ignored.
						success = false;
					}
					if(success) {

						// Integer division drops a partial triple, so 13 point doubles still give
						// 4 vertices.
						int verticesCount = dblArrPoints.Values.Count / 3;

						DoubleArrayEntry dblArrNormals = normalsEntry as DoubleArrayEntry;
						DoubleArrayEntry dblArrCheckpoints = checkpointsEntry as DoubleArrayEntry;
						DoubleArrayEntry dblArrAreas = areasEntry as DoubleArrayEntry;
						DoubleArrayEntry dblArrUVs = (DoubleArrayEntry)uvEntry;

						// Vertex i takes doubles 3i, 3i+1 and 3i+2 from each of the three
						// coordinate arrays. The values are stored boxed, so they are unboxed as
						// double.
						for(int indexPt = 0; indexPt < verticesCount; ++indexPt) {
							Vec3 vertexPos = new Vec3(
								(double)dblArrPoints.Values[indexPt * 3],
								(double)dblArrPoints.Values[indexPt * 3 + 1],
								(double)dblArrPoints.Values[indexPt * 3 + 2]
							);
							Vec3 vertexNormal = new Vec3(
								(double)dblArrNormals.Values[indexPt * 3],
								(double)dblArrNormals.Values[indexPt * 3 + 1],
								(double)dblArrNormals.Values[indexPt * 3 + 2]
							);
							Vec3 vertexCheckpoint = new Vec3(
								(double)dblArrCheckpoints.Values[indexPt * 3],
								(double)dblArrCheckpoints.Values[indexPt * 3 + 1],
								(double)dblArrCheckpoints.Values[indexPt * 3 + 2]
							);
							points.Add(vertexPos);
							normals.Add(vertexNormal);
							checkpoints.Add(vertexCheckpoint);
							// Areas hold one scalar per vertex, indexed directly by vertex number
							// and not by a triple.
							areas.Add(dblArrAreas.Values[indexPt]);
						}
					}
				}
			}
			return success;
		}

		/// <summary>
		/// Reads the vertex-index array, which is stored under the vertices tag inside the
		/// triangles subdirectory. It appends each index shifted by verticesStartIndex.
		/// </summary>
		public static bool getTrianglesValues(Directory polygonDir, 
												ArrayList indexes, uint verticesStartIndex)
		{
			bool success = true;

			// Clear data structures
			indexes.Clear();

			// Get Triangles directory
			HierarchyFileEntry triaDirEntry = polygonDir.getEntryByTag(EntryTag.ENT_TRIANGLES_TAG);
			// A missing triangles directory or index array leaves indexes empty. Callers then add
			// zero triangles.
			if(triaDirEntry != null && triaDirEntry.getType() == EntryType.ENT_GENERAL_DIRECTORY_TYPE) {
				Directory triaDir = triaDirEntry as Directory;

				// Extract all data
				HierarchyFileEntry trianglesEntry = triaDir.getEntryByTag(EntryTag.ENT_VERTICES_TAG);
				if(trianglesEntry != null && trianglesEntry.getType() == EntryType.ENT_UNSIGNED_LONG_ARRAY_TYPE) {

					ULongArrayEntry ulArrTriangles = trianglesEntry as ULongArrayEntry;
					int count = ulArrTriangles.Values.Count;
					for(int index = 0; index < count; ++index) {
						uint vertIndex = (uint)ulArrTriangles.Values[index];
						// Example: local indices 0, 1, 2 with verticesStartIndex 10 become 10, 11,
						// 12. The sum is a boxed uint, which copyUIntValues later unboxes.
						indexes.Add(vertIndex + verticesStartIndex);
					}
				}
			}
			// No branch ever sets this to false, so the caller's check always passes.
			return success;
		}
	};

	/// <summary>
	/// Flattens a parsed hierarchy file into fixed-size global arrays. The arrays are sized from
	/// top-level vertex and triangle counts and filled in tree order: parts, then levels, then
	/// faces. m_numVertices and m_numTriangles are write cursors that move forward as each level
	/// and face is appended.
	/// </summary>
	class TgmStorage
	{
		// Storage
		public Vec3[] Vertices 
		{
			get 
			{
				return m_arrVertices;
			}
		}
		public Vec3[] Normals
		{
			get 
			{
				return m_arrNormals;
			}
		}
		public Vec3[] CheckPts
		{
			get 
			{
				return m_arrCheckPts;
			}
		}
		public double[] Areas
		{
			get 
			{
				return m_arrAreas;
			}
		}
		public UInt32 NumVertices
		{
			get 
			{
				return m_numVertices;
			}
		}
		public UInt32[] IndexedTriangleStrip 
		{
			get 
			{
				return m_indexedTriangleStrip;
			}
			set 
			{
				m_indexedTriangleStrip = value;
			}
		}
		/// <summary>
		/// load only ever increases this from its starting value. Setting it before load shifts
		/// where the first face's indices are written in the strip.
		/// </summary>
		public UInt32 NumTriangles
		{
			get 
			{
				return m_numTriangles;
			}
			set 
			{
				m_numTriangles = value;
			}
		}
		// Extensions
		public Vec3 BboxMin 
		{
			get 
			{
				// load never computes the bounding box; these keep whatever callers assign,
				// starting from default Vec3 values.
				return bboxMin;
			}
			set 
			{
				bboxMin = value;
			}
		}
		public Vec3 BboxMax
		{
			get 
			{
				return bboxMax;
			}
			set 
			{
				bboxMax = value;
			}
		}

		// Loading
		public void load(MemoryStream stream)
		{
			// Parses the stream, then takes the two total counts from the top level to allocate
			// the storage, and finally walks the root directory. The counts must come first,
			// because every later append checks against them.
			HierarchyFile tfeFile = new HierarchyFile();
			// Without this strategy the creator would return null for every type, and the content
			// directory would load empty.
			tfeFile.EntryCreator.Strategy = new TgmEntryCreateStrategy();
			tfeFile.load(stream);

			// The vertex total sizes all four per-vertex arrays alike. A missing entry, or one of
			// another type, aborts the load.
			HierarchyFileEntry verticesNumEntry = tfeFile.Content.getEntryByTag(EntryTag.ENT_VERTICES_NUM_TAG);
			if (verticesNumEntry != null && verticesNumEntry.getType() == EntryType.ENT_UNSIGNED_LONG_TYPE) {
				m_numTotalVertices = (verticesNumEntry as ULongEntry).Value;
				m_arrVertices = new Vec3[m_numTotalVertices];
				m_arrNormals = new Vec3[m_numTotalVertices];
				m_arrCheckPts = new Vec3[m_numTotalVertices];
				m_arrAreas = new double[m_numTotalVertices];
			} else {
				throw new InvalidDataException("Invalid vertex number");
			}

			HierarchyFileEntry triangleNumEntry = tfeFile.Content.getEntryByTag(EntryTag.ENT_TRIANGLES_NUM_TAG);
			if (triangleNumEntry != null && triangleNumEntry.getType() == EntryType.ENT_UNSIGNED_LONG_TYPE) {
				m_numTotalTriangles = (triangleNumEntry as ULongEntry).Value;
				// Three indices per triangle, so 100 triangles allocate 300 slots.
				m_indexedTriangleStrip = new UInt32[m_numTotalTriangles * 3];
			} else {
				throw new InvalidDataException("Invalid triangles number");
			}

			// The tree walk starts from the root directory tag found in the top-level content.
			HierarchyFileEntry rootEntry = tfeFile.Content.getEntryByTag(EntryTag.ENT_ROOT_DIRECTORY_TAG);
			if(rootEntry != null) {
				loadHFDBRoot(rootEntry as Directory);
			}
			else {
				throw new InvalidDataException("Invalid root entry point");
			}
		}

		// Helpers
		protected void loadHFDBRoot(Directory dbRoot)
		{
			// The root node entry must exist even though only its presence is checked. Its absence
			// is treated as corrupt data.
			HierarchyFileEntry nodeEntry = dbRoot.getEntryByTag(EntryTag.ENT_ROOT_NODE_TAG);
			if(nodeEntry != null) {
				// Part loading
				HierarchyFileEntry partsEntry = dbRoot.getEntryByTag(EntryTag.ENT_PART_GROUP_TAG);
				if(partsEntry != null) {
					Directory partsDir = partsEntry as Directory;
					// Parts are loaded in directory order, which fixes where each part's vertices
					// land in the global arrays.
					for(int partIndex = 0; partIndex < partsDir.getEntriesNumber(); ++partIndex) {
						loadHFDBPart(partsDir.getAt(partIndex) as Directory);
					}
				}
			}
			else {
				throw new InvalidDataException("Invalid root node tag");
			}
		}

		protected void loadHFDBPart(Directory dbPart)
		{
			// Same shape as the root: a required node entry plus an optional group of child
			// directories, here levels.
			HierarchyFileEntry rootEntry = dbPart.getEntryByTag(EntryTag.ENT_PART_NODE_TAG);
			if(rootEntry != null) {
				// Level loading
				HierarchyFileEntry levelsEntry = dbPart.getEntryByTag(EntryTag.ENT_LEVEL_GROUP_TAG);
				if(levelsEntry != null) {
					Directory levelsDir = levelsEntry as Directory;
					// Levels are appended one after another, so a level's vertex range follows
					// every earlier level's range.
					for(int levelIndex = 0; levelIndex < levelsDir.getEntriesNumber(); ++levelIndex) {
						loadHFDBLevel(levelsDir.getAt(levelIndex) as Directory);
					}
				}
			}
			else {
				throw new InvalidDataException("Invalid part node tag");
			}
		}

		protected void loadHFDBLevel(Directory dbLevel)
		{
			// Recorded before this level's own vertices are appended. Faces without vertices of
			// their own index from this position.
			m_currLevelFirstVertexIndex = m_numVertices;
			HierarchyFileEntry nodeEntry = dbLevel.getEntryByTag(EntryTag.ENT_LEVEL_NODE_TAG);
			if(nodeEntry != null) {
				LevelTgmNodeEntry levelNodeEntry = nodeEntry as LevelTgmNodeEntry;
				// 1) Vertices
				ArrayList lvlPoints = new System.Collections.ArrayList();
				ArrayList lvlNormals = new System.Collections.ArrayList();
				ArrayList lvlCheckpts = new System.Collections.ArrayList();
				ArrayList lvlAreas = new System.Collections.ArrayList();
				// The node is assumed to be a LevelTgmNodeEntry; the creator strategy decides
				// which class an entry gets.
				bool success = levelNodeEntry.getVerticesValues(lvlPoints, lvlNormals, lvlCheckpts, lvlAreas);
				// Checked before copying so no array write runs past the allocated total. It runs
				// even when extraction failed, but the lists are empty then.
				if(m_numVertices + lvlPoints.Count > m_numTotalVertices)
					throw new InvalidDataException("Invalid number of vertex values");
				// A failed extraction or an empty level adds nothing, and the cursor stays where
				// it was.
				if(success && lvlPoints.Count > 0) {
					copyVec3Values(m_arrVertices, m_numVertices, lvlPoints);
					copyVec3Values(m_arrNormals, m_numVertices, lvlNormals);
					copyVec3Values(m_arrCheckPts, m_numVertices, lvlCheckpts);
					copyDoubleValues(m_arrAreas, m_numVertices, lvlAreas);
					m_numVertices += (uint)lvlPoints.Count;
				}
				// 2) Faces
				HierarchyFileEntry faceGroupEntry = dbLevel.getEntryByTag(EntryTag.ENT_FACE_GROUP_TAG);
				// Faces follow the level's vertices, so their own vertices go after the level's in
				// the arrays.
				if(faceGroupEntry != null) {
					Directory faceDir = faceGroupEntry as Directory;
					for(int faceIndex = 0; faceIndex < faceDir.getEntriesNumber(); ++faceIndex) {
						Directory faceObjDir = faceDir.getAt(faceIndex) as Directory;
						loadHFDBFace(faceObjDir);
					}
				}
			}
		}

		protected void loadHFDBFace(Directory dbFace)
		{
			// By default a face's indices are relative to where its own vertices will be placed,
			// which is the current cursor.
			uint currFaceFirstVertexIndex = m_numVertices;
			HierarchyFileEntry nodeEntry = dbFace.getEntryByTag(EntryTag.ENT_FACE_NODE_TAG);
			if(nodeEntry != null) {
				FaceTgmNodeEntry faceNodeEntry = nodeEntry as FaceTgmNodeEntry;

				// 1) Vertices
				ArrayList faceVertices = new ArrayList();
				ArrayList faceNormals = new ArrayList(); 
				ArrayList faceCheckpts = new ArrayList();
				ArrayList faceAreas = new ArrayList();
				bool success = faceNodeEntry.getVerticesValues(faceVertices, faceNormals, faceCheckpts, faceAreas);
				if(faceVertices.Count > 0) {
					// Face vertices are bounds-checked against the total, the same way as level
					// vertices.
					if(m_numVertices + faceVertices.Count > m_numTotalVertices)
						throw new InvalidDataException("Invalid number of vertex values");
					if(success) {
						copyVec3Values(m_arrVertices, m_numVertices, faceVertices);
						copyVec3Values(m_arrNormals, m_numVertices, faceNormals);
						copyVec3Values(m_arrCheckPts, m_numVertices, faceCheckpts);
						copyDoubleValues(m_arrAreas, m_numVertices, faceAreas);
						m_numVertices += (uint)faceVertices.Count;
					}
				}
				else {
					// A face with no vertices of its own indexes the level's block. Example: a
					// level starting at 100 with 50 vertices puts a vertex-less face's index 3 at
					// 103, while a face with 10 vertices placed at 150 maps index 3 to 153.
					currFaceFirstVertexIndex = m_currLevelFirstVertexIndex;
				}

				// 2) Triangles
				ArrayList faceIndexes = new ArrayList();
				// success is reused here; after this call it reflects only the triangle
				// extraction.
				success = faceNodeEntry.getTrianglesValues(faceIndexes, currFaceFirstVertexIndex);
				// The capacity check counts whole triangles only, using integer division by three.
				if(m_numTriangles + faceIndexes.Count / 3 > m_numTotalTriangles)
					throw new InvalidDataException("Invalid number of triangles values");
				if(success) {
					// Triangle t occupies strip slots 3t, 3t+1 and 3t+2. This face's indices begin
					// right after all earlier triangles.
					copyUIntValues(m_indexedTriangleStrip, 3 * m_numTriangles, faceIndexes);
					m_numTriangles += ((uint)faceIndexes.Count / 3);					
				}
			}
		}

		/// <summary>
		/// Writes from[i] into to[start + i]. The caller must ensure start + from.Count fits the
		/// array, and every element must be a boxed Vec3.
		/// </summary>
		protected void copyVec3Values(Array to, uint start, ArrayList from)
		{
			Vec3[] arrDest = to as Vec3[];
			for(int index = 0; index < from.Count; ++index) {
				arrDest[start + index] = (Vec3)from[index];
			}
		}

		/// <summary>
		/// Elements must be boxed doubles, since unboxing to double fails for any other boxed type.
		/// </summary>
		protected void copyDoubleValues(Array to, uint start, ArrayList from)
		{
			double[] arrDest = to as double[];
			for(int index = 0; index < from.Count; ++index) {
				arrDest[start + index] = (double)from[index];
			}
		}

		/// <summary>
		/// Elements must be boxed uints, which is what getTrianglesValues appends.
		/// </summary>
		protected void copyUIntValues(Array to, uint start, ArrayList from)
		{
			uint[] arrDest = to as uint[];
			for(int index = 0; index < from.Count; ++index) {
				arrDest[start + index] = (uint)from[index];
			}
		}

		// Members
		private Vec3[] m_arrVertices;
		private Vec3[] m_arrNormals;
		private Vec3[] m_arrCheckPts;
		private double[] m_arrAreas;
		/// <summary>
		/// Write cursor and count of vertices filled so far across all levels and faces. It never
		/// exceeds m_numTotalVertices.
		/// </summary>
		private UInt32 m_numVertices;
		private UInt32[] m_indexedTriangleStrip;
		private UInt32 m_numTriangles;
		/// <summary>
		/// Capacities read from the file's top-level counts. Every append is checked against them.
		/// </summary>
		private UInt32 m_numTotalVertices;
		private UInt32 m_numTotalTriangles;
		/// <summary>
		/// Start of the current level's vertex block. Vertex-less faces in that level index from
		/// here.
		/// </summary>
		private UInt32 m_currLevelFirstVertexIndex;

		private Vec3 bboxMin = new Vec3();
		private Vec3 bboxMax = new Vec3();
	};

	/// <summary>
	/// Parse cursor handed by value into each entry's load. Each call therefore sees its own
	/// offset, size and value pointer, and changes made inside a child never reach the parent.
	/// </summary>
	struct MappedFileDetails
	{
		public unsafe byte* dataPtr;			// From opened file
		public uint dataSize;					// From opened file
		/// <summary>
		/// Byte offset of the current entry's data within dataPtr. For scalar entries the four
		/// bytes at currValuePtr hold the value itself instead.
		/// </summary>
		public uint currEntryOffset;			// From opened file - read from each entry
		/// <summary>
		/// Points at a pinned copy of the directory record's valueOffset field. It is valid only
		/// while Directory.load's fixed block for that child is active.
		/// </summary>
		public unsafe uint* currValuePtr;		// From opened file - read from each entry
		public uint currEntrySize;				// From opened file - read from each entry
		public EntryCreator currEntryCreator;	// From opened file - read from file

		// Helpers
		public unsafe byte* getCurrEntryPtr()
		{
			// Adds no bounds check; each load method compares currEntryOffset against dataSize
			// itself.
			return dataPtr + currEntryOffset;
		}
	};

	/// <summary>
	/// Owns the parsed header and the root content directory. load validates the fixed-size header
	/// and then parses the main directory from the offset the header gives.
	/// </summary>
	class HierarchyFile
	{
		// Header
		private HierarchyFileHeader m_header = new HierarchyFileHeader();
		public HierarchyFileHeader Header 
		{
			get 
			{
				return m_header;
			}
		}
		// Content
		private Directory m_content = new Directory();	
		public Directory Content 
		{
			get 
			{
				return m_content;
			}
		}
		// Entry creator
		private EntryCreator m_entryCreator = new EntryCreator();	
		/// <summary>
		/// The strategy must be set on this creator before load. The default instance has none, so
		/// every entry would be skipped.
		/// </summary>
		public EntryCreator EntryCreator 
		{
			get 
			{
				return m_entryCreator;
			}
			set 
			{
				m_entryCreator = value;
			}
		}

		// Load
		unsafe public void load(MemoryStream stream) 
		{
			// Data from input
			MappedFileDetails fileDetails = new MappedFileDetails();
			byte[] data = stream.ToArray();
			// The header is 13 bytes: four 2-byte char slots, a 1-byte version and a 4-byte
			// directory offset. A shorter buffer can't hold it.
			if(data.Length < 4 * sizeof(char) + sizeof(byte) + sizeof(UInt32)) {
				throw new InvalidDataException("Invalid ValneNo hierarchy file size");
			}
			// Every entry copies its values into managed fields while the buffer is pinned. No
			// parsed object keeps a pointer after this block ends.
			fixed (byte* inPointer = data)
			{
				fileDetails.dataPtr = inPointer;
				fileDetails.dataSize = (uint)data.Length;
				fileDetails.currEntryOffset = 0;
				fileDetails.currValuePtr = null;
				fileDetails.currEntrySize = m_content.getOwnSize();
				fileDetails.currEntryCreator = m_entryCreator;

				// read header
				m_header.fileType = Marshal.PtrToStringAnsi(new IntPtr(inPointer), 4);
				// The version sits at byte 8, after the 8-byte type area of which only the first
				// four bytes are read as text.
				m_header.version = *(byte*)(inPointer + 8);
				m_header.mainDirectoryOffest = *(UInt32*)(inPointer + 9);
				// Only this header field is byte-swapped before use. The swapped value becomes
				// both the stored header offset and the position where the main directory is
				// parsed.
				fileDetails.currEntryOffset = m_header.mainDirectoryOffest = Endian.SwapUInt32(m_header.mainDirectoryOffest);

				// Validation
				if(m_header.fileType != "CtHF") {
					// The type is compared exactly, and any other 4-byte tag is rejected before
					// content parsing begins.
					throw new InvalidDataException("Invalid ValneNo hierarchy file type");
				}
				if(m_header.version != 1) {
					throw new InvalidDataException("Invalid ValneNo hierarchy file version");
				}

				// parse content
				m_content.load(fileDetails);
			}
		}

		/// <summary>
		/// Adds the 13-byte header to the recursive size of the content tree.
		/// </summary>
		public UInt32 getFileSize()
		{
			return m_content.getFullOwnedTreeSize() + (UInt32)(4 * sizeof(char) + sizeof(byte) + sizeof(UInt32));
		}

		// Helpers
		public static bool isHierarchyFile(string filePath)
		{
			// Quick check that needs only the first five bytes: the four-character type plus a
			// zero byte. Unlike load, it looks at neither the version nor the directory.
			bool success = false;
			try {
				using (FileStream sourceFile = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
					BinaryReader reader = new BinaryReader(sourceFile);
					// A file shorter than five bytes yields fewer bytes, so the string comparison
					// fails and the method returns false.
					Byte[] foundBytes = reader.ReadBytes(5);
					string foundHeader = Encoding.ASCII.GetString(foundBytes);
					if(foundHeader == "CtHF\0") {
						success = true;
					}
				}	
			}
			catch(Exception) {
				// Any open or read error, such as a missing file or denied access, is reported as
				// "not a hierarchy file" instead of being thrown.
				success = false;
			}
			return success;
		}

	};

	/// <summary>
	/// Delegates entry construction to a swappable strategy, so the same parser can build generic
	/// or node-specific classes for the same type codes.
	/// </summary>
	class EntryCreator
	{
		private EntryCreateStrategy m_strategy;
		public EntryCreateStrategy Strategy 
		{
			get 
			{
				return m_strategy;
			}
			set 
			{
				m_strategy = value;
			}
		}

		/// <summary>
		/// Returns null when no strategy is set or the strategy returns null. Directory.load skips
		/// such entries.
		/// </summary>
		public HierarchyFileEntry create(EntryType entryType)
		{
			HierarchyFileEntry entryInstance = null;
			if(m_strategy != null) {
				entryInstance = m_strategy.create(entryType);
			}
			return entryInstance;
		}
	};

	// Specialization classes - entries on one level
	abstract class SingleEntry: HierarchyFileEntry
	{
		/// <summary>
		/// Leaf entries own no subtree, so their full size is just their own size.
		/// </summary>
		override public UInt32 getFullOwnedTreeSize()
		{
			return getOwnSize();
		}
	}

	class ByteEntry: SingleEntry
	{
		// Value
		protected Byte m_value;
		public Byte Value 
		{
			get 
			{
				return m_value;
			}
			set 
			{
				m_value = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			// Reads the first byte of the pinned 4-byte valueOffset copy. The value is stored
			// inline in the directory record, not at a file offset.
			m_value = *(Byte*)fileDetails.currValuePtr;
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			// Inline scalars take no space outside their directory record, so they add nothing to
			// tree size.
			return 0;
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_UNSIGNED_CHAR_TYPE;
		}
	};

	class ShortEntry: SingleEntry
	{
		// Value
		protected Int16 m_value;
		public Int16 Value 
		{
			get 
			{
				return m_value;
			}
			set 
			{
				m_value = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			// Reinterprets the first two bytes of the inline valueOffset field.
			m_value = *(Int16*)fileDetails.currValuePtr;
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			return 0;
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_SHORT_TYPE;
		}
	};

	class IntEntry: SingleEntry
	{
		// Value
		protected Int32 m_value;
		public Int32 Value 
		{
			get 
			{
				return m_value;
			}
			set 
			{
				m_value = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			// All four bytes of the inline field are reinterpreted as a signed 32-bit value.
			m_value = *(Int32*)fileDetails.currValuePtr;
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			return 0;
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_INT_TYPE;
		}
	};

	class LongEntry: SingleEntry
	{
		// Value
		protected Int32 m_value;
		public Int32 Value 
		{
			get 
			{
				return m_value;
			}
			set 
			{
				m_value = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			// Also 32 bits wide, read the same way as IntEntry; only the reported type code
			// differs.
			m_value = *(Int32*)fileDetails.currValuePtr;
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			return 0;
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_LONG_TYPE;
		}
	};

	class FloatEntry: SingleEntry
	{
		// Value
		protected float m_value;
		public float Value 
		{
			get 
			{
				return m_value;
			}
			set 
			{
				m_value = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			// The float's bits are the record's valueOffset bits reinterpreted, not converted from
			// an integer.
			m_value = *(float*)fileDetails.currValuePtr;
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			return 0;
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_FLOAT_TYPE;
		}
	};

	class UShortEntry: SingleEntry
	{
		// Value
		protected UInt16 m_value;
		public UInt16 Value 
		{
			get 
			{
				return m_value;
			}
			set 
			{
				m_value = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			// Reads the first two bytes of the inline field, unsigned.
			m_value = *(UInt16*)fileDetails.currValuePtr;
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			return 0;
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_UNSIGNED_SHORT_TYPE;
		}
	};

	class UIntEntry: SingleEntry
	{
		// Value
		protected UInt32 m_value;
		public UInt32 Value 
		{
			get 
			{
				return m_value;
			}
			set 
			{
				m_value = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			// The value is the record's valueOffset itself.
			m_value = *fileDetails.currValuePtr;
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			return 0;
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_UNSIGNED_INT_TYPE;
		}
	};

	class ULongEntry: SingleEntry
	{
		// Value
		protected UInt32 m_value;
		public UInt32 Value 
		{
			get 
			{
				return m_value;
			}
			set 
			{
				m_value = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			// Reads 32 bits as UIntEntry does. ULongEntry is the type TgmStorage expects for its
			// vertex and triangle totals.
			m_value = *fileDetails.currValuePtr;
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			return 0;
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_UNSIGNED_LONG_TYPE;
		}
	};

	class DoubleEntry: SingleEntry
	{
		// Value
		protected Double m_value;
		public Double Value 
		{
			get 
			{
				return m_value;
			}
			set 
			{
				m_value = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			// Unlike the smaller scalars, a double doesn't fit in the 4-byte record field, so
			// valueOffset is used as a file offset. All 8 bytes there must lie inside the buffer.
			byte* tmpPtr = fileDetails.getCurrEntryPtr();
			if((ulong)fileDetails.currEntryOffset + sizeof(Double) > fileDetails.dataSize)
				throw new InvalidDataException("Invalid entry offset");
			m_value = *(Double*)tmpPtr;
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			// Its 8 bytes live outside the directory record and count toward tree size.
			return sizeof(Double);
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_DOUBLE_TYPE;
		}
	};

	class StringEntry: SingleEntry
	{
		// Value
		protected string m_value;
		public string Value 
		{
			get 
			{
				return m_value;
			}
			set 
			{
				m_value = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			byte* tmpPtr = fileDetails.getCurrEntryPtr();
			// At least one byte must remain. With one byte left and 2-byte chars, maxLength is 0
			// and the terminator check below throws.
			if(fileDetails.currEntryOffset >= fileDetails.dataSize)
				throw new InvalidDataException("Invalid entry offset");
			int charSize = Marshal.SystemDefaultCharSize;
			// The longest string that fits in the remaining bytes, in characters. Example:
			// dataSize 100, offset 90 and 2-byte chars give 5.
			uint maxLength = (fileDetails.dataSize - fileDetails.currEntryOffset) / (uint)charSize;
			uint length = 0;
			// Counts characters up to the first zero character. The platform's default char size
			// decides between single-byte and 2-byte units.
			while(length < maxLength && (charSize == 1 ? *(tmpPtr + length) : *(UInt16*)(tmpPtr + length * 2)) != 0)
				++length;
			// No terminator within the remaining bytes means the string would run past the buffer,
			// so the load fails.
			if(length == maxLength)
				throw new InvalidDataException("Unterminated string entry");
			// The terminator is excluded from the stored string.
			m_value = Marshal.PtrToStringAuto(new IntPtr(tmpPtr), (int)length);
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			// Counts 2 bytes per character plus the terminator, so "abc" gives 8.
			return (uint)(m_value.Length + 1) * 2;
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_STRING_TYPE;
		}
	};

	class ByteArrayEntry: SingleEntry
	{
		// Value
		protected ArrayList m_values = new ArrayList();
		public System.Collections.ArrayList Values 
		{
			get 
			{
				return m_values;
			}
			set 
			{
				m_values = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			byte* tmpPtr = fileDetails.getCurrEntryPtr();
			// The declared byte size must fit between the entry offset and the end of the buffer.
			// The sum is done in ulong to avoid wrapping.
			if((ulong)fileDetails.currEntryOffset + fileDetails.currEntrySize > fileDetails.dataSize)
				throw new InvalidDataException("Invalid entry size");
			// One element per byte, so every declared byte becomes a value.
			uint numberOfElem = fileDetails.currEntrySize / sizeof(byte);
			for(int index = 0; index < numberOfElem; ++index) {
				m_values.Add(*(byte*)tmpPtr);
				tmpPtr += sizeof(byte);
			}
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			return (uint)m_values.Count;
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_UNSIGNED_CHAR_ARRAY_TYPE;
		}
	};

	class ShortArrayEntry: SingleEntry
	{
		// Value
		protected ArrayList m_values = new ArrayList();
		public System.Collections.ArrayList Values 
		{
			get 
			{
				return m_values;
			}
			set 
			{
				m_values = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			byte* tmpPtr = fileDetails.getCurrEntryPtr();
			if((ulong)fileDetails.currEntryOffset + fileDetails.currEntrySize > fileDetails.dataSize)
				throw new InvalidDataException("Invalid entry size");
			// Integer division drops a trailing odd byte, so a size of 7 yields 3 shorts.
			uint numberOfElem = fileDetails.currEntrySize / sizeof(Int16);
			for(int index = 0; index < numberOfElem; ++index) {
				m_values.Add(*(Int16*)tmpPtr);
				tmpPtr += sizeof(Int16);
			}
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			return (uint)(m_values.Count) * sizeof(Int16);
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_SHORT_ARRAY_TYPE;
		}
	};

	class IntArrayEntry: SingleEntry
	{
		// Value
		protected ArrayList m_values = new ArrayList();
		public System.Collections.ArrayList Values 
		{
			get 
			{
				return m_values;
			}
			set 
			{
				m_values = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			byte* tmpPtr = fileDetails.getCurrEntryPtr();
			if((ulong)fileDetails.currEntryOffset + fileDetails.currEntrySize > fileDetails.dataSize)
				throw new InvalidDataException("Invalid entry size");
			// Leftover bytes beyond a multiple of four are ignored; for example, 10 bytes give 2
			// ints.
			uint numberOfElem = fileDetails.currEntrySize / sizeof(Int32);
			for(int index = 0; index < numberOfElem; ++index) {
				m_values.Add(*(Int32*)tmpPtr);
				tmpPtr += sizeof(Int32);
			}
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			return (uint)(m_values.Count) * sizeof(Int32);
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_INT_ARRAY_TYPE;
		}
	};

	class LongArrayEntry: SingleEntry
	{
		// Value
		protected ArrayList m_values = new ArrayList();
		public System.Collections.ArrayList Values 
		{
			get 
			{
				return m_values;
			}
			set 
			{
				m_values = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			byte* tmpPtr = fileDetails.getCurrEntryPtr();
			if((ulong)fileDetails.currEntryOffset + fileDetails.currEntrySize > fileDetails.dataSize)
				throw new InvalidDataException("Invalid entry size");
			// Elements are 32-bit, the same width as LongEntry's inline value.
			uint numberOfElem = fileDetails.currEntrySize / sizeof(Int32);
			for(int index = 0; index < numberOfElem; ++index) {
				m_values.Add(*(Int32*)tmpPtr);
				tmpPtr += sizeof(Int32);
			}
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			return (uint)(m_values.Count) * sizeof(Int32);
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_LONG_ARRAY_TYPE;
		}
	};


	class FloatArrayEntry: SingleEntry
	{
		// Value
		protected ArrayList m_values = new ArrayList();
		public System.Collections.ArrayList Values 
		{
			get 
			{
				return m_values;
			}
			set 
			{
				m_values = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			byte* tmpPtr = fileDetails.getCurrEntryPtr();
			if((ulong)fileDetails.currEntryOffset + fileDetails.currEntrySize > fileDetails.dataSize)
				throw new InvalidDataException("Invalid entry size");
			// Floats are read as raw 4-byte values, in machine byte order.
			uint numberOfElem = fileDetails.currEntrySize / sizeof(float);
			for(int index = 0; index < numberOfElem; ++index) {
				m_values.Add(*(float*)tmpPtr);
				tmpPtr += sizeof(float);
			}
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			return (uint)(m_values.Count) * sizeof(float);
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_FLOAT_ARRAY_TYPE;
		}
	};

	class DoubleArrayEntry: SingleEntry
	{
		// Value
		protected ArrayList m_values = new ArrayList();
		public System.Collections.ArrayList Values 
		{
			get 
			{
				return m_values;
			}
			set 
			{
				m_values = value;
			}
		}
		// Load
		override unsafe public void load(MappedFileDetails fileDetails)
		{
			byte* tmpPtr = fileDetails.getCurrEntryPtr();
			if((ulong)fileDetails.currEntryOffset + fileDetails.currEntrySize > fileDetails.dataSize)
				throw new InvalidDataException("Invalid entry size");
			// Example: a size of 20 gives 2 doubles, and the remaining 4 bytes are ignored.
			// TgmEntryExtractor reads these boxed doubles as coordinate triples and per-vertex
			// areas.
			uint numberOfElem = fileDetails.currEntrySize / sizeof(Double);
			for(int index = 0; index < numberOfElem; ++index) {
				m_values.Add(*(Double*)tmpPtr);
				tmpPtr += sizeof(Double);
			}
		}
		// Compute size
		override public UInt32 getOwnSize()
		{
			// Reported from the loaded element count. Ignored trailing bytes are therefore not
			// included.
			return (uint)(m_values.Count) * sizeof(Double);
		}
		// Type
		override public EntryType getType()
		{
			return EntryType.ENT_DOUBLE_ARRAY_TYPE;
		}
	};
}
