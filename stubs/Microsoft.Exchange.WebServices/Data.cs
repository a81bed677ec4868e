// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices.Data): the types and members the
// calendar export calls. An Exchange server can't be had here and is not rebuilt: the objects hold
// their values, and every call that would go to the server (Bind, Save, Update, Delete) fails as it
// does when the server at ExchangeService.Url can't be reached.
using System;
using System.Collections.Generic;
using System.Net;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum WellKnownFolderName { Calendar, Inbox }

    public enum BodyType { HTML, Text }

    public enum DeleteMode { HardDelete, SoftDelete, MoveToDeletedItems }

    public enum SendInvitationsMode { SendToNone, SendOnlyToAll, SendToAllAndSaveCopy }

    public enum SendInvitationsOrCancellationsMode { SendToNone, SendOnlyToAll, SendOnlyToChanged, SendToAllAndSaveCopy, SendToChangedAndSaveCopy }

    public enum ConflictResolutionMode { NeverOverwrite, AutoResolve, AlwaysOverwrite }

    public enum LegacyFreeBusyStatus { Free, Tentative, Busy, OOF, WorkingElsewhere, NoData }

    /// <summary>Credentials sent to the server.</summary>
    public sealed class WebCredentials
    {
        public WebCredentials(string username, string password)
        {
            Credentials = new NetworkCredential(username, password);
        }

        public NetworkCredential Credentials { get; }
    }

    /// <summary>The connection to one Exchange server.</summary>
    public sealed class ExchangeService
    {
        public WebCredentials Credentials { get; set; }
        public Uri Url { get; set; }

        internal Exception Unreachable(string operation)
        {
            return new InvalidOperationException(string.Format("{0} failed: the Exchange server {1} can't be reached.", operation, Url));
        }
    }

    /// <summary>A mailbox, named by its SMTP address.</summary>
    public sealed class Mailbox
    {
        public Mailbox(string address)
        {
            Address = address;
        }

        public string Address { get; }
    }

    /// <summary>A folder, by well-known name within a mailbox.</summary>
    public sealed class FolderId
    {
        public FolderId(WellKnownFolderName folderName, string mailbox)
        {
            FolderName = folderName;
            Mailbox = mailbox == null ? null : new Mailbox(mailbox);
        }

        public WellKnownFolderName FolderName { get; }
        public Mailbox Mailbox { get; }

        public override bool Equals(object obj)
        {
            var other = obj as FolderId;
            return other != null && other.FolderName == FolderName
                && string.Equals(other.Mailbox?.Address, Mailbox?.Address, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return FolderName.GetHashCode() ^ (Mailbox?.Address?.ToLowerInvariant().GetHashCode() ?? 0);
        }
    }

    /// <summary>The server's id of an item.</summary>
    public sealed class ItemId
    {
        public ItemId(string uniqueId)
        {
            UniqueId = uniqueId;
        }

        public string UniqueId { get; }
        public string ChangeKey { get; }
    }

    /// <summary>A calendar folder on the server.</summary>
    public sealed class CalendarFolder
    {
        public FolderId Id { get; private set; }

        public static CalendarFolder Bind(ExchangeService service, FolderId id)
        {
            throw service.Unreachable("CalendarFolder.Bind");
        }
    }

    /// <summary>The body of an item and its format.</summary>
    public sealed class MessageBody
    {
        public MessageBody(string text)
        {
            Text = text;
        }

        public BodyType BodyType { get; set; } = BodyType.HTML;
        public string Text { get; }

        public static implicit operator MessageBody(string text) => new MessageBody(text);

        public static implicit operator string(MessageBody body) => body?.Text;
    }

    /// <summary>The attachments of an item.</summary>
    public sealed class AttachmentCollection : IEnumerable<Attachment>
    {
        private readonly List<Attachment> _files = new List<Attachment>();

        public FileAttachment AddFileAttachment(string name, byte[] content)
        {
            var file = new FileAttachment(name, content);
            _files.Add(file);
            return file;
        }

        public IEnumerator<Attachment> GetEnumerator() => _files.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A calendar entry.</summary>
    public sealed class Appointment
    {
        private readonly ExchangeService _service;

        public Appointment(ExchangeService service)
        {
            _service = service;
        }

        public ItemId Id { get; private set; }
        public FolderId ParentFolderId { get; private set; }
        public string Subject { get; set; }
        public MessageBody Body { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public LegacyFreeBusyStatus LegacyFreeBusyStatus { get; set; }
        public AttachmentCollection Attachments { get; } = new AttachmentCollection();

        public static Appointment Bind(ExchangeService service, ItemId id)
        {
            throw service.Unreachable("Appointment.Bind");
        }

        public void Save(FolderId destinationFolderId, SendInvitationsMode sendInvitationsMode)
        {
            throw _service.Unreachable("Appointment.Save");
        }

        public void Update(ConflictResolutionMode conflictResolutionMode, SendInvitationsOrCancellationsMode sendInvitationsOrCancellationsMode)
        {
            throw _service.Unreachable("Appointment.Update");
        }

        public void Delete(DeleteMode deleteMode)
        {
            throw _service.Unreachable("Appointment.Delete");
        }
    }
}
