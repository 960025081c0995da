/*
 * Groups five capability settings as registry values owned by a DPRegister: two double thresholds
 * that start at 1.3333333333333333 and three flags that start true. Both constructors run the same
 * Initialize, so every instance adds the same five values to the Values collection, and each is
 * also reachable through its own property.
 */
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Windows;
namespace DBHandler
{
    public class SPCCapabilityThresholdParameters : DPRegister
    {
        /// <summary>
        /// Each field is the same object that Initialize adds to Values, so a change made through a
        /// property is the one that the base class's list sees.
        /// </summary>
        private RegistryValue<double> _regCpkCapability;
        private RegistryValue<double> _regPpkCapability;
        private RegistryValue<bool> _regIsCalcuCapabilityOutCtrl;
        private RegistryValue<bool> _regIsCalcuCpPpOneSided;
        private RegistryValue<bool> _regIsUseEstimatedStdDev;

        public SPCCapabilityThresholdParameters()
            : base()
        {
            Initialize();
        }

        /// <summary>
        /// Registers the same five values as the parameterless constructor; only the arguments
        /// passed to the base differ.
        /// </summary>
        public SPCCapabilityThresholdParameters(SPCCalculationParameters owner, string key)
            : base(owner, key)
        {
            Initialize();
        }

        private void Initialize()
        {
            _optionSetType = OptionSetTypes.TYPE_STRING;
            Values.Add(_regCpkCapability = new RegistryValue<double>(this, @"CpkCapability", 1.3333333333333333));
            Values.Add(_regPpkCapability = new RegistryValue<double>(this, @"PpkCapability", 1.3333333333333333));
            Values.Add(_regIsCalcuCapabilityOutCtrl = new RegistryValue<bool>(this, @"CalcuCapabilityOutCtrl", true));
            Values.Add(_regIsCalcuCpPpOneSided = new RegistryValue<bool>(this, @"CalcuCpPpOneSided", true));
            Values.Add(_regIsUseEstimatedStdDev = new RegistryValue<bool>(this, @"IsUseEstimatedStdDev", true));
        }

        #region DPRegister overrides

        public override void Save()
        {
            base.Save();
            // The base save runs first, then the same values are written to the database.
            this.SaveToDatabase();
        }

        public override void Load()
        {
            // Unlike Save, this does not call the base method, so values are read from the
            // database only.
            this.LoadFromDatabase();
        }

        #endregion

        #region Public properties

        public RegistryValue<double> RegCpkCapability
        {
            get { return _regCpkCapability; }
        }

        public RegistryValue<double> RegPpkCapability
        {
            get { return _regPpkCapability; }
        }

        public RegistryValue<bool> RegIsCalcuCapabilityOutCtrl
        {
            get { return _regIsCalcuCapabilityOutCtrl; }
        }

        public RegistryValue<bool> RegIsCalcuCpPpOneSided
        {
            get { return _regIsCalcuCpPpOneSided; }
        }

        public RegistryValue<bool> RegIsUseEstimatedStdDev
        {
            get { return _regIsUseEstimatedStdDev; }
        }

        public bool IsUsingDatabase { get; set; }
        #endregion
    }
}
