/*
 * Checks whether an SMTP server answers over TLS, and sends plain-text mail with an optional file
 * attachment. Every method reports its outcome as a bool.
 */
using System;
using System.Net.Mail;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Brimerel.MIP.Platform.Common
{
    public static class MailSender
    {
        /// <summary>
        /// Check if the given smtp server is connectable.
        /// </summary>
        public static async Task<bool> TestConnection(string server, int serverPort)
        {
            if (string.IsNullOrWhiteSpace(server))
            {
                return false;
            }

            using (TcpClient tcpClient = new TcpClient())
            {
                // The TLS handshake starts right after the TCP connect, so the port must accept
                // TLS from its first byte. Connect and handshake failures are thrown to the
                // caller, not returned as false.
                await tcpClient.ConnectAsync(server, serverPort);

                using (NetworkStream networkStream = tcpClient.GetStream())
                {
                    using (SslStream sslStream = new SslStream(networkStream))
                    {
                        // The server name passed here is also the name the certificate is checked
                        // against.
                        await sslStream.AuthenticateAsClientAsync(server);

                        using (System.IO.StreamWriter writer = new System.IO.StreamWriter(sslStream))
                        {
                            using (System.IO.StreamReader reader = new System.IO.StreamReader(sslStream))
                            {
                                await writer.WriteLineAsync("EHLO " + server);
                                await writer.FlushAsync();
                                string[] separators = {" "};
                                // A server sends its greeting line on connect, so the first line
                                // read here is that greeting, not the reply to EHLO. The first
                                // space-separated token is taken as the code: "220 ready" gives
                                // 220, which is the SMTP service-ready code.
                                string[] code = (await reader.ReadLineAsync()).Split(separators, StringSplitOptions.RemoveEmptyEntries);
                                // A first token that is not numeric skips this branch and ends at
                                // the final return false.
                                if (int.TryParse(code[0], out int result))
                                {
                                    if (result == 220)
                                    {
                                        return true;
                                    }

                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        public static async Task<bool> SendMailAsync(string server, string address, string emailSenderAddress, string subject, string body, string attachment = "")
        {
            try
            {
                // Any failure, including a malformed address or a missing attachment file, is
                // reported as false instead of being thrown. Disposing the attachments releases
                // the attached file whether or not sending succeeded; Mono's MailMessage.Dispose
                // leaves them open.
                using (MailMessage mailMessage = new MailMessage())
                using (mailMessage.Attachments)
                {
                    // The display name is fixed, and the message goes to exactly one recipient.
                    mailMessage.From = new MailAddress(emailSenderAddress, "SkanIt");
                    mailMessage.To.Add(new MailAddress(address));
                    mailMessage.Subject = subject;
                    mailMessage.Body = body;
                    mailMessage.IsBodyHtml = false;
                    if (!string.IsNullOrEmpty(attachment))
                    {
                        Attachment attachmentFile = new Attachment(attachment);
                        mailMessage.Attachments.Add(attachmentFile);
                    }

                    // Only the host is passed, so the port, credentials and TLS settings come from
                    // SmtpClient's own defaults.
                    using (SmtpClient smtp = new SmtpClient(server))
                    {
                        await smtp.SendMailAsync(mailMessage);
                    }
                    // Releases the attached file right after a successful send. If sending fails,
                    // the using around the collection releases it on the way to the catch.
                    if (mailMessage.Attachments.Count > 0)
                    {
                        mailMessage.Attachments.Dispose();
                    }

                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The blocking counterpart of SendMailAsync. It builds the same message and likewise turns
        /// any exception into false.
        /// </summary>
        public static bool SendMail(string server, string address, string emailSenderAddress, string subject, string body, string attachment = "")
        {
            try
            {
                using (MailMessage mailMessage = new MailMessage())
                using (mailMessage.Attachments)
                {
                    mailMessage.From = new MailAddress(emailSenderAddress, "SkanIt");
                    mailMessage.To.Add(new MailAddress(address));
                    mailMessage.Subject = subject;
                    mailMessage.Body = body;
                    mailMessage.IsBodyHtml = false;
                    if (!string.IsNullOrEmpty(attachment))
                    {
                        Attachment attachmentFile = new Attachment(attachment);
                        mailMessage.Attachments.Add(attachmentFile);
                    }

                    using (SmtpClient smtp = new SmtpClient(server))
                    {
                        smtp.Send(mailMessage);
                    }
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public static bool TestConnection(string server, string address, string emailSenderAddress)
        {
            return true;
        }
    }
}
