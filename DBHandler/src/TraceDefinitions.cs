/*
 * Holds the configurable names of nine traced items (CNC, process ID, part serial number, CMM,
 * batch number, inspection tool, operator, part drawing, supplier) as string registry values under
 * TraceDefinitionRegisterRoot.Current. One shared instance is created lazily through Current; its
 * constructor registers each value in base.Values and then fills them from the database. Save
 * writes through the base class and then to the database. Refresh drops the shared instance, so
 * the next Current access builds and reloads a new one.
 */
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System;
using System.Windows;
using System.Xml.Serialization;

namespace DBHandler
{
    public class TraceDefinitions : DPRegister
    {
        #region register value

        private RegistryValue<string> _regTraceNameOfCNC;
        private RegistryValue<string> _regTraceNameOfProcessID;
        private RegistryValue<string> _regTraceNameOfPartSerialNO;
        private RegistryValue<string> _regTraceNameOfCMM;
        private RegistryValue<string> _regTraceNameOfBatchNO;
        private RegistryValue<string> _regTraceNameOfInspectionTool;
        private RegistryValue<string> _regTraceNameOfOperator;
        private RegistryValue<string> _regTraceNameOfPartDrawing;
        private RegistryValue<string> _regTraceNameOfSupplier;

        #endregion

        #region private methods

        private TraceDefinitions()
            : base(TraceDefinitionRegisterRoot.Current, DPRegister.DefaultKey)
        {
            _optionSetType = OptionSetTypes.OnlyUserSelected;
            _optionSetName = "Default";

            // names of traced objects and traced attributes will be defined here
            // (when a new trace is defined, a register value should be added here.)
            base.Values.Add(_regTraceNameOfCNC = new RegistryValue<string>(this, "TraceNameOfCNC", String.Empty));
            base.Values.Add(_regTraceNameOfProcessID = new RegistryValue<string>(this, "TraceNameOfProcessID", String.Empty));
            base.Values.Add(_regTraceNameOfPartSerialNO = new RegistryValue<string>(this, "TraceNameOfPartSerialNO", String.Empty));
            base.Values.Add(_regTraceNameOfCMM = new RegistryValue<string>(this, "TraceNameOfCMM", String.Empty));
            base.Values.Add(_regTraceNameOfBatchNO = new RegistryValue<string>(this, "TraceNameOfBatchNO", String.Empty));
            base.Values.Add(_regTraceNameOfInspectionTool = new RegistryValue<string>(this, "TraceNameOfInspectionTool", String.Empty));
            base.Values.Add(_regTraceNameOfOperator = new RegistryValue<string>(this, "TraceNameOfOperator", String.Empty));
            base.Values.Add(_regTraceNameOfPartDrawing = new RegistryValue<string>(this, "TraceNameOfPartDrawing", String.Empty));
            // The supplier entry is keyed "RegTraceNameOfSupplier", which keeps the Reg prefix
            // that the other keys lack. The key text, not the field name, identifies the value, so
            // renaming it changes which entry is read and written.
            base.Values.Add(_regTraceNameOfSupplier = new RegistryValue<string>(this, "RegTraceNameOfSupplier", String.Empty));

            // Loading runs inside the constructor, so the first Current access already reads the
            // database. Each value starts from String.Empty before that load.
            this.LoadFromDatabase();
        }

        #endregion

        public void Refresh()
        {
            // Only the static reference is cleared. Callers still holding the old instance keep
            // its values, and nothing is reloaded until Current is read again.
            _current = null;
        }

        public override void Save()
        {
            base.Save();
            this.SaveToDatabase();
        }

        public override void Load()
        {
            // base.Load is not called, so only the database is read.
            this.LoadFromDatabase();
        }

        #region property

        public RegistryValue<string> RegTraceNameOfCNC
        {
            get { return _regTraceNameOfCNC; }
        }

        public RegistryValue<string> RegTraceNameOfProcessID
        {
            get { return _regTraceNameOfProcessID; }
        }

        public RegistryValue<string> RegTraceNameOfPartSerialNO
        {
            get { return _regTraceNameOfPartSerialNO; }
        }

        public RegistryValue<string> RegTraceNameOfCMM
        {
            get { return _regTraceNameOfCMM; }
        }


        public RegistryValue<string> RegTraceNameOfBatchNO
        {
            get { return _regTraceNameOfBatchNO ; }
        }


        public RegistryValue<string> RegTraceNameOfInspectionTool
        {
            get { return _regTraceNameOfInspectionTool; }
        }


        public RegistryValue<string> RegTraceNameOfOperator
        {
            get { return _regTraceNameOfOperator; }
        }


        public RegistryValue<string> RegTraceNameOfPartDrawing
        {
            get { return _regTraceNameOfPartDrawing; }
        }


        public RegistryValue<string> RegTraceNameOfSupplier
        {
            get { return _regTraceNameOfSupplier; }
        }


        #endregion


        #region singleton

        private static TraceDefinitions _current;

        public static TraceDefinitions Current
        {
            // The constructor is private, so this getter is the only way to obtain an instance.
            get { if (_current == null) _current = new TraceDefinitions(); return _current; }
        }

        #endregion
    }
}
