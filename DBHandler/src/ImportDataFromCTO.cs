/*
 * Import handler for .cto files: it sets the key name, title and file filter the XML importer base
 * uses, converts the chosen .cto file to an XML file in the TEMP directory, and hands that file to
 * the base LoadFrom before deleting it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public class ImportDataFromCTO : ImportDataFromXML
    {
        public ImportDataFromCTO()
        {
            KeyName = "CTO";
            Title = "CTO (From Coreview)";
            FileFilter = "Coreview Files(*.cto)|*.cto";
        }

        /// <summary>
        /// 能不能处理这种数据
        /// </summary>
        /// <param name="szFile"></param>
        /// <returns></returns>
        public override bool IsThisKindofFile(string szFile)
        {
            // The extension test ignores case, so .CTO also matches.
            if (String.Compare(Path.GetExtension(szFile), ".cto", true) != 0)
                return false;
            return true;
        }

        /// <summary>
        /// 执行导入数据的操作
        /// </summary>
        /// <param name="szFile"></param>
        public override void LoadFrom(object szFile)
        {
            //将cto文件，转换成xml文件再execute
            string coreviewXml = DPApplication.ConvertCtoToCoreviewXmlFile(szFile.ToString(), Environment.GetEnvironmentVariable("TEMP"));
            if (coreviewXml != null)
            {
                base.LoadFrom(coreviewXml);
                System.IO.File.Delete(coreviewXml);
            }
        }
    }
}
