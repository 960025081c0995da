/*
 * Two enums: ATTResults gives a test outcome as -1 Blank, 0 Fail or 1 Pass, and TestItems names
 * nine test slots numbered 0 to 8.
 */
using System.Windows;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

using DPApplication = Net.DalbeTor.SOLLETIX.Datapage.HelperLib.DPApplication;
using ExcelHelper = Net.DalbeTor.SOLLETIX.Datapage.HelperLib.ExcelHelper;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    public enum ATTResults
    {
        /// <summary>
        /// Since Blank is -1, the default value 0 of ATTResults is Fail, not Blank.
        /// </summary>
        Blank = -1,
        Fail = 0,
        Pass = 1,
    }

    public enum TestItems
    {
        Test0 = 0,
        Test1 = 1,
        Test2 = 2,
        Test3 = 3,
        Test4 = 4,
        Test5 = 5,
        Test6 = 6,
        Test7 = 7,
        Test8 = 8
    }
}
