// Stand-in for ImapX (ImapClient, folders and their collections), which no registry serves. It hands
// the IMAP work on to MailKit's ImapClient: connecting, logging in, listing folders, searching and
// fetching messages and deleting them all happen on the real server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ImapX.Authentication;
using ImapX.Enums;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;

namespace ImapX
{
    /// <summary>A connection to one IMAP server.</summary>
    public class ImapClient : IDisposable
    {
        private readonly MailKit.Net.Imap.ImapClient _imap = new MailKit.Net.Imap.ImapClient();
        private readonly string _host;
        private readonly int _port;
        private readonly bool _useSsl;
        private FolderCollection _folders;

        public ImapClient(string host, int port, bool useSsl, bool validateServerCertificate)
        {
            _host = host;
            _port = port;
            _useSsl = useSsl;
            if (!validateServerCertificate)
                _imap.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
        }

        public PlainCredentials Credentials { get; set; }

        /// <summary>Connects to the server; false when that fails.</summary>
        public bool Connect()
        {
            try
            {
                _imap.Connect(_host, _port, _useSsl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTlsWhenAvailable);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Logs in with the credentials; false when the server refuses them.</summary>
        public bool Login()
        {
            try
            {
                _imap.Authenticate(Credentials.Login, Credentials.Password);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The top-level folders of the personal namespace.</summary>
        public FolderCollection Folders
        {
            get
            {
                if (_folders == null)
                {
                    IMailFolder root = _imap.GetFolder(_imap.PersonalNamespaces[0]);
                    IMailFolder all = (_imap.Capabilities & ImapCapabilities.SpecialUse) != 0 ? _imap.GetFolder(SpecialFolder.All) : null;
                    _folders = new FolderCollection(root.GetSubfolders(false).Select(f => new Folder(f)),
                        new Folder(_imap.Inbox), all == null ? null : new Folder(all));
                }
                return _folders;
            }
        }

        public void Dispose()
        {
            if (_imap.IsConnected)
                _imap.Disconnect(true);
            _imap.Dispose();
        }
    }

    /// <summary>A list of folders; the top-level one also names the inbox and the all-mail folder.</summary>
    public class FolderCollection : IEnumerable<Folder>
    {
        private readonly List<Folder> _folders;

        internal FolderCollection(IEnumerable<Folder> folders, Folder inbox = null, Folder all = null)
        {
            _folders = folders.ToList();
            Inbox = inbox;
            All = all;
        }

        public Folder Inbox { get; }

        /// <summary>The folder holding all mail, where the server marks one; else null.</summary>
        public Folder All { get; }

        public IEnumerator<Folder> GetEnumerator() => _folders.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A mail folder on the server.</summary>
    public class Folder
    {
        private readonly IMailFolder _folder;
        private MessageCollection _messages;

        internal Folder(IMailFolder folder)
        {
            _folder = folder;
        }

        public string Name => _folder.Name;

        public FolderCollection SubFolders => new FolderCollection(_folder.GetSubfolders(false).Select(f => new Folder(f)));

        /// <summary>The folder's messages; null for a folder that holds none (not selectable).</summary>
        public MessageCollection Messages
        {
            get
            {
                if ((_folder.Attributes & (FolderAttributes.NoSelect | FolderAttributes.NonExistent)) != 0)
                    return null;
                return _messages ?? (_messages = new MessageCollection(this));
            }
        }

        /// <summary>Runs an IMAP search (e.g. "SINCE 01-Jan-2024", "UID 42") and fetches the messages found.</summary>
        public IEnumerable<Message> Search(string query)
        {
            return Fetch(Open().Search(query.Trim()).UniqueIds);
        }

        internal ImapFolder Open()
        {
            if (!_folder.IsOpen || _folder.Access != FolderAccess.ReadWrite)
                _folder.Open(FolderAccess.ReadWrite);
            return (ImapFolder)_folder;
        }

        internal List<Message> Fetch(IEnumerable<UniqueId> uids)
        {
            ImapFolder folder = Open();
            return uids.Select(uid => new Message(this, uid, folder.GetMessage(uid))).ToList();
        }

        /// <summary>Marks one message deleted and expunges it.</summary>
        internal bool Remove(UniqueId uid)
        {
            ImapFolder folder = Open();
            folder.AddFlags(uid, MessageFlags.Deleted, true);
            folder.Expunge(new[] { uid });
            _messages?.Forget(uid);
            return true;
        }

        internal int Count => Open().Count;
    }

    /// <summary>The messages of a folder: those downloaded so far; counted on the server before any download.</summary>
    public class MessageCollection : ICollection<Message>
    {
        private readonly Folder _folder;
        private List<Message> _downloaded;

        internal MessageCollection(Folder folder)
        {
            _folder = folder;
        }

        /// <summary>Fetches the messages an IMAP search query finds (at most count of them; -1: all).
        /// The fetch mode only says how much of each message is wanted; whole messages are fetched.</summary>
        public void Download(string query, MessageFetchMode mode, int count)
        {
            IEnumerable<UniqueId> uids = _folder.Open().Search(query).UniqueIds;
            if (count >= 0)
                uids = uids.Take(count);
            _downloaded = _folder.Fetch(uids);
        }

        internal void Forget(UniqueId uid)
        {
            _downloaded?.RemoveAll(m => m.UniqueId == uid);
        }

        public int Count => _downloaded?.Count ?? _folder.Count;

        public bool IsReadOnly => true;

        public IEnumerator<Message> GetEnumerator() => (_downloaded ?? new List<Message>()).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool Contains(Message item) => _downloaded != null && _downloaded.Contains(item);

        public void CopyTo(Message[] array, int arrayIndex) => (_downloaded ?? new List<Message>()).CopyTo(array, arrayIndex);

        public void Add(Message item) => throw new NotSupportedException();

        public void Clear() => throw new NotSupportedException();

        bool ICollection<Message>.Remove(Message item) => throw new NotSupportedException();
    }
}
