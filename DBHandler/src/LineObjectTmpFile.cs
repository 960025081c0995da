/*
 * Defines the line type that the tmp-file importer creates, which adds only a typed view of its
 * owner, and a plain holder for a part name and a test date.
 */
using System;
using System.Xml.Serialization;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Resources;
using System.Drawing.Imaging;

namespace DBHandler
{
    public class TmpFileHeader
    {
        private string _partName;
        private DateTime _testDate;

        public string PartName { get { return _partName; } set { _partName = value; } }
        public DateTime TestDate { get { return _testDate; } set { _testDate = value; } }
    }

    public class LineObjectTmpFile : LineObject
    {
        public LineObjectTmpFile(ImportDataBasic owner, string text)
            : base(owner, text) { }

        /// <summary>
        /// Returns null when the owner is not an ImportDataFromTmpFile, because of the as cast.
        /// </summary>
        public ImportDataFromTmpFile TmpFileImp
        { get { return Owner as ImportDataFromTmpFile; } }
    }
}
