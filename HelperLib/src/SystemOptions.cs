/*
 * Defines the roots of the settings tree kept through DPRegister; SystemOptions, Calculations and
 * TraceDefinitions are roots with no owner. SystemOptions owns one General sub-register, in which
 * each setting has a key and a default. Callers reach those settings through
 * SystemOptions.Current.SystemGeneralParams.
 */
namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Root of the system-wide options.
    /// </summary>
    public class SystemOptions : DPRegister
    {
        private static SystemOptions _current;

        public static SystemOptions Current
        {
            get
            {
                // The instance is created on first use and later calls return the same one, so
                // every caller shares a single tree.
                if (_current == null)
                {
                    _current = new SystemOptions();
                }
                return _current;
            }
        }

        /// <summary>
        /// The constructor is private, so Current is the only way to get an instance.
        /// </summary>
        private SystemOptions()
            : base(null, "SystemOptions")
        {
            // The property is assigned inside the Add call, so the sub-register is both listed
            // under SubRegisters and reachable by name.
            SubRegisters.Add(SystemGeneralParams = new SystemGeneralParameters(this, "General"));
        }

        public SystemGeneralParameters SystemGeneralParams { get; private set; }
    }

    public class SystemGeneralParameters : DPRegister
    {
        public SystemGeneralParameters(DPRegister owner, string key)
            : base(owner, key)
        {
            // Each setting is created with this register as its owner, a key and a default value,
            // then added to Values.
            Values.Add(RegAutoLockSystem = new RegistryValue<bool>(this, "AutoLockSystem", false));
            Values.Add(RegAutoLockSystemTimeOut = new RegistryValue<int>(this, "AutoLockSystemTimeOut", 10));
            Values.Add(RegDecimals = new RegistryValue<int>(this, "Decimals", 4));
            Values.Add(RegCompanyName = new RegistryValue<string>(this, "CompanyName", string.Empty));
            Values.Add(RegDateDisplayFormat = new RegistryValue<string>(this, "DateDisplayFormat", "yyyy/MM/dd"));
            Values.Add(RegTimeDisplayFormat = new RegistryValue<string>(this, "TimeDisplayFormat", "HH:mm:ss"));
        }

        public RegistryValue<bool> RegAutoLockSystem { get; private set; }

        /// <summary>
        /// Minutes without input before the system locks.
        /// </summary>
        public RegistryValue<int> RegAutoLockSystemTimeOut { get; private set; }

        public RegistryValue<int> RegDecimals { get; private set; }

        public RegistryValue<string> RegCompanyName { get; private set; }

        public RegistryValue<string> RegDateDisplayFormat { get; private set; }

        public RegistryValue<string> RegTimeDisplayFormat { get; private set; }

        /// <summary>
        /// The date format and the time format joined by a space.
        /// </summary>
        public string DateTimeDisplayFormat
        {
            // With the default formats this gives "yyyy/MM/dd HH:mm:ss".
            get { return RegDateDisplayFormat.Value + " " + RegTimeDisplayFormat.Value; }
        }
    }

    public static class CalculationsRegisterRoot
    {
        /// <summary>
        /// This root is built once, when the class is first used, and is never replaced. It has no
        /// owner, so it is a root like SystemOptions.
        /// </summary>
        private static readonly DPRegister _current = new DPRegister(null, "Calculations");

        public static DPRegister Current
        {
            get { return _current; }
        }
    }

    public static class TraceDefinitionRegisterRoot
    {
        private static readonly DPRegister _current = new DPRegister(null, "TraceDefinitions");

        public static DPRegister Current
        {
            get { return _current; }
        }
    }
}
