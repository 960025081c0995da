using System;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public enum MetaDataTypes
    {
        None = 0,

        // Variable Measure Plan
        //--VariableSetModel
        /// <summary>
        /// Value - String, PartID - Part
        /// </summary>
        Part_Name = 1,
        /// <summary>
        /// Value - String, PartID - Part
        /// </summary>
        Part_Description = 2,
        /// <summary>
        /// Value - String, PartID - Part
        /// </summary>
        Part_Trace_Name_OldStyle = 6,
        /// <summary>
        /// Value - String, PartID - Part
        /// </summary>
        Part_Notes = 7,

        /// <summary>
        /// Value - String, VariableSetID - VariableSet
        /// </summary>
        VariableSet_Name = 11,
        /// <summary>
        /// Value - String, VariableSetID - VariableSet
        /// </summary>
        VariableSet_Variable = 12,

        /// <summary>
        /// Value - Byte[], VariableID - Settings.Variable_Set_Variable
        /// </summary>
        Variable = 21,
        /// <summary>
        /// Value - String, VariableID - Variable_Set_Variable
        /// </summary>
        Variable_Name = 22,

        /// <summary>
        /// Value - Double?[], VariableID - Variable_Set_Variable
        /// </summary>
        Nominal_Tolerance = 23,
        /// <summary>
        /// Value - Double?[], VariableID - Variable_Set_Variable
        /// </summary>
        Control_Limits = 24,

        Data_Recod = 25,
        //--DataModel
        /// <summary>
        /// Value - String, TransactionID - Transaction
        /// FieldCode - Field.Code, PartID - Part
        /// VariableSetID - VariableSet
        /// </summary>
        Transaction = 31,
        /// <summary>
        /// Value - String, TransactionID - Transaction
        /// FieldCode - Field.Code
        /// </summary>
        Trace_Value = 32,
        /// <summary>
        /// Value - String, TransactionID - Transaction
        /// </summary>
        Transaction_Notes = 33,
        /// <summary>
        /// Value - String, TransactionID - Transaction
        /// </summary>
        Trace_Field = 34,
        /// <summary>
        /// Value - String, TransactionID - Transaction
        /// </summary>
        Serial_Numbers = 36,
        ///--QueryModel
        /// <summary>
        /// Value - String, QueryID - Query
        /// </summary>
        Query = 41,
        /// <summary>
        /// Value - String, QueryID - Query
        /// </summary>
        QueryWhere = 42,

        /// <summary>
        /// Value - String, PartSetID - PartSet
        /// </summary>
        PartSet_Name = 45,
        /// <summary>
        /// Value - String, PartSetID - PartSet
        /// </summary>
        PartSet_Part = 46,

        // Attribute Plan
        ///--AttributesModel
        Attribute_Old = 51,

        /// <summary>
        /// Value - String, AttributesPlanID - AttributesPlan
        /// </summary>
        Attribute_Sample_Size = 52,
        /// <summary>
        /// Value - String, AttributesPlanID - AttributesPlan
        /// </summary>
        Attribute_Text = 53,
        /// <summary>
        /// Value - String, AttributesPlanID - AttributesPlan
        /// </summary>
        Attribute_Value = 54,

        Cause_Code = 71,
    }

    public enum FDTypes
    {
        Feature = 0,
        Dimension = 1,
    }
}
