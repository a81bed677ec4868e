// Stand-in for ImapX's message types (Message, MessageBody, MailAddress, Attachment), filled from the
// MimeKit message that MailKit fetched.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ImapX.Enums;
using MailKit;
using MimeKit;
using MessageImportance = ImapX.Enums.MessageImportance;

namespace ImapX
{
    /// <summary>One message of a folder.</summary>
    public class Message
    {
        private readonly Folder _folder;

        internal Message(Folder folder, UniqueId uid, MimeMessage mime)
        {
            _folder = folder;
            UniqueId = uid;
            UId = uid.Id;
            From = mime.From.Mailboxes.Select(m => new MailAddress(m)).FirstOrDefault();
            To = mime.To.Mailboxes.Select(m => new MailAddress(m)).ToList();
            Cc = mime.Cc.Mailboxes.Select(m => new MailAddress(m)).ToList();
            Bcc = mime.Bcc.Mailboxes.Select(m => new MailAddress(m)).ToList();
            Subject = mime.Subject;
            Date = mime.Headers.Contains(HeaderId.Date) ? mime.Date.LocalDateTime : (DateTime?)null;
            Body = new MessageBody(mime.TextBody, mime.HtmlBody);
            Importance = !mime.Headers.Contains(HeaderId.Importance) ? MessageImportance.Unknown
                : mime.Importance == MimeKit.MessageImportance.Low ? MessageImportance.Low
                : mime.Importance == MimeKit.MessageImportance.High ? MessageImportance.High
                : MessageImportance.Normal;
            Attachments = mime.Attachments.OfType<MimePart>().Select(p => new Attachment(p)).ToList();
            EmbeddedResources = mime.BodyParts.OfType<MimePart>()
                .Where(p => !p.IsAttachment && !string.IsNullOrEmpty(p.ContentId) && !(p is TextPart))
                .Select(p => new Attachment(p)).ToList();
        }

        internal UniqueId UniqueId { get; }

        public long UId { get; }
        public MailAddress From { get; }
        public List<MailAddress> To { get; }
        public List<MailAddress> Cc { get; }
        public List<MailAddress> Bcc { get; }
        public string Subject { get; }
        public DateTime? Date { get; }
        public MessageBody Body { get; }
        public MessageImportance Importance { get; }
        public List<Attachment> Attachments { get; }
        public List<Attachment> EmbeddedResources { get; }

        /// <summary>Deletes the message on the server.</summary>
        public bool Remove()
        {
            return _folder.Remove(UniqueId);
        }
    }

    /// <summary>The plain-text and HTML bodies of a message.</summary>
    public class MessageBody
    {
        internal MessageBody(string text, string html)
        {
            Text = text;
            Html = html;
        }

        public string Text { get; }
        public string Html { get; }
        public bool HasText => Text != null;
        public bool HasHtml => Html != null;
    }

    /// <summary>A sender or receiver.</summary>
    public class MailAddress
    {
        internal MailAddress(MailboxAddress mailbox)
        {
            DisplayName = mailbox.Name;
            Address = mailbox.Address;
        }

        public string DisplayName { get; }
        public string Address { get; }
    }

    /// <summary>An attached or embedded file of a message.</summary>
    public class Attachment
    {
        private readonly MimePart _part;

        internal Attachment(MimePart part)
        {
            _part = part;
            FileName = part.FileName;
            ContentId = part.ContentId ?? string.Empty;
        }

        public string FileName { get; }

        /// <summary>The part's Content-ID; empty when it has none.</summary>
        public string ContentId { get; }
        public byte[] FileData { get; private set; }
        public long FileSize => FileData?.Length ?? 0;

        /// <summary>Decodes the file's content into FileData.</summary>
        public void Download()
        {
            // FileData is decoded from the part MailKit already fetched, so no server request is
            // made here, unlike ImapX, where Download fetches the attachment's content from the
            // server.
            using (var stream = new MemoryStream())
            {
                _part.Content.DecodeTo(stream);
                FileData = stream.ToArray();
            }
        }
    }
}
