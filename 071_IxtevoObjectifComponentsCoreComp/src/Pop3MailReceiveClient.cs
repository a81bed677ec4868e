/*
 * Reads mail from a POP3 mailbox through OpenPop and turns each message into a MailInfo. The
 * constructor connects and authenticates at once, so every call works on a live session until
 * Dispose. POP3 has a single mailbox, so the inbox calls behave like the general ones and every
 * folder call throws NotSupportedException. Messages are addressed by number from the count down
 * to 1. The server UID is what links a MailInfo back to its message for deletion. Date filtering
 * happens locally, after every unfiltered message has been downloaded.
 */
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoEmail;

using OpenPop.Mime;
using OpenPop.Pop3;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.MailboxService
{
    public class Pop3MailReceiveClient : MailReceiveClient
    {
        private readonly Pop3Client _client;

        /// <summary>
        /// A port of 0 is treated like the default 995. With skipSslVerification the certificate
        /// callback accepts any certificate, and the two 60000 values are passed as timeouts.
        /// Connect and authenticate failures are rethrown as separate exceptions that keep the
        /// library error as the inner exception.
        /// </summary>
        public Pop3MailReceiveClient(string address, string username, string password, bool useSsl, int port = 995, bool skipSslVerification = false)
        {
            if (port == 0)
            {
                port = 995;
            }

            _client = new Pop3Client();

            try
            {
                if (skipSslVerification)
                {
                    _client.Connect(address, port, useSsl, 60000, 60000, (sender, certificate, chain, errors) => true);
                }
                else
                {
                    _client.Connect(address, port, useSsl);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("_MESSAGE_|Mailbox_ConnectFailed", ex);
            }
            try
            {
                _client.Authenticate(username, password);
            }
            catch (Exception ex)
            {
                throw new Exception("_MESSAGE_|Mailbox_LoginFailed", ex);
            }
        }

        public override void Dispose()
        {
            _client.Dispose();
        }

        public override IEnumerable<MailInfo> GetMails(IEnumerable<string> filterUids)
        {


            var filteredMails = new List<MailInfo>();
            // POP3 message numbers run from 1 to the count, so the loop starts at the last number
            // and walks backwards.
            for (int i = GetMessageCount(); i > 0; i--)
            {
                // The UID is read before the message, so filtered mails are skipped without being
                // downloaded.
                string uid = _client.GetMessageUid(i);

                if (filterUids.Contains(uid))
                {
                    continue;
                }

                Message message = _client.GetMessage(i);

                if (message == null)
                {
                    continue;
                }

                // Messages that cannot be converted to a MailMessage are left out of the result.
                var mailMessage = message.ToMailMessage();

                if (mailMessage == null)
                {
                    continue;
                }


                // A Date header that fails to parse leaves receivedDateTime at DateTime.MinValue,
                // which is then replaced by the current time. Such mails therefore count as just
                // received in GetMailsSince.
                DateTime receivedDateTime;
                DateTime.TryParse(message.Headers.Date, out receivedDateTime);
                if (receivedDateTime == DateTime.MinValue)
                {
                    receivedDateTime = DateTime.Now;
                }
                var mailObject = new MailInfo
                {
                    Uid = uid,
                    From = mailMessage.From != null ? string.Join(" ", mailMessage.From.DisplayName, $"({mailMessage.From.Address})") : string.Empty,
                    To = mailMessage.To.Select(m => $"{m.DisplayName} ({m.Address})"),

                    Bcc = mailMessage.Bcc.Select(bcc => $"{bcc.DisplayName} ({bcc.Address})"),
                    Cc = mailMessage.CC.Select(cc => $"{cc.DisplayName} ({cc.Address})"),
                    Topic = string.Empty,
                    Priority = nameof(System.Net.Mail.MailPriority.Low),
                    Date = receivedDateTime,
                    Subject = mailMessage.Subject ?? string.Empty,
                    Body = mailMessage.Body,
                    Attachments = mailMessage.Attachments.ToList()
                };

                // All three MailPriority values are mapped, so the message's own priority always
                // replaces the initial Low.
                switch (mailMessage.Priority)
                {
                    case System.Net.Mail.MailPriority.Low:
                        mailObject.Priority = nameof(System.Net.Mail.MailPriority.Low);
                        break;
                    case System.Net.Mail.MailPriority.Normal:
                        mailObject.Priority = nameof(System.Net.Mail.MailPriority.Normal);
                        break;
                    case System.Net.Mail.MailPriority.High:
                        mailObject.Priority = nameof(System.Net.Mail.MailPriority.High);
                        break;
                }

                filteredMails.Add(mailObject);
            }
            return filteredMails;
        }

        /// <summary>
        /// Truncating to midnight makes the comparison include the whole given day: a date at 15:30
        /// still keeps mails from 08:00 that day. The result is a lazy filter over the already
        /// downloaded list.
        /// </summary>
        public override IEnumerable<MailInfo> GetMailsSince(DateTime date, IEnumerable<string> filterUids)
        {
            date = date.Date;
            return GetMails(filterUids).Where(m => m.Date.CompareTo(date) >= 0);
        }

        public override IEnumerable<MailInfo> GetMailsFromInbox(IEnumerable<string> filterUids)
        {
            return GetMails(filterUids);
        }

        public override IEnumerable<MailInfo> GetMailsFromInboxSince(DateTime date, IEnumerable<string> filterUids)
        {
            date = date.Date;
            return GetMailsSince(date, filterUids);
        }

        public override IEnumerable<MailInfo> GetMailsFromFolder(string folderName, IEnumerable<string> filterUids)
        {
            throw new NotSupportedException("POP3 does not support folders");
        }

        public override IEnumerable<MailInfo> GetMailsFromFolderSince(string folderName, DateTime date, IEnumerable<string> filterUids)
        {
            throw new NotSupportedException("POP3 does not support folders");
        }

        public override int GetMessageCount()
        {
            return _client.GetMessageCount();
        }

        public override int GetMessageCountFromInbox()
        {
            return GetMessageCount();
        }

        public override int GetMessageCountFromFolder(string folderName)
        {
            throw new NotSupportedException("POP3 does not support folders");
        }

        /// <summary>
        /// Scans from the last message number down and marks the first message whose UID equals
        /// mail.Uid. Only messages that download and convert can match. Under POP3 a marked message
        /// leaves the server only when the session ends with QUIT.
        /// </summary>
        public override bool DeleteMailFromServer(MailInfo mail)
        {
            for (int i = GetMessageCount(); i > 0; i--)
            {
                Message message = _client.GetMessage(i);

                if (message == null)
                {
                    continue;
                }

                var mailMessage = message.ToMailMessage();

                if (mailMessage == null)
                {
                    continue;
                }

                if (mail.Uid != _client.GetMessageUid(i))
                {
                    continue;
                }

                _client.DeleteMessage(i);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the same scan as DeleteMailFromServer but marks every message whose UID appears in
        /// mails. The list is read once up front, so the input is enumerated only once.
        /// </summary>
        private void DeleteMailsFromServer(IEnumerable<MailInfo> mails)
        {
            var mailsToDelete = mails.ToList();

            for (int i = GetMessageCount(); i > 0; i--)
            {
                Message message = _client.GetMessage(i);

                if (message == null)
                {
                    continue;
                }

                var mailMessage = message.ToMailMessage();

                if (mailMessage == null)
                {
                    continue;
                }

                string serverUid = _client.GetMessageUid(i);

                if (!mailsToDelete.Any(m => m.Uid == serverUid))
                {
                    continue;
                }

                _client.DeleteMessage(i);
            }
        }
    }
}
