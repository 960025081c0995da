/*
 * Two IDatabaseChange implementations, one that runs a fixed SQL command and one that invokes a
 * supplied delegate against the data context. Both pack a major and minor number into one integer
 * Version and expose a one-time flag that they only store. Execute returns true on success.
 * Exceptions are passed to ExceptionHandler.ThrowException, and false is returned only if that
 * call comes back without throwing.
 */
using System;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Windows;

namespace DBHandler
{
    public class DatabaseScript : IDatabaseChange
    {
        private short _version_Major = 0;
        private short _version_Minor = 0;
        /// <summary>
        /// Defaults to false, and Execute never reads it, so any one-time rule must be applied by
        /// the caller.
        /// </summary>
        private bool _onlyCouldBeExecutedOneTime = false;
        
        private string _sql ="";

        /// <summary>
        /// Internal, so instances can only be created inside this assembly.
        /// </summary>
        internal DatabaseScript(short vmajor, short vminor, string sql)
        {
            _version_Major = vmajor;
            _version_Minor = vminor;
            _sql = sql;
        }

        public int Version
        {
            get
            {
                // Major goes in the high 16 bits and minor is added below it, e.g. major 2, minor
                // 5 gives 2*65536+5 = 131077, so a non-negative minor orders after the same major.
                return (_version_Major << 16) + _version_Minor;
            }
        }

        public bool OnlyCouldBeExecutedOneTime
        {
            get
            {
                return _onlyCouldBeExecutedOneTime;
            }
            set
            {
                _onlyCouldBeExecutedOneTime = value;
            }
        }

        public bool Execute(DataPageDataContext DB)
        {
            try
            {
                // The whole script is sent as one command with no parameters.
                DB.ExecuteCommand(_sql);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return false;
            }
        }
    }

    public class DatabaseFunction : IDatabaseChange
    {
        public delegate bool DatabaseChangeEvent(DataPageDataContext DB);
        private short _version_Major = 0;
        private short _version_Minor = 0;
        private bool _onlyCouldBeExecutedOneTime = false;
        /// <summary>
        /// Holds the single handler given to the constructor, which assigns it directly rather than
        /// subscribing.
        /// </summary>
        private event DatabaseChangeEvent _databaseChangeHandler = null;

        internal DatabaseFunction(short vmajor, short vminor, DatabaseChangeEvent handler)
        {
            _version_Major = vmajor;
            _version_Minor = vminor;
            _databaseChangeHandler = handler;
        }

        public int Version
        {
            get
            {
                // Same packing as DatabaseScript, so versions of both kinds compare on one scale.
                return (_version_Major << 16) + _version_Minor;
            }
        }

        public bool OnlyCouldBeExecutedOneTime
        {
            get
            {
                return _onlyCouldBeExecutedOneTime;
            }
            set
            {
                _onlyCouldBeExecutedOneTime = value;
            }
        }
        public bool Execute(DataPageDataContext DB)
        {
            try
            {
                // A null handler counts as success, so a version entry can exist with no work
                // attached.
                if (_databaseChangeHandler != null)
                    return _databaseChangeHandler(DB);
                else
                    return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return false;
            }
        }
    }

}
