/*
 * Sends HTML mail through SmtpClient using the server, port, sender, security mode and credentials
 * from StarGenSettings, and probes a server for STARTTLS. SendMail and SendTestMail first validate
 * the settings with IsDefined and report failures as localized text through an out parameter,
 * while SendMailForTrafficLog skips that check and only logs. SendTestMail takes server, port,
 * timeout and credentials from its arguments, using the settings only for the sender and the
 * security mode. Every send method returns true only after Send completes and false on any caught
 * exception.
 */
namespace GalmeVo.WPF.StaticHelpers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Mail;
    using System.Net.Sockets;
    using GalmeVo.WPF.Localization;
    using VelnoNia.PresInterfaces;
    using PrinoVia.Helpers;
    using CalvoVia.MetaInfos;

    public static class SmtpClass
    {
        public static bool SendMail(StarGenSettings stargensettingsIn, string subjectIn, string bodyIn, string attachmentIn, List<MailAddress> mailAdressesIn, out string result)
        {
            result = "";
            // When IsDefined rejects the settings the method returns the "NoDataDefined" text, so
            // server and sender read below are known to be non-empty.
            if (IsDefined(stargensettingsIn) == false)
            {
                result = ResourceExtensions.GetLocalized("NoDataDefined");
                return false;
            }

            try
            {
                MailAddress from = new MailAddress(stargensettingsIn?.SmtpSender, "LANRAVAN.starlight+ .NET");
                string subject = subjectIn;
                string body = bodyIn;
                string att = attachmentIn;
                string smtpServer = stargensettingsIn?.SmtpServer;
                // IsDefined does not check the port; a value of zero or less makes SmtpClient
                // throw, and the general catch turns that into a result message.
                int smtpPort = (int)(stargensettingsIn?.SmtpPort);
                string userName = stargensettingsIn?.SmtpUser;
                string userPass = stargensettingsIn?.SmtpPassword;
                bool doEnableSsl = stargensettingsIn.SmtpMode != EStarSmtpMode.NoSecurity;
                bool useAuth = stargensettingsIn.SmtpUseAuth;

                // Credentials are attached only when SmtpUseAuth is set; otherwise null means no
                // authentication is sent.
                using (SmtpClient smtpClient = new SmtpClient
                {
                    Host = smtpServer,
                    Port = smtpPort,
                    EnableSsl = doEnableSsl,
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    Credentials = useAuth ? new NetworkCredential(userName, userPass) : null
                })
                {
                    using (MailMessage message = new MailMessage
                    {
                        From = from,
                        Subject = subject,
                        Body = body,
                        IsBodyHtml = true,

                    })
                    {
                        // Every address goes into To; an empty list leaves no recipient, Send then
                        // throws, and the general catch reports it.
                        foreach (var item in mailAdressesIn)
                        {
                            message.To.Add(item); //<- hier wird die Zieladresse hinzugefügt
                        }
                        // An empty or missing attachment path is skipped silently rather than
                        // failing the send.
                        if (!string.IsNullOrEmpty(att) && System.IO.File.Exists(att))
                        {
                            message.Attachments.Add(new System.Net.Mail.Attachment(att));
                        }
                        smtpClient.Send(message);
                        return true;
                    }
                }
            }
            catch (SmtpException ex)
            {
                // SMTP errors and other errors use separate localized templates, each with the
                // exception message as argument {0}.
                result = string.Format(ResourceExtensions.GetLocalized("MailErrorWithSMTPException"), ex.Message);
            }
            catch (Exception ex)
            {
                result = string.Format(ResourceExtensions.GetLocalized("MailErrorWithException"), ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Settings count as defined only when SMTP is active and server and sender are non-empty,
        /// plus user and password when authentication is on; null gives false.
        /// </summary>
        public static bool IsDefined(StarGenSettings? stargensettingsIn)
        {
            if (stargensettingsIn == null)
            {
                return false;
            }
            if (stargensettingsIn.SmtpActive == false || string.IsNullOrEmpty(stargensettingsIn.SmtpServer) || string.IsNullOrEmpty(stargensettingsIn.SmtpSender))
            {
                return false;
            }
            if (stargensettingsIn.SmtpUseAuth)
            {
                if (string.IsNullOrEmpty(stargensettingsIn.SmtpUser) || string.IsNullOrEmpty(stargensettingsIn.SmtpPassword))
                {
                    return false;
                }
            }
            return true;
        }

        /// <param name="smtpServer"></param>
        /// <param name="result"></param>
        /// <returns>true if Nechanism is supported</returns>
        public static bool IsStartTlsSupported(string smtpServer, out string result)
        {
            // Connects in plain text to port 25 whatever port the settings hold, reads the
            // greeting, sends EHLO with the local host name and scans the reply for STARTTLS;
            // result collects the greeting and reply lines joined without separators.
            result = string.Empty;
            string hostName = Dns.GetHostName();

            try
            {
                using (TcpClient client = new TcpClient(smtpServer, 25))
                using (NetworkStream stream = client.GetStream())
                using (StreamReader reader = new StreamReader(stream))
                using (StreamWriter writer = new StreamWriter(stream) { AutoFlush = true })
                    {
                    // Read Greeting
                    string? response = reader.ReadLine();                    
                    result = response;
                    // A greeting other than 220 means the server is not ready, so the probe
                    // returns false with result holding that line.
                    if (!response.StartsWith("220"))
                        return false;

                    // EHLO senden
                    writer.WriteLine("EHLO " + hostName);

                        // Multi-line EHLO replies mark continuation lines with '-' at index 3, as
                        // in "250-STARTTLS", and the last line with a space, as in "250 HELP"; the
                        // loop ends at the first line containing STARTTLS, at that last line, or
                        // at an empty line or end of stream.
                        bool doHasStartTls = false;

                        // Lese alle Antwortzeilen
                        while (!string.IsNullOrEmpty(response = reader.ReadLine()))
                        {
                            result += response;
                        if (response.Contains("STARTTLS"))
                            {
                            doHasStartTls = true;
                                break;
                            }
                        if (response.Length < 4 || response[3] != '-')
                        {
                            break;
                        }
                        }

                    return doHasStartTls;
                    }
            }
            catch (Exception ex)
            {
                // Any connection, name lookup or read failure is written to the console and
                // reported as false, with result keeping whatever was read so far.
                Console.WriteLine("Fehler beim Verbinden mit dem SMTP-Server: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Same sending steps as SendMail, but without the IsDefined check or a result message;
        /// failures, including null settings, which throw on the first property read inside the
        /// try, only go to the log and give false.
        /// </summary>
        public static bool SendMailForTrafficLog(StarGenSettings stargensettingsIn, string subjectIn, string bodyIn, string attachmentIn, List<MailAddress> mailAdressesIn)
        {
            try
            {
                MailAddress from = new MailAddress(stargensettingsIn.SmtpSender, "LANRAVAN.starlight+ .NET");
                string subject = subjectIn;
                string body = bodyIn;
                string att = attachmentIn;
                string smtpServer = stargensettingsIn.SmtpServer;
                int smtpPort = stargensettingsIn.SmtpPort;
                string userName = stargensettingsIn.SmtpUser;
                string userPass = stargensettingsIn.SmtpPassword;
                bool doEnableSsl = stargensettingsIn.SmtpMode != EStarSmtpMode.NoSecurity;
                bool useAuth = stargensettingsIn.SmtpUseAuth;

                using (SmtpClient smtpClient = new SmtpClient
                {
                    Host = smtpServer,
                    Port = smtpPort,
                    EnableSsl = doEnableSsl,
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    Credentials = useAuth ? new NetworkCredential(userName, userPass) : null
                })
                {
                    using (MailMessage message = new MailMessage
                    {
                        From = from,
                        Subject = subject,
                        Body = body,
                        IsBodyHtml = true,

                    })
                    {
                        foreach (var item in mailAdressesIn)
                        {
                            message.To.Add(item);
                        }
                        if (!string.IsNullOrEmpty(att) && File.Exists(att))
                        {
                            message.Attachments.Add(new System.Net.Mail.Attachment(att));
                        }
                        smtpClient.Send(message);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("MailError " + ex.Message);                
            }

            return false;
        }

        /// <summary>
        /// Server, port, timeout and credentials come from the arguments, yet IsDefined still
        /// checks the stored settings, and the sender and SSL flag still follow them.
        /// </summary>
        public static bool SendTestMail(StarGenSettings stargensettingsIn, string smtpIn, int portIn, int timeOutIn, string userin, string passwordIn, string subjectIn, string bodyIn, List<MailAddress> mailAdressesIn, bool useAuthIn, out string result)
        {
            result = "";
            if (IsDefined(stargensettingsIn) == false)
            {
                result = ResourceExtensions.GetLocalized("NoDataDefined");
                return false;
            }
            try
            {
                MailAddress from = new MailAddress(stargensettingsIn.SmtpSender, "LANRAVAN.starlight+ .NET");
                string subject = subjectIn;
                string body = bodyIn;
                string smtpServer = smtpIn;
                int smtpPort = portIn;
                bool doEnableSsl = stargensettingsIn.SmtpMode != EStarSmtpMode.NoSecurity;

                // Timeout is taken in seconds and converted to milliseconds, so 30 becomes 30000;
                // UseDefaultCredentials is false, so only the explicit credentials, if any, are
                // sent.
                SmtpClient smtpClient = new SmtpClient
                {
                    Timeout = timeOutIn * 1000,
                    Host = smtpServer,
                    Port = smtpPort,
                    EnableSsl = doEnableSsl,
                    UseDefaultCredentials = false,
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    Credentials = useAuthIn ? new NetworkCredential(userin, passwordIn) : null
                };
                using (MailMessage message = new MailMessage())
                {
                    message.From = from;
                    foreach (var item in mailAdressesIn)
                    {
                        message.To.Add(item);
                    }

                    message.IsBodyHtml = true;
                    message.Subject = subject;
                    // Appends a localized sender line after the body, formatted with an empty
                    // first argument and the sender address as the second.
                    message.Body = string.Format("{0}{1}{2}", body, Environment.NewLine, string.Format(ResourceExtensions.GetLocalized("MailSentByUser"), "", from.Address));
                    smtpClient.Send(message);
                    // The success text names only the first recipient, which exists at this point
                    // because Send fails on an empty recipient list.
                    result = string.Format(ResourceExtensions.GetLocalized("MailHasBeenSentWithoutErrors"), message.To[0]);
                    return true;
                }
            }
            catch (SmtpException ex)
            {
                // Unlike SendMail, both error paths here also write the message to the log.
                result = string.Format(ResourceExtensions.GetLocalized("MailErrorWithSMTPException"), ex.Message);
                Logger.LogError("MailError " + ex.Message);
            }
            catch (Exception ex)
            {
                result = string.Format(ResourceExtensions.GetLocalized("MailErrorWithException"), ex.Message);
                Logger.LogError("MailError " + ex.Message);
            }


            return false;
        }
    }
}
