/*
 * Uses an EWS ExchangeService bound to one server and account to list, count and delete mails.
 * Every reading method ends in ReadMails, which binds the folder and pages through its items
 * PageSize at a time. It loads each message not listed in filterUids and turns it into a MailInfo
 * via ToMailInfo. FolderName resolves folder paths to well-known folders only, while the Inbox
 * methods and their short aliases pass WellKnownFolderName.Inbox directly. Nothing but the service
 * and PageSize is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using Microsoft.Exchange.WebServices.Data;
using Attachment = System.Net.Mail.Attachment;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoEmail
{
    /// <summary>
    /// Reads and deletes the mails of one Exchange mailbox through Exchange Web Services, page by page.
    /// Folders are named by their well-known names (e.g. "Inbox"); mails already known by their uid are left out.
    /// </summary>
    public class MailboxExchangeService
    {
        /// <summary>
        /// Built once by the constructor; it holds the credentials and the service URL used by
        /// every request.
        /// </summary>
        private readonly ExchangeService _service;

        /// <summary>
        /// Number of items requested per page, and also the fallback step of the paging offset.
        /// </summary>
        public int PageSize = 50;

        public MailboxExchangeService(string address, string username, string password, bool useSsl, int port)
        {
            var scheme = useSsl ? Uri.UriSchemeHttps : Uri.UriSchemeHttp;
            // The URL uses the fixed EWS path on the given host. A port of zero or less passes -1,
            // which UriBuilder treats as the scheme's default port.
            var url = new UriBuilder(scheme, address, port > 0 ? port : -1, "/EWS/Exchange.asmx");
            _service = new ExchangeService { Credentials = new WebCredentials(username, password), Url = url.Uri };
        }

        public IEnumerable<MailInfo> GetMails(IEnumerable<string> filterUids)
        {
            // GetMails and GetMailsSince are aliases of the Inbox methods below.
            return GetMailsFromInbox(filterUids);
        }

        public IEnumerable<MailInfo> GetMailsSince(DateTime date, IEnumerable<string> filterUids)
        {
            return GetMailsFromInboxSince(date, filterUids);
        }

        public IEnumerable<MailInfo> GetMailsFromInbox(IEnumerable<string> filterUids)
        {
            return ReadMails(WellKnownFolderName.Inbox, null, filterUids);
        }

        public IEnumerable<MailInfo> GetMailsFromInboxSince(DateTime date, IEnumerable<string> filterUids)
        {
            return ReadMails(WellKnownFolderName.Inbox, new SearchFilter.IsGreaterThanOrEqualTo(date), filterUids);
        }

        public IEnumerable<MailInfo> GetMailsFromFolder(string path, IEnumerable<string> filterUids)
        {
            return ReadMails(FolderName(path), null, filterUids);
        }

        public IEnumerable<MailInfo> GetMailsFromFolderSince(string path, DateTime date, IEnumerable<string> filterUids)
        {
            return ReadMails(FolderName(path), new SearchFilter.IsGreaterThanOrEqualTo(date), filterUids);
        }

        public int GetMessageCount()
        {
            return GetMessageCountFromInbox();
        }

        public int GetMessageCountFromInbox()
        {
            // TotalCount counts every item in the folder, including those that filterUids would
            // skip.
            return Folder.Bind(_service, WellKnownFolderName.Inbox).TotalCount;
        }

        public int GetMessageCountFromFolder(string path)
        {
            return Folder.Bind(_service, FolderName(path)).TotalCount;
        }

        public bool DeleteMailFromServer(MailInfo mail)
        {
            if (mail == null || string.IsNullOrEmpty(mail.Uid)) return false;
            // Bind fetches the item first, so an unknown uid throws there rather than returning
            // false; the mail is moved to Deleted Items, not purged.
            EmailMessage.Bind(_service, new ItemId(mail.Uid)).Delete(DeleteMode.MoveToDeletedItems);
            return true;
        }

        private static WellKnownFolderName FolderName(string path)
        {
            WellKnownFolderName name;
            // Leading and trailing slashes or backslashes are dropped and case is ignored, so
            // "/inbox/" gives Inbox; null becomes empty text, which matches no name and throws.
            if (!Enum.TryParse((path ?? string.Empty).Trim('/', '\\'), true, out name))
            {
                throw new ArgumentException(string.Format("'{0}' is not a known mail folder.", path), nameof(path));
            }
            return name;
        }

        private List<MailInfo> ReadMails(WellKnownFolderName folderName, SearchFilter filter, IEnumerable<string> filterUids)
        {
            // The set makes each skip check constant time; a null list skips nothing.
            var known = new HashSet<string>(filterUids ?? Enumerable.Empty<string>());
            var folder = Folder.Bind(_service, folderName);
            var mails = new List<MailInfo>();
            var view = new ItemView(PageSize);
            FindItemsResults<EmailMessage> page;
            do
            {
                // A null filter lists every item; with a date, only items at or after it are
                // listed.
                page = folder.FindItems(filter, view);
                foreach (var message in page)
                {
                    // Checking the uid before Load avoids the extra request for mails that are
                    // already known.
                    if (known.Contains(message.Id.UniqueId)) continue;
                    // FindItems returns only summary properties; Load fetches the rest, such as
                    // the body and attachments, before conversion.
                    message.Load();
                    mails.Add(ToMailInfo(message));
                }
                // The server's next offset is used when it gives one; otherwise the offset moves
                // on by one page.
                view.Offset = page.NextPageOffset ?? view.Offset + PageSize;
            }
            while (page.MoreAvailable);
            // All pages are collected before returning, so the whole result is held in memory at
            // once.
            return mails;
        }

        private static MailInfo ToMailInfo(EmailMessage message)
        {
            // From reads "Name (address)", and a mail without a sender gets empty text. Importance
            // High and Low map to the MailPriority names and anything else maps to Normal. A
            // missing subject, topic or body becomes empty text.
            var mail = new MailInfo
            {
                Uid = message.Id.UniqueId,
                From = message.From != null ? string.Join(" ", message.From.Name, $"({message.From.Address})") : string.Empty,
                To = message.ToRecipients.Select(m => $"{m.Name} ({m.Address})").ToList(),
                Cc = message.CcRecipients.Select(m => $"{m.Name} ({m.Address})").ToList(),
                Bcc = message.BccRecipients.Select(m => $"{m.Name} ({m.Address})").ToList(),
                Date = message.DateTimeReceived,
                Topic = message.ConversationTopic ?? string.Empty,
                Priority = message.Importance == Importance.High ? nameof(MailPriority.High)
                    : message.Importance == Importance.Low ? nameof(MailPriority.Low) : nameof(MailPriority.Normal),
                Subject = message.Subject ?? string.Empty,
                Body = message.Body != null ? message.Body.Text : string.Empty,
                Attachments = new List<Attachment>()
            };

            // As the IMAP reader does: each file's content is loaded, and one that can't be is left out.
            foreach (var file in message.Attachments.OfType<FileAttachment>())
            {
                try
                {
                    file.Load();
                    // The attachment reads from a MemoryStream over the loaded content; ContentId
                    // is kept so the body can still refer to inline parts.
                    mail.Attachments.Add(new Attachment(new MemoryStream(file.Content), file.Name) { ContentId = file.ContentId });
                }
                catch
                {
                }
            }
            return mail;
        }
    }
}
