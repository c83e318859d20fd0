/*
 * Starts two local aiosmtpd servers as one xUnit class fixture and sends real mail through
 * MailSender to them. The fixture constructor trusts the localhost certificate, picks a free port
 * for SMTPS and starts both server processes. It then blocks until each port accepts a connection,
 * so no test runs before the servers are up. The plain server writes every message into a maildir,
 * which Message polls by subject; Dispose kills both processes and deletes that directory. The
 * tests check the delivered text for envelope headers, body and attachment, and check that the
 * attachment file is let go afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Brimerel.MIP.Platform.Common.Tests
{
    /// <summary>
    /// Runs Debian's aiosmtpd on loopback: plain SMTP on port 25, where SmtpClient sends by
    /// default, storing messages in a maildir, and SMTPS with a self-signed localhost certificate
    /// on a free port.
    /// </summary>
    public sealed class SmtpServers : IDisposable
    {
        /// <summary>
        /// A fresh temporary directory for each fixture, so one run never finds another run's
        /// messages.
        /// </summary>
        public readonly string Maildir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        public readonly int SmtpsPort;
        private readonly Process _plain;
        private readonly Process _smtps;

        public SmtpServers()
        {
            string certificate = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "localhost.pem");
            string key = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "localhost.key");
            // Adds the self-signed certificate to the user's certificate store, and waits for that
            // to finish, before any SMTPS server starts, so the TLS handshake in TestConnection
            // can validate the localhost certificate.
            Run("cert-sync", "--user " + certificate).WaitForExit();

            // Binding port 0 makes the OS pick a free port; the listener is stopped at once so
            // aiosmtpd can bind the same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            SmtpsPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // The Mailbox handler stores each received message as a file under Maildir, and
            // Message reads those files.
            _plain = Run("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox " + Maildir);
            _smtps = Run("/usr/bin/python3", string.Format("-m aiosmtpd -n -l 127.0.0.1:{0} --smtpscert {1} --smtpskey {2}", SmtpsPort, certificate, key));
            // Process.Start returns before the servers bind their ports, so this waits until a
            // connection is accepted.
            WaitForPort(25);
            WaitForPort(SmtpsPort);
        }

        private static Process Run(string fileName, string arguments)
        {
            return Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false });
        }

        private static void WaitForPort(int port)
        {
            // Up to 100 connection attempts 100 ms apart, about 10 seconds; it returns on the
            // first accepted connection and retries only on SocketException.
            for (int attempt = 0; attempt < 100; attempt++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("No SMTP server on port " + port);
        }

        /// <summary>
        /// The stored message whose text contains the subject, waiting briefly for it to arrive.
        /// </summary>
        public string Message(string subject)
        {
            // Polls up to 50 times at 100 ms, about 5 seconds, then returns null, which makes the
            // caller's Assert.Contains fail. The "new" folder exists only after the first
            // delivery, hence the existence check. Messages are matched on the "Subject: " text,
            // so every test sharing the fixture needs a unique subject, such as "Run 7" and "Run
            // 8".
            for (int attempt = 0; attempt < 50; attempt++)
            {
                string newMail = Path.Combine(Maildir, "new");
                string message = Directory.Exists(newMail)
                    ? Directory.GetFiles(newMail).Select(File.ReadAllText).FirstOrDefault(m => m.Contains("Subject: " + subject))
                    : null;
                if (message != null)
                {
                    return message;
                }
                Thread.Sleep(100);
            }
            return null;
        }

        public void Dispose()
        {
            _plain.Kill();
            _smtps.Kill();
            Directory.Delete(Maildir, true);
        }
    }

    /// <summary>
    /// IClassFixture makes every test in this class share one SmtpServers instance, and so one pair
    /// of server processes.
    /// </summary>
    public class MailSenderTests : IClassFixture<SmtpServers>
    {
        private readonly SmtpServers _servers;

        public MailSenderTests(SmtpServers servers)
        {
            _servers = servers;
        }

        [Fact]
        public void SendsMailWithAnAttachment()
        {
            // The space in the file name checks that the name survives into the message unchanged.
            string attachment = Path.Combine(Path.GetTempPath(), "plate report.txt");
            File.WriteAllText(attachment, "A1 0.125");

            // The headers checked below show that the second argument becomes the envelope
            // recipient (X-RcptTo) and the third the sender (X-MailFrom).
            Assert.True(MailSender.SendMail("127.0.0.1", "lab@example.com", "reader@example.com", "Run 7 finished", "All plates read.", attachment));

            string message = _servers.Message("Run 7 finished");
            Assert.Contains("X-MailFrom: reader@example.com", message);
            Assert.Contains("X-RcptTo: lab@example.com", message);
            Assert.Contains("All plates read.", message);
            Assert.Contains("plate report.txt", message);
            // The attachment is expected base64-encoded; the eight-byte content encodes to a
            // single short line, so it appears unbroken in the stored text.
            Assert.Contains(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("A1 0.125")), message);
            AssertReleased(attachment);
        }

        /// <summary>
        /// Mono refuses an exclusive open while the mail still holds the file.
        /// </summary>
        private static void AssertReleased(string attachment)
        {
            // Opening with FileShare.None throws IOException if any handle on the file is still
            // open, which fails the test; the delete then removes the temporary file.
            using (File.Open(attachment, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }
            File.Delete(attachment);
        }

        [Fact]
        public async Task SendsMailAsynchronously()
        {
            Assert.True(await MailSender.SendMailAsync("127.0.0.1", "lab@example.com", "reader@example.com", "Run 8 finished", "Async body."));

            string message = _servers.Message("Run 8 finished");
            Assert.Contains("X-RcptTo: lab@example.com", message);
            Assert.Contains("Async body.", message);
        }

        [Fact]
        public async Task ReportsFailuresAsFalse()
        {
            // An invalid recipient, an invalid sender and a missing attachment file must each give
            // false rather than an exception.
            Assert.False(MailSender.SendMail("127.0.0.1", "not an address", "reader@example.com", "Bad", "Body"));
            Assert.False(await MailSender.SendMailAsync("127.0.0.1", "lab@example.com", "reader@", "Bad", "Body"));
            Assert.False(MailSender.SendMail("127.0.0.1", "lab@example.com", "reader@example.com", "Bad", "Body", "/no/such/attachment"));

            // No server listens on 127.0.0.2.
            string attachment = Path.Combine(Path.GetTempPath(), "unsent report.txt");
            File.WriteAllText(attachment, "A1 0.125");
            // A send that fails to connect must still release its attachment, which AssertReleased
            // checks.
            Assert.False(await MailSender.SendMailAsync("127.0.0.2", "lab@example.com", "reader@example.com", "Unsent", "Body", attachment));
            AssertReleased(attachment);
        }

        [Fact]
        public async Task TestsTheConnectionToAnSmtpsServer()
        {
            // True against the SMTPS port and false for a blank host, but the plain port 25 must
            // make TestConnection throw rather than return false.
            Assert.True(await MailSender.TestConnection("localhost", _servers.SmtpsPort));
            Assert.False(await MailSender.TestConnection(" ", _servers.SmtpsPort));
            await Assert.ThrowsAnyAsync<Exception>(() => MailSender.TestConnection("localhost", 25));
        }
    }
}
