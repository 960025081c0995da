/*
 * Keeps option values in a tree of registers. Each register owns a list of values and a list of
 * child registers, and Save, Load, Default, Submit and Cancel call the same method on every value
 * first and then on each child in list order. The serializer-node overloads map the tree onto
 * nested nodes: values that are ISerializableObject write into the register's own node, and each
 * child writes into a sub-node named by its Key. Value changes reach listeners as PropertyChanged
 * carrying the changed value's name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Kind of an option set; the numbers are stored in the database.
    /// </summary>
    public enum OptionSetTypes
    {
        None = 0,
        NA = 1,
        GlobalUserOption = 2,
        OnlyUserSelected = 3,
        Canned = 4,
        SPCCALCULATIONPARAMETERS = 5,
        SPC_CONTROL_CHARTS = 6,
        TYPE_STRING = 7
    }

    public interface IRegistryValue
    {
        string Name { get; }
        object IValue { get; set; }
        object IBindingValue { get; set; }
        object IDefaultValue { get; }
        void Load();
        void Save();
        void Default();
        void Submit();
        void Cancel();
    }

    /// <summary>
    /// A registry key holding option values and sub-registers; its key path is the owner's path
    /// plus its own Key. Value changes are reported as PropertyChanged with the value's name.
    /// </summary>
    public class DPRegister : INotifyPropertyChanged
    {
        public const string DefaultKey = "Default";

        /// <summary>
        /// Stays None unless a derived class assigns it, because the public OptionSetType property
        /// has no setter.
        /// </summary>
        protected OptionSetTypes _optionSetType = OptionSetTypes.None;
        protected string _optionSetName;

        private readonly DPRegister _owner;
        private readonly List<IRegistryValue> _values = new List<IRegistryValue>();
        private readonly List<DPRegister> _subRegisters = new List<DPRegister>();

        public DPRegister()
            : this(null, DefaultKey)
        {
        }

        /// <summary>
        /// The owner is fixed here and is used only by FullKey. The constructor does not add this
        /// register to the owner's SubRegisters, so Save, Load and the other calls reach it only
        /// once a caller adds it there.
        /// </summary>
        public DPRegister(DPRegister owner, string key)
        {
            _owner = owner;
            Key = key;
        }

        public DPRegister Owner
        {
            get { return _owner; }
        }

        public string Key { get; set; }

        public string FullKey
        {
            // Built by walking up the owner chain on every read, so a later change of Key anywhere
            // above shows at once; for example, a root with Key Default and a child with Key Chart
            // give Default\Chart.
            get { return _owner == null ? Key : _owner.FullKey + "\\" + Key; }
        }

        public List<IRegistryValue> Values
        {
            get { return _values; }
        }

        public List<DPRegister> SubRegisters
        {
            get { return _subRegisters; }
        }

        public OptionSetTypes OptionSetType
        {
            get { return _optionSetType; }
        }

        public string OptionSetName
        {
            get { return _optionSetName; }
            set { _optionSetName = value; }
        }

        public virtual void Save()
        {
            // Values are handled before sub-registers, and each sub-register repeats that order
            // for its own children, so the walk is depth-first.
            _values.ForEach(p => p.Save());
            _subRegisters.ForEach(p => p.Save());
        }

        public virtual void Load()
        {
            _values.ForEach(p => p.Load());
            _subRegisters.ForEach(p => p.Load());
        }

        public void Default()
        {
            _values.ForEach(p => p.Default());
            _subRegisters.ForEach(p => p.Default());
        }

        public void Submit()
        {
            _values.ForEach(p => p.Submit());
            _subRegisters.ForEach(p => p.Submit());
        }

        public void Cancel()
        {
            _values.ForEach(p => p.Cancel());
            _subRegisters.ForEach(p => p.Cancel());
        }

        #region ISerializableObject Members

        public string ObjectID { get; set; }

        public void Save(DPSerializerNode serializerNode)
        {
            foreach (ISerializableObject value in _values.OfType<ISerializableObject>())
            {
                value.Save(serializerNode);
            }
            foreach (DPRegister register in _subRegisters)
            {
                // Each child gets its own node named by its Key; two children with the same Key
                // produce two same-named sibling nodes.
                using (DPSerializerNode node = serializerNode.CreateSubSerializeNode(register.Key))
                {
                    register.Save(node);
                }
            }
        }

        public void Load(DPSerializerNode serializerNode)
        {
            foreach (ISerializableObject value in _values.OfType<ISerializableObject>())
            {
                value.Load(serializerNode);
            }
            foreach (DPRegister register in _subRegisters)
            {
                // Find returns the first node with the child's Key, so children sharing a Key all
                // read that one node; a child with no matching node keeps its current values.
                DPSerializerNode node = serializerNode.SubSerializerNodes.Find(p => p.NodeName == register.Key);
                if (node != null)
                {
                    register.Load(node);
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void SendPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// A change of a value's Value, here or in a sub-register, is reported under the value's name.
        /// </summary>
        public void SendValuesPropertyChanged(IRegistryValue value, string propertyName)
        {
            // Only changes of a value's Value property are forwarded; any other property name is
            // dropped.
            if (propertyName == "Value")
            {
                SendPropertyChanged(value.Name);
            }
        }

        #endregion
    }
}
