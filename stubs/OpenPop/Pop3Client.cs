// Stand-in for OpenPop.Pop3 (OpenPop.NET), which no registry serves. It hands the POP3 work on to
// MailKit's Pop3Client: connecting, logging in, counting, reading and deleting messages all happen
// on the real server. Messages are numbered from 1, as in POP3.
using System;
using System.Net.Security;
using MailKit.Security;
using OpenPop.Mime;

namespace OpenPop.Pop3
{
    /// <summary>A connection to one POP3 server.</summary>
    public class Pop3Client : IDisposable
    {
        private readonly MailKit.Net.Pop3.Pop3Client _pop3 = new MailKit.Net.Pop3.Pop3Client();

        public void Connect(string hostname, int port, bool useSsl)
        {
            _pop3.Connect(hostname, port, useSsl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTlsWhenAvailable);
        }

        /// <summary>Connects with the given timeouts (ms; the longer one is used for both) and
        /// certificate check.</summary>
        public void Connect(string hostname, int port, bool useSsl, int receiveTimeout, int sendTimeout,
            RemoteCertificateValidationCallback certificateValidator)
        {
            _pop3.Timeout = Math.Max(receiveTimeout, sendTimeout);
            _pop3.ServerCertificateValidationCallback = certificateValidator;
            Connect(hostname, port, useSsl);
        }

        public void Authenticate(string username, string password)
        {
            _pop3.Authenticate(username, password);
        }

        public int GetMessageCount()
        {
            return _pop3.GetMessageCount();
        }

        /// <summary>The server's unique id of message messageNumber (from 1).</summary>
        public string GetMessageUid(int messageNumber)
        {
            return _pop3.GetMessageUid(messageNumber - 1);
        }

        /// <summary>Fetches message messageNumber (from 1).</summary>
        public Message GetMessage(int messageNumber)
        {
            return new Message(_pop3.GetMessage(messageNumber - 1));
        }

        /// <summary>Marks message messageNumber (from 1) deleted; the server removes it when the
        /// client disconnects.</summary>
        public void DeleteMessage(int messageNumber)
        {
            _pop3.DeleteMessage(messageNumber - 1);
        }

        public void Dispose()
        {
            if (_pop3.IsConnected)
                _pop3.Disconnect(true);
            _pop3.Dispose();
        }
    }
}
