using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using log4net;
using Microsoft.Exchange.WebServices.Data;
using Attachment = System.Net.Mail.Attachment;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoEmail
{
    /// <summary>
    /// Sends mails through Exchange Web Services and saves calendar entries as iCalendar (.ics) files.
    /// Each Try method returns false when it fails and logs why.
    /// </summary>
    public static class OutlookEmailService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(OutlookEmailService));

        /// <summary>
        /// Sends an HTML mail from the sender's mailbox on the Exchange server at serverUrl (".../EWS/Exchange.asmx").
        /// The footer icon and the dashboard images go inline, by the content ids the body refers to
        /// (the icon's name, "dashBoardImage1.png", "dashBoardImage2.png", ...), as in the SMTP mail.
        /// </summary>
        public static bool TrySendEmailWithExchange(NetworkCredential credential, string serverUrl, string senderAddress, string subject,
            List<string> receiverAddresses, string footerIconName, byte[] footerIconAsByteArray, string body,
            List<Attachment> attachments, List<byte[]> dashBoardItemImages)
        {
            try
            {
                var service = new ExchangeService { Credentials = new WebCredentials(credential.UserName, credential.Password), Url = new Uri(serverUrl) };
                var message = new EmailMessage(service)
                {
                    From = new EmailAddress { Address = senderAddress },
                    Subject = subject,
                    Body = new MessageBody(body) { BodyType = BodyType.HTML }
                };
                message.ToRecipients.AddRange(receiverAddresses.Select(address => new EmailAddress { Address = address }));

                AddInlineImage(message, footerIconName, footerIconAsByteArray);
                var i = 0;
                foreach (var image in dashBoardItemImages)
                {
                    i++;
                    AddInlineImage(message, $"dashBoardImage{i}.png", image);
                }

                foreach (var attachment in attachments)
                {
                    message.Attachments.AddFileAttachment(attachment.Name, ReadAll(attachment.ContentStream));
                }

                message.SendAndSaveCopy();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Sending the mail through Exchange failed.", ex);
                return false;
            }
        }

        /// <summary>
        /// Sends the mail-configuration test mail from the sender's mailbox on the Exchange server at serverUrl to
        /// receiverAddress, logging on with userName and password when authenticate is set. Unlike the other Try
        /// methods it lets a failure go to the caller, which reports it as the test's result.
        /// </summary>
        public static void TrySendConfigurationEmailWithExchangeService(string serverUrl, string senderAddress, string senderName,
            string receiverAddress, bool authenticate, string userName, SecureString password, string subject, string body)
        {
            var service = new ExchangeService { Url = new Uri(serverUrl) };
            if (authenticate)
            {
                service.Credentials = new WebCredentials(userName, new NetworkCredential(string.Empty, password).Password);
            }

            var message = new EmailMessage(service)
            {
                From = new EmailAddress { Name = senderName, Address = senderAddress },
                Subject = subject,
                Body = new MessageBody(body) { BodyType = BodyType.HTML }
            };
            message.ToRecipients.Add(new EmailAddress { Address = receiverAddress });
            message.SendAndSaveCopy();
        }

        /// <summary>
        /// Writes one calendar event (RFC 5545) to icsFilePath: subject, description, start and end (as UTC),
        /// the organizer, the attendees and the attachments (embedded as base64). Attendees and attachments may be null.
        /// </summary>
        public static bool TrySaveAsISC(string icsFilePath, string subject, string description, DateTime start, DateTime end,
            string organizerAddress, IEnumerable<string> attendeeAddresses, IEnumerable<MailAttachment> attachments)
        {
            try
            {
                var lines = new List<string>
                {
                    "BEGIN:VCALENDAR",
                    "VERSION:2.0",
                    "PRODID:-//Ixtevo//IxtevoEmail//EN",
                    "BEGIN:VEVENT",
                    "UID:" + Guid.NewGuid(),
                    "DTSTAMP:" + UtcText(DateTime.UtcNow),
                    "DTSTART:" + UtcText(start),
                    "DTEND:" + UtcText(end),
                    "SUMMARY:" + EscapeText(subject),
                    "DESCRIPTION:" + EscapeText(description),
                    "ORGANIZER:mailto:" + organizerAddress
                };
                lines.AddRange((attendeeAddresses ?? Enumerable.Empty<string>()).Select(address => "ATTENDEE;RSVP=TRUE:mailto:" + address));
                lines.AddRange((attachments ?? Enumerable.Empty<MailAttachment>()).Select(attachment =>
                    "ATTACH;FMTTYPE=application/octet-stream;ENCODING=BASE64;VALUE=BINARY;X-FILENAME=\"" + attachment.Name + "\":"
                    + Convert.ToBase64String(ReadAll(attachment.Content))));
                lines.Add("END:VEVENT");
                lines.Add("END:VCALENDAR");

                File.WriteAllText(icsFilePath, string.Concat(lines.Select(line => Fold(line) + "\r\n")), new UTF8Encoding(false));
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Saving the calendar entry '{0}' as '{1}' failed.", subject, icsFilePath), ex);
                return false;
            }
        }

        /// <summary>
        /// Saves an unsent plain-text mail with subject, body and one attachment (named by the file name of
        /// attachmentName, its content read from the start of attachmentStream) as an Outlook template at filePath.
        /// </summary>
        public static bool TrySaveEmailAsOFT(string filePath, string subject, string body, string attachmentName, Stream attachmentStream)
        {
            try
            {
                using (var email = new MsgKit.Email(new MsgKit.Sender(string.Empty, string.Empty), subject, true))
                {
                    email.BodyText = body;
                    email.Attachments.Add(new MemoryStream(ReadAll(attachmentStream)), Path.GetFileName(attachmentName));
                    email.Save(filePath);
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Saving the mail '{0}' as '{1}' failed.", subject, filePath), ex);
                return false;
            }
        }

        private static void AddInlineImage(EmailMessage message, string name, byte[] image)
        {
            var file = message.Attachments.AddFileAttachment(name, image);
            file.ContentId = name;
            file.IsInline = true;
        }

        /// <summary>The whole content, from its start: a retried mail sends the same streams again.</summary>
        private static byte[] ReadAll(Stream stream)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        private static string UtcText(DateTime dateTime)
        {
            return dateTime.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
        }

        private static string EscapeText(string text)
        {
            return (text ?? string.Empty).Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,")
                .Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
        }

        /// <summary>Folds a content line into lines of at most 75 octets, each continuation starting with a space.</summary>
        private static string Fold(string line)
        {
            var folded = new StringBuilder();
            var octets = 0;
            for (var i = 0; i < line.Length; i++)
            {
                var length = char.IsHighSurrogate(line[i]) && i + 1 < line.Length ? 2 : 1;
                var size = Encoding.UTF8.GetByteCount(line.Substring(i, length));
                if (octets + size > 75)
                {
                    folded.Append("\r\n ");
                    octets = 1;
                }
                folded.Append(line, i, length);
                octets += size;
                i += length - 1;
            }
            return folded.ToString();
        }
    }
}
