/*
 * Pulls new messages from a project's configured mail server into the project's mailbox, and
 * serves the other mailbox commands: refresh, configuration test, reading, deleting, and saving
 * notification settings. The path is ExecuteCommand, then FetchNewMailsFromMailbox, which parses
 * the project's serialized configuration, ensures a Mailbox exists and downloads only messages not
 * already stored. SaveMailsInMailbox then inlines image attachments referenced by cid: links into
 * the body, converts the body to RTF and stores a Mail. Attachments that were not inlined become
 * file products under inbox/sender/subject folders, linked back to the mail. The stereotype and
 * initial-state fields are per-instance state that SetStereotypes must fill before any mail, file
 * or directory is created.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.MailboxService;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoEmail;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using MailPriority = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.MailPriority;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public class MailService : IModelService
    {
        private static readonly ILog _logger;

        /// <summary>
        /// Joins the pieces of a name that is split at invalid file-name characters, so each such
        /// character becomes this string.
        /// </summary>
        private static readonly string invalidCharReplacementChar;

        private static readonly char[] invalidFileNameChars;

        /// <summary>
        /// Quotes and angle brackets are dropped entirely from the From value before it is used as
        /// a folder name, rather than being replaced with the underscore.
        /// </summary>
        private static readonly char[] charsToRemoveFromSender;

        /// <summary>
        /// This field and the five below hold null until SetStereotypes runs, and every call
        /// overwrites them. Both public entry points that create entities call it first.
        /// </summary>
        private IStereoType _mailStereoType;

        private IStereoType _fileProductStereotype;

        private IStereoType _directoryProductStereotype;

        private IState _fileProductInitialState;

        private IState _directoryProductInitialState;

        private IStereoType _mailAttachRshipStereoType;

        /// <summary>
        /// Lower bound for attachment dates taken from Content-Disposition. Anything earlier is
        /// replaced in GetDateTime, because the SQL datetime type cannot store it.
        /// </summary>
        private static readonly DateTime SqlDateTimeMinValue;

        static MailService()
        {
            MailService._logger = LogManager.GetLogger(typeof(MailService));
            MailService.invalidCharReplacementChar = "_";
            MailService.invalidFileNameChars = Path.GetInvalidFileNameChars();
            System.Data.SqlTypes.SqlDateTime minValue = System.Data.SqlTypes.SqlDateTime.MinValue;
            MailService.SqlDateTimeMinValue = minValue.Value;
            MailService.charsToRemoveFromSender = new char[] { '\"', '<', '>' };
        }

        /// <summary>
        /// Entry point for the fetch command, which requires the context entity to be a Project. On
        /// success it returns null, so callers that need data afterwards use RefreshMailbox.
        /// </summary>
        public ViewData FetchNewMailsFromMailbox(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Project project = contextEntity as Project;
            if (project == null)
            {
                MailService._logger.Error("context is not a project");
                throw new Exception("_MESSAGE_|Mailbox_ContextNotProject");
            }
            try
            {
                // The stereotypes must be loaded before SaveMailsInMailbox, which stamps them on
                // every new Mail, FileProduct, DirectoryProduct and attachment link. A missing or
                // unreadable configuration throws here, before any mailbox is created.
                SetStereotypes(session);
                MailboxConfigurationSettings mailboxConfigurationFromProject = MailService.GetMailboxConfigurationFromProject(project);
                Mailbox orCreateProjectMailbox = MailService.GetOrCreateProjectMailbox(session, project);
                IEnumerable<MailInfo> mailInfos = this.FetchNewMailsFromMailbox(orCreateProjectMailbox, mailboxConfigurationFromProject);
                SaveMailsInMailbox(session, project, mailInfos, mailboxConfigurationFromProject.EmailReceiveClientKind);
            }
            catch (Exception exception1)
            {
                MailService._logger.Error(exception1);
                // Messages already in the "_MESSAGE_|key" form are rethrown unchanged. Anything
                // else is logged and wrapped in the generic Mailbox_Error key, so callers only
                // ever see prefixed messages.
                if (!exception1.Message.StartsWith("_MESSAGE_|"))
                {
                    throw new Exception("_MESSAGE_|Mailbox_Error", exception1);
                }
                throw;
            }
            return null;
        }

        /// <summary>
        /// Resolves the global stereotypes once per call. The initial states for files and
        /// directories come from the state machine of the session's current context, so they can
        /// differ between contexts.
        /// </summary>
        private void SetStereotypes(RiaSession session)
        {
            this._mailStereoType = session.GetGlobalStereoTypeByType(typeof(Mail));
            this._fileProductStereotype = session.GetGlobalStereoTypeByType(typeof(FileProduct));
            this._fileProductInitialState = this._fileProductStereotype.GetContextStateMachine(session, session.GetContext()).GetInitialState();
            this._directoryProductStereotype = session.GetGlobalStereoTypeByType(typeof(DirectoryProduct));
            this._directoryProductInitialState = this._directoryProductStereotype.GetContextStateMachine(session, session.GetContext()).GetInitialState();
            this._mailAttachRshipStereoType = session.GetGlobalStereoTypeByType(typeof(MailAttachmentRship));
        }

        /// <summary>
        /// Lazily creates the project's mailbox with an empty name the first time mail is fetched.
        /// Assigning it to project.Mailbox before Save lets later steps in the same call reach it
        /// through the project.
        /// </summary>
        private static Mailbox GetOrCreateProjectMailbox(RiaSession session, Project project)
        {
            if (project.Mailbox != null)
            {
                return project.Mailbox;
            }
            Mailbox mailbox = new Mailbox()
            {
                Name = string.Empty,
                StereoType = session.GetGlobalStereoTypeByType(typeof(Mailbox))
            };
            project.Mailbox = mailbox;
            session.Save(mailbox);
            return mailbox;
        }

        /// <summary>
        /// Parses the configuration the user typed into the dialog, not the stored one, so
        /// TestMailboxConfiguration can check settings before they are saved. An empty string and a
        /// failed parse each raise their own prefixed message key.
        /// </summary>
        private static MailboxConfigurationSettings GetMailboxConfigurationFromConfigurationDialog(ProjectMailboxConfigurationDialogData dialogData)
        {
            string configuration = dialogData.MailboxConfiguration;
            if (string.IsNullOrEmpty(configuration))
            {
                throw new Exception("_MESSAGE_|Mailbox_ConfigNotSet");
            }
            MailboxConfigurationSettings settings = MailboxConfigurationSettings.CreateFromSerializedString(configuration);
            if (settings == null)
            {
                throw new Exception("_MESSAGE_|Mailbox_ReadingConfigFailed");
            }
            return settings;
        }

        /// <summary>
        /// Same checks as the dialog variant, applied to the configuration stored on the project.
        /// </summary>
        private static MailboxConfigurationSettings GetMailboxConfigurationFromProject(Project project)
        {
            string configuration = project.MailboxConfiguration;
            if (string.IsNullOrEmpty(configuration))
            {
                throw new Exception("_MESSAGE_|Mailbox_ConfigNotSet");
            }
            MailboxConfigurationSettings settings = MailboxConfigurationSettings.CreateFromSerializedString(configuration);
            if (settings == null)
            {
                throw new Exception("_MESSAGE_|Mailbox_ReadingConfigFailed");
            }
            return settings;
        }

        private IEnumerable<MailInfo> FetchNewMailsFromMailbox(Mailbox mailbox, MailboxConfigurationSettings mailboxConfiguration)
        {
            using (MailReceiveClient mailReceiveClient = MailReceiveClient.Create(mailboxConfiguration))
            {
                // ToList forces the whole download while the client is still open. Returning the
                // lazy sequence would let it be enumerated after the using block has disposed the
                // client.
                return MailService.ReceiveMailsFromInboxExcludingExistingMails(mailReceiveClient, mailbox).ToList<MailInfo>();
            }
        }

        /// <summary>
        /// Passes every stored MessageId so the client can skip known messages. When the mailbox
        /// already holds dated mail, the newest receive time narrows the request to messages since
        /// then; otherwise the whole inbox is requested.
        /// </summary>
        private static IEnumerable<MailInfo> ReceiveMailsFromInboxExcludingExistingMails(MailReceiveClient mailReceiveClient, Mailbox mailbox)
        {
            DateTime? latestMailDateFromMailbox = MailService.GetLatestMailDateFromMailbox(mailbox);
            if (latestMailDateFromMailbox.HasValue)
            {
                return mailReceiveClient.GetMailsFromInboxSince(latestMailDateFromMailbox.Value, 
                    from mail in (IEnumerable<Mail>)mailbox.Mails
                                 select mail.MessageId);
            }
            else {
                return mailReceiveClient.GetMailsFromInbox(
                        from mail in (IEnumerable<Mail>)mailbox.Mails
                                    select mail.MessageId);
                                }
        }

        private static DateTime? GetLatestMailDateFromMailbox(Mailbox mailbox)
        {
            if (!mailbox.Mails.Any<Mail>())
            {
                return null;
            }
            // Max over DateTime? ignores null receive times. If every stored mail has a null date,
            // the result is null and the caller falls back to a full inbox read.
            return mailbox.Mails.Max<Mail, DateTime?>((Mail m) => m.ReceiveDateTime);
        }

        /// <summary>
        /// Each message is handled in its own try block, so one message that fails to convert or
        /// save is logged and skipped without stopping the rest. The mailbox is saved once after
        /// the loop.
        /// </summary>
        private void SaveMailsInMailbox(RiaSession session, Project project, IEnumerable<MailInfo> mailInfosToSave, EmailReceiveClientKind currentMailReceiveClientKind)
        {
            foreach (MailInfo mailInfo in mailInfosToSave)
            {
                try
                {
                    // Second guard against duplicates, on top of the MessageId filter given to the
                    // client. It also catches messages whose id changed, by matching date, subject
                    // and sender.
                    if (project.Mailbox.Mails.Any<Mail>((Mail projectMail) => IsMailInfoEqual(projectMail, mailInfo, currentMailReceiveClientKind)))
                    {
                        continue;
                    }
                    IEnumerable<Attachment> referencedAttachments = null;
                    // Inlining must run before the Mail is created, because the rewritten body is
                    // what gets converted to RTF and stored. It also returns which attachments
                    // were consumed.
                    mailInfo.Body = InsertReferencedAttachmentsWithBase64Encoding(mailInfo.Body, mailInfo.Attachments, out referencedAttachments);
                    Mail mail = CreateMailFromMailInfo(session, mailInfo, currentMailReceiveClientKind, project.Mailbox);
                    if (project.MailAttachmentInbox != null)
                    {
                        // Inlined attachments are excluded from the files written. Their content
                        // already sits in the body, and ReadStream has disposed their streams.
                        SaveMailAttachments(session, mailInfo.Attachments.Except(referencedAttachments), mail, project);
                    }
                    // Releases the streams of all attachments of a saved message, including those
                    // just written to file products.
                    mailInfo.Attachments.ForEach((Attachment a) => a.Dispose());
                }
                catch (Exception exception1)
                {
                    MailService._logger.Error("Error saving mail", exception1);
                }
            }
            // Persists the mailbox after all new mails, including any that were saved before a
            // later message failed.
            session.SaveOrUpdate(project.Mailbox);
        }

        /// <summary>
        /// Two tests, either of which counts as a match. The first is the same MessageId under the
        /// same receive protocol. The second, which ignores the protocol, is the same receive time,
        /// subject and sender. So a message fetched once over IMAP and again over POP3 with
        /// different ids still matches on the second test.
        /// </summary>
        private static bool IsMailInfoEqual(Mail mail, MailInfo mailInfo, EmailReceiveClientKind currentMailReceiveClientKind)
        {
            if (mail.MessageId == mailInfo.Uid && mail.MailReceiveProtocol == GetProtocolKindFromEmailReceiveClientKind(currentMailReceiveClientKind))
            {
                return true;
            }
            return mail.ReceiveDateTime == mailInfo.Date && mail.Subject == mailInfo.Subject && mail.From == mailInfo.From;
        }

        /// <summary>
        /// Replaces each distinct quoted cid: reference in the body with a quoted base64 data URI
        /// and reports which attachments were used. Any exception leaves the body untouched and
        /// reports no attachments used, so mail saving never fails here.
        /// </summary>
        private static string InsertReferencedAttachmentsWithBase64Encoding(string body, IList<Attachment> attachments, out IEnumerable<Attachment> referencedAttachments)
        {
            List<Attachment> listOfReferencedAttachments = new List<Attachment>();
            string alteredBody;
            try
            {
                List<Tuple<int, string>> tagsWithIndex = new List<Tuple<int, string>>();
                // Matches a quote, the literal cid:, the shortest run of characters, then a
                // closing quote, so a match keeps its quotes, e.g. "cid:img1" with its quotes
                // included.
                Regex cidReferenceRegex = new Regex("['|\"]cid\\:.*?['|\"]", RegexOptions.Compiled);
                int count = 0;
                // count is the position of a match among all matches, duplicates included, and
                // each distinct tag keeps the position of its first occurrence. For example,
                // matches a, a, b give (0, a) and (2, b).
                foreach (Match match in cidReferenceRegex.Matches(body))
                {
                    string tag = match.Value;
                    if (tagsWithIndex.All<Tuple<int, string>>((Tuple<int, string> t) => t.Item2 != tag))
                    {
                        tagsWithIndex.Add(new Tuple<int, string>(count, tag));
                    }
                    count++;
                }
                // Treats the mail as RTF-origin when it has references but no attachment carries a
                // usable ContentId (every id is null or "-1"). In that case references are
                // resolved by position instead of by id.
                bool isRtf = tagsWithIndex.Any<Tuple<int, string>>() && attachments.All<Attachment>((Attachment a) => a.ContentId == null || a.ContentId == "-1");
                Dictionary<string, string> tagToAttachmentPayload = new Dictionary<string, string>();
                foreach (Tuple<int, string> tagsWithIndexItem in tagsWithIndex)
                {
                    int contentIdentifier = tagsWithIndexItem.Item1;
                    string tag2 = tagsWithIndexItem.Item2;
                    Attachment referencedAttachment = null;
                    if (isRtf)
                    {
                        tagToAttachmentPayload[tag2] = GenerateTagForRtf(tag2, contentIdentifier, attachments, out referencedAttachment);
                    }
                    else
                    {
                        tagToAttachmentPayload[tag2] = GenerateTagForHtml(tag2, attachments, out referencedAttachment);
                    }
                    if (referencedAttachment != null)
                    {
                        listOfReferencedAttachments.Add(referencedAttachment);
                    }
                }
                referencedAttachments = listOfReferencedAttachments;
                // Applies every tag-to-payload pair in turn with string.Replace, so all
                // occurrences of a repeated tag get the same data URI. Tags that could not be
                // resolved map to themselves and stay as they are.
                alteredBody = tagToAttachmentPayload.Aggregate<System.Collections.Generic.KeyValuePair<string, string>, string>(body, (string currentBody, System.Collections.Generic.KeyValuePair<string, string> item) => currentBody.Replace(item.Key, item.Value));
            }
            catch (Exception exception1)
            {
                MailService._logger.Error("error inserting referenced attachments", exception1);
                referencedAttachments = Enumerable.Empty<Attachment>();
                alteredBody = body;
            }
            return alteredBody;
        }

        /// <summary>
        /// Resolves one reference by Content-ID. Only image attachments are inlined; a missing
        /// attachment, a non-image or any error returns the tag unchanged with no referenced
        /// attachment.
        /// </summary>
        private static string GenerateTagForHtml(string tag, IEnumerable<Attachment> attachments, out Attachment referencedAttachment)
        {
            string result;
            try
            {
                // Removes the opening quote plus "cid:" (5 characters) and the closing quote. For
                // a 10-character tag such as "cid:img1" with its quotes, Substring(5, 4) gives
                // img1.
                string cid = tag.Substring(5, tag.Length - 6);
                referencedAttachment = attachments.FirstOrDefault((Attachment a) => a.ContentId == cid);
                if (referencedAttachment == null)
                {
                    result = tag;
                }
                else
                {
                    string mime = referencedAttachment.ContentType.MediaType;
                    // When the attachment declares no media type, it is derived from the
                    // attachment name.
                    if (string.IsNullOrEmpty(mime))
                    {
                        mime = MimeTypeConstants.GetMimeType(referencedAttachment.Name);
                    }
                    if (string.IsNullOrEmpty(mime) || !mime.StartsWith("image"))
                    {
                        referencedAttachment = null;
                        result = tag;
                    }
                    else
                    {
                        // The payload keeps single quotes, so it drops into the same attribute
                        // position the quoted tag held.
                        string value = Convert.ToBase64String(MailService.ReadStream(referencedAttachment.ContentStream));
                        result = $"'data:{mime};base64,{value}'";
                    }
                }
            }
            catch
            {
                referencedAttachment = null;
                result = tag;
            }
            return result;
        }

        /// <summary>
        /// Resolves a reference by position: the tag's first-match index is used as an index into
        /// the attachment list. Only an attachment with the exact name checked below is inlined,
        /// always as image/bmp.
        /// </summary>
        private static string GenerateTagForRtf(string tag, int indexOfTag, IList<Attachment> attachments, out Attachment referencedAttachment)
        {
            string result;
            try
            {
                // An index at or past the list end yields no attachment. For example, index 2 with
                // two attachments leaves the tag unchanged.
                referencedAttachment = attachments.Count > indexOfTag ? attachments.ElementAt(indexOfTag) : null;
                if (referencedAttachment == null)
                {
                    result = tag;
                }
                else if (referencedAttachment.Name != "Picture (Device Independent Bitmap)")
                {
                    referencedAttachment = null;
                    result = tag;
                }
                else
                {
                    string value = Convert.ToBase64String(MailService.ReadStream(referencedAttachment.ContentStream));
                    result = $"'data:image/bmp;base64,{value}'";
                }
            }
            catch
            {
                referencedAttachment = null;
                result = tag;
            }
            return result;
        }

        /// <summary>
        /// Returns the extension without its dot, e.g. report.pdf gives pdf. A missing extension or
        /// a bare dot gives an empty string.
        /// </summary>
        private static string GetFileExtensionName(string filePath)
        {
            string fileExtension = Path.GetExtension(filePath);
            if (string.IsNullOrEmpty(fileExtension) || fileExtension == ".")
            {
                return string.Empty;
            }
            return fileExtension.Substring(1);
        }

        /// <summary>
        /// Disposes the input stream in every case, so callers must not read the attachment's
        /// ContentStream again afterwards. A MemoryStream is copied with ToArray directly; other
        /// streams are first copied into a temporary MemoryStream.
        /// </summary>
        private static byte[] ReadStream(Stream input)
        {
            byte[] result;
            using (input)
            {
                MemoryStream ms = input as MemoryStream;
                if (ms != null)
                {
                    result = ms.ToArray();
                }
                else
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        input.CopyTo(memoryStream);
                        result = memoryStream.ToArray();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Maps the configured client kind to the protocol stored on each Mail. IsMailInfoEqual
        /// compares through this same mapping, so both sides agree.
        /// </summary>
        private static MailReceiveProtocolKind GetProtocolKindFromEmailReceiveClientKind(EmailReceiveClientKind mailClientKind)
        {
            switch (mailClientKind)
            {
                case EmailReceiveClientKind.Exchange:
                    return MailReceiveProtocolKind.Exchange;
                case EmailReceiveClientKind.POP3:
                    return MailReceiveProtocolKind.Pop3;
                case EmailReceiveClientKind.IMAP:
                    return MailReceiveProtocolKind.Imap;
                default:
                    return MailReceiveProtocolKind.Unknown;
            }
        }

        private Mail CreateMailFromMailInfo(RiaSession session, MailInfo mailInfo, EmailReceiveClientKind mailClientKind, Mailbox mailbox)
        {
            // The default font for the mailbox's context sets the font family and size of the RTF
            // body.
            var fontViewData = DefaultFontService.GetDefaultFontForContext(session, mailbox);
            Mail mail = new Mail
            {
                Name = string.Empty,
                StereoType = this._mailStereoType,
                MailReceiveProtocol = GetProtocolKindFromEmailReceiveClientKind(mailClientKind),
                From = mailInfo.From,
                To = string.Join(", ", mailInfo.To),
                CC = string.Join(", ", mailInfo.Cc),
                Bcc = string.Join(", ", mailInfo.Bcc),
                ReceiveDateTime = mailInfo.Date,
                ThreadTopic = mailInfo.Topic,
                Subject = mailInfo.Subject,
                Body = RtfConverter.ConvertFromHtml(mailInfo.Body, fontViewData.FontFamily, fontViewData.FontSize) ?? string.Empty,
                Seen = false,
                MessageId = mailInfo.Uid,
                Owner = mailbox
            };
            // Only the three exact strings are mapped, and Normal becomes Medium. Any other value,
            // including null, leaves MailPriority at whatever the new Mail starts with.
            switch (mailInfo.Priority)
            {
                case "Low":
                    mail.MailPriority = MailPriority.Low;
                    break;
                case "Normal":
                    mail.MailPriority = MailPriority.Medium;
                    break;
                case "High":
                    mail.MailPriority = MailPriority.High;
                    break;
            }
            session.Save(mail);
            return mail;
        }

        /// <summary>
        /// Writes each non-inlined attachment as a file product and links it to the mail. The early
        /// return repeats the caller's check. A failure on one attachment is logged and the rest
        /// continue.
        /// </summary>
        private void SaveMailAttachments(RiaSession session, IEnumerable<Attachment> attachmentsToSave, Mail parentMail, Project project)
        {
            if (project.MailAttachmentInbox == null)
            {
                return;
            }
            foreach (Attachment attachment in attachmentsToSave)
            {
                try
                {
                    // The target folder is resolved again for every attachment. It is found by
                    // name and created only when missing.
                    DirectoryProduct parentDirectory = GetOrCreateDirectoryProductForAttachments(session, project.MailAttachmentInbox, parentMail);
                    // Keeps only the part after the last backslash, e.g. dir\sub\a.pdf becomes
                    // a.pdf, then replaces invalid characters.
                    attachment.Name = attachment.Name.Split('\\').Last<string>();
                    attachment.Name = ReplaceInvalidFileNameCharacters(attachment.Name);
                    // The name check ignores case, so A.PDF collides with an existing a.pdf and
                    // gets an indexed name.
                    if (FileExistsInDirectory(attachment.Name, parentDirectory))
                    {
                        attachment.Name = CreateIndexedFileName(attachment.Name, parentDirectory);
                    }
                    FileProduct fileProduct = CreateFileProductForAttachment(session, project, parentDirectory, attachment);
                    // The file product is saved first with size 0 and an empty checksum, and this
                    // call then fills in content, checksum and size.
                    WriteAttachmentContentsToFileProduct(attachment, fileProduct);
                    // The link records the mail as client and the file as server; DeleteMail later
                    // uses the file's client count to decide whether to delete the file.
                    MailAttachmentRship mailAttachmentRship = new MailAttachmentRship
                    {
                        Name = attachment.Name,
                        StereoType = this._mailAttachRshipStereoType,
                        ClientElement = parentMail,
                        ServerElement = fileProduct,
                        Owner = parentMail
                    };
                    MailAttachmentRship attachRship = mailAttachmentRship;
                    session.Save(attachRship);
                }
                catch (Exception exception1)
                {
                    MailService._logger.Error("saving attachment failed", exception1);
                }
            }
        }

        /// <summary>
        /// Always starts at 2 and builds every candidate from the original name, so a.pdf tries a
        /// (2).pdf, then a (3).pdf, until FileExistsInDirectory finds no match.
        /// </summary>
        private string CreateIndexedFileName(string fileName, DirectoryProduct directory)
        {
            int fileNameIndex = 2;
            string indexedFileName;
            do
            {
                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                string extension = Path.GetExtension(fileName);
                indexedFileName = fileNameWithoutExtension + " (" + fileNameIndex + ")" + extension;
                fileNameIndex++;
            }
            while (FileExistsInDirectory(indexedFileName, directory));
            return indexedFileName;
        }

        /// <summary>
        /// Builds the folder path inbox/sender/subject. The function stops at the inbox when the
        /// sender is empty or becomes empty after cleaning, and at the sender folder when the
        /// subject is empty or becomes empty.
        /// </summary>
        private DirectoryProduct GetOrCreateDirectoryProductForAttachments(RiaSession session, DirectoryProduct parentDirectory, Mail parentMail)
        {
            if (string.IsNullOrEmpty(parentMail.From))
            {
                return parentDirectory;
            }
            // Quotes and angle brackets are dropped first, then any remaining invalid file-name
            // characters become underscores.
            string directoryName = RemoveAndReplaceInvalidFileNameCharacters(parentMail.From, MailService.charsToRemoveFromSender);
            if (string.IsNullOrEmpty(directoryName))
            {
                return parentDirectory;
            }
            DirectoryProduct senderDirectory = GetOrCreateDirectoryProduct(session, parentDirectory, directoryName);
            if (string.IsNullOrEmpty(parentMail.Subject))
            {
                return senderDirectory;
            }
            directoryName = ReplaceInvalidFileNameCharacters(parentMail.Subject);
            if (string.IsNullOrEmpty(directoryName))
            {
                return senderDirectory;
            }
            return GetOrCreateDirectoryProduct(session, senderDirectory, directoryName);
        }

        private DirectoryProduct GetOrCreateDirectoryProduct(RiaSession session, DirectoryProduct parentDirectory, string name)
        {

            // Looks up an existing child by name, ignoring case, so mails that differ only in case
            // share a folder.
            DirectoryProduct directoryProduct = parentDirectory.SubDirectoryProducts.FirstOrDefault((DirectoryProduct d) => d.Name != null && d.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            if (directoryProduct != null)
            {
                return directoryProduct;
            }
            // New folders get a UTC creation time and the initial state loaded by SetStereotypes.
            DirectoryProduct directoryProduct2 = new DirectoryProduct
            {
                Name = name,
                StereoType = this._directoryProductStereotype,
                CreationDate = DateTime.UtcNow,
                Owner = parentDirectory,
                CurrentState = this._directoryProductInitialState
            };
            directoryProduct = directoryProduct2;
            session.Save(directoryProduct);
            return directoryProduct;
        }

        /// <summary>
        /// Compares names ignoring case and skips file products with a null name.
        /// </summary>
        private static bool FileExistsInDirectory(string fileName, DirectoryProduct directoryProduct)
        {
            return directoryProduct.FileProducts.Any((FileProduct f) => f.Name != null && f.Name.Equals(fileName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Size and checksum start as placeholders that WriteAttachmentContentsToFileProduct
        /// overwrites. The local time captured once here is the fallback for any
        /// Content-Disposition date that is too old to store.
        /// </summary>
        private FileProduct CreateFileProductForAttachment(RiaSession session, Project project, DirectoryProduct directory, Attachment attachment)
        {
            DateTime now = DateTime.Now;
            var fileProduct2 = new FileProduct
            {
                Name = attachment.Name,

                StereoType = this._fileProductStereotype,
                FileSizeInBytes = 0L,
                Checksum = string.Empty,
                FileAccessDate = GetDateTime(attachment.ContentDisposition.ReadDate, now),
                FileModificationDate = GetDateTime(attachment.ContentDisposition.ModificationDate, now),
                FileCreationDate = GetDateTime(attachment.ContentDisposition.CreationDate, now),
                ParentDirectoryProduct = directory,
                CurrentState = this._fileProductInitialState
            };

            FileProduct fileProduct = fileProduct2;
            session.Save(fileProduct);
            // The new file product is flushed before the method returns, and the parent directory
            // is assigned again afterwards.
            session.Flush();
            fileProduct.ParentDirectoryProduct = directory;
            return fileProduct;
        }

        /// <summary>
        /// Returns the original value unless it lies before the SQL datetime minimum, as
        /// DateTime.MinValue would for a header without that date. In that case it returns the
        /// fallback.
        /// </summary>
        private static DateTime GetDateTime(DateTime originalDateTime, DateTime fallbackDateTime)
        {
            if (!(originalDateTime < SqlDateTimeMinValue))
            {
                return originalDateTime;
            }
            return fallbackDateTime;
        }

        private static void WriteAttachmentContentsToFileProduct(Attachment attachment, FileProduct fileProduct)
        {
            // Writes the whole attachment into the file product's Content stream.
            using (Stream fileStream = fileProduct.GetFileStream("Content", false, FileAccess.Write))
            {
                attachment.ContentStream.CopyTo(fileStream);
            }
            // The copy left the stream at its end, so it is rewound so that MD5 hashes the same
            // bytes. This needs a seekable stream.
            attachment.ContentStream.Position = 0L;
            using (MD5 md5 = MD5.Create())
            {
                // BitConverter.ToString formats the hash as hyphen-separated uppercase hex pairs,
                // such as AB-01-….
                fileProduct.Checksum = BitConverter.ToString(md5.ComputeHash(attachment.ContentStream));
            }
            fileProduct.FileSizeInBytes = attachment.ContentStream.Length;
        }

        /// <summary>
        /// Runs a full fetch first, which throws for a non-project context, and then returns the
        /// project's mailbox view data built from the refreshed contents.
        /// </summary>
        public ViewData RefreshMailbox(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            this.FetchNewMailsFromMailbox(session, contextEntity, inputViewDatas, filter);
            Project project = contextEntity as Project;
            if (project == null)
            {
                return null;
            }
            Mailbox mailbox = project.Mailbox;
            if (mailbox == null)
            {
                return null;
            }
            return ViewDataServiceFactory.QueryViewData<ProjectMailboxViewData>(session, mailbox, 2);
        }

        /// <summary>
        /// Dispatches on the exact, case-sensitive operation id. An unknown id throws with the id
        /// in the message.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData returnedViewData = null;
            if (operationId == "FetchNewMailsFromMailbox")
            {
                returnedViewData = this.FetchNewMailsFromMailbox(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RefreshMailbox")
            {
                returnedViewData = this.RefreshMailbox(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "TestMailboxConfiguration")
            {
                returnedViewData = this.TestMailboxConfiguration(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetMailDescription")
            {
                returnedViewData = this.GetMailDescription(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteMail")
            {
                returnedViewData = this.DeleteMail(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SaveNotificationSettings")
            {
                returnedViewData = this.SaveNotificationSettings(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception($"Unknown operation id: {operationId}");
            }
            return returnedViewData;
        }

        public ViewData TestMailboxConfiguration(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            try
            {
                this.SetStereotypes(session);
                // Takes the first input of the dialog data type and ignores the others. If there
                // is none, the ArgumentNullException is wrapped into the ConfigurationTestError
                // key by the catch below.
                if (!(inputViewDatas.FirstOrDefault((ViewData d) => d is ProjectMailboxConfigurationDialogData) is ProjectMailboxConfigurationDialogData mailboxConfigurationDialogData))
                {
                    throw new ArgumentNullException("inputViewDatas");
                }
                var mailboxConfiguration = GetMailboxConfigurationFromConfigurationDialog(mailboxConfigurationDialogData);
                // A successful message count on the inbox is taken as proof that the server,
                // credentials and protocol work. The count itself is discarded.
                MailReceiveClient.Create(mailboxConfiguration).GetMessageCountFromInbox();
            }
            catch (Exception exception1)
            {
                MailService._logger.Error(exception1);
                if (!exception1.Message.StartsWith("_MESSAGE_|"))
                {
                    throw new Exception("_MESSAGE_|Mailbox_ConfigurationTestError", exception1);
                }
                throw;
            }
            return null;
        }

        /// <summary>
        /// Returns null rather than throwing when the context is not a mail. Read access is checked
        /// before anything is changed.
        /// </summary>
        public ViewData GetMailDescription(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Mail mail = contextEntity as Mail;
            if (mail == null)
            {
                return null;
            }
            EntityId entityId = EntityService.GetEntityId(session, mail);
            if (!entityId.HasReadAccessKind())
            {
                throw new InsufficientAccessRightsException(AccessKind.Read, entityId.ElementAccessKind);
            }
            // Opening a mail marks it as seen, and it is saved only when the flag actually
            // changes.
            if (!mail.Seen)
            {
                mail.Seen = true;
                session.SaveOrUpdate(mail);
            }
            return ViewDataServiceFactory.QueryViewData<MailDescriptionViewData>(session, mail, 0, filter);
        }

        /// <summary>
        /// Requires delete access on the mail itself. For each attachment file it also checks the
        /// file's own delete access before deleting it.
        /// </summary>
        public ViewData DeleteMail(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Mail mail = contextEntity as Mail;
            if (mail == null)
            {
                throw new ArgumentException("context is not a mail");
            }
            EntityId entityId = EntityService.GetEntityId(session, mail);
            if (!entityId.HasDeleteAccessKind())
            {
                throw new InsufficientAccessRightsException(AccessKind.Delete, entityId.ElementAccessKind);
            }
            // Selects only files whose client count is at most one, i.e. files referenced by this
            // mail alone. Files also linked elsewhere are kept.
            foreach (FileProduct fileProduct in from attachRship in mail.MailAttachmentRships
                                                where attachRship.FileProduct.Clients.Count <= 1
                                                select attachRship into attachRship
                                                select attachRship.FileProduct)
            {
                if (EntityService.GetEntityId(session, fileProduct).HasDeleteAccessKind())
                {
                    session.Delete(fileProduct);
                }
            }
            // The mail is deleted after its exclusive attachment files, whether or not the user
            // could delete each of those files.
            session.Delete(mail);
            return null;
        }

        /// <summary>
        /// Uses only the first input view data, which must be notification settings dialog data.
        /// Mandatory global settings are written through the entity and the helper; other settings
        /// go through the generic view-data insert or update.
        /// </summary>
        public ViewData SaveNotificationSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData viewData = inputViewDatas.FirstOrDefault<ViewData>();
            if (viewData == null)
            {
                throw new ArgumentException("notificationSettings must not be null");
            }
            NotificationSettingsDialogData notificationSettings = viewData as NotificationSettingsDialogData;
            if (notificationSettings == null)
            {
                throw new ArgumentException("notificationSettings must not be null");
            }
            if (notificationSettings.HasMandatoryGlobalNotificationSettings)
            {
                if (notificationSettings.EntityId != null)
                {
                    SystemNotificationSettings systemNotificationSettings = EntityService.QueryEntity<SystemNotificationSettings>(session, notificationSettings.EntityId);
                    // For an existing global record, the dialog's extra data is copied onto the
                    // stored entity, which is then saved directly instead of through the view-data
                    // update.
                    NotificationSettingsDialogHelper.CopyAdditionalDataToEntity(session, systemNotificationSettings, notificationSettings);
                    session.SaveOrUpdate(systemNotificationSettings);
                }
                else
                {
                    ViewDataServiceFactory.InsertViewData(session, notificationSettings);
                }
            }
            else
            {
                if (notificationSettings.EntityId != null)
                {
                    SystemNotificationSettings settingsBeforeSave = EntityService.QueryEntity<SystemNotificationSettings>(session, notificationSettings.EntityId);
                    // Stamps LastGeneratedSummary with the current UTC time only when the stored
                    // interval was 0 and the new interval differs. For example, 0 to 60 sets it,
                    // while 30 to 60 does not.
                    if (settingsBeforeSave != null && settingsBeforeSave.GenerateSummaryInterval != notificationSettings.GenerateSummaryInterval && settingsBeforeSave.GenerateSummaryInterval == 0L)
                    {
                        notificationSettings.LastGeneratedSummary = new DateTime?(DateTime.UtcNow);
                    }
                }
                // No EntityId means the settings were never stored, so they are inserted;
                // otherwise the existing record is updated.
                if (notificationSettings.EntityId == null)
                {
                    ViewDataServiceFactory.InsertViewData(session, notificationSettings);
                }
                else
                {
                    ViewDataServiceFactory.UpdateViewData(session, notificationSettings);
                }
            }
            return null;
        }

        /// <summary>
        /// Splitting on the characters to remove and joining with an empty string deletes them.
        /// Invalid file-name characters are then replaced as usual.
        /// </summary>
        private static string RemoveAndReplaceInvalidFileNameCharacters(string fileName, char[] charactersToRemove)
        {
            fileName = string.Join(string.Empty, fileName.Split(charactersToRemove));
            return MailService.ReplaceInvalidFileNameCharacters(fileName);
        }

        /// <summary>
        /// Splitting on the platform's invalid file-name characters and joining with the underscore
        /// replaces each one. For example, Re/Fw becomes Re_Fw.
        /// </summary>
        private static string ReplaceInvalidFileNameCharacters(string fileName)
        {
            fileName = string.Join(MailService.invalidCharReplacementChar, fileName.Split(invalidFileNameChars));
            return fileName;
        }
    }
}
