/*
 * Holds an SPC control-charts option set with two chart-type settings: the individual chart type,
 * which defaults to Single, and the subgroup chart type, which defaults to Xbar_R. Both
 * constructors call Initialize, so the settings are registered the same way either way. Save runs
 * the base save and then SaveToDatabase.
 */
using DBHandler;
using System;
using System.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
namespace DBHandler
{
    public class SPCControlChartsParameters : DPRegister
    {
        public RegistryValue<INDChartType> _regIndChartType;
        public RegistryValue<SUBChartType> _regSubChartType;
        public SPCControlChartsParameters() { Initialize(); }

        public SPCControlChartsParameters(SPCCalculationParameters owner, string key)
            : base(owner, key) { Initialize(); }

        void Initialize()
        {
            _optionSetType = OptionSetTypes.SPC_CONTROL_CHARTS;
            // Each setting is assigned to its field and added to Values in one step, so the public
            // accessor and the Values list hold the same object.
            Values.Add(_regIndChartType = new RegistryValue<INDChartType>(this, "IndChartType", INDChartType.Single));
            Values.Add(_regSubChartType = new RegistryValue<SUBChartType>(this, "SubChartType", SUBChartType.Xbar_R));
        }

        #region IOptionSet Members
        public override void Save()
        {
            base.Save();
            this.SaveToDatabase();
        }

        public override void Load()
        {
            // Unlike Save, this does not call the base method; it loads only through
            // LoadFromDatabase.
            this.LoadFromDatabase();
        }

        public RegistryValue<INDChartType> RegIndChartType { get { return _regIndChartType; } }
        public RegistryValue<SUBChartType> RegSubChartType { get { return _regSubChartType; } }

        public bool IsUsingDatabase { get; set; }
        #endregion
    }
}
