using System.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// Subgroup Paramter for reporting
    /// </summary>
    public class SPCSubgroupParameters : DPRegister, ISerializableObject
    {
        private RegistryValue<int> _regSubgroupSize;
        private RegistryValue<int> _regMinSubgroups;
        private RegistryValue<int> _regMaxSubgroups;

        /// <summary>
        /// Entity's constructor
        /// </summary>
        public SPCSubgroupParameters() { Initialize(); }

        /// <summary>
        /// Entity's constructor
        /// </summary>
        public SPCSubgroupParameters(SPCCalculationParameters owner, string key)
            : base(owner, key) { Initialize(); }

        /// <summary>
        /// Initialize data
        /// </summary>
        private void Initialize()
        {
            _optionSetType = OptionSetTypes.Canned;

            // Defaults are a subgroup size of 3, a minimum of 3 and a maximum of 200 subgroups.
            // Nothing here checks that the minimum stays at or below the maximum.
            Values.Add(_regSubgroupSize = new RegistryValue<int>(this, "SubgroupSize", 3));
            Values.Add(_regMinSubgroups = new RegistryValue<int>(this, "MinSubgroups", 3));
            Values.Add(_regMaxSubgroups = new RegistryValue<int>(this, "MaxSubgroups", 200));

        }
        /// <summary>
        /// Save to register and database
        /// </summary>
        public override void Save()
        {
            // The base register save runs first, then the database copy is written.
            base.Save();
            this.SaveToDatabase();
        }

        /// <summary>
        /// Load from database
        /// </summary>
        public override void Load()
        {
            // Reads only from the database and does not call the base Load.
            this.LoadFromDatabase();
        }
        /// <summary>
        /// Subgroup size member
        /// </summary>
        public RegistryValue<int> RegSubgroupSize { get { return _regSubgroupSize; } }

        /// <summary>
        /// Minimum number of subgroups
        /// </summary>
        public RegistryValue<int> RegMinSubgroups { get { return _regMinSubgroups; } }

        /// <summary>
        /// Maximum number of subgroups
        /// </summary>
        public RegistryValue<int> RegMaxSubgroups { get { return _regMaxSubgroups; } }

        public bool IsUsingDatabase { get; set; }

    }
}
