namespace DBHandler
{
    /// <summary>
    /// How a column of a column file is imported.
    /// </summary>
    public enum MapStyles
    {
        /// <summary>
        /// Mapped to one of the fixed columns (PART, AXIS, MEASURED, ...).
        /// </summary>
        Fixed,
        /// <summary>
        /// Imported as the trace named by MappedFieldName.
        /// </summary>
        Free,
        /// <summary>
        /// Not imported.
        /// </summary>
        Skip
    }

    /// <summary>
    /// Kind of a column added to a column file.
    /// </summary>
    public enum AdditionOps
    {
        None,
        Const,
        Merge,
        SplitBySeparator,
        SplitByCharCount
    }

    public enum SplittedOrientation
    {
        SplittFromLeft,
        SplittFromRight
    }

    public enum SplittedParts
    {
        Main,
        Rest
    }

    /// <summary>
    /// Where the DMO importer takes its part from. A new importer starts with the first, Existing.
    /// </summary>
    public enum RetrievePartModes
    {
        Existing,
        New,
        FromStatement
    }

    /// <summary>
    /// Where the DMO importer takes the date of its transaction from.
    /// </summary>
    public enum RetrieveTransactionModes
    {
        New,
        FromOneStatement,
        FromTwoStatement
    }
}
