using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Windows;
using Net.DalbeTor.SOLLETIX.Datapage.CLRClassesLib;

namespace DBHandler
{
    /// <summary>
    /// Класс, сопоставляющий сущности для измерения.
    /// </summary>
    public class Transaction_Trace_Value
    {
        #region Свойства сущностей измерения.

        /// <summary>
        /// Идентификатор измеряемой детали.
        /// </summary>
        private int Part_SID { get; set; }
        /// <summary>
        /// Идентификатор транзакции.
        /// </summary>
        private int Transaction_SID { get; set; }
        /// <summary>
        /// Идентификатор имени опознавателя.
        /// </summary>
        private int Trace_Name_SID { get; set; }
        /// <summary>
        /// Имя опознавателя.
        /// </summary>
        private string Trace_Name { get; set; }
        /// <summary>
        /// Идентификатор значения опознавателя.
        /// </summary>
        private int Trace_Value_SID { get; set; }
        /// <summary>
        /// Значение опознавателя.
        /// </summary>
        private string Trace_Value { get; set; }

        #endregion

    }
}
