using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Windows;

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
        public int Part_SID { get; set; }
        /// <summary>
        /// Идентификатор транзакции.
        /// </summary>
        public int Transaction_SID { get; set; }
        /// <summary>
        /// Идентификатор имени опознавателя.
        /// </summary>
        public int Part_Trace_Name_SID { get; set; }
        /// <summary>
        /// Имя опознавателя.
        /// </summary>
        public string Trace_Name { get; set; }
        /// <summary>
        /// Идентификатор значения опознавателя.
        /// </summary>
        public int Trace_Value_SID { get; set; }
        /// <summary>
        /// Значение опознавателя.
        /// </summary>
        public string Trace_Value { get; set; }

        #endregion

    }
}
