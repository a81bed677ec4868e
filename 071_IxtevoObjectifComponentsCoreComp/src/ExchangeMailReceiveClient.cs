/*
 * Adapts the MailReceiveClient operations to Exchange by forwarding every call unchanged to one
 * MailboxExchangeService built from the connection settings. No method adds its own filtering,
 * paging or error handling. The results and exceptions, and the meaning of filterUids, folder
 * paths and dates, are exactly those of the service. The service is the only state and lives as
 * long as this client.
 */
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoEmail;

using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.MailboxService
{
    public class ExchangeMailReceiveClient : MailReceiveClient
    {
        /// <summary>
        /// Created once in the constructor and shared by every call, so all operations go through
        /// the same service instance and its connection settings.
        /// </summary>
        private readonly MailboxExchangeService _mailboxExchangeService;
        public int PageSize = 50;

        /// <summary>
        /// The arguments pass straight through. Unlike the IMAP and POP3 clients, no default port
        /// is substituted here when the port is 0.
        /// </summary>
        public ExchangeMailReceiveClient(string address, string username, string password, bool useSsl, int port)
        {
            _mailboxExchangeService = new MailboxExchangeService(address, username, password, useSsl, port);
        }

        /// <summary>
        /// The result is whatever the service reports for removing this mail.
        /// </summary>
        public override bool DeleteMailFromServer(MailInfo mail)
        {
            return _mailboxExchangeService.DeleteMailFromServer(mail);
        }

        public override IEnumerable<MailInfo> GetMails(IEnumerable<string> filterUids)
        {
            return _mailboxExchangeService.GetMails(filterUids);
        }

        public override IEnumerable<MailInfo> GetMailsFromFolder(string path, IEnumerable<string> filterUids)
        {
            return _mailboxExchangeService.GetMailsFromFolder(path, filterUids);
        }

        public override IEnumerable<MailInfo> GetMailsFromFolderSince(string path, DateTime date, IEnumerable<string> filterUids)
        {
            return _mailboxExchangeService.GetMailsFromFolderSince(path, date, filterUids);
        }

        public override IEnumerable<MailInfo> GetMailsFromInbox(IEnumerable<string> filterUids)
        {
            return _mailboxExchangeService.GetMailsFromInbox(filterUids);
        }

        public override IEnumerable<MailInfo> GetMailsFromInboxSince(DateTime date, IEnumerable<string> filterUids)
        {
            return _mailboxExchangeService.GetMailsFromInboxSince(date, filterUids);
        }

        public override IEnumerable<MailInfo> GetMailsSince(DateTime date, IEnumerable<string> filterUids)
        {
            return _mailboxExchangeService.GetMailsSince(date, filterUids);
        }

        public override int GetMessageCount()
        {
            return _mailboxExchangeService.GetMessageCount();
        }

        public override int GetMessageCountFromFolder(string path)
        {
            return _mailboxExchangeService.GetMessageCountFromFolder(path);
        }

        public override int GetMessageCountFromInbox()
        {
            return _mailboxExchangeService.GetMessageCountFromInbox();
        }
    }
}
