/*
 * Maps a row of dbo.OptionSet through LINQ to SQL and stores named settings for it as OptionValue
 * rows. GetOptionSet finds a set by name and type in DataPageDataContext.Current, optionally
 * creating and submitting it so the database assigns its SID. SetValue and GetValue query
 * OptionValue rows by that SID and the value name. They pick the column to write or read from the
 * runtime type of the value or of the default. Property setters raise PropertyChanging and
 * PropertyChanged so the data context can track edits, and the OptionValues set keeps each value's
 * back-reference to its set in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Linq;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    [Table(Name = "dbo.OptionSet")]
    public class OptionSet : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// A single shared instance with an empty property name, reused for every PropertyChanging
        /// raise because SendPropertyChanging takes no name.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _SID;

        private string _Name;

        private int? _Type;

        private string _Description;

        /// <summary>
        /// Child value rows. The constructor creates the set with attach/detach callbacks that
        /// maintain each row's OptionSet reference.
        /// </summary>
        private EntitySet<OptionValue> _OptionValues;

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns null when no set with both this name and type exists and createIfNotExist is
        /// false.
        /// </summary>
        public static OptionSet GetOptionSet(String name, OptionSetTypes type, bool createIfNotExist)
        {
            OptionSet rvalue;

            rvalue = DataPageDataContext.Current.OptionSets.Where(p => p.Name == name
                    && (p.Type == (int)type)).FirstOrDefault();

            if (rvalue == null)
            {
                //Cannot find it in the database.
                if (createIfNotExist)
                {
                    rvalue = new OptionSet();
                    rvalue.Name = name;
                    // Stores the enum as its int in the Type column.
                    rvalue.TypeEx = type;
                    DataPageDataContext.Current.OptionSets.InsertOnSubmit(rvalue);
                    // Submitting right away lets the database fill in SID, which SetValue and
                    // GetValue use in their queries.
                    DataPageDataContext.Current.SubmitChanges();
                }
            }

            return rvalue;
        }

        /// <summary>
        /// This method can clear a value.
        /// </summary>
        /// <param name="valueName">Value name</param>
        /// <param name="value">Value. If it is null, it will clear the value in the database</param>
        /// <param name="defaultValue">Default value. If value equals to this one, it will clear the value in the database</param>
        public void SetValue(String valueName, object value, object defaultValue)
        {
            try
            {
                // LINQ to SQL's ExecuteQuery sends {0} and {1} as SQL parameters. The row is read
                // from the database rather than from the OptionValues collection.
                string query = "Select * from OptionValue where OptionSet_SID={0} and Name={1}";
                OptionValue optionValue = DataPageDataContext.Current.ExecuteQuery<OptionValue>(query, SID, valueName).FirstOrDefault();

                // Clearing rule: the value is null, or its ToString equals the default's. For
                // example, SetValue("Count", 5, 5) deletes the row so GetValue later returns its
                // own default. Because the comparison is textual, 5 and "5" count as equal.
                if (value == null
                    || value != null && defaultValue != null && value.ToString() == defaultValue.ToString())
                {
                    if (optionValue != null)
                    {
                        //remove the old value
                        OptionValues.Remove(optionValue);
                        DataPageDataContext.Current.OptionValues.DeleteOnSubmit(optionValue);
                        DataPageDataContext.Current.SubmitChanges();
                    }
                    return;
                }

                if (optionValue == null)
                {
                    optionValue = new OptionValue();
                    optionValue.Name = valueName;
                    optionValue.OptionSet = this;

                    // The insert is only queued here; it is written together with the value by the
                    // SubmitChanges at the end.
                    DataPageDataContext.Current.OptionValues.InsertOnSubmit(optionValue);
                }

                // Only the column matching the runtime type is written, and the other columns keep
                // their contents. Enums are stored by name in ValueString, which GetValue reads
                // back with Enum.Parse.
                Type type = value.GetType();

                if (type.IsEnum)
                {
                    optionValue.ValueString = value.ToString();
                }
                else if (type.IsClass)
                {
                    if (type.IsGenericType)
                    {
                        if (type.IsAssignableFrom(typeof(Nullable<int>)))
                        {
                            optionValue.ValueInt = (Nullable<int>)value;
                        }
                        else if (type.IsAssignableFrom(typeof(Nullable<double>)))
                        {
                            optionValue.ValueDouble = (Nullable<double>)value;
                        }
                        else if (type.IsAssignableFrom(typeof(Nullable<bool>)))
                        {
                            optionValue.ValueBool = (Nullable<bool>)value;
                        }
                    }
                    else if (type == typeof(String))
                    {
                        optionValue.ValueString = (String)value;
                    }
                    else
                    {
                        // Reference types other than string are rejected.
                        ExceptionHandler.ThrowException(String.Format("Saving type {0} to database is not supported!",
                            type.FullName), true);
                    }
                }
                else if (type == typeof(Int32))
                {
                    optionValue.ValueInt = (Int32)value;
                }
                else if (type == typeof(bool))
                {
                    optionValue.ValueBool = (bool)value;
                }
                else if (type == typeof(double))
                {
                    optionValue.ValueDouble = (double)value;
                }
                else
                {
                    // Value types other than enums, int, bool and double, such as long, float or
                    // DateTime, are rejected.
                    ExceptionHandler.ThrowException(String.Format("Saving type {0} to database is not supported!",
                        type.FullName), true);
                }

                DataPageDataContext.Current.SubmitChanges();
            }
            catch (Exception exc)
            {
                // Any failure, including the rejections above, is handed to
                // ExceptionHandler.ThrowException.
                ExceptionHandler.ThrowException(exc);
            }

        }

        /// <summary>
        /// The type to read is taken from defaultValue, so the default must be non-null and of the
        /// stored type. A missing row returns the default. A present row returns its column even
        /// when that column is empty.
        /// </summary>
        public object GetValue(String valueName, object defaultValue)
        {
            object rvalue = defaultValue;

            try
            {
                string query = "Select * from OptionValue where OptionSet_SID={0} and Name={1}";
                OptionValue optionValue = DataPageDataContext.Current.ExecuteQuery<OptionValue>(query, SID, valueName).FirstOrDefault();

                if (optionValue == null)
                {
                    return defaultValue;
                }

                // A null default throws here inside the try; the handler is then called, and the
                // result stays null.
                Type type = defaultValue.GetType();

                if (type.IsEnum)
                {
                    // Enum.Parse throws if the stored name is not a member of the default's enum
                    // type.
                    rvalue = Enum.Parse(type, optionValue.ValueString);
                }
                else if (type.IsClass)
                {
                    if (type.IsGenericType)
                    {
                        if (type.IsAssignableFrom(typeof(Nullable<int>)))
                        {
                            rvalue = optionValue.ValueInt;
                        }
                        else if (type.IsAssignableFrom(typeof(Nullable<double>)))
                        {
                            rvalue = optionValue.ValueDouble;
                        }
                        else if (type.IsAssignableFrom(typeof(Nullable<bool>)))
                        {
                            rvalue = optionValue.ValueBool;
                        }
                    }
                    else if (type == typeof(String))
                    {
                        // Trim strips padding from the stored text; a null ValueString throws
                        // here.
                        rvalue = optionValue.ValueString.Trim();
                    }
                    else
                    {
                        ExceptionHandler.ThrowException(String.Format("Cannot read type {0} from database",
                            type.FullName), true);
                    }
                }
                else if (type == typeof(Int32))
                {
                    rvalue = optionValue.ValueInt;
                }
                else if (type == typeof(bool))
                {
                    rvalue = optionValue.ValueBool;
                }
                else if (type == typeof(double))
                {
                    rvalue = optionValue.ValueDouble;
                }
                else
                {
                    ExceptionHandler.ThrowException(String.Format("Cannot read type {0} from database",
                            type.FullName), true);
                }

            }
            catch (Exception exc)
            {
                ExceptionHandler.ThrowException(exc);
            }

            return rvalue;
        }

        /// <summary>
        /// A null Type is treated as 0, and any number the enum does not define reads as NA; for
        /// example, Type 99 gives NA unless 99 is defined.
        /// </summary>
        public OptionSetTypes TypeEx
        {
            get
            {
                if (!Enum.IsDefined(typeof(OptionSetTypes), Type ?? 0))
                {
                    return OptionSetTypes.NA;
                }

                return (OptionSetTypes)(Type ?? 0);
            }

            set
            {
                Type = (int)value;
            }
        }

        public OptionSet()
        {
            _OptionValues = new EntitySet<OptionValue>(new Action<OptionValue>(attach_OptionValues), new Action<OptionValue>(detach_OptionValues));
        }

        /// <summary>
        /// The database identity assigns the value, and AutoSync.OnInsert copies it back into the
        /// object after SubmitChanges.
        /// </summary>
        [Column(Storage = "_SID", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int SID
        {
            get
            {
                return _SID;
            }
            set
            {
                // Events fire only on an actual change, with PropertyChanging raised before the
                // field is written so the data context can record the old state.
                if (_SID != value)
                {
                    SendPropertyChanging();
                    _SID = value;
                    SendPropertyChanged("SID");
                }
            }
        }

        [Column(Storage = "_Name", DbType = "NVarChar(80)")]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (_Name != value)
                {
                    SendPropertyChanging();
                    _Name = value;
                    SendPropertyChanged("Name");
                }
            }
        }

        [Column(Storage = "_Type", DbType = "Int")]
        public int? Type
        {
            get
            {
                return _Type;
            }
            set
            {
                if (_Type != value)
                {
                    SendPropertyChanging();
                    _Type = value;
                    SendPropertyChanged("Type");
                }
            }
        }

        [Column(Storage = "_Description", DbType = "NVarChar(500)")]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (_Description != value)
                {
                    SendPropertyChanging();
                    _Description = value;
                    SendPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Joins this SID to OptionValue.OptionSet_SID.
        /// </summary>
        [Association(Name = "OptionSet_OptionValue", Storage = "_OptionValues", ThisKey = "SID", OtherKey = "OptionSet_SID")]
        public EntitySet<OptionValue> OptionValues
        {
            get
            {
                return _OptionValues;
            }
            set
            {
                // Assign replaces the contents of the existing set, so the instance and its
                // attach/detach callbacks stay in place.
                _OptionValues.Assign(value);
            }
        }

        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises PropertyChanging for the set, then points the added row back at it.
        /// </summary>
        private void attach_OptionValues(OptionValue entity)
        {
            SendPropertyChanging();
            entity.OptionSet = this;
        }

        /// <summary>
        /// Raises PropertyChanging for the set, then clears the removed row's back-reference.
        /// </summary>
        private void detach_OptionValues(OptionValue entity)
        {
            SendPropertyChanging();
            entity.OptionSet = null;
        }
    }
}
