/*
 * Xunit checks of Send against a local netDumbster SMTP server. StartServer points SMTP_SERVER and
 * SMTP_PORT at that server, so it must run before Send is used. These process-wide variables stay
 * set after each test. The tests check the recipient, subject and body of what arrives, and that a
 * refused connection makes Send print a line starting with ERROR:.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using netDumbster.smtp;
using Xunit;

namespace Ring4FreedomCommon.Tests
{
    public class SendTests
    {
        private static SimpleSmtpServer StartServer()
        {
            // A random loopback port keeps the test server from clashing with anything already
            // listening on the standard SMTP port.
            SimpleSmtpServer server = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();
            Environment.SetEnvironmentVariable("SMTP_SERVER", "127.0.0.1");
            Environment.SetEnvironmentVariable("SMTP_PORT", server.Configuration.Port.ToString());
            return server;
        }

        [Fact]
        public void SendEmailDeliversTheRingMessageToTheRecipient()
        {
            using (SimpleSmtpServer server = StartServer())
            {
                new Send().SendEmail("<sender@example.org>", "<rcpt@example.org>\r\n");

                Assert.Equal(1, server.ReceivedEmailCount);
                SmtpMessage message = server.ReceivedEmail[0];
                Assert.Equal("rcpt@example.org", Assert.Single(message.ToAddresses).Address);
                Assert.Equal("Ring4Freedom - set your phone to ring", message.Subject);
                Assert.Contains("Call your phone company to do this.", message.MessageParts[0].BodyData);
            }
        }

        [Fact]
        public void SendPasswordViaEmailDeliversTheBody()
        {
            using (SimpleSmtpServer server = StartServer())
            {
                new Send().SendPasswordViaEmail("<sender@example.org>", "rcpt@example.org", "Your password: secret");

                SmtpMessage message = Assert.Single(server.ReceivedEmail);
                Assert.Equal("<rcpt@example.org>", message.Headers["To"]);
                Assert.Contains("Your password: secret", message.MessageParts[0].BodyData);
            }
        }

        [Fact]
        public void SendPrintsAnErrorWhenNoServerListens()
        {
            // Port 0 makes the OS pick a free port. Stopping the listener right away leaves
            // nothing listening there, so Send's connection is refused.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("SMTP_SERVER", "127.0.0.1");
            Environment.SetEnvironmentVariable("SMTP_PORT", port.ToString());
            // Console output is captured to read the error text and restored in finally even if
            // SendEmail throws.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                new Send().SendEmail("sender@example.org", "rcpt@example.org");
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.StartsWith("ERROR:", output.ToString());
        }
    }
}
