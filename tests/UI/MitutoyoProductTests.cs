/*
 * Saves a filled MitutoyoProduct to a temporary file, removes one variable map and saves again
 * over the same file. It then loads the file into a new product and compares every value set
 * before saving. Last, it reads a lone variable element through the older spelling of the nominal
 * attribute.
 */
using System;
using System.IO;
using System.Linq;
using DBHandler;
using Xunit;

namespace Tests.UI
{
    public class MitutoyoProductTests
    {
        [Fact]
        public void ProductTemplateIsExportedAndImportedAgain()
        {
            // The GUID name keeps runs from sharing a file, and the finally block deletes it even
            // when an assertion throws.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mpf");
            try
            {
                MitutoyoProduct saved = new MitutoyoProduct { Name = "BRACKET", MeasureCount = 4 };
                saved.ProductTypeMap.ValueToMap = "M7S3";
                saved.PartNameMap.Line = 2;
                saved.TraceMaps.Add(new MitutoyoTraceMap { Owner = saved, TraceName = "Operator", Line = 2, Column = 5 });
                MitutoyoVariableMap map = new MitutoyoVariableMap { Owner = saved, FeatureName = "HOLE1", Axis = "X", Nominal = 10.5, Upper = 0.1, Lower = -0.2, MeasureNo = 5 };
                saved.AddVariableMap(map);
                saved.AddVariableMap(new MitutoyoVariableMap { Owner = saved, DimensionName = "D2" });
                // The loop needs the added map to already hold at least four keyword entries.
                for (int i = 0; i < 4; i++)
                {
                    map.Keywords[i].Keyword = "K" + i;
                }
                saved.SaveProperties(file);
                // Exported again over the same file after a map was taken out.
                saved.RemoveVariableMap(saved.VariableMaps[1]);
                // The second save has to replace the whole file, since Single below fails if the
                // removed D2 map is still stored.
                saved.SaveProperties(file);

                MitutoyoProduct read = new MitutoyoProduct();
                read.LoadProperties(file);
                // The values are boxed into object arrays, so 4 and 2 match only if they come back
                // as int.
                Assert.Equal(new object[] { "BRACKET", 4, "M7S3", 2 }, new object[] { read.Name, read.MeasureCount, read.ProductTypeMap.ValueToMap, read.PartNameMap.Line });
                MitutoyoTraceMap trace = read.TraceMaps.Single();
                Assert.Equal(new object[] { "Operator", 2, 5 }, new object[] { trace.TraceName, trace.Line, trace.Column });
                MitutoyoVariableMap readMap = read.VariableMaps.Single();
                // DimensionName reads back as null because only FeatureName was set on this map.
                Assert.Equal(new object[] { "HOLE1", null, "X", 10.5, 0.1, -0.2, 5 }, new object[] { readMap.FeatureName, readMap.DimensionName, readMap.Axis, readMap.Nominal, readMap.Upper, readMap.Lower, readMap.MeasureNo });
                Assert.Equal(new[] { "K0", "K1", "K2", "K3" }, readMap.Keywords.Select(p => p.Keyword));
                // Older files spell the nominal attribute "Norminal".
                readMap.LoadProperties(new System.Xml.Linq.XElement("Variable", new System.Xml.Linq.XAttribute("Norminal", 3.5)));
                Assert.Equal(3.5, readMap.Nominal);
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }
    }
}
