using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using CtxLog;
using JalvaRex.Properties;
using JalvaRex.Settings;

namespace JalvaRex.Helpers
{
    /// <summary>
    /// Sends e-mail over SMTP with the user's SMTP settings. Problems are logged and shown to the
    /// user in a message box, so callers only await the send.
    /// </summary>
    public static class EmailHelper
    {
        /// <summary>
        /// Sends the e-mail settings' subject and message to their recipient, with the file
        /// attached. A null or empty file sends the message without attachment; a file larger than
        /// the size limit (MB) is not sent.
        /// </summary>
        public static async Task Send(SmtpSettings smtp, EmailSettings email, string file)
        {
            if (!TryCreateSender(smtp, out var from))
                return;

            try
            {
                var hasFile = !string.IsNullOrEmpty(file);
                if (hasFile && new FileInfo(file).Length > smtp.SizeLimit * 1024L * 1024L)
                {
                    Log.WriteLine(Log.Level.Warning, $"Attachment larger than {smtp.SizeLimit} MB: {file}");
                    StyledMessageBox.Show(Resources.EmailHelper_AttachmentTooLargeText);
                    return;
                }

                using (var message = CreateMessage(from, new MailAddress(email.ToAddress, email.ToName), email.Subject, email.Message))
                using (var client = CreateClient(smtp))
                {
                    if (hasFile)
                    {
                        message.Attachments.Add(new Attachment(file));
                    }

                    await client.SendMailAsync(message).ConfigureAwait(true);
                }

                Log.WriteLine(Log.Level.Info, $"E-mail sent to {email.ToAddress}, attachment: {file}");
            }
            catch (Exception ex) when (ex is SmtpException || ex is FormatException || ex is ArgumentException || ex is IOException || ex is InvalidOperationException)
            {
                Log.WriteLine(Log.Level.Error, ex.ToString());
                StyledMessageBox.Show($"{Resources.EmailHelper_SendFailedText}{Environment.NewLine}{Environment.NewLine}{ex.Message}");
            }
        }

        /// <summary>
        /// Sends the test mail from the sender address to itself and tells the user whether it
        /// went out.
        /// </summary>
        public static async Task SendTest(SmtpSettings smtp, CancellationToken cancellationToken)
        {
            if (!TryCreateSender(smtp, out var from))
                return;

            try
            {
                using (var message = CreateMessage(from, from, Resources.EmailHelper_TestMailSubject, Resources.EmailHelper_TestMailBody))
                using (var client = CreateClient(smtp))
                {
                    await client.SendMailAsync(message, cancellationToken).ConfigureAwait(true);
                }
            }
            catch (Exception ex) when (ex is SmtpException || ex is FormatException || ex is ArgumentException || ex is InvalidOperationException)
            {
                Log.WriteLine(Log.Level.Error, ex.ToString());
                StyledMessageBox.Show($"{Resources.EmailHelper_TestMailFailedText}{Environment.NewLine}{Environment.NewLine}{ex.Message}");
                return;
            }

            StyledMessageBox.Show(Resources.EmailHelper_TestMailSuccessText);
        }

        /// <summary>
        /// Checks the server name and the sender address before anything is sent; a bad one is
        /// shown to the user and gives false.
        /// </summary>
        private static bool TryCreateSender(SmtpSettings smtp, out MailAddress from)
        {
            from = null;

            if (Uri.CheckHostName(smtp.Server) == UriHostNameType.Unknown)
            {
                Log.WriteLine(Log.Level.Error, $"Invalid SMTP server: {smtp.Server}");
                StyledMessageBox.Show(Resources.EmailHelper_InvalidHost);
                return false;
            }

            if (!MailAddress.TryCreate(smtp.FromAddress, smtp.FromName, out from))
            {
                Log.WriteLine(Log.Level.Error, $"Invalid sender address: {smtp.FromAddress}");
                StyledMessageBox.Show(Resources.EmailHelper_InvalidFromAddress);
                return false;
            }

            return true;
        }

        private static MailMessage CreateMessage(MailAddress from, MailAddress to, string subject, string body)
        {
            return new MailMessage(from, to)
            {
                Subject = subject ?? "",
                Body = body ?? ""
            };
        }

        /// <summary>
        /// Credentials are sent only when a user name is set; otherwise the server is used without
        /// logging in.
        /// </summary>
        private static SmtpClient CreateClient(SmtpSettings smtp)
        {
            var client = new SmtpClient(smtp.Server, smtp.Port)
            {
                EnableSsl = smtp.UseSsl,
                DeliveryMethod = SmtpDeliveryMethod.Network
            };

            if (!string.IsNullOrEmpty(smtp.User))
            {
                client.Credentials = new NetworkCredential(smtp.User, smtp.Password);
            }

            return client;
        }
    }
}
