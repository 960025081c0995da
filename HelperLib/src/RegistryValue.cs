/*
 * Holds one typed setting stored under its owner's registry key, as two copies: Value, the
 * accepted value, and BindingValue, the copy the UI edits. Both are loaded lazily by Load on the
 * first read of either property. Submit copies the binding value into Value, Cancel copies Value
 * back, and Default puts the default into the binding value. Save writes the binding value only
 * when it differs from the default, so a setting at its default keeps no registry entry. Every
 * change raises PropertyChanged here and is passed up through each DPRegister in the owner chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;


namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// 和DPReg交互的数据单元，typeparam必须是primitive类型或数组类型
    /// 例如：int,bool,double,string,Color,string[],Color[],...
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RegistryValue<T> : INotifyPropertyChanged, IRegistryValue, ISerializableObject
    {   
        protected DPRegister _owner;
        protected string _name;
        protected T _value;
        protected T _bindingValue;
        protected T _defaultValue;
        /// <summary>
        /// Set on the first load or assignment. Until then, the value and binding value hold the
        /// default and IsValueChanged reports false.
        /// </summary>
        protected bool _hasLoaded = false;

        protected object _valueLocker = new object();   //防止出现死锁，不再使用this作为锁定对象

        /// <summary>
        /// 初始化一个Value的必输内容
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        public RegistryValue(DPRegister owner, string name, T defaultValue)
        {
            lock (_valueLocker)
            {
                _owner = owner;
                _name = name;
                _defaultValue = defaultValue;

                // Arrays and generic types get their own new instances for the value and the
                // binding value, each filled with the default's items. Editing one list therefore
                // changes neither the other nor the default.
                if (this.IsListType())
                {
                    Type t = typeof(T);
                    _value = (T)t.Assembly.CreateInstance(t.FullName);
                    _bindingValue = (T)t.Assembly.CreateInstance(t.FullName);
                    Console.WriteLine("RegistryValue.Constructor~~ _value={0},_bindingValue={1}", _value.GetHashCode(),_bindingValue.GetHashCode());
                    // The default must be a non-null IList, because its items are enumerated
                    // directly.
                    foreach (var item in (defaultValue as IList))
                    {
                        (_value as IList).Add(item);
                        (_bindingValue as IList).Add(item);
                    }
                }
                else
                {
                    // Other types start with all three fields equal to the default, and no load
                    // has been done yet.
                    _value = _bindingValue = _defaultValue;
                }
            }
        }

        /// <summary>
        /// 保存当前值
        /// </summary>
        public virtual void Save()
        {
            // A value never read is loaded first, so its stored entry is written back, not lost.
            if (!this._hasLoaded)
            {
                Load();
            }
            //以使用新Key的方式保持当前值方式，给MaxMRV3上的不同应用程序之间的设置相对独立的可能性。
            DPReg.DeleteRegValue(FullKey, _name);

            // The entry was just deleted, so it is written back only when the binding value
            // differs from the default. A value equal to the default leaves no entry, and Load
            // then passes the default to DPReg.GetValue. It is the binding value, not Value, that
            // is stored, so edits not yet submitted are saved too.
            Type valueType = typeof(T);
            if (valueType.IsClass)//如果是引用类型
            {
                // A generic type that matches none of the three list types below gets no write, so
                // its entry stays deleted.
                if (valueType.IsGenericType)//如果是泛型
                {
                    // IsAssignableFrom matches List<string> itself and any generic type it
                    // implements, such as IList<string>. The two lists are compared by their
                    // ConvertListToString text, so the same items in the same order count as
                    // unchanged.
                    if (valueType.IsAssignableFrom(typeof(List<string>)))//如果是List<string>
                    {
                        List<string> valueStr = _bindingValue as List<string>;

                        if (!string.Equals(DPApplication.ConvertListToString(valueStr), DPApplication.ConvertListToString(_defaultValue as List<string>)))
                        {
                            DPReg.SetRegValue(FullKey, _name, DPApplication.ConvertListToString(valueStr));
                        }
                    }
                    else if (valueType.IsAssignableFrom(typeof(List<int>)))//如果是List<int>
                    {                        
                        List<int> valueInt = _bindingValue as List<int>;

                        if (!string.Equals(DPApplication.ConvertListToString(valueInt), DPApplication.ConvertListToString(_defaultValue as List<int>)))
                        {
                            DPReg.SetRegValue(FullKey, _name, DPApplication.ConvertListToString(valueInt));
                        }
                    }
                    else if (valueType.IsAssignableFrom(typeof(List<double>)))//如果是List<double>
                    {                        
                        List<double> valueDouble = _bindingValue as List<double>;

                        if (!string.Equals(DPApplication.ConvertListToString(valueDouble), DPApplication.ConvertListToString(_defaultValue as List<double>)))
                        {
                            DPReg.SetRegValue(FullKey, _name, DPApplication.ConvertListToString(valueDouble));
                        }
                    }
                }
                else//如果不是泛型
                {
                    //AssemblyPath为空且AssemblyPath的默认值不为空 || AssemblyPath不为空且AssemblyPath的默认值为空
                    if (_bindingValue == null && _defaultValue != null || _bindingValue != null && _defaultValue == null)
                    {
                        // Exactly one of the two is null, so the values differ and the binding
                        // value is written, null included. When both are null, nothing is written.
                        DPReg.SetRegValue(FullKey, _name, _bindingValue);
                    }
                    else//AssemblyPath不为空且AssemblyPath的默认值不为空
                    {
                        // When both are non-null they are compared by ToString text, so two
                        // objects with equal text count as equal and are not written.
                        if (_bindingValue != null && _defaultValue != null && !string.Equals(_bindingValue.ToString(), _defaultValue.ToString()))
                        {
                            DPReg.SetRegValue(FullKey, _name, _bindingValue);
                        }
                    }
                }
            }
            else//如果不是引用类型
            {
                // Value types are compared by ToString text too: an int 5 against a default of 5
                // writes nothing, while 6 is written.
                if (!string.Equals(this._bindingValue.ToString(), this._defaultValue.ToString()))
                {
                    DPReg.SetRegValue(FullKey, _name, _bindingValue);
                }
            }
        }

        /// <summary>
        ///加载值。加载类型必须是primitive类型或数组类型  
        ///因为当前设计是值通过Save时对比的是否和默认值相同来设置的，因此加载的默认值必须和_defaultValue一致
        ///例如：int,bool,double,string,Color,string[],Color[],...
        /// </summary>
        public virtual void Load()
        {
            try
            {
                lock (_valueLocker)
                {
                    // The flag is set before anything is read, because the Value setter and the
                    // Value getter used below would otherwise call Load again. The same thread can
                    // take the lock again, so those nested calls do not block.
                    this._hasLoaded = true;

                    Type valueType = typeof(T);
                    // The default goes to DPReg.GetValue as the fallback, which matches Save
                    // leaving no entry for a value at its default.
                    object rawValue = DPReg.GetValue(FullKey, _name, _defaultValue);
                    if (valueType.IsEnum)//如果是枚举类型
                    {
                        this.Value = (T)DPApplication.ParseEnum(valueType, rawValue.ToString(), DefaultValue, true);
                    }
                    else if (valueType.IsValueType)//如果是值类型
                    {
                        if (valueType == typeof(int))
                        {                            
                            // A parse failure here, such as text that is not a number, ends in the
                            // catch below with Value unchanged.
                            this.Value = (T)(object)int.Parse(rawValue.ToString());
                        }
                        else if (valueType == typeof(bool))
                        {
                            this.Value = (T)(object)bool.Parse(rawValue.ToString());
                        }
                        else if (valueType == typeof(double))
                        {
                            this.Value = (T)(object)double.Parse(rawValue.ToString());
                        }
                        else
                        {
                            // Other value types, such as Color, FontWeight and FontStyle, are
                            // converted from text by LoadWpfValue.
                            LoadWpfValue(valueType, rawValue.ToString());
                        }
                    }
                    else if (valueType.IsClass)//如果是引用类型
                    {
                        if (valueType.IsGenericType)//如果是泛型，使用DPApplication.ConvertListToString()转换不同类型的List值
                        {
                            if (valueType.IsAssignableFrom(typeof(List<string>)))//如果是List<string>
                            {
                                // List types are read again with the default turned into text, so
                                // the fallback has the same form as what Save writes. The text is
                                // parsed into a new list that replaces _value.
                                rawValue = DPReg.GetValue(FullKey, _name, DPApplication.ConvertListToString(_defaultValue as List<string>));
                                this.Value = (T)(object)DPApplication.ConvertStringToList(rawValue.ToString());
                            }
                            else if (valueType.IsAssignableFrom(typeof(List<int>)))//如果是List<int>
                            {
                                rawValue = DPReg.GetValue(FullKey, _name, DPApplication.ConvertListToString(_defaultValue as List<int>));
                                this.Value = (T)(object)DPApplication.ConvertStringToIntList(rawValue.ToString());
                            }
                            else if (valueType.IsAssignableFrom(typeof(List<double>)))//如果是List<double>
                            {
                                rawValue = DPReg.GetValue(FullKey, _name, DPApplication.ConvertListToString(_defaultValue as List<double>));
                                this.Value = (T)(object)DPApplication.ConvertStringToDoubleList(rawValue.ToString());
                            }
                        }
                        else//如果不是泛型
                        {
                            if (rawValue == null)
                            {
                                // A null raw value gives a null Value without any conversion.
                                this.Value = (T)(object)null;
                            }
                            else if (valueType == typeof(string))
                            {
                                // Strings are trimmed, so leading and trailing spaces do not
                                // survive a save and load.
                                this.Value = (T)(object)rawValue.ToString().Trim();
                            }
                            else
                            {
                                // Other reference types, such as Brush and FontFamily, go to
                                // LoadWpfValue.
                                LoadWpfValue(valueType, rawValue.ToString().Trim());
                            }
                        }
                    }

                    // The Value setter does nothing when the loaded value equals the current one,
                    // so the binding value is set here as well to make sure it matches. A list
                    // binding value is cleared and refilled rather than replaced, so anything
                    // bound to that list instance keeps it.
                    if (this.IsListType())
                    {
                        (this.BindingValue as IList).Clear();
                        foreach (var item in (this._value as IList))
                        {
                            (this.BindingValue as IList).Add(item);
                        }
                    }
                    else
                    {
                        this.BindingValue = this.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception goes to ExceptionHandler while the loaded flag stays set, so later
                // reads return the value as it was, without loading again.
                ExceptionHandler.ThrowException(ex);
            }
        }

        /// <summary>
        /// Loads the WPF types a value can hold. Kept apart from Load, so that the other types load
        /// where WPF is not present.
        /// </summary>
        private void LoadWpfValue(Type valueType, string rawValue)
        {
            // Each type must match exactly: a T of Brush is handled but SolidColorBrush is not,
            // and a type outside this list leaves Value unchanged. Text a converter cannot read
            // throws, and Load's catch handles it.
            if (valueType == typeof(FontWeight))
            {
                this.Value = (T)(new FontWeightConverter().ConvertFromString(rawValue));
            }
            else if (valueType == typeof(FontStyle))
            {
                this.Value = (T)(new FontStyleConverter().ConvertFromString(rawValue));
            }
            else if (valueType == typeof(Color))
            {
                this.Value = (T)(ColorConverter.ConvertFromString(rawValue));
            }
            else if (valueType == typeof(Brush))
            {
                this.Value = (T)(new BrushConverter().ConvertFromString(rawValue));
            }
            else if (valueType == typeof(FontFamily))
            {
                this.Value = (T)(new FontFamilyConverter().ConvertFromString(rawValue));
            }
        }

        /// <summary>
        /// 将当前bindingValue值赋值为默认值
        /// 但不将赋值结果保存到_value和当前注册表档存储里面
        /// 使用者必须使用Save()来通知本类更新当前注册表存储
        /// </summary>
        public virtual void Default()
        {
            // Loaded first, as in Save, so that Submit takes the default over the stored value.
            if (!this._hasLoaded)
            {
                Load();
            }
            // Changes only the binding value; Submit and Save are still needed to make it the
            // stored value. A list gets a copy, so later edits leave the default as it is.
            BindingValue = this.CopyOf(this._defaultValue);
        }

        /// <summary>
        /// 将当前的“绑定值”同“值”双向刷新
        /// 可以被用来强制通知绑定了值的所有对象刷新绑定值
        /// </summary>
        public virtual void Submit()
        {
            //如果是泛型
            if (this.IsListType())
            {
                (this.Value as IList).Clear();
                // For lists, the items are copied into the existing Value list rather than through
                // the setter, so no Value change event is raised. The Value getter loads first if
                // needed.
                foreach (var item in (this._bindingValue as IList))
                {
                    (this.Value as IList).Add(item);
                }
            }
            else if (this.IsValueChanged)
            {
                //只有当bindingValue与value不同时，才执行Value = BindingValue语句。否则会强制刷新，导致InfoPanel频繁切换，导致刷新Chart命令频繁发出，导致程序界面假死。
                this.Value = this._bindingValue;
            }
        }

        /// <summary>
        /// 将当前值同BindingValue双向刷新
        /// 可以被用来强制通知绑定了BindingValue的所有对象刷新绑定值
        /// </summary>
        public virtual void Cancel()
        {
            //如果是泛型
            if (this.IsListType())
            {
                (this.BindingValue as IList).Clear();
                // This mirrors Submit: Value's items are copied into the existing binding list,
                // and no event is raised.
                foreach (var item in (this._value as IList))
                {
                    (this.BindingValue as IList).Add(item);
                }
            }
            else if (this.IsValueChanged)
            {
                // For other types, the binding value takes Value only when the two differ, which
                // raises its change event.
                this.BindingValue = this._value;
            }
        }

        /// <summary>
        /// 从另一个RegistryValue中拷贝数值
        /// </summary>
        /// <param name="refValue"></param>
        public virtual void CopyFrom(IRegistryValue refValue)
        {
            // A value with another type parameter is ignored without error.
            RegistryValue<T> _refValue = refValue as RegistryValue<T>;
            if (_refValue != null)
            {
                lock (_valueLocker)
                {
                    if (!object.Equals(this._bindingValue, _refValue._bindingValue))
                    {
                        // The binding value is copied before the value, because setting Value
                        // calls Cancel, which would otherwise overwrite the copied binding value.
                        // Lists are copied, so the two values share none.
                        this.BindingValue = this.CopyOf(_refValue._bindingValue);
                    }
                    if (!object.Equals(this._value, _refValue._value))
                    {
                        this.Value = this.CopyOf(_refValue._value);
                    }
                    // The loaded flag is copied last, so a copy of a never-loaded value still
                    // loads from the registry on its first read.
                    this._hasLoaded = _refValue._hasLoaded;
                }
            }
        }

        private bool IsListType()
        {
            Type t = typeof(T);
            // Any array or generic type counts as a list, whatever its generic definition.
            return t.IsArray || t.IsGenericType;
        }

        /// <summary>
        /// A new list with the same items for a list type; any other value as it is.
        /// </summary>
        private T CopyOf(T value)
        {
            // For a List type, Activator calls the constructor that takes a collection, giving a
            // new list with the same items. Null and non-list values pass through as they are.
            return this.IsListType() && value != null ? (T)Activator.CreateInstance(typeof(T), value) : value;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void SendPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler eventHandler = null;
            lock (this)
            {
                eventHandler = this.PropertyChanged;
            }
            if (eventHandler != null)
            {
                // The handler is taken under the lock and invoked outside it, so handlers run
                // without holding the lock.
                eventHandler.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            // Each DPRegister, from the owner up through its own owners, is told of the change, so
            // the whole chain sees it.
            for (DPRegister dpReg = this.Owner; dpReg != null; dpReg = dpReg.Owner)
            {
                dpReg.SendValuesPropertyChanged(this, propertyName);
            }
        }

        #endregion

        public DPRegister Owner
        {
            get { return _owner; }
        }

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// 当前值，主要保存了当前应用程序的当前注册表设置的数值。只有用户认可当前值并更新后，才会修改其数值。
        /// </summary>
        public T Value
        {
            get
            {
                lock (_valueLocker)
                {
                    if (!this._hasLoaded)
                    {
                        Load();
                    }
                }
                return this._value;
            }
            set
            {
                lock (_valueLocker)
                {
                    // Marking the value loaded first means a value assigned before any read is not
                    // overwritten by a later Load.
                    this._hasLoaded = true;

                    if (!object.Equals(this._value, value))
                    {
                        _value = value;
                        SendPropertyChanged("Value");
                        // Cancel then copies the new value into the binding value, so any edit not
                        // yet submitted is dropped when Value is assigned.
                        this.Cancel();
                        NotifyIsValueChangedPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// 通用的绑定值，主要用于UI与数据的绑定。一般情况下，绑定值始终是和当前值保持一致，但是也可以利用该值在不保存设置的情况下改变数值。
        /// </summary>
        public T BindingValue
        {
            get
            {
                lock (_valueLocker)
                {
                    if (!this._hasLoaded)
                    {
                        Load();
                    }
                }
                return this._bindingValue;
            }
            set
            {
                lock (_valueLocker)
                {
                    if (!object.Equals(this._bindingValue, value))
                    {
                        _bindingValue = value;
                        SendPropertyChanged("BindingValue");
                        NotifyIsValueChangedPropertyChanged();
                    }
                }
            }
        }

        public T DefaultValue
        {
            get { return _defaultValue; }
        }

        public string FullKey
        {
            get
            {
                // Without an owner there is no key, and FullKey is null.
                if (_owner != null)
                {
                    return this._owner.FullKey;
                }
                return null;
            }
        }

        public object IValue
        {
            get { return this.Value; }
            // Only an object whose runtime type is exactly T is applied; any other type, a
            // subclass included, is ignored.
            set { if (value.GetType() == typeof(T)) this.Value = (T)value; }
        }

        public object IBindingValue
        {
            get { return this.BindingValue; }
            set { if (value.GetType() == typeof(T)) this.BindingValue = (T)value; }
        }

        public object IDefaultValue
        {
            get { return this._defaultValue; }
        }

        /// <summary>
        /// 判断是否值有更新
        /// </summary>
        public bool IsValueChanged
        {
            get
            {
                // Before any load this reports false, without triggering Load.
                if (!this._hasLoaded)
                {
                    return false;
                }
                if (this.IsListType())
                {
                    // List types always report a change, so Submit and Cancel always copy their
                    // items.
                    return true;
                }
                return !object.Equals(this.Value, this._bindingValue);
            }
        }

        private void NotifyIsValueChangedPropertyChanged()
        {
            this.SendPropertyChanged("IsValueChanged");
            // IsValueChanged is raised as the value's own property and on every owner register, in
            // addition to the chain notice sent by SendPropertyChanged.
            for (DPRegister dpReg = this.Owner; dpReg != null; dpReg = dpReg.Owner)
            {
                dpReg.SendPropertyChanged("IsValueChanged");
            }
        }

        public string ObjectID { get; set; }

        public void Save(DPSerializerNode serializerNode)
        {
            // Serialization stores Value, not the binding value, together with the default.
            serializerNode.SaveData(this.Name, this.Value, this.DefaultValue);
        }

        public void Load(DPSerializerNode serializerNode)
        {
            // Loading assigns Value, which marks it loaded and, through Cancel, sets the binding
            // value to the same.
            this.Value = (T)serializerNode.LoadData(this.Name, this.DefaultValue, typeof(T));
        }
    }
}
