/*
 * Sends plain-text mail by speaking SMTP directly over a TCP socket to the server named by the
 * SMTP_SERVER and SMTP_PORT environment variables, falling back to fixed defaults. Both public
 * methods build the headers and body in a StringWriter, then walk the same command sequence:
 * greeting, HELO, MAIL FROM, RCPT TO, DATA, the message, the terminating dot and QUIT. After each
 * command, GetResponse reads the server reply and returns its three-digit code. Any unexpected
 * code throws, and the method turns that into a logged false. StripLineBreaks cleans the addresses
 * first so they cannot split a header or command line.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;

namespace Ring4FreedomCommon
{
    public class Send
    {
        public Send()
        {

        }

        /// <summary>
        /// Removes every CR and LF so a caller-supplied address stays on one header and command
        /// line; null passes through as null.
        /// </summary>
        private static string StripLineBreaks(string value)
        {
            if (value == null)
                return null;
            return value.Replace("\r", "").Replace("\n", "");
        }

        /// <summary>
        /// Collects one server reply and returns its leading three-digit code, echoing the raw text
        /// to the console. Lines are read while Peek reports more characters, so a multi-line reply
        /// such as "250-host\r\n250 OK\r\n" is joined and still yields 250.
        /// </summary>
        private static int GetResponse(StreamReader stdIn)
        {
            try
            {
                string strRead = "";

                do
                {
                    strRead = strRead + stdIn.ReadLine() + "\r\n";
                }
                while (stdIn.Peek() != -1);
                Console.WriteLine(strRead);
                // A reply shorter than three characters, or one with a non-numeric start, throws
                // here. At end of stream ReadLine returns null, the text is only a line break, and
                // the parse also fails.
                return Convert.ToInt32(strRead.Substring(0, 3));
            }
            catch
            {
                // Zero matches no accepted code, so a read or parse failure fails any code check
                // that follows.
                return 0;
            }
        }

        /// <summary>
        /// Sends a fixed reminder message and returns true only after the server accepts the
        /// message data with 250. Every failure, including an unreachable server, is printed and
        /// returns false.
        /// </summary>
        public bool SendEmail(string FromEmailAddress, string ToEmailAddress)
        {
            FromEmailAddress = StripLineBreaks(FromEmailAddress);
            ToEmailAddress = StripLineBreaks(ToEmailAddress);
            // The zz specifier gives a signed two-digit offset and the literal 00 follows, so an
            // offset of plus two hours prints as +0200. The tab characters in the format appear in
            // the header as separators.
            String dateFormatted = DateTime.Now.ToString("ddd, d\tMMM\tyyyy H:m:s zz00");
            StringWriter messageWrite = new StringWriter();
            messageWrite.WriteLine("Subject: Ring4Freedom - set your phone to ring");
            messageWrite.WriteLine("To: " + ToEmailAddress);
            messageWrite.WriteLine("From: " + FromEmailAddress);
            messageWrite.WriteLine("Date:\t" + dateFormatted);
            messageWrite.WriteLine("Content-Type:\ttext/plain");
            messageWrite.WriteLine("X-Mailer:\tRing4Freedom");
            messageWrite.WriteLine();    //to indicate end of header
            messageWrite.WriteLine("Please set up your phone to play a ringtone when the ");
            messageWrite.WriteLine("phone receives email messages. Call your phone company to do this.");
            messageWrite.WriteLine();
            messageWrite.WriteLine("bye,");
            messageWrite.WriteLine("Ring4Freedom automated mailer");
            messageWrite.Flush();
            string msg = messageWrite.ToString();
            messageWrite.Close();
            // These are read outside the try block, so a non-numeric SMTP_PORT makes
            // Convert.ToInt32 throw to the caller instead of returning false.
            string mailServer = Environment.GetEnvironmentVariable("SMTP_SERVER") ?? "smtp.example";
            int smtpPort = Convert.ToInt32(Environment.GetEnvironmentVariable("SMTP_PORT") ?? "25");

            // Declared before the try so the finally block can close the connection on every path;
            // it is still null if the connection itself fails.
            TcpClient s = null;
            try
            {
                // Open a socket and get a network stream for writing
                s = new TcpClient(mailServer, smtpPort);
                NetworkStream ns = s.GetStream();

                StreamReader sr = new StreamReader(ns);
                StreamWriter sw = new StreamWriter(ns);
                // SMTP commands and replies end in CR LF, so the writer's default line ending is
                // replaced before anything is sent.
                sw.NewLine = "\r\n";

                // Check for a positive response
                int response = GetResponse(sr);
                if (response != 220)
                    throw new Exception("no\tsmtp server\tat specified address or smtp server not ready");

                // Write HELO message to server
                sw.WriteLine("HELO " + Dns.GetHostName());
                sw.Flush();

                // Check for a positive response
                response = GetResponse(sr);
                if (response != 250)
                    throw new Exception("helo fails. code=" + response);

                //Tell SMTP away who we are
                sw.WriteLine("MAIL FROM:" + FromEmailAddress);
                sw.Flush();

                // Check response from SMTP machine
                response = GetResponse(sr);
                if (response != 250)
                    throw new Exception("FROM email" +
                            "\tconsidered bad by server. code=" + response);

                //Tell SMTP away who we send email to
                sw.WriteLine("RCPT TO:" + ToEmailAddress);
                sw.Flush();

                // Check response from SMTP machine 251 or 250
                response = GetResponse(sr);
                // Both 250 and 251 accept the recipient; any other code, including 0 from a failed
                // read, ends the exchange.
                switch (response)
                {
                    case 250:
                    case 251:
                        //proceed
                        break;
                    default:
                        throw new Exception("TO\temail considered bad by" +
                            "\tserver.\tcode=" + response);
                }

                //Tell SMTP that we are going to start sending the message
                sw.WriteLine("DATA");
                sw.Flush();

                // Check for a positive response
                response = GetResponse(sr);
                if (response != 354)
                    throw new Exception("data command not accepted.\tcode=" +
                                            response);

                // Write message
                sw.WriteLine(msg);
                sw.Flush();

                // just a dot tells SMTP we are done
                sw.WriteLine(".");
                sw.Flush();

                // Check email sent response
                response = GetResponse(sr);
                // A 250 after the terminating dot is the only point at which the message counts as
                // accepted.
                if (response != 250)
                    throw new Exception("email not accepted. code=" + response);

                // gracefully close the connection
                sw.WriteLine("QUIT");
                sw.Flush();
                // The reply to QUIT is read but not checked, because the message was already
                // accepted at this point.
                response = GetResponse(sr);
                Console.WriteLine("SUCCESS:\tmail accepted for delivery!");
                return true;
            }
            catch (Exception e)
            {
                // Exceptions from connecting, reading, writing or an unexpected code all land
                // here, and are reported only by the false result and this console line.
                Console.WriteLine("ERROR: " + e.Message);
                return false;
            }
            finally
            {
                if (s != null)
                    s.Close();
            }
        }

        /// <summary>
        /// Runs the same SMTP exchange as SendEmail, but with a caller-supplied body, a different
        /// subject, and the recipient wrapped in angle brackets in both the To header and RCPT TO.
        /// </summary>
        public bool SendPasswordViaEmail(string FromEmailAddress, string ToEmailAddress, string body)
        {
            FromEmailAddress = StripLineBreaks(FromEmailAddress);
            ToEmailAddress = StripLineBreaks(ToEmailAddress);
            String dateFormatted = DateTime.Now.ToString("ddd, d\tMMM\tyyyy H:m:s zz00");
            StringWriter messageWrite = new StringWriter();
            messageWrite.WriteLine("Subject: Ring4Freedom - Account Information");
            messageWrite.WriteLine("To: <" + ToEmailAddress + ">");
            messageWrite.WriteLine("From: " + FromEmailAddress);
            messageWrite.WriteLine("Date:\t" + dateFormatted);
            messageWrite.WriteLine("Content-Type:\ttext/plain");
            messageWrite.WriteLine("X-Mailer:\tRing4Freedom");
            messageWrite.WriteLine();    //to indicate end of header
            // The body is written as given, after the blank line that ends the headers; a null
            // body leaves only a line break.
            messageWrite.WriteLine(body);
            messageWrite.Flush();
            string msg = messageWrite.ToString();
            messageWrite.Close();
            // As in SendEmail, a non-numeric SMTP_PORT throws to the caller before the try block.
            string mailServer = Environment.GetEnvironmentVariable("SMTP_SERVER") ?? "smtp.example";
            int smtpPort = Convert.ToInt32(Environment.GetEnvironmentVariable("SMTP_PORT") ?? "25");

            TcpClient s = null;
            try
            {
                // Open a socket and get a network stream for writing
                s = new TcpClient(mailServer, smtpPort);
                NetworkStream ns = s.GetStream();

                StreamReader sr = new StreamReader(ns);
                StreamWriter sw = new StreamWriter(ns);
                sw.NewLine = "\r\n";

                // Check for a positive response
                int response = GetResponse(sr);
                if (response != 220)
                    throw new Exception("no\tsmtp server\tat specified address or smtp server not ready");

                // Write HELO message to server
                sw.WriteLine("HELO " + Dns.GetHostName());
                sw.Flush();

                // Check for a positive response
                response = GetResponse(sr);
                if (response != 250)
                    throw new Exception("helo fails. code=" + response);

                //Tell SMTP away who we are
                sw.WriteLine("MAIL FROM:" + FromEmailAddress);
                sw.Flush();

                // Check response from SMTP machine
                response = GetResponse(sr);
                if (response != 250)
                    throw new Exception("FROM email" +
                            "\tconsidered bad by server. code=" + response);

                //Tell SMTP away who we send email to
                sw.WriteLine("RCPT TO:<" + ToEmailAddress + ">");
                sw.Flush();

                // Check response from SMTP machine 251 or 250
                response = GetResponse(sr);
                switch (response)
                {
                    case 250:
                    case 251:
                        //proceed
                        break;
                    default:
                        throw new Exception("TO\temail considered bad by" +
                            "\tserver.\tcode=" + response);
                }

                //Tell SMTP that we are going to start sending the message
                sw.WriteLine("DATA");
                sw.Flush();

                // Check for a positive response
                response = GetResponse(sr);
                if (response != 354)
                    throw new Exception("data command not accepted.\tcode=" +
                                            response);

                // Write message
                sw.WriteLine(msg);
                sw.Flush();

                // just a dot tells SMTP we are done
                sw.WriteLine(".");
                sw.Flush();

                // Check email sent response
                response = GetResponse(sr);
                if (response != 250)
                    throw new Exception("email not accepted. code=" + response);

                // gracefully close the connection
                sw.WriteLine("QUIT");
                sw.Flush();
                response = GetResponse(sr);
                Console.WriteLine("SUCCESS:\tmail accepted for delivery!");
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("ERROR: " + e.Message);
                return false;
            }
            finally
            {
                if (s != null)
                    s.Close();
            }
        }

    }
}
