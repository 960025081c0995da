namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    /// <summary>
    /// Values a custom report layout can name. MeasData, Deviation and TransDate carry the
    /// position counted from the newest reading.
    /// </summary>
    public enum OutputSimpleParamTypes
    {
        Pr, pcPercent, CR, MeanDev, SigmaEst, Sigma, Sigma3, Sigma6, ActualLow, ActualHigh,
        EstLow, EstHigh, OutPercent, EstOutSpec, Samples, Quart25, Median, Quart75, Range,
        Skewness, Kurtosis, HighDev, CG, PartName, Nominal, UpperTolerance, LowerTolerance,
        Pp, Ppk, Cp, Cpk, LSL, USL, Mean, IXLCL, IXUCL, Name, I,
        MeasData1, MeasData2, MeasData3, MeasData4, MeasData5, MeasData6, MeasData7, MeasData8, MeasData9, MeasData10,
        Deviation1, Deviation2, Deviation3, Deviation4, Deviation5, Deviation6, Deviation7, Deviation8, Deviation9, Deviation10,
        TransDate1, TransDate2, TransDate3, TransDate4, TransDate5, TransDate6, TransDate7, TransDate8, TransDate9, TransDate10,
    }
}
