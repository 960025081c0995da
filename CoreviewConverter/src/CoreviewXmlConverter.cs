using System;
using System.IO;
using System.Xml;

namespace Net.DalbeTor.SOLLETIX.Datapage.CoreviewConverter
{
	/// <summary>
	/// Converts a .cto hierarchy file into the Coreview XML that ImportDataFromXML reads:
	/// <code>
	/// &lt;Coreview&gt;
	///   &lt;Vertex X="" Y="" Z="" NX="" NY="" NZ="" CX="" CY="" CZ="" Area="" /&gt;   one per vertex, in TgmStorage order
	/// &lt;/Coreview&gt;
	/// </code>
	/// X/Y/Z is the point, NX/NY/NZ the normal, CX/CY/CZ the check point, Area the vertex area;
	/// numbers are written with XmlConvert (invariant culture).
	/// </summary>
	public static class CoreviewXmlConverter
	{
		/// <summary>
		/// Writes outputDir\&lt;file name&gt;.xml and returns its path, or null if ctoFile isn't a hierarchy file.
		/// </summary>
		public static string Convert(string ctoFile, string outputDir)
		{
			if(!HierarchyFile.isHierarchyFile(ctoFile))
				return null;
			TgmStorage storage = new TgmStorage();
			storage.load(new MemoryStream(File.ReadAllBytes(ctoFile)));

			string xmlFile = Path.Combine(outputDir, Path.GetFileNameWithoutExtension(ctoFile) + ".xml");
			using(XmlWriter writer = XmlWriter.Create(xmlFile, new XmlWriterSettings { Indent = true })) {
				writer.WriteStartElement("Coreview");
				for(uint index = 0; index < storage.NumVertices; ++index) {
					writer.WriteStartElement("Vertex");
					writeVec3(writer, "", storage.Vertices[index]);
					writeVec3(writer, "N", storage.Normals[index]);
					writeVec3(writer, "C", storage.CheckPts[index]);
					writer.WriteAttributeString("Area", XmlConvert.ToString(storage.Areas[index]));
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			return xmlFile;
		}

		private static void writeVec3(XmlWriter writer, string prefix, Vec3 value)
		{
			writer.WriteAttributeString(prefix + "X", XmlConvert.ToString(value.X));
			writer.WriteAttributeString(prefix + "Y", XmlConvert.ToString(value.Y));
			writer.WriteAttributeString(prefix + "Z", XmlConvert.ToString(value.Z));
		}
	}
}
