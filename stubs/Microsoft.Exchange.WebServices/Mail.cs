// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices.Data): the mail types and members
// the mailbox reader and the Exchange mail sender call. An Exchange server can't be had here and is not
// rebuilt: every call that would go to the server (Bind, FindItems, Load, Delete, SendAndSaveCopy) fails as it does when the server at
// ExchangeService.Url can't be reached.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum Importance { Low, Normal, High }

    /// <summary>A page of a folder's items: how many, from which offset.</summary>
    public sealed class ItemView
    {
        public ItemView(int pageSize)
        {
            PageSize = pageSize;
        }

        public int PageSize { get; }
        public int Offset { get; set; }
    }

    /// <summary>A condition on the items a search returns.</summary>
    public abstract class SearchFilter
    {
        /// <summary>Items received at or after the given time.</summary>
        public sealed class IsGreaterThanOrEqualTo : SearchFilter
        {
            public IsGreaterThanOrEqualTo(DateTime receivedSince)
            {
                ReceivedSince = receivedSince;
            }

            public DateTime ReceivedSince { get; }
        }
    }

    /// <summary>One page of found items.</summary>
    public sealed class FindItemsResults<TItem> : IEnumerable<TItem>
    {
        private readonly List<TItem> _items = new List<TItem>();

        public bool MoreAvailable { get; private set; }
        public int? NextPageOffset { get; private set; }

        public IEnumerator<TItem> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A mail folder on the server.</summary>
    public sealed class Folder
    {
        private readonly ExchangeService _service;

        private Folder(ExchangeService service)
        {
            _service = service;
        }

        public int TotalCount { get; private set; }

        public static Folder Bind(ExchangeService service, WellKnownFolderName name)
        {
            throw service.Unreachable("Folder.Bind");
        }

        public FindItemsResults<EmailMessage> FindItems(SearchFilter filter, ItemView view)
        {
            throw _service.Unreachable("Folder.FindItems");
        }
    }

    /// <summary>A sender or recipient.</summary>
    public sealed class EmailAddress
    {
        public string Name { get; set; }
        public string Address { get; set; }
    }

    /// <summary>An attachment of an item.</summary>
    public abstract class Attachment
    {
        public string Name { get; protected set; }
        public string ContentId { get; set; }
        public bool IsInline { get; set; }
    }

    /// <summary>A file attached to an item; its content is read from the server by Load.</summary>
    public sealed class FileAttachment : Attachment
    {
        internal FileAttachment(string name, byte[] content)
        {
            Name = name;
            Content = content;
        }

        public byte[] Content { get; private set; }

        public void Load()
        {
            throw new InvalidOperationException("FileAttachment.Load failed: the Exchange server can't be reached.");
        }
    }

    /// <summary>A mail on the server.</summary>
    public sealed class EmailMessage
    {
        private readonly ExchangeService _service;

        public EmailMessage(ExchangeService service)
        {
            _service = service;
        }

        public ItemId Id { get; private set; }
        public string Subject { get; set; }
        public MessageBody Body { get; set; }
        public EmailAddress From { get; set; }
        public List<EmailAddress> ToRecipients { get; } = new List<EmailAddress>();
        public List<EmailAddress> CcRecipients { get; } = new List<EmailAddress>();
        public List<EmailAddress> BccRecipients { get; } = new List<EmailAddress>();
        public DateTime DateTimeReceived { get; private set; }
        public Importance Importance { get; set; }
        /// <summary>The topic of the mail's thread (its Thread-Topic header).</summary>
        public string ConversationTopic { get; private set; }
        public AttachmentCollection Attachments { get; } = new AttachmentCollection();

        public static EmailMessage Bind(ExchangeService service, ItemId id)
        {
            throw service.Unreachable("EmailMessage.Bind");
        }

        public void Load()
        {
            throw _service.Unreachable("EmailMessage.Load");
        }

        public void Delete(DeleteMode deleteMode)
        {
            throw _service.Unreachable("EmailMessage.Delete");
        }

        public void SendAndSaveCopy()
        {
            throw _service.Unreachable("EmailMessage.SendAndSaveCopy");
        }
    }
}
