using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// IDatabaseChange
    /// </summary>
    public interface IDatabaseChange
    {
        /// <summary>
        /// Version
        /// </summary>
        int Version { get; }

        /// <summary>
        /// OnlyCouldBeExecutedOneTime
        /// </summary>
        bool OnlyCouldBeExecutedOneTime { get; set; }

        /// <summary>
        /// Execute
        /// </summary>
        bool Execute(DataPageDataContext DB);
    }
}
