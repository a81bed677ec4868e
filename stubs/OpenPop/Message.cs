// Stand-in for OpenPop.Mime (OpenPop.NET): a fetched message with its headers, turned into a
// System.Net.Mail message. The MIME parsing is MimeKit's.
using System.IO;
using System.Linq;
using System.Net.Mail;
using MimeKit;

namespace OpenPop.Mime
{
    /// <summary>One message as the server sent it.</summary>
    public class Message
    {
        private readonly MimeMessage _mime;

        internal Message(MimeMessage mime)
        {
            _mime = mime;
            Headers = new MessageHeader(mime.Headers);
        }

        public MessageHeader Headers { get; }

        /// <summary>The message as a MailMessage: addresses, subject, body (HTML where there is one),
        /// priority and attachments.</summary>
        public MailMessage ToMailMessage()
        {
            var mail = new MailMessage();
            MailboxAddress from = _mime.From.Mailboxes.FirstOrDefault();
            if (from != null)
                mail.From = new MailAddress(from.Address, from.Name);
            foreach (MailboxAddress to in _mime.To.Mailboxes)
                mail.To.Add(new MailAddress(to.Address, to.Name));
            foreach (MailboxAddress cc in _mime.Cc.Mailboxes)
                mail.CC.Add(new MailAddress(cc.Address, cc.Name));
            foreach (MailboxAddress bcc in _mime.Bcc.Mailboxes)
                mail.Bcc.Add(new MailAddress(bcc.Address, bcc.Name));
            mail.Subject = _mime.Subject;
            mail.IsBodyHtml = _mime.HtmlBody != null;
            mail.Body = _mime.HtmlBody ?? _mime.TextBody;
            mail.Priority = _mime.Importance == MessageImportance.High ? MailPriority.High
                : _mime.Importance == MessageImportance.Low ? MailPriority.Low
                : MailPriority.Normal;
            foreach (MimePart part in _mime.Attachments.OfType<MimePart>())
            {
                var content = new MemoryStream();
                part.Content.DecodeTo(content);
                content.Position = 0;
                var attachment = new Attachment(content, part.FileName ?? string.Empty, part.ContentType.MimeType);
                if (part.ContentId != null)
                    attachment.ContentId = part.ContentId;
                mail.Attachments.Add(attachment);
            }
            return mail;
        }
    }

    /// <summary>The header fields of a message.</summary>
    public class MessageHeader
    {
        private readonly HeaderList _headers;

        internal MessageHeader(HeaderList headers)
        {
            _headers = headers;
        }

        /// <summary>The Date field as written in the message.</summary>
        public string Date => _headers[HeaderId.Date];
    }
}
