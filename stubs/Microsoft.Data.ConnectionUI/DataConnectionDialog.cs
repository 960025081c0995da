// Stand-in for Visual Studio's data-connection dialog (Microsoft.Data.ConnectionUI, outside
// library, served by no registry). Only the members DBHandler's DBConfigDlg calls: a Windows
// Forms dialog that edits a SQL Server connection string (server, Windows or SQL Server
// sign-in, database) through SqlConnectionStringBuilder.
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Microsoft.Data.ConnectionUI
{
    public sealed class DataSource
    {
        public static readonly DataSource SqlDataSource = new DataSource("Microsoft SQL Server");

        private DataSource(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; private set; }
    }

    public sealed class DataProvider
    {
        public static readonly DataProvider SqlDataProvider = new DataProvider();

        private DataProvider()
        {
        }
    }

    /// <summary>
    /// Whatever SelectedDataSource and SelectedDataProvider hold, this stub always shows the same
    /// SQL Server fields and builds the string with SqlConnectionStringBuilder, and it has no Test
    /// Connection or Advanced button. The library's dialog picks its editing controls from the
    /// selected source and provider.
    /// </summary>
    public class DataConnectionDialog : Form
    {
        private readonly TextBox _server = new TextBox();
        private readonly CheckBox _integrated = new CheckBox();
        private readonly TextBox _user = new TextBox();
        private readonly TextBox _password = new TextBox();
        private readonly TextBox _database = new TextBox();
        private readonly Label _source = new Label();
        private SqlConnectionStringBuilder _builder = new SqlConnectionStringBuilder();

        public DataConnectionDialog()
        {
            Text = "Connection Properties";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            _integrated.Text = "Use Windows Authentication";
            _integrated.AutoSize = true;
            _integrated.CheckedChanged += (s, e) => _user.Enabled = _password.Enabled = !_integrated.Checked;
            _password.UseSystemPasswordChar = true;

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            AcceptButton = ok;
            CancelButton = cancel;

            TableLayoutPanel table = new TableLayoutPanel();
            table.ColumnCount = 2;
            table.AutoSize = true;
            table.Padding = new Padding(8);
            AddRow(table, "Data source:", _source);
            AddRow(table, "Server name:", _server);
            AddRow(table, "", _integrated);
            AddRow(table, "User name:", _user);
            AddRow(table, "Password:", _password);
            AddRow(table, "Database name:", _database);
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.AutoSize = true;
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            AddRow(table, "", buttons);
            Controls.Add(table);

            DataSources = new List<DataSource>();
            ConnectionString = string.Empty;
        }

        public ICollection<DataSource> DataSources { get; private set; }

        public DataSource SelectedDataSource { get; set; }

        public DataProvider SelectedDataProvider { get; set; }

        /// <summary>
        /// Setting parses the string into the fields (throws on a string that does not parse);
        /// getting builds it from the fields, keeping the other keywords it was given.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                _builder.DataSource = _server.Text;
                _builder.IntegratedSecurity = _integrated.Checked;
                _builder.InitialCatalog = _database.Text;
                if (_integrated.Checked)
                {
                    _builder.Remove("User ID");
                    _builder.Remove("Password");
                }
                else
                {
                    _builder.UserID = _user.Text;
                    _builder.Password = _password.Text;
                }
                return _builder.ConnectionString;
            }
            set
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(value);
                _builder = builder;
                _server.Text = builder.DataSource;
                _integrated.Checked = builder.IntegratedSecurity || string.IsNullOrEmpty(value);
                _user.Text = builder.UserID;
                _password.Text = builder.Password;
                _database.Text = builder.InitialCatalog;
            }
        }

        public static DialogResult Show(DataConnectionDialog dialog, IWin32Window owner)
        {
            dialog._source.Text = dialog.SelectedDataSource != null ? dialog.SelectedDataSource.DisplayName : string.Empty;
            return dialog.ShowDialog(owner);
        }

        private static void AddRow(TableLayoutPanel table, string label, Control control)
        {
            Label caption = new Label();
            caption.Text = label;
            caption.AutoSize = true;
            if (!control.AutoSize)
            {
                control.Width = 220;
            }
            table.Controls.Add(caption);
            table.Controls.Add(control);
        }
    }
}
