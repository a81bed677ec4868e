/*
 * Wraps Active Directory lookups for domain logins written as DOMAIN\account. NetBIOS names are
 * found by reading the configuration naming context from a domain's RootDSE and searching its
 * Partitions container for the crossRef entry whose dnsRoot matches. The DNS name is escaped
 * before it goes into the LDAP filter. CheckDomainAuthenticationPossibleEx throws
 * ArgumentException with pipe-separated _MESSAGE_ strings when a login is malformed or the account
 * is missing. GetNetbiosName and TryGetObjectSidForADUser report failure through an empty string
 * or false.
 */
using log4net;
using System;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public static class ActiveDirectoryAccountManagementService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ActiveDirectoryAccountManagementService));

        /// <summary>
        /// Retrieves the NETBIOS name for a specified DNS name.
        /// </summary>
        /// <param name="dnsDomainName">DNS Name of domain.</param>
        /// <returns>NETBIOS name for the provided DNS name.</returns>
        public static string GetNetbiosDomainName(string dnsDomainName)
        {
            try
            {
                DirectoryEntry rootDse = new DirectoryEntry(string.Format("LDAP://{0}/RootDSE", dnsDomainName));
                string configNC = rootDse.Properties["configurationNamingContext"][0].ToString();

                DirectoryEntry partitions = new DirectoryEntry("LDAP://cn=Partitions," + configNC);
                DirectorySearcher searcher = new DirectorySearcher(partitions);

                // OneLevel searches only the direct children of Partitions, and the netBIOSName=*
                // term skips entries that have no NetBIOS name.
                searcher.SearchScope = SearchScope.OneLevel;
                searcher.Filter = string.Format("(&(objectcategory=Crossref)(dnsRoot={0})(netBIOSName=*))", EscapeLdapFilterValue(dnsDomainName));
                searcher.PropertiesToLoad.Add("netbiosname");
                SearchResult result = searcher.FindOne();

                if (result != null)
                {
                    return result.Properties["netbiosname"][0].ToString();
                }
                else
                {
                    // An empty string means no matching crossRef was found; the same value is
                    // returned after a logged failure, so callers cannot tell the two cases apart.
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                string message = string.Format("Could not retrieve the netbiosname for domain '{0}'. This could mean the domain controller is down.", dnsDomainName);
                _logger.Warn(message, ex);
            }

            return string.Empty;
        }

        public static void CheckDomainAuthenticationPossibleEx(string loginName)
        {
            string domainName = string.Empty;
            string accountName = string.Empty;

            // A login without a backslash is rejected before any directory access; a null login
            // throws NullReferenceException here.
            if (loginName.IndexOf("\\") == -1)
            { 
                throw new ArgumentException(string.Format(@"_MESSAGE_|WorkspaceServices_Exceptions_InvalidLogin|{0}", loginName));
            }

            string[] loginParts = loginName.Split(new char[] { '\\' });
            domainName = loginParts[0];
            accountName = loginParts[1];

            // userFound stays null when the domain is not in the current forest or the server is
            // down. Only false leads to the unknown-user exception, so in those cases the check
            // passes without error.
            bool? userFound = null;
            try
            {
                using (var forest = Forest.GetCurrentForest())
                {
                    // A domain matches by exact DNS name or by case-insensitive NetBIOS name; Any
                    // stops at the first match, and the NetBIOS lookup, which queries the
                    // directory, runs only when the DNS name differs.
                    bool isDomainKnown = forest.Domains.OfType<Domain>().Any
                        (
                            cur => cur.Name == domainName || GetNetbiosName(cur).Equals(domainName, StringComparison.OrdinalIgnoreCase)
                        );

                    if (isDomainKnown)
                    {
                        using (var principalContext = new PrincipalContext(ContextType.Domain, domainName))
                        {
                            using (var userPrincipal = UserPrincipal.FindByIdentity(principalContext, IdentityType.SamAccountName, accountName))
                            {
                                userFound = userPrincipal != null;
                            }
                        }
                    }
                }
            }
            catch (PrincipalServerDownException)
            {
                //Server seems to be down - just do nothing for now
            }
            catch (Exception)
            {
                // Every other failure, including failure to reach the current forest, is reported
                // as an invalid login.
                throw new ArgumentException(string.Format(@"_MESSAGE_|WorkspaceServices_Exceptions_InvalidLogin|{0}", loginName));
            }

            if (userFound == false)
            {
                throw new ArgumentException(string.Format(@"_MESSAGE_|WorkspaceServices_Exceptions_UnknownDomainUserName|{0}|{1}", accountName, domainName));
            }
        }

        /// <summary>
        /// Any exception from domain controller discovery counts as having no controllers.
        /// </summary>
        public static bool HasValidDomainControllers(Domain domain)
        {
            try
            {
                return domain.FindAllDiscoverableDomainControllers().Count > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Performs the same RootDSE and Partitions lookup as GetNetbiosDomainName, but for a
        /// Domain object and without logging. A null domain, a domain without discoverable
        /// controllers or any failure yields an empty string.
        /// </summary>
        public static string GetNetbiosName(Domain domain)
        {
            if (domain == null)
            {
                return string.Empty;
            }

            // Checking for controllers first skips the LDAP bind for domains that have none to
            // answer it.
            if (HasValidDomainControllers(domain) == false)
            {
                return string.Empty;
            }

            try
            {
                string dnsDomainName = domain.Name;
                DirectoryEntry rootDse = new DirectoryEntry(string.Format("LDAP://{0}/RootDSE", dnsDomainName));
                string configNC = rootDse.Properties["configurationNamingContext"][0].ToString();

                DirectoryEntry partitions = new DirectoryEntry("LDAP://cn=Partitions," + configNC);
                DirectorySearcher searcher = new DirectorySearcher(partitions);

                searcher.SearchScope = SearchScope.OneLevel;
                searcher.Filter = string.Format("(&(objectcategory=Crossref)(dnsRoot={0})(netBIOSName=*))", EscapeLdapFilterValue(dnsDomainName));
                searcher.PropertiesToLoad.Add("netbiosname");
                SearchResult result = searcher.FindOne();

                if (result != null)
                {
                    return result.Properties["netbiosname"][0].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (ActiveDirectoryServerDownException)
            {
                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Looks up the account's security identifier in its domain and returns it in string form
        /// through objectSid. The result is true only when a non-empty SID was found. A login
        /// without a backslash, an unknown account or any exception gives false, and an unknown
        /// account leaves objectSid null.
        /// </summary>
        public static bool TryGetObjectSidForADUser(string login, out string objectSid)
        {
            objectSid = null;

            string domainName = string.Empty;
            string accountName = string.Empty;

            if (login.IndexOf("\\") == -1)
            {
                return false;
            }

            string[] loginParts = login.Split(new char[] { '\\' });
            domainName = loginParts[0];
            accountName = loginParts[1];

            try
            {
                // The using declarations dispose the context and the principal when the try block
                // ends.
                using var principalContext = new PrincipalContext(ContextType.Domain, domainName);
                using var userPrincipal = UserPrincipal.FindByIdentity(principalContext, IdentityType.SamAccountName, accountName);
                objectSid = userPrincipal?.Sid?.ToString();
            }
            catch
            {
                return false;
            }

            return string.IsNullOrEmpty(objectSid) == false;
        }

        /// <summary>
        /// Escapes the characters with special meaning in an LDAP search filter as a backslash plus
        /// two hex digits, so a DNS name cannot change the filter's structure: a*b becomes a\2ab.
        /// Null and empty values are returned unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            StringBuilder builder = new StringBuilder();
            foreach (char character in value)
            {
                switch (character)
                {
                    case '\\':
                        builder.Append(@"\5c");
                        break;
                    case '*':
                        builder.Append(@"\2a");
                        break;
                    case '(':
                        builder.Append(@"\28");
                        break;
                    case ')':
                        builder.Append(@"\29");
                        break;
                    case '\0':
                        builder.Append(@"\00");
                        break;
                    default:
                        builder.Append(character);
                        break;
                }
            }

            return builder.ToString();
        }
    }
}
