using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// SMTP server settings and the sender address.
    /// </summary>
    public class EmailEngine
    {
        public string SmtpServer { get; set; }
        /// <summary>
        /// The standard SMTP port, used unless the caller sets another.
        /// </summary>
        public int Port { get; set; } = 25;
        public bool EnableSsl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string From { get; set; }
    }

    /// <summary>
    /// Recipients and content of a mail; addresses are separated by ';' or ','.
    /// </summary>
    public class EmailRecipient
    {
        public bool IsRequireReportAttached { get; set; }
        public bool IsRequireOutOfTolInfo { get; set; }
        public string EmailTo { get; set; }
        public string EmailCC { get; set; }
        public string Subject { get; set; }
        public string ContentHeader { get; set; }
        public string Tag { get; set; }
        public List<string> Attachments { get; } = new List<string>();
    }

    public static class DPEmail
    {
        /// <summary>
        /// Sends the mail, with the attachments when the recipient requires them; a failure goes to
        /// the exception handler.
        /// </summary>
        public static void SendEmail(EmailEngine engine, EmailRecipient recipient)
        {
            try
            {
                // The using blocks dispose the message, which releases the opened attachment
                // files, even when Send throws.
                using (MailMessage message = new MailMessage())
                using (SmtpClient client = new SmtpClient(engine.SmtpServer, engine.Port))
                {
                    message.From = new MailAddress(engine.From);
                    AddAddresses(message.To, recipient.EmailTo);
                    AddAddresses(message.CC, recipient.EmailCC);
                    message.Subject = recipient.Subject ?? string.Empty;
                    message.Body = recipient.ContentHeader ?? string.Empty;
                    if (recipient.IsRequireReportAttached)
                    {
                        // Each entry is a file path opened here. A missing file throws before
                        // anything is sent.
                        recipient.Attachments.ForEach(p => message.Attachments.Add(new Attachment(p)));
                    }
                    client.EnableSsl = engine.EnableSsl;
                    // Without a user name no credentials are set and no authentication is
                    // attempted.
                    if (!string.IsNullOrEmpty(engine.UserName))
                    {
                        client.Credentials = new NetworkCredential(engine.UserName, engine.Password);
                    }
                    // Send throws when To and CC are both empty or the server refuses the mail.
                    // Like a malformed address, that ends in the catch below.
                    client.Send(message);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
        }

        private static void AddAddresses(MailAddressCollection collection, string addresses)
        {
            foreach (string address in (addresses ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                collection.Add(address.Trim());
            }
        }
    }
}
