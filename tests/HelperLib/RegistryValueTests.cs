/*
 * Exercises RegistryValue and RegistryValueList against the current user's registry under a key
 * made unique by a new GUID, which Dispose deletes with its subtree. Each value keeps a
 * BindingValue beside its Value: Submit moves the binding into Value and Cancel moves Value back.
 * Save writes to the registry, where a value equal to its default is expected to leave no entry.
 * Each read-back uses a fresh instance with the same owner and name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using Xunit;

namespace Tests.HelperLib
{
    /// <summary>
    /// Option values saved to the registry under a test-only key below the product key.
    /// </summary>
    public class RegistryValueTests : IDisposable
    {
        private readonly RegistryScope _vendorKey = new RegistryScope(Registry.CurrentUser, "Software\\RentedorAssoc");
        private readonly DPRegister _owner = new DPRegister(null, "Tests.HelperLib." + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Passing false skips the exception when no value was ever saved, so the key does not
            // exist.
            Registry.CurrentUser.DeleteSubKeyTree(DPReg.RootKey + "\\" + _owner.FullKey, false);
            _vendorKey.Dispose();
        }

        [Fact]
        public void ValueIsSavedReadBackAndDefaultWhenMissing()
        {
            RegistryValue<int> value = new RegistryValue<int>(_owner, "Count", 5);
            value.Value = 7;
            value.Save();
            // A fresh instance reads the stored 7, not its default 5.
            Assert.Equal(7, new RegistryValue<int>(_owner, "Count", 5).Value);
            // Saving a value never read keeps the stored entry; Default and Submit still reset it.
            new RegistryValue<int>(_owner, "Count", 5).Save();
            Assert.Equal(7, new RegistryValue<int>(_owner, "Count", 5).Value);
            RegistryValue<int> reset = new RegistryValue<int>(_owner, "Count", 5);
            reset.Default();
            reset.Submit();
            reset.Save();
            // Once the default 5 is submitted and saved, the entry is expected gone rather than
            // stored as 5.
            Assert.Null(DPReg.GetRegValue(_owner.FullKey, "Count"));

            value.Value = 5;
            value.Save();
            // Assigning the default directly and saving also removes the entry, yet reading still
            // yields 5 from the default.
            Assert.Null(DPReg.GetRegValue(_owner.FullKey, "Count"));
            Assert.Equal(5, new RegistryValue<int>(_owner, "Count", 5).Value);
        }

        [Fact]
        public void ListValueIsSavedAsCommaText()
        {
            // Written and read the same way in a comma-decimal culture.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // German formatting writes 3.5 as "3,5", which would clash with the comma separator.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                RegistryValueList<double> list = new RegistryValueList<double>(_owner, "Limits", "1.5");
                list.ValueList = new List<double> { 3.5, -1, 0.001 };
                list.Save();
                // Stored with '.' decimals despite the German culture.
                Assert.Equal("3.5,-1,0.001", DPReg.GetRegValue(_owner.FullKey, "Limits"));
                Assert.Equal(new List<double> { 3.5, -1, 0.001 }, new RegistryValueList<double>(_owner, "Limits", "1.5").ValueList);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ListValuesKeepTheirOwnItems()
        {
            RegistryValue<List<int>> source = new RegistryValue<List<int>>(_owner, "A", new List<int> { 1, 2 });
            source.Value = new List<int> { 3 };
            source.Default();
            source.Cancel();
            // Default followed by Cancel leaves both DefaultValue at 1, 2 and Value at 3.
            Assert.Equal(new List<int> { 1, 2 }, source.DefaultValue);
            // A copy takes the items, so the source keeps its unsubmitted edit.
            source.BindingValue.Add(4);
            RegistryValue<List<int>> copy = new RegistryValue<List<int>>(_owner, "B", new List<int>());
            copy.CopyFrom(source);
            // Cancel restored the binding to 3, and adding 4 gives 3, 4; the copy took Value,
            // which is 3 alone.
            Assert.Equal(new List<int> { 3, 4 }, source.BindingValue);
            Assert.Equal(new List<int> { 3 }, copy.Value);
        }

        [Fact]
        public void SubmitAndCancelMoveValuesBetweenBindingAndValue()
        {
            RegistryValue<string> value = new RegistryValue<string>(_owner, "Name", "a");
            value.Value = "b";
            value.BindingValue = "c";
            // Value b differs from binding c.
            Assert.True(value.IsValueChanged);
            value.Cancel();
            // Cancel copies Value back into BindingValue.
            Assert.Equal("b", value.BindingValue);
            value.BindingValue = "d";
            value.Submit();
            Assert.Equal("d", value.Value);
        }
    }
}
