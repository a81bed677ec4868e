/*
 * Immutable record of a caller's user name, client application id, domain id, and network address
 * with port. The constructor requires a user name and an address, while appId and domainId may be
 * null or empty. ToString puts everything except the domain id on one line, and the bool overload
 * can mask the identifying parts.
 */
using System;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    public sealed class IdentityInformation
    {
        private readonly string _userName;
        private readonly string _adress;
        private readonly int _port;
        private readonly string _appId;
        private readonly string _domainId;

        public IdentityInformation(string userName, string appId, string domainId, string adress, int port)
        {
            if (string.IsNullOrEmpty(userName))
                throw new ArgumentNullException("userName");

            // Port is not checked, so any int, including zero or a negative value, is stored.
            if (string.IsNullOrEmpty(adress))
                throw new ArgumentNullException("adress");

            _userName = userName;
            _adress = adress;
            _port = port;
            _appId = appId;
            _domainId = domainId;
        }

        public string UserName
        {
            get { return _userName; }
        }

        public string Adress
        {
            get { return _adress; }
        }

        public int Port
        {
            get { return _port; }
        }

        public string AppId
        {
            get { return _appId; }
        }

        public string DomainId
        {
            get { return _domainId; }
        }

        public override string ToString()
        {
            return String.Format("IdentityInformation: UserName={0}, Client-Application={1}, Adress={2}:{3}", UserName,
                                 AppId, Adress, Port);
        }

        /// <summary>
        /// With true, the user name, address and port each print as "?" and only the application id
        /// stays visible; with false the output equals ToString().
        /// </summary>
        public string ToString(bool obfuscateUserInfo)
        {
            return obfuscateUserInfo
                       ? String.Format("IdentityInformation: UserName={0}, Client-Application={1}, Adress={2}:{3}",
                                       "?", AppId, "?", "?")
                       : ToString();
        }
    }
}
