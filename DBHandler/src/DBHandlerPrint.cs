/*
 * Prints either a list of log entries or a list of users as a WPF FlowDocument holding one table.
 * Each public Print overload shows the print dialog and, only if the user confirms, sizes the
 * document to the printer's imageable width. It then builds a header row group from resource
 * strings and a body row group with one row per item, and sends the document's paginator to the
 * chosen printer. Both item types share the cell and row helpers, and GetListContent routes each
 * item to the matching row formatter by its runtime type. Any exception from these steps is passed
 * to ExceptionHandler.ThrowException.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Printing;

namespace DBHandler
{
    public class DBHandlerPrint
    {
        public DBHandlerPrint()
        { 
        }

        public void Print(IEnumerable<Log> LogList)
        {
            try
            {
                PrintDialog PDialog = new PrintDialog();

                // ShowDialog returns a nullable bool, and GetValueOrDefault treats a closed or
                // cancelled dialog (null or false) as "do not print", so nothing is built in that
                // case.
                if (PDialog.ShowDialog().GetValueOrDefault())
                {
                    // The width is read after the dialog closes, so it reflects the printer, paper
                    // and orientation the user just picked.
                    double PageWidth = GetPrintPaperWidth(PDialog);

                    FlowDocument FlowLogDoc = CreateFlowLogDoc(LogList, PageWidth);

                    FlowLogDoc.ColumnWidth = GetPrintPaperWidth(PDialog);

                    // The second argument is the job description shown in the print queue.
                    PDialog.PrintDocument(((IDocumentPaginatorSource)FlowLogDoc).DocumentPaginator, "LogTrace");
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
        }

        public void Print(IEnumerable<User> UserList)
        {
            try
            {
                PrintDialog PDialog = new PrintDialog();

                if (PDialog.ShowDialog().GetValueOrDefault())
                {

                    double PageWidth = GetPrintPaperWidth(PDialog);

                    FlowDocument FlowLogDoc = CreateUserListFlowDoc(UserList, PageWidth);

                    // Requests every page of the generated document rather than any page range
                    // chosen in the dialog.
                    PDialog.PageRangeSelection = PageRangeSelection.AllPages;

                    PDialog.PrintDocument(((IDocumentPaginatorSource)FlowLogDoc).DocumentPaginator, "UserList");
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
        }

        /// <summary>
        /// Returns the printable width for the ticket's orientation. The imageable area is reported
        /// for the page as it is fed, so in landscape its height becomes the usable width. For
        /// example, an area 700 wide and 1000 high gives 700 in portrait and 1000 in any other
        /// orientation.
        /// </summary>
        private double GetPrintPaperWidth(PrintDialog printDialog)
        {
            System.Printing.PrintTicket myPrintTicket = printDialog.PrintTicket;
            PrintQueue pq = printDialog.PrintQueue;
            PrintCapabilities printCapabilities = pq.GetPrintCapabilities(myPrintTicket);

            if (myPrintTicket.PageOrientation == PageOrientation.Portrait)
                return printCapabilities.PageImageableArea.ExtentWidth;
            else
                return printCapabilities.PageImageableArea.ExtentHeight;
        }

        /// <summary>
        /// PageWidth and ColumnWidth both equal the printable width, so a page has room for about
        /// one column. IsColumnWidthFlexible lets that column stretch to fill leftover page space.
        /// </summary>
        FlowDocument CreateFlowDoc(double ColumnWidth)
        {
            return new FlowDocument()
            {
                ColumnWidth = ColumnWidth, // page width for each column
                ColumnGap = 20,          // gap between columns
                ColumnRuleBrush = Brushes.Red,
                ColumnRuleWidth = 2,
                PageWidth = ColumnWidth, // total page width (for all columns)
                IsColumnWidthFlexible = true
            };
        }

        /// <summary>
        /// Creates a table with the given number of columns and no widths set, so callers assign
        /// widths afterwards. A count of zero or less yields a table with no columns.
        /// </summary>
        Table CreateTable(int column)
        {
            Table table = new Table();

            table.CellSpacing = 6;

            for (int index = 0; index < column; index++)
            {
                TableColumn tbcolumn = new TableColumn();

                table.Columns.Add(tbcolumn);
            }

            return table;
        }

        TableCell CreateTableCell(string CellStr)
        {
            // Each cell holds one left-aligned paragraph with a single run of the given text.
            TableCell tc = new TableCell();

            tc.TextAlignment = System.Windows.TextAlignment.Left;

            Run run = new Run();
            Paragraph para = new Paragraph();

            run.Text = CellStr;
            // KeepWithNext asks the paginator to keep this paragraph on the same page as the block
            // that follows it.
            para.KeepWithNext = true;

            para.Inlines.Add(run);

            tc.Blocks.Add(para);

            return tc;
        }

        /// <summary>
        /// Appends one cell per string in list order, so cell positions match column positions only
        /// if the list has the same count and order as the table's columns.
        /// </summary>
        void SetTableRowCells(TableRow row, List<string> ContentList)
        {
            foreach (string item in ContentList)
            {
                row.Cells.Add(CreateTableCell(item));
            }
        }

        /// <summary>
        /// Dispatches on the runtime type: User and Log go to their GetItemStrList overloads. Any
        /// other object, including null, yields an empty list and so a row with no cells.
        /// </summary>
        List<string> GetListContent(object Object, int index)
        {
            List<string> EList = new List<string>();

            if (Object is User)
            {
                EList = GetItemStrList((User)Object, index);
            }
            else if (Object is Log)
            {
                EList = GetItemStrList((Log)Object, index);
            }

            return EList;
        }

        FlowDocument CreateFlowLogDoc(IEnumerable<Log> DocLogs, double ColumnWidth)
        {
            FlowDocument FlowDoc = CreateFlowDoc(ColumnWidth);

            Table table = CreateLogTable(DocLogs);

            FlowDoc.Blocks.Add(table);

            return FlowDoc;
        }

        /// <summary>
        /// Builds a five-column table: index, time, login name, computer and operation, matching
        /// the order produced by GetLogHeadList and GetItemStrList(Log).
        /// </summary>
        Table CreateLogTable(IEnumerable<Log> DocLogs)
        {
            Table table = CreateTable(5);

            // Sets fixed widths of 60, 200, 120 and 120 pixels for columns 0 to 3. Column 4
            // (operation) keeps its default width.
            for (int index = 0; index < 5; index ++)
            {
                TableColumn tableColumn = table.Columns[index];

                if (index == 0)
                {
                    tableColumn.Width = new System.Windows.GridLength(60,System.Windows.GridUnitType.Pixel);
                }
                else if (index == 1)
                {
                    tableColumn.Width = new System.Windows.GridLength(200, System.Windows.GridUnitType.Pixel);
                }
                else if (index < 4)
                {
                    tableColumn.Width = new System.Windows.GridLength(120, System.Windows.GridUnitType.Pixel);
                }
            }

            TableRowGroup HeadRGroup = CreateLogHeadRowGroup();

            table.RowGroups.Add(HeadRGroup);

            TableRowGroup rowGroup = CreateRowGroup(DocLogs);

            table.RowGroups.Add(rowGroup);

            return table;
        }

        TableRowGroup CreateLogHeadRowGroup()
        {
            TableRowGroup RGroup = new TableRowGroup();

            TableRow row = new TableRow();

            List<string> HeadList = GetLogHeadList();

            SetTableRowCells(row, HeadList);

            RGroup.Rows.Add(row);

            return RGroup;
        }

        TableRowGroup CreateRowGroup(IEnumerable<Log> LogList)
        {
            TableRowGroup RGroup = new TableRowGroup();

            // The running index is zero-based and is printed as the first cell, so the first log
            // row shows "0". An empty sequence gives a row group with no rows beneath the header.
            int index = 0 ;

            foreach (Log aLog in LogList)
            {
                TableRow row = new TableRow();

                List<string> EList = GetListContent(aLog, index);

                index++;

                SetTableRowCells(row, EList);

                RGroup.Rows.Add(row);
            }

            return RGroup;
        }

        /// <summary>
        /// Header texts come from application resources in the same order as the cells from
        /// GetItemStrList(Log). Adding or reordering a column means changing both lists and the
        /// column count in CreateLogTable.
        /// </summary>
        List<string> GetLogHeadList()
        {
            List<string> HeadList = new List<string>();

            string ResStr = DPApplication.GetAppResource("strIndex"); //"Index";
            HeadList.Add(ResStr);
             
            ResStr = DPApplication.GetAppResource("strDateTime");
            HeadList.Add(ResStr);
 
            ResStr = DPApplication.GetAppResource("strLoginName");
            HeadList.Add(ResStr);
 
            ResStr = DPApplication.GetAppResource("strComputer");
            HeadList.Add(ResStr);

            ResStr = DPApplication.GetAppResource("strOperation");
            HeadList.Add(ResStr);

            return HeadList;
        }

        List<string> GetItemStrList(Log item, int index)
        {
            List<string> ContentList = new List<string>();

            ContentList.Add(index.ToString());

            // In a custom format string, "HH" gives a 24-hour hour, so 3:05 PM renders as
            // 15:05:00. The ":" is replaced by the current culture's time separator.
            string DateTimeStr = GetDateTimeStr(item.DT, "yyyy-MM-dd HH:mm:ss");

            ContentList.Add(DateTimeStr);

            // The log's User_Code fills the column headed by the login-name resource.
            ContentList.Add(item.User_Code);

            ContentList.Add(item.PC);

            ContentList.Add(item.Operation);

            return ContentList;
        }

        TableRowGroup CreateUserHeadRowGroup()
        {
            TableRowGroup RGroup = new TableRowGroup();

            TableRow row = new TableRow();

            List<string> HeadList = GetUserHeadList();

            SetTableRowCells(row, HeadList);

            RGroup.Rows.Add(row);

            return RGroup;
        }

        /// <summary>
        /// Same as the Log overload, numbering users from zero in enumeration order.
        /// </summary>
        TableRowGroup CreateRowGroup(IEnumerable<User> UserList)
        {
            TableRowGroup RGroup = new TableRowGroup();

            int index = 0;

            foreach (User aUser in UserList)
            {
                TableRow row = new TableRow();

                List<string> EList = GetListContent(aUser, index);

                index++;

                SetTableRowCells(row, EList);

                RGroup.Rows.Add(row);
            }

            return RGroup;
        }

        Table CreateUserTable(IEnumerable<User> UserList)
        {
            Table table;
            
            table = CreateTable(7);

            // Index column is 60 pixels and columns 1 to 4 are 120 pixels each. Columns 5 and 6
            // (the two date columns) keep their default width.
            for (int index = 0; index < 7; index++)
            {
                TableColumn tableColumn = table.Columns[index];

                if (index == 0)
                {
                    tableColumn.Width = new System.Windows.GridLength(60, System.Windows.GridUnitType.Pixel);
                }
                else if (index < 5)
                {
                    tableColumn.Width = new System.Windows.GridLength(120, System.Windows.GridUnitType.Pixel);
                }
            }

            TableRowGroup HeadRGroup = CreateUserHeadRowGroup();

            table.RowGroups.Add(HeadRGroup);

            TableRowGroup rowGroup = CreateRowGroup(UserList);

              table.RowGroups.Add(rowGroup);

            return table;
        }

        FlowDocument CreateUserListFlowDoc(IEnumerable<User> UserList, double ColumnWidth)
        {
            FlowDocument FlowDoc = CreateFlowDoc(ColumnWidth);

            Table table = CreateUserTable(UserList);

            FlowDoc.Blocks.Add(table);

            return FlowDoc;
        }

        /// <summary>
        /// Seven headers, in the same order as the seven strings built by GetItemStrList(User) and
        /// the seven columns created in CreateUserTable.
        /// </summary>
        List<string> GetUserHeadList()
        {
            List<string> HeadList = new List<string>();

            string ResStr = DPApplication.GetAppResource("strIndex"); //"Index";
            HeadList.Add(ResStr);

            ResStr = DPApplication.GetAppResource("strLoginName");
            HeadList.Add(ResStr);

            ResStr = DPApplication.GetAppResource("strFullName");
            HeadList.Add(ResStr);

            ResStr = DPApplication.GetAppResource("strEmail");
            HeadList.Add(ResStr);

            ResStr = DPApplication.GetAppResource("strLevel");
            HeadList.Add(ResStr);

            ResStr = DPApplication.GetAppResource("strRegisterDate");
            HeadList.Add(ResStr);

            ResStr = DPApplication.GetAppResource("strLastAccessTime");
            HeadList.Add(ResStr);

            return HeadList;
        }

        /// <summary>
        /// Produces exactly seven strings so each row lines up with the seven-column header.
        /// </summary>
        List<string> GetItemStrList(User item, int index)
        {
            List<string> ContentList = new List<string>();

            ContentList.Add(index.ToString());

            ContentList.Add(item.Code);

            ContentList.Add(item.FullName);

            ContentList.Add(item.EMail);

            string LevelStr = GetLevel(item.LevelEx);

            ContentList.Add(LevelStr);

            string DateTimeStr;

            // Both dates are nullable. A missing value prints the literal text "Null" instead of a
            // formatted date.
            if (item.RegisterDate != null)
                DateTimeStr = GetDateTimeStr(item.RegisterDate.Value, "yyyy-MM-dd HH:mm:ss");
            else
                DateTimeStr = "Null";

            ContentList.Add(DateTimeStr);

            if (item.LastAccessTime != null)
                DateTimeStr = GetDateTimeStr(item.LastAccessTime.Value, "yyyy-MM-dd HH:mm:ss");
            else
                DateTimeStr = "Null";

            ContentList.Add(DateTimeStr);

            return ContentList;
        }

        /// <summary>
        /// Enum ToString gives the member name, or the numeric value when the value matches no
        /// defined member.
        /// </summary>
        string GetLevel(UserLevels LevelValue)
        {
            return LevelValue.ToString();
        }

        string GetDateTimeStr(DateTime Datetime, string DateFormate)
        {
            return Datetime.ToString(DateFormate);
        }
    }
}
