namespace DBHandler
{
    /// <summary>
    /// How DPDatabaseOption.ConnectionParam is read. Stored in the registry and XML by name.
    /// </summary>
    public enum DPDatabaseType
    {
        /// <summary>
        /// A database file path, attached to .\SQLEXPRESS.
        /// </summary>
        AttachableDBFile,
        /// <summary>
        /// A database name on .\SQLEXPRESS.
        /// </summary>
        LocalInstance,
        /// <summary>
        /// A full SqlClient connection string.
        /// </summary>
        StandardConnection,
        /// <summary>
        /// An ODBC data source name.
        /// </summary>
        ODBC
    }

    /// <summary>
    /// Result of checking one step of the import wizard.
    /// </summary>
    public enum ValidateDataResults
    {
        OK,
        /// <summary>
        /// Passed; the data is being loaded in the background, which moves the wizard on.
        /// </summary>
        PassNeedLoadData,
        Fail
    }

    /// <summary>
    /// Kind of a category, stored in Category.Type.
    /// </summary>
    public enum CategoryTypes
    {
    }

    public enum MaxMinPointMode
    {
        None
    }
}
