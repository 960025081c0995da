/*
 * Holds the SPC calculation settings as a DPRegister with four sub-registers (control tests,
 * capability threshold, subgroup, control charts) and a lazily built shared instance exposed
 * through Current. Initialize reads the current option-set name from a registry value, creates the
 * sub-registers and loads from the database. Switch moves this register and each sub-register to
 * another option set, saves the name, then optionally reloads before saving and raising change
 * notifications. StyleNames queries the data context for the option-set names of this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Data.Linq;

namespace DBHandler
{
    /// <summary>
    ///  SPC 参数集
    /// </summary>
    public class SPCCalculationParameters : DPRegister
    {
        #region Members
        /// <summary>
        /// Always stored under CalculationsRegisterRoot.Current with the default key, whichever
        /// constructor ran.
        /// </summary>
        private RegistryValue<string> _regCurrentStyleName = null;
        #endregion

        #region Singleton Members
        /// <summary>
        /// Built on first read of Current and cleared by Refresh.
        /// </summary>
        private static SPCCalculationParameters _current;
        #endregion

        #region Constructors
        /// <summary>
        ///  默认构造函数
        /// </summary>
        public SPCCalculationParameters()
            : base(CalculationsRegisterRoot.Current, DPRegister.DefaultKey)
        {
            this.Initialize();
        }

        /// <summary>
        ///  构造函数
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="key"></param>
        public SPCCalculationParameters(DPRegister owner, string key)
            : base(owner, key)
        {
            this.Initialize();
        }
        #endregion

        #region Methods
        /// <summary>
        ///  初始化参数
        /// </summary>
        private void Initialize()
        {
            // LoadFromDatabase runs only after the type, the name and all four sub-registers are
            // in place.
            _optionSetType = OptionSetTypes.SPCCALCULATIONPARAMETERS;
            _regCurrentStyleName = new RegistryValue<string>(CalculationsRegisterRoot.Current, "CurrentStyleName", DPRegister.DefaultKey);

            // The option-set name comes from the stored value, while Key stays as given to the
            // base constructor; only Switch sets both.
            _optionSetName = _regCurrentStyleName.Value;
            this.SubRegisters.Add(ControlTestParams = new SPCControlTestsParameters(this, "ControlTestParams"));
            this.SubRegisters.Add(CapabilityThresholdParams = new SPCCapabilityThresholdParameters(this, "CapabilityThresholdParams"));
            this.SubRegisters.Add(SubgroupParams = new SPCSubgroupParameters(this, "SubgroupParams"));
            this.SubRegisters.Add(ControlChartsParams = new SPCControlChartsParameters(this, "ControlChartsParams"));

            this.LoadFromDatabase();
        }
        public void Refresh()
        {
            // Only the cached instance is dropped; the next read of Current builds a new one, and
            // references already held to the old instance keep using it.
            _current = null;
        }
        /// <summary>
        ///  切换选项集
        /// </summary>
        /// <param name="styleName">选项集名称</param>
        /// <param name="isCopy">是否复制的选型集</param>
        public void Switch(string styleName, bool isCopy)
        {
            // Null or empty names are ignored and nothing changes.
            if (string.IsNullOrEmpty(styleName))
            {
                return;
            }

            try
            {
                this._optionSetName = this.Key = styleName;
                this._regCurrentStyleName.Value = styleName;
                this._regCurrentStyleName.Save();

                ControlTestParams.OptionSetName = styleName;
                CapabilityThresholdParams.OptionSetName = styleName;
                SubgroupParams.OptionSetName = styleName;
                ControlChartsParams.OptionSetName = styleName;

                // For a copy nothing is reloaded, so the values currently in memory are saved
                // under the new name; otherwise the target set's values are loaded first.
                if (!isCopy)
                {
                    this.LoadFromDatabase();
                }

                this.Save();

                // 通知更新
                this.SendPropertyChanged("CurrentStyleName");
                // StyleNames is also announced because the set of names can change when a copy is
                // saved.
                this.SendPropertyChanged("StyleNames");
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
        }

        /// <summary>
        ///  保存
        /// </summary>
        public override void Save()
        {
            // The base register is saved first, then the database.
            base.Save();
            this.SaveToDatabase();
        }

        /// <summary>
        ///  加载
        /// </summary>
        public override void Load()
        {
            // Only the database load runs; base.Load is not called.
            this.LoadFromDatabase();
        }
        #endregion

        #region Properties
        /// <summary>
        ///  控制测试参数
        /// </summary>
        public SPCControlTestsParameters ControlTestParams { get; set; }

        /// <summary>
        ///  阀值参数
        /// </summary>
        public SPCCapabilityThresholdParameters CapabilityThresholdParams { get; set; }

        /// <summary>
        ///  子组参数
        /// </summary>
        public SPCSubgroupParameters SubgroupParams { get; set; }

        /// <summary>
        ///  图表参数
        /// </summary>
        public SPCControlChartsParameters ControlChartsParams { get; set; }

        /// <summary>
        ///  所有的样式名称
        /// </summary>
        public List<string> StyleNames
        {
            get
            {
                // Re-queried on every read; the default key is excluded here and inserted at index
                // 0, so it appears once and always first, ahead of the sorted names.
                List<string> list = (from p in DataPageDataContext.Current.OptionSets where p.Name != DPRegister.DefaultKey && p.Type == (int)OptionSetTypes.SPCCALCULATIONPARAMETERS select p.Name).OrderBy(k => k).ToList();
                list.Insert(0, DPRegister.DefaultKey);
                return list;
            }
        }

        /// <summary>
        ///  当前的样式名称
        /// </summary>
        public string CurrentStyleName
        {
            get
            {
                return _regCurrentStyleName.Value;
            }
            set
            {
                // Assigning the current name does nothing; any other name switches to it without
                // copying.
                if (value != _regCurrentStyleName.Value)
                {
                    this.Switch(value, false);
                }                
            }
        }
        #endregion

        #region Singleton Property
        /// <summary>
        ///  获取默认选项集
        /// </summary>
        public static SPCCalculationParameters Current
        {
            get
            {
                // The first read builds the instance, which reads the stored name and loads from
                // the database.
                if (_current == null)
                {
                    _current = new SPCCalculationParameters();
                }
                return _current;
            }
        }
        #endregion
    }
}
