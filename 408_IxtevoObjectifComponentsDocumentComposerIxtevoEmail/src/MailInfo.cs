using System;
using System.Collections.Generic;
using System.Net.Mail;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoEmail
{
    /// <summary>
    /// One mail as read from a mailbox (IMAP, POP3 or Exchange): addresses as "Name (address)" texts,
    /// the priority by its System.Net.Mail.MailPriority name.
    /// </summary>
    public class MailInfo
    {
        public string Uid { get; set; }
        public string From { get; set; }
        public IEnumerable<string> To { get; set; }
        public IEnumerable<string> Cc { get; set; }
        public IEnumerable<string> Bcc { get; set; }
        public DateTime Date { get; set; }
        public string Topic { get; set; }
        public string Priority { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<Attachment> Attachments { get; set; }
    }
}
