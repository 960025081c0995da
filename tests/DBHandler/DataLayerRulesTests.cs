/*
 * Checks three DBHandler rules. A register setting with no option set is saved to the registry
 * only. ObservableCollectionWrapper_ExtraData places its extra rows before the source items and
 * passes edits on to the source. A trace filter becomes escaped SQL.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DBHandler;
using Microsoft.Win32;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using Tests.HelperLib;
using Xunit;

namespace Tests.DBHandler
{
    public class DataLayerRulesTests
    {
        [Fact]
        public void RegisterWithoutOptionSetIsSavedToTheRegistryOnly()
        {
            SPCControlTestsParameters saved = new SPCControlTestsParameters();
            using (new RegistryScope(Registry.CurrentUser, @"Software\RentedorAssoc"))
            using (new RegistryScope(Registry.CurrentUser, DPReg.RootKey + "\\" + saved.FullKey, "T0"))
            {
                saved.RegT0.Value = 7;
                saved.Save();
                // The value is read back as text from the same key path the parameters saved
                // under.
                Assert.Equal("7", DPReg.GetRegValue(saved.FullKey, "T0"));
            }
        }

        /// <summary>
        /// The query list shows its extra rows first, then the stored queries.
        /// </summary>
        [Fact]
        public void ExtraRowsComeBeforeTheSourceItems()
        {
            ObservableCollection<string> source = new ObservableCollection<string> { "a", "b" };
            ObservableCollectionWrapper_ExtraData<string> wrapper = new ObservableCollectionWrapper_ExtraData<string>(source);
            wrapper.AddExtraData("all");
            int events = 0;
            wrapper.CollectionChanged += (s, e) => events++;
            // The index counts the extra row: position 2 is after "all" and "a", so "c" lands
            // between "a" and "b", raising one change event.
            wrapper.Insert(2, "c");
            Assert.Equal(new object[] { 1, -1 }, new object[] { events, wrapper.IndexOf("x") });
            Assert.Equal(new[] { "all", "a", "c", "b" }, wrapper.ToList());
            // Clear empties only the source items; the extra row stays.
            wrapper.Clear();
            Assert.Equal(new[] { "all" }, wrapper.ToList());
        }

        /// <summary>
        /// Quotes are doubled in the name and in the bounds, and BETWEEN matches either order of
        /// the two bounds. A sort operator gives no filter, so the result is null.
        /// </summary>
        [Theory]
        [InlineData("BETWEEN", "(Trace_Name='Op''s' and ([Trace_Value] between 'a' and 'b''' or [Trace_Value] between 'b''' and 'a'))")]
        [InlineData("SORT ASC.", null)]
        public void TraceFilterBecomesEscapedSql(string op, string expectedEnd)
        {
            string sql = Query.GetTransactionSIDSQLByTrace("Op's", op, "a", "b'");
            if (expectedEnd == null)
            {
                Assert.Null(sql);
            }
            else
            {
                Assert.EndsWith(expectedEnd, sql);
            }
        }
    }
}
