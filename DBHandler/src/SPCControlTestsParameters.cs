/*
 * Keeps the settings of the control-chart tests as registry values with defaults: two masks, the
 * rule parameters T0 to T8, and the Of1 and Of2 counts. The Test0 to Test8 properties fill the
 * current values into localized resource strings to make display text. Because they read the
 * values on every call, the text follows any change at once. Save writes through the base class
 * and then to the database, while Load reads only from the database.
 */
using System.Windows;
using System.Xml.Serialization;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// 管制測試參數 (在管制圖附加判異法則)
    /// </summary>
    public class SPCControlTestsParameters : DPRegister
    {
        private RegistryValue<int> _regMaskInd;     //IndMask
        private RegistryValue<int> _regMaskSub;     //SubMask        
        private RegistryValue<int> _regT0;          //Out of +3 Sigma       
        private RegistryValue<int> _regT1;          //a of b beyond +2 Sigma
        private RegistryValue<int> _regOf1;         //a of b beyond +2 Sigma
        private RegistryValue<int> _regT2;          //a of b beyond +1 Sigma       
        private RegistryValue<int> _regOf2;         //a of b beyond +1 Sigma      
        private RegistryValue<int> _regT3;          //One side of center line
        private RegistryValue<int> _regT4;          //Within 1 Sigma
        private RegistryValue<int> _regT5;          //Beyond 1 Sigma
        private RegistryValue<int> _regT6;          //Increasing/decreasing
        /// <summary>
        /// Stored as double values, unlike the integer parameters above.
        /// </summary>
        private RegistryValue<double> _regT7;       
        private RegistryValue<double> _regT8;       
               
        //PropertyGrid中，判異法則的描述
        public string Test0 { get { return string.Format(DPApplication.GetAppResource("strCtrlTest_OutOf3Sigma"), RegT0.Value); } }
        /// <summary>
        /// This resource string receives two arguments, T1 then Of1, just as Test2 receives T2 then
        /// Of2.
        /// </summary>
        public string Test1 { get { return string.Format(DPApplication.GetAppResource("strCtrlTest_AOfBBeyond2Sigma"),RegT1.Value, RegOf1.Value); } }
        public string Test2 { get { return string.Format(DPApplication.GetAppResource("strCtrlTest_AOfBBeyond1Sigma"), RegT2.Value, RegOf2.Value); } }
        public string Test3 { get { return string.Format(DPApplication.GetAppResource("strCtrlTest_OneSideOfCenter"), RegT3.Value); } }
        public string Test4 { get { return string.Format(DPApplication.GetAppResource("strCtrlTest_Within1Sigma"), RegT4.Value); } }
        public string Test5 { get { return string.Format(DPApplication.GetAppResource("strCtrlTest_Beyond1Sigma"), RegT5.Value); } }
        public string Test6 { get { return string.Format(DPApplication.GetAppResource("strCtrlTest_IncresOrDecres"), RegT6.Value); } }
        /// <summary>
        /// Test7 and Test8 share one resource string and differ only in the value used and the
        /// "&lt;= " or "&gt; " prefix.
        /// </summary>
        public string Test7 { get { return "<= " + string.Format(DPApplication.GetAppResource("strCtrlTest_InMiddle1Third"), RegT7.Value); } }
        public string Test8 { get { return "> " + string.Format(DPApplication.GetAppResource("strCtrlTest_InMiddle1Third"), RegT8.Value); } }

        public RegistryValue<int> RegMaskInd { get { return _regMaskInd; } }
        public RegistryValue<int> RegMaskSub { get { return _regMaskSub; } }
        public RegistryValue<int> RegT0 { get { return _regT0; } }
        public RegistryValue<int> RegT1 { get { return _regT1; } }
        public RegistryValue<int> RegOf1 { get { return _regOf1; } }
        public RegistryValue<int> RegT2 { get { return _regT2; } }
        public RegistryValue<int> RegOf2 { get { return _regOf2; } }
        public RegistryValue<int> RegT3 { get { return _regT3; } }
        public RegistryValue<int> RegT4 { get { return _regT4; } }
        public RegistryValue<int> RegT5 { get { return _regT5; } }
        public RegistryValue<int> RegT6 { get { return _regT6; } }
        public RegistryValue<double> RegT7 { get { return _regT7; } }
        public RegistryValue<double> RegT8 { get { return _regT8; } }

        public bool IsUsingDatabase {get; set;}
        
        /// <summary>
        /// Both constructors call Initialize after the base constructor has run, so every value is
        /// registered with its default as soon as the object exists.
        /// </summary>
        public SPCControlTestsParameters() { Initialize(); }
        public SPCControlTestsParameters(SPCCalculationParameters owner, string key)
            : base(owner, key) { Initialize(); }

        private void Initialize()
        {
            _optionSetType = OptionSetTypes.None;
            // Each RegistryValue is added to the base Values collection as it is created, and also
            // kept in its field for typed access through the Reg properties. The mask default
            // 0x3ff has the low ten bits set, which is 1023.
            Values.Add(_regMaskInd = new RegistryValue<int>(this, "MaskInd", 0x3ff));
            Values.Add(_regMaskSub = new RegistryValue<int>(this, "MaskSub", 0x3ff));
            Values.Add(_regT0 = new RegistryValue<int>(this, "T0", 0x1));
            Values.Add(_regT1 = new RegistryValue<int>(this, "T1", 0x2));
            Values.Add(_regOf1 = new RegistryValue<int>(this, "Of1", 0x3));
            Values.Add(_regT2 = new RegistryValue<int>(this, "T2", 0x4));
            Values.Add(_regOf2 = new RegistryValue<int>(this, "Of2", 0x5));
            Values.Add(_regT3 = new RegistryValue<int>(this, "T3", 0x8));
            Values.Add(_regT4 = new RegistryValue<int>(this, "T4", 0xf));
            Values.Add(_regT5 = new RegistryValue<int>(this, "T5", 0x8));
            Values.Add(_regT6 = new RegistryValue<int>(this, "T6", 0x8));
            Values.Add(_regT7 = new RegistryValue<double>(this, "T7", 40));
            Values.Add(_regT8 = new RegistryValue<double>(this, "T8", 90));
        }

        public override void Save()
        {
            base.Save();
            this.SaveToDatabase();
        }

        /// <summary>
        /// Unlike Save, Load does not call the base implementation, so values come only from the
        /// database.
        /// </summary>
        public override void Load()
        {
            this.LoadFromDatabase();
        }
    }
}
