/*
 * Shows the mail settings dialog over an EmailEngine and an EmailRecipient. The password is copied
 * in and out by hand because PasswordBox.Password is not a dependency property and cannot be
 * bound.
 */
using System.Windows;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Edits the SMTP settings and the recipients of a mail.
    /// </summary>
    public partial class SendEmailConfigDialog : Window
    {
        public SendEmailConfigDialog(EmailEngine engine, EmailRecipient recipient)
        {
            Engine = engine;
            Recipient = recipient;
            InitializeComponent();
            pwdPassword.Password = engine.Password ?? string.Empty;
            DataContext = this;
        }

        public EmailEngine Engine { get; private set; }

        public EmailRecipient Recipient { get; private set; }

        private void btnOK_Clicked(object sender, RoutedEventArgs e)
        {
            // The password is written back to the engine only on OK; closing the dialog any other
            // way leaves Engine.Password as it was.
            Engine.Password = pwdPassword.Password;
            DialogResult = true;
        }
    }
}
