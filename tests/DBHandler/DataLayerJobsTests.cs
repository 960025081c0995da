/*
 * Checks small rules of the DBHandler data layer without a database. It covers the MD5 text stored
 * for passwords, how a database's version ranks against DBMaintainer.Version, the SQL id lists
 * made from variables and transactions, and the tolerance tests on Variable. Toleranced builds a
 * variable with one default nominal of given bounds, which the tolerance theories share.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using DBHandler;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using Xunit;

namespace Tests.DBHandler
{
    public class DataLayerJobsTests
    {
        [Fact]
        public void PasswordIsStoredAsItsMd5Text()
        {
            // The 4.18 step, the login and the default administrator ("123456") all store and
            // compare this text.
            Assert.Equal("e10adc3949ba59abbe56e057f20f883e", DPMD5.ConvertByteArrayToString(DPMD5.GetMD5HashFromString("123456")), true);
        }

        /// <summary>
        /// Read off these cases, the schema version is 4.36; a missing major ranks below it even
        /// with minor 40.
        /// </summary>
        [Theory]
        [InlineData(null, 40, -1)]
        [InlineData(4, 36, 0)]
        [InlineData(5, 0, 1)]
        public void DatabaseVersionIsComparedWithTheSchemaVersion(int? major, int? minor, int expected)
        {
            Database_Identifier di = new Database_Identifier { Version_Major = major, Version_Minor = minor };
            // Math.Sign turns any negative or positive CompareTo result into -1 or 1.
            Assert.Equal(expected, Math.Sign(di.Version.CompareTo(DBMaintainer.Version)));
        }

        [Fact]
        public void IdListsBecomeSqlListsAndOnlyNumbersAreReadBack()
        {
            // Mono's WeakEventManager keeps the constructor from running; these methods use no state.
            DataPageDataContext db = (DataPageDataContext)FormatterServices.GetUninitializedObject(typeof(DataPageDataContext));
            Assert.Equal("(3,12)", db.VariableListToString(new List<Variable> { new Variable { SID = 3 }, new Variable { SID = 12 } }));
            Assert.Equal("(7)", db.TransactionListToString(new List<Transaction> { new Transaction { SID = 7 } }));
            // Read back before any connection is made: text that is not a number never reaches the SQL.
            Assert.Throws<FormatException>(() => db.StringToVariableList("(3,12) or 1=1"));
            Assert.Throws<FormatException>(() => db.StringToTransactionList("7);drop table [User]--"));
        }

        static Variable Toleranced(double nominal, double upper, double lower)
        {
            Variable v = new Variable();
            // The nominal is not kept in a local: setting its Variable is what links it to v,
            // which the tests rely on.
            new Variable_Nominal { Variable = v, IsDefault = true, Nominal = nominal, Upper_Tolerance = upper, Lower_Tolerance = lower };
            return v;
        }

        /// <summary>
        /// With upper 0.1 and lower -0.1 around 10, percent scales the band. At 1 the band is 9.9
        /// to 10.1, so 10.1 is inside and 9.89 is out; at 0.5 it is 9.95 to 10.05, so 10.06 is out.
        /// A missing reading is never out.
        /// </summary>
        [Theory]
        [InlineData(10.1, 1, false)]
        [InlineData(9.89, 1, true)]
        [InlineData(10.06, 0.5, true)]
        [InlineData(null, 1, false)]
        public void ReadingOutsideTheScaledBandIsOutOfTolerance(double? value, double percent, bool expected)
        {
            Assert.Equal(expected, Toleranced(10, 0.1, -0.1).IsOutOfTolPercent(value, percent));
        }

        /// <summary>
        /// For a pass/fail variable the band is ignored: 0 is the pass reading and 1 is out.
        /// </summary>
        [Theory]
        [InlineData(0, false)]
        [InlineData(1, true)]
        public void PassFailReadingIsOutUnlessItIsPass(double value, bool expected)
        {
            Variable v = Toleranced(10, 0.1, -0.1);
            v.ValueType = (int)VariableValueTypes.PassOrFail;
            Assert.Equal(expected, v.IsOutOfTolPercent(value, 1));
        }

        /// <summary>
        /// One-sided means a nominal of 0 with a non-zero upper tolerance; a nominal of 10, or an
        /// upper tolerance of 0, is not.
        /// </summary>
        [Theory]
        [InlineData(0, 0.02, 0, true)]
        [InlineData(10, 0.1, 0, false)]
        [InlineData(0, 0, 0, false)]
        public void OneSidedLimitsAreAZeroBaseWithAnUpperLimit(double nominal, double upper, double lower, bool expected)
        {
            Assert.Equal(expected, Toleranced(nominal, upper, lower).IsOneSideSpecLimits());
        }
    }
}
