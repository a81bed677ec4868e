using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoEmail;

namespace Ixtevo.Objectif.Components.CoreComponent.MailboxService
{
    /// <summary>
    /// Receive client interface for different possible mail clients.
    /// </summary>
    public abstract class MailReceiveClient : IDisposable
    {

        /// <summary>
        /// Protected, so a reader can only be made through a subclass, usually via Create.
        /// </summary>
        protected MailReceiveClient()
        {
        }

        /// <summary>
        /// Get all mails from the specified clients 
        /// </summary>
        /// <param name="filterUids">Filter out mails with specified uids</param>
        public abstract IEnumerable<MailInfo> GetMails(IEnumerable<string> filterUids);

        /// <summary>
        /// Get all mails from the specified clients since provided date
        /// </summary>
        /// <param name="date">The date of mails to search since</param>
        /// <param name="filterUids">Filter out mails with specified uids</param>
        public abstract IEnumerable<MailInfo> GetMailsSince(DateTime date, IEnumerable<string> filterUids);

        /// <summary>
        /// Get all mails from the specified clients from Inbox
        /// </summary>
        /// <param name="filterUids">Filter out mails with specified uids</param>
        public abstract IEnumerable<MailInfo> GetMailsFromInbox(IEnumerable<string> filterUids);

        /// <summary>
        /// Get all mails from the specified clients from Inbox since provided date
        /// </summary>
        /// <param name="date">The date of mails to search since</param>
        /// <param name="filterUids">Filter out mails with specified uids</param>
        public abstract IEnumerable<MailInfo> GetMailsFromInboxSince(DateTime date, IEnumerable<string> filterUids);

        /// <summary>
        /// Get all mails from the specified clients from provide folder
        /// </summary>
        /// <param name="path">folder path</param>
        /// <param name="filterUids">Filter out mails with specified uids</param>
        public abstract IEnumerable<MailInfo> GetMailsFromFolder(string path, IEnumerable<string> filterUids);

        /// <summary>
        /// Get all mails from the specified clients from provide folder since provided date
        /// </summary>
        /// <param name="path">folder path</param>
        /// <param name="date">The date of mails to search since</param>
        /// <param name="filterUids">Filter out mails with specified uids</param>
        public abstract IEnumerable<MailInfo> GetMailsFromFolderSince(string path, DateTime date, IEnumerable<string> filterUids);

        /// <summary>
        /// Get mails count
        /// </summary>
        public abstract int GetMessageCount();

        /// <summary>
        /// Get inbox mails count
        /// </summary>
        public abstract int GetMessageCountFromInbox();

        /// <summary>
        /// Get specific folder mails count
        /// </summary>
        public abstract int GetMessageCountFromFolder(string path);

        /// <summary>
        /// Delete mail from server
        /// </summary>
        public abstract bool DeleteMailFromServer(MailInfo mail);

        /// <summary>
        /// Performs disposing
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Create a receive client taking into account chosen client type.
        /// </summary>
        /// <param name="configuration">Current mailbox configuration.</param>
        public static MailReceiveClient Create(MailboxConfigurationSettings configuration)
        {
            // Only the three known kinds get a reader; any other value, including one added to the
            // enumeration later, ends in NotSupportedException instead of a null client.
            switch (configuration.EmailReceiveClientKind)
            {
                case EmailReceiveClientKind.Exchange:
                    // Exchange takes the server settings without the trailing flag the IMAP and
                    // POP3 readers get, so a change to that flag does not reach it.
                    return new ExchangeMailReceiveClient(configuration.ServerAddress, configuration.UserName, configuration.Password, configuration.UseSsl, configuration.ServerPort);
                case EmailReceiveClientKind.IMAP:
                    // The last argument is fixed to false here, so a mailbox setting cannot switch
                    // it on for IMAP.
                    return new ImapMailReceiveClient(configuration.ServerAddress, configuration.UserName, configuration.Password, configuration.UseSsl, configuration.ServerPort, false);
                case EmailReceiveClientKind.POP3:
                    // POP3 gets the same fixed false as IMAP.
                    return new Pop3MailReceiveClient(configuration.ServerAddress, configuration.UserName, configuration.Password, configuration.UseSsl, configuration.ServerPort, false);
                default:
                    // The text is a resource key with a message prefix instead of readable
                    // wording, so it is meant to be resolved before being shown to a user.
                    throw new NotSupportedException("_MESSAGE_|Mailbox_UnrecognizedClient");
            }
        }

    }
}
