/*
 * Checks the mailer through what ConsoleLogger writes to a redirected Console.Out. One test runs
 * Main against a local TLS SMTP server and expects the list logged in packages of ten; the other
 * sends where no server listens and expects one failure line per ten sends.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using BRAVONO.MassMail.MailSenders;
using BRAVONO.MassMail.Model;
using BRAVONO.MassMail.Providers;
using SmtpServer;
using Xunit;

namespace BRAVONO.MassMail.Tests
{
    public class BccMailSenderTests
    {
        [Fact]
        public void MainMailsTheListInPackagesOfTenThenTheRest()
        {
            int port = FreePort();
            CertificateRequest request = new CertificateRequest("CN=localhost", ECDsa.Create(), HashAlgorithmName.SHA256);
            // Valid from one day ago to one day ahead, covering the test run.
            X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
            ISmtpServerOptions options = new SmtpServerOptionsBuilder().Endpoint(builder => builder.Port(port).Certificate(certificate)).Build();
            SmtpServer.SmtpServer server = new SmtpServer.SmtpServer(options, new SmtpServer.ComponentModel.ServiceProvider());
            // Not awaited, so the server keeps listening in the background while Main runs
            // synchronously.
            server.StartAsync(CancellationToken.None);
            // Every certificate passes validation, so the self-signed one is accepted during the
            // TLS handshake.
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) => true;

            string[] addresses = Enumerable.Range(1, 12).Select(i => "user" + i + "@example.com").ToArray();
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, addresses);
            StringWriter output = new StringWriter();
            Console.SetOut(output);

            Program.Main(new[] { "localhost", port.ToString(), "user", "password", "sender@example.com", "Subject", "Body", path });

            // Chunk(10) splits the twelve addresses into 10 and 2, giving per package a header
            // line and then each address indented by four spaces.
            string expected = string.Concat(addresses.Chunk(10).Select(package => "Package was sent to: " + Environment.NewLine
                + string.Concat(package.Select(address => "    " + address + Environment.NewLine))));
            Assert.Equal(expected, output.ToString());
        }

        [Fact]
        public void SendLogsUnpreparedMailAndFailedPackages()
        {
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            // Nothing listens on this port, so every send fails to connect; no credentials are
            // set.
            MailSenderSettings settings = new MailSenderSettings { Host = "localhost", Port = FreePort() };

            // This provider was never prepared, so this send is expected to log only the
            // not-initialized line.
            new BccMailSender(settings, new ConsoleLogger(), new MailProvider()).Send("user@example.com");
            MailProvider mailProvider = new MailProvider();
            mailProvider.Prepare("sender@example.com", "Subject", "Body");
            IMailSender sender = new BccMailSender(settings, new ConsoleLogger(), mailProvider);
            // Twenty sends without TotalAddresses set; the assert expects two failure lines, one
            // for each ten.
            for (int i = 0; i < 20; i++)
            {
                sender.Send("user@example.com");
            }

            Assert.Equal("Mail is not initialized!" + Environment.NewLine + "Failure sending mail." + Environment.NewLine + "Failure sending mail." + Environment.NewLine, output.ToString());
        }

        private static int FreePort()
        {
            // Port 0 makes the system pick a free loopback port, which is read back and then
            // released.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
