/*
 * Reads mail from an IMAP server and turns each message into a MailInfo with addresses, body,
 * priority and downloaded attachments. The constructor connects and logs in at once, so every
 * later call uses an authenticated session until Dispose. Each public read first resolves its
 * source: a slash path, the inbox, the All folder or every folder tree. It then downloads the
 * messages, drops those whose UIDs are in filterUids and converts the rest eagerly with ToList.
 * Each returned MailInfo is recorded in _mailFolders with its source folder, which
 * DeleteMailFromServer later uses to search the right folder for the UID.
 */
using ImapX;
using ImapX.Authentication;
using ImapX.Enums;

using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoEmail;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.CoreComponent.MailboxService
{
    public class ImapMailReceiveClient : MailReceiveClient
    {
        private readonly ImapClient _client;

        /// <summary>
        /// The keys are weak, so a MailInfo and its entry can be collected once the caller drops
        /// the mail; the map never keeps returned mails alive. A mail that has no entry here, such
        /// as one returned by another client instance, makes deletion fall back to other folders.
        /// </summary>
        private readonly ConditionalWeakTable<MailInfo, Folder> _mailFolders = new ConditionalWeakTable<MailInfo, Folder>();

        /// <summary>
        /// A port of 0 is treated like the default 993. The fourth ImapClient argument turns
        /// certificate validation on, so skipSslVerification true turns it off. Connect and Login
        /// failures each throw, so any instance that exists is logged in.
        /// </summary>
        public ImapMailReceiveClient(string address, string username, string password, bool useSsl, int port = 993, bool skipSslVerification = false)
        {
            if (port == 0)
            {
                port = 993;
            }

            _client = new ImapClient(address, port, useSsl, !skipSslVerification)
            {
                Credentials = new PlainCredentials(username, password)
            };

            if (!_client.Connect())
            {
                throw new Exception("_MESSAGE_|Mailbox_ConnectFailed");
            }

            if (!_client.Login())
            {
                throw new Exception("_MESSAGE_|Mailbox_LoginFailed");
            }
        }

        public override void Dispose()
        {
            _client.Dispose();
        }

        /// <summary>
        /// Resolves a path one segment at a time, case-insensitively: the first segment among
        /// top-level folders, each later one among the subfolders of the previous match. Example:
        /// for "Archive/Reports" the loop finds Archive at i = 0, then at i = 1 looks up Reports
        /// under Archive. Any missing segment throws, and a null or empty path throws
        /// ArgumentNullException.
        /// </summary>
        private Folder SearchNamedFolder(string folderPath)
        {

            if (string.IsNullOrEmpty(folderPath))
            {
                throw new ArgumentNullException(nameof(folderPath));
            }
            Folder folderFound = null;

            string[] folderPathToSearch = folderPath.Split('/');

            for (int i = 0; i < folderPathToSearch.Length; i++)
            {
                var folderName = folderPathToSearch[i];

                // True only at i = 0, because from then on folderFound always holds the last
                // match.
                if (folderFound == null)
                {
                    folderFound = _client.Folders.FirstOrDefault(f => string.Equals(f.Name, folderName, StringComparison.InvariantCultureIgnoreCase));
                }

                if (folderFound == null)
                {
                    throw new Exception("_MESSAGE_|Mailbox_FolderNotFound");
                }

                // The first segment has no parent; it was matched against the top-level folders
                // above and needs no subfolder lookup.
                if (i == 0)
                {
                    continue;
                }

                Folder folderFoundChild = folderFound.SubFolders.FirstOrDefault(f => string.Equals(f.Name, folderName, StringComparison.InvariantCultureIgnoreCase));

                if (folderFoundChild == null)
                {
                    throw new Exception("_MESSAGE_|Mailbox_FolderNotFound");
                }
                folderFound = folderFoundChild;


            }

            return folderFound;
        }

        /// <summary>
        /// Visits every top-level folder and, depth-first, all of its subfolders. ToList runs the
        /// whole walk now, so every folder is downloaded and recorded in _mailFolders before this
        /// returns.
        /// </summary>
        public override IEnumerable<MailInfo> GetMails(IEnumerable<string> filterUids)
        {

            return _client.Folders.SelectMany(folder => GetMailsFromFolderIncludingSubfolders(folder, filterUids)).ToList();

        }

        /// <summary>
        /// Lazy iterator that yields the folder's own mails first, then those of each subfolder
        /// recursively.
        /// </summary>
        private IEnumerable<MailInfo> GetMailsFromFolderIncludingSubfolders(Folder folder, IEnumerable<string> filterUids)
        {

            foreach (var mailInfo in GetMailsFromFolder(folder, filterUids))
            {
                yield return mailInfo;
            }

            foreach (var mailInfo in folder.SubFolders.SelectMany(childFolder => GetMailsFromFolderIncludingSubfolders(childFolder, filterUids)))
            {
                yield return mailInfo;
            }
        }

        /// <summary>
        /// Reads a single folder: the All folder if the server exposes one, otherwise the inbox.
        /// Unlike GetMails, subfolders are not walked.
        /// </summary>
        public override IEnumerable<MailInfo> GetMailsSince(DateTime date, IEnumerable<string> filterUids)
        {
            return GetMailsFromFolderSince(_client.Folders.All ?? _client.Folders.Inbox, date, filterUids).ToList();
        }

        public override IEnumerable<MailInfo> GetMailsFromInbox(IEnumerable<string> filterUids)
        {
            return GetMailsFromFolder(_client.Folders.Inbox, filterUids).ToList();
        }

        public override IEnumerable<MailInfo> GetMailsFromInboxSince(DateTime date, IEnumerable<string> filterUids)
        {
            return GetMailsFromFolderSince(_client.Folders.Inbox, date, filterUids).ToList();
        }

        public override IEnumerable<MailInfo> GetMailsFromFolder(string folderPath, IEnumerable<string> filterUids)
        {
            return GetMailsFromFolder(SearchNamedFolder(folderPath), filterUids).ToList();
        }

        public override IEnumerable<MailInfo> GetMailsFromFolderSince(string folderPath, DateTime date, IEnumerable<string> filterUids)
        {
            return GetMailsFromFolderSince(SearchNamedFolder(folderPath), date, filterUids).ToList();
        }

        /// <summary>
        /// Yields nothing for a null folder or one without a message collection. filterUids must
        /// not be null, because Contains is called on it for every message. UIDs are compared as
        /// invariant-culture decimal strings, so UID 42 is excluded only if "42" is in the list.
        /// </summary>
        private IEnumerable<MailInfo> GetMailsFromFolder(Folder folder, IEnumerable<string> filterUids)
        {
            if (folder != null)
            {
                if (folder.Messages == null)
                {
                    yield break;
                }

                folder.Messages.Download("ALL", MessageFetchMode.Full, -1);
                IEnumerable<Message> messages = folder.Messages.Where(message => !filterUids.Contains(message.UId.ToString(CultureInfo.InvariantCulture)));
                // ToList converts every remaining message, attachment downloads included, before
                // the first yield. A failure during conversion therefore surfaces before any mail
                // is returned.
                foreach (var mailObject in GetMailObjectsFromMessages(messages).ToList())
                {
                    // Each MailInfo is a new object, so Add never meets a duplicate key, which
                    // ConditionalWeakTable would reject with an exception.
                    _mailFolders.Add(mailObject, folder);
                    yield return mailObject;
                }
            }
        }

        private IEnumerable<MailInfo> GetMailsFromFolderSince(Folder folder, DateTime date, IEnumerable<string> filterUids)
        {
            if (folder != null)
            {
                if (folder.Messages == null)
                {
                    yield break;
                }

                folder.Messages.Download("ALL", MessageFetchMode.Full, -1);

                // IMAP SINCE expects a day-month-year date with an English month abbreviation such
                // as "Mar". The en-US culture is therefore forced whatever the thread culture is.
                // The format drops the time of day, so only the calendar date reaches the server.
                string searchText = $"SINCE {date.ToString("dd-MMM-yyyy", new CultureInfo("en-US"))}";
                // The server search does the date filtering, and only the UID filter is applied
                // locally afterwards.
                IEnumerable<Message> messages = folder.Search(searchText).Where(message => !filterUids.Contains(message.UId.ToString(CultureInfo.InvariantCulture)));

                foreach (var mailObject in GetMailObjectsFromMessages(messages).ToList())
                {
                    _mailFolders.Add(mailObject, folder);
                    yield return mailObject;
                }
            }
        }

        /// <summary>
        /// Lazy iterator that builds one MailInfo per message. Addresses become "Display Name
        /// (address)" strings, and missing To, Cc or Bcc lists become empty sequences. A missing
        /// date becomes DateTime.MinValue. The body prefers HTML, then plain text, else an empty
        /// string.
        /// </summary>
        private static IEnumerable<MailInfo> GetMailObjectsFromMessages(IEnumerable<Message> messages)
        {
            foreach (var message in messages)
            {

                var mailObject = new MailInfo
                {
                    Uid = message.UId.ToString(CultureInfo.InvariantCulture),
                    From = message.From != null ? string.Join(" ", message.From.DisplayName, $"({message.From.Address})") : string.Empty,

                    To = (message.To ?? new List<MailAddress>()).Select(m => $"{m.DisplayName} ({m.Address})"),
                    Date = message.Date ?? DateTime.MinValue,
                    Bcc = (message.Bcc ?? new List<MailAddress>()).Select(bcc => $"{bcc.DisplayName} ({bcc.Address})"),
                    Cc = (message.Cc ?? new List<MailAddress>()).Select(cc => $"{cc.DisplayName} ({cc.Address})"),
                    Topic = string.Empty,
                    Priority = nameof(System.Net.Mail.MailPriority.Low),
                    Subject = message.Subject ?? string.Empty,
                    Body = message.Body != null ? message.Body.HasHtml ? message.Body.Html : (message.Body.HasText ? message.Body.Text : string.Empty) : string.Empty,
                    Attachments = new List<System.Net.Mail.Attachment>()
                };

                // Maps the message importance onto MailPriority names, with Unknown counting as
                // Normal. Low is the starting value, so any importance not listed here keeps Low.
                switch (message.Importance)
                {
                    case MessageImportance.Low:
                        mailObject.Priority = nameof(System.Net.Mail.MailPriority.Low);
                        break;
                    case MessageImportance.Normal:
                    case MessageImportance.Unknown:
                        mailObject.Priority = nameof(System.Net.Mail.MailPriority.Normal);
                        break;
                    case MessageImportance.High:
                        mailObject.Priority = nameof(System.Net.Mail.MailPriority.High);
                        break;
                }

                // Each attachment is downloaded and wrapped in a System.Net.Mail.Attachment over a
                // MemoryStream of its bytes. The content-disposition dates are set to the current
                // time, not taken from the message.
                foreach (var att in message.Attachments)
                {
                    // An attachment that fails to download or convert is skipped, and the mail is
                    // still returned without it.
                    try
                    {
                        att.Download();
                        var attachment = new System.Net.Mail.Attachment(new MemoryStream(att.FileData), att.FileName)
                        {
                            ContentDisposition =
                            {
                                CreationDate = DateTime.Now,
                                ModificationDate = DateTime.Now,
                                ReadDate = DateTime.Now,
                                Size = att.FileSize
                            },
                            ContentId = att.ContentId
                        };
                        mailObject.Attachments.Add(attachment);
                    }
                    catch
                    {
                    }
                }

                // Embedded resources go into the same Attachments list. Their Content-ID has its
                // angle brackets stripped, so "<img1>" becomes "img1", while regular attachments
                // keep theirs as given.
                foreach (var att in message.EmbeddedResources)
                {
                    try
                    {
                        att.Download();
                        var attachment = new System.Net.Mail.Attachment(new MemoryStream(att.FileData), att.FileName)
                        {
                            ContentDisposition =
                            {
                                CreationDate = DateTime.Now,
                                ModificationDate = DateTime.Now,
                                ReadDate = DateTime.Now,
                                Size = att.FileSize
                            },
                            ContentId = att.ContentId != null ? att.ContentId.Replace("<", string.Empty).Replace(">", string.Empty) : null
                        };
                        mailObject.Attachments.Add(attachment);
                    }
                    catch
                    {
                    }
                }
                yield return mailObject;
            }
        }

        /// <summary>
        /// Sums the counts of every top-level folder and all of its subfolders, the same set of
        /// folders GetMails reads. Null entries in the top-level list are skipped.
        /// </summary>
        public override int GetMessageCount()
        {
            return _client.Folders.Where(f => f != null).Sum(
                    folder => GetMessageCountFromFolderIncludingSubfolders(folder));

        }

        private int GetMessageCountFromFolderIncludingSubfolders(Folder folder)
        {
            return GetMessageCountFromFolder(folder) + folder.SubFolders.Sum(childFolder => GetMessageCountFromFolderIncludingSubfolders(childFolder));
        }


        public override int GetMessageCountFromInbox()
        {
            return GetMessageCountFromFolder(_client.Folders.Inbox);
        }

        public override int GetMessageCountFromFolder(string folderPath)
        {
            return GetMessageCountFromFolder(SearchNamedFolder(folderPath));
        }

        /// <summary>
        /// A null folder, or one with no message collection, counts as 0.
        /// </summary>
        private static int GetMessageCountFromFolder(Folder folder)
        {
            if (folder != null)
            {
                if (folder.Messages == null)
                {
                    return 0;
                }

                return folder.Messages.Count();
            }
            return 0;
        }

        /// <summary>
        /// Searches for the mail's UID in the folder it was read from. If this client did not
        /// return that MailInfo, it tries the All folder and then the inbox. Returns false when the
        /// UID is not a plain decimal number, when the search finds nothing, or when removal fails.
        /// </summary>
        public override bool DeleteMailFromServer(MailInfo mail)
        {
            Folder folder;
            if (!_mailFolders.TryGetValue(mail, out folder))
            {
                folder = _client.Folders.All;
            }

            if (folder == null)
            {
                folder = _client.Folders.Inbox;
            }

            long uid;
            // NumberStyles.None accepts digits only: "42" parses, but " 42" or "-42" do not and
            // give false.
            if (!long.TryParse(mail.Uid, NumberStyles.None, CultureInfo.InvariantCulture, out uid))
            {
                return false;
            }

            // Builds a UID search such as "UID 42 " and removes the first matching message.
            string Query = string.Format(@"UID {0} ", uid);
            Message foundMessage = folder.Search(Query).FirstOrDefault();

            return foundMessage != null && foundMessage.Remove();
        }
    }
}
