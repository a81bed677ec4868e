/*
 * Reads user accounts from Active Directory or from the local machine and turns them into
 * DomainUserInfo records, which are then matched to project groups and project users. Two routes
 * fill DomainInfo.DomainUsers: one runs a paged LDAP search with DirectorySearcher, and the other
 * expands a group or the local accounts through System.DirectoryServices.AccountManagement
 * principals. For project groups, users are found either through an LDAP path or through a global
 * group name. Nested global groups are expanded recursively, and the results are kept in a
 * caller-owned cache keyed by path or name. The matching step then pairs those users with existing
 * project users by full name.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Import;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Security.Principal;
using log4net;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ActiveDirectoryImport
{
    /// <summary>
    /// Stateless static service. Any state that outlives a call sits in the DomainInfo, the caches
    /// or the lists the caller passes in.
    /// </summary>
    public static class DomainUserService
    {
        /// <summary>
        /// Page size for DirectorySearcher. With a page size set, FindAll fetches results from the
        /// server in pages of this many entries until SizeLimit is reached.
        /// </summary>
        private const int PAGE_SIZE = 500;
        /// <summary>
        /// The account-disabled flag bit of the userAccountControl attribute. For example, a value
        /// of 514 gives 514 &amp; 2 = 2, so the account is disabled; a value of 512 gives 512 &amp;
        /// 2 = 0, so it is enabled.
        /// </summary>
        private const int ACCOUNTDISABLED = 0x00000002;
        private static readonly ILog _logger = LogManager.GetLogger (typeof (DomainUserService));
        #region GetDomainUsersByFilter

        /// <summary>
        /// Fills domainInfo.DomainUsers from an LDAP search and logs failures instead of throwing,
        /// so callers only see an empty or partial-free list. The sizeLimit caps the number of
        /// entries returned, 1000 by default.
        /// </summary>
        public static void GetDomainUsersByFilter (DomainInfo domainInfo, string usersFilter, Dictionary<string, string> importPropertyMappings, int sizeLimit = 1000)
        {
            _logger.Info ("Get DomainUsers from " + domainInfo.DomainNetBiosName + " (" + domainInfo.DomainName + ")");
            _logger.Info ("Filter = " + usersFilter);
            // Cleared before any early return, so a null Domain or a failed search always leaves
            // the list empty rather than holding users from an earlier call.
            domainInfo.DomainUsers.Clear ();
            if (domainInfo.Domain == null)
            {
                return;
            }
            try
            {
                GetDomainUsersByDirectorySearcher (domainInfo, usersFilter, importPropertyMappings, sizeLimit);
            }
            catch (ActiveDirectoryOperationException ex)
            {
                // Neither catch rethrows. A failure is only visible in the log, and DomainUsers
                // stays empty.
                var message = string.Format ("The active directory is down or unreachable");
                _logger.Error (message, ex);
            }
            catch (Exception ex)
            {
                var message = string.Format ("An error occured while trying to find the domain users for domain '{0}'", domainInfo.DomainName);
                _logger.Error (message, ex);
            }
        }

        /// <summary>
        /// Runs the actual DirectorySearcher query and builds one DomainUserInfo per result. Mapped
        /// attributes such as FullName or EMail come from importPropertyMappings through
        /// ActiveDirectoryImportHelper.
        /// </summary>
        private static void GetDomainUsersByDirectorySearcher (DomainInfo domainInfo, string usersFilter, Dictionary<string, string> importPropertyMappings, int sizeLimit)
        {
            _logger.Info ("GetDomainUsersByDirectorySearcher: " + domainInfo.DomainNetBiosName + " (" + domainInfo.DomainName + ")");
            try
            {
                domainInfo.DomainUsers.Clear ();
                // An empty or null filter falls back to all person objects of class user, which
                // excludes plain computer objects.
                string filter = string.IsNullOrEmpty (usersFilter) ? "(&(objectClass=user)(objectCategory=person))" : usersFilter;
                _logger.Info ("Filter = " + filter);
                // The base attributes every result needs. Mapped attributes are appended to the
                // searcher by the helper call below.
                string [] propertiesToLoad = new string [] { "sAMAccountName", "Name", "cn", "member", "objectSid", "userAccountControl" };
                List<DomainUserInfo> users = new List<DomainUserInfo> ();

                // The domain's DNS name becomes a serverless LDAP path, so the bind goes to any
                // reachable controller of that domain.
                using (DirectoryEntry entry = new DirectoryEntry ("LDAP://" + domainInfo.DomainName))
                {
                    using (DirectorySearcher searcher = new DirectorySearcher (entry, filter, propertiesToLoad))
                    {
                        searcher.PageSize = PAGE_SIZE;
                        // FindAll stops once this many entries have been returned, even though
                        // paging would allow more.
                        searcher.SizeLimit = sizeLimit;
                        searcher.SearchScope = SearchScope.Subtree;
                        // Referrals are followed, so entries held in other partitions or domains
                        // that the server refers to are also returned.
                        searcher.ReferralChasing = ReferralChasingOption.All;
                        // Adds the directory attributes named in importPropertyMappings to
                        // PropertiesToLoad; without it the lookups below would find no values for
                        // mapped fields.
                        ActiveDirectoryImportHelper.InitAdditionalActiveDirectoryPropertiesToLoad (searcher, importPropertyMappings);

                        using (SearchResultCollection results = searcher.FindAll ())
                        {
                            foreach (SearchResult result in results)
                            {
                                // Indexing [0] throws when a result has no sAMAccountName (and
                                // likewise for Name below). The outer catch then discards every
                                // user collected so far, not just this one.
                                string samAccount = (string) result.Properties ["sAMAccountName"] [0];
                                DomainUserInfo domainUserInfo = new DomainUserInfo
                                {
                                    Name = (string) result.Properties ["Name"] [0],
                                    SamAccountName = samAccount,
                                    UserLogin = domainInfo.DomainNetBiosName + "\\" + samAccount
                                };

                                try
                                {
                                    // objectSid arrives as a byte array. OfType<byte[]> skips any
                                    // value of another type, and a missing value leaves SID unset.
                                    byte [] objectSID = result.Properties ["objectSid"]?.OfType<byte[]> ().FirstOrDefault ();
                                    if (objectSID != null)
                                    {
                                        // The SecurityIdentifier string form is the "S-1-…"
                                        // notation. The empty catch keeps a malformed SID from
                                        // stopping the import, leaving SID unset.
                                        domainUserInfo.SID = new SecurityIdentifier (objectSID, 0).ToString ();
                                    }
                                }
                                catch
                                {
                                }

                                // An empty string here means no flag value was returned, and
                                // Disabled then keeps its default.
                                string userAccountControl = GetFirstPropertyValue (result.Properties ["useraccountcontrol"]);
                                if (!string.IsNullOrEmpty (userAccountControl))
                                {
                                    int num = Convert.ToInt32 (userAccountControl);
                                    if ((num & ACCOUNTDISABLED) == ACCOUNTDISABLED)
                                    {
                                        domainUserInfo.Disabled = true;
                                    }
                                }

                                // The same four-step pattern repeats for FullName, EMail,
                                // Initials, Mobile and Phone: look up the mapped attribute name,
                                // and if one exists, take the first returned value. A field whose
                                // mapping is missing or whose attribute is empty stays unset.
                                string mappedActiveDirectoryProperty = ActiveDirectoryImportHelper.GetMappedActiveDirectoryProperty ("FullName", importPropertyMappings);
                                if (!string.IsNullOrEmpty (mappedActiveDirectoryProperty))
                                {
                                    ResultPropertyValueCollection fullResults = result.Properties [mappedActiveDirectoryProperty];
                                    if (fullResults != null && fullResults.Count > 0)
                                    {
                                        domainUserInfo.FullName = (string) fullResults [0];
                                    }
                                }
                                
                                string mappedActiveDirectoryProperty2 = ActiveDirectoryImportHelper.GetMappedActiveDirectoryProperty ("EMail", importPropertyMappings);
                                if (!string.IsNullOrEmpty (mappedActiveDirectoryProperty2))
                                {
                                    ResultPropertyValueCollection fullResults = result.Properties [mappedActiveDirectoryProperty2];
                                    if (fullResults != null && fullResults.Count > 0)
                                    {
                                        domainUserInfo.EMail = (string) fullResults [0];
                                    }
                                }
                                
                                string mappedActiveDirectoryProperty3 = ActiveDirectoryImportHelper.GetMappedActiveDirectoryProperty ("Initials", importPropertyMappings);
                                if (!string.IsNullOrEmpty (mappedActiveDirectoryProperty3))
                                {
                                    ResultPropertyValueCollection fullResults = result.Properties [mappedActiveDirectoryProperty3];
                                    if (fullResults != null && fullResults.Count > 0)
                                    {
                                        domainUserInfo.Initials = (string) fullResults [0];
                                    }
                                }
                                
                                string mappedActiveDirectoryProperty4 = ActiveDirectoryImportHelper.GetMappedActiveDirectoryProperty ("Mobile", importPropertyMappings);
                                if (!string.IsNullOrEmpty (mappedActiveDirectoryProperty4))
                                {
                                    ResultPropertyValueCollection fullResults = result.Properties [mappedActiveDirectoryProperty4];
                                    if (fullResults != null && fullResults.Count > 0)
                                    {
                                        domainUserInfo.Mobile = (string) fullResults [0];
                                    }
                                }
                                string mappedActiveDirectoryProperty5 = ActiveDirectoryImportHelper.GetMappedActiveDirectoryProperty ("Phone", importPropertyMappings);
                                if (!string.IsNullOrEmpty (mappedActiveDirectoryProperty5))
                                {
                                    ResultPropertyValueCollection fullResults = result.Properties [mappedActiveDirectoryProperty5];
                                    if (fullResults != null && fullResults.Count > 0)
                                    {
                                        domainUserInfo.Phone = (string) fullResults [0];
                                    }
                                }
                                
                                // Users are collected into a local list first, not added straight
                                // to domainInfo.
                                users.Add (domainUserInfo);
                            }
                        }
                    }
                }

                // Copying happens only after the whole enumeration succeeded, so an exception
                // mid-search leaves DomainUsers empty instead of half filled.
                foreach (var user in users)
                {
                    domainInfo.DomainUsers.Add (user);
                }
            }
            catch (Exception ex)
            {
                var message = string.Format ("An error occured while trying to find the domain users for domain '{0}'", domainInfo.DomainName);
                _logger.Error (message, ex);
            }
        }
        /// <summary>
        /// Returns the first value as a string, or an empty string when the collection is null or
        /// empty or its first value is null or converts to an empty string.
        /// </summary>
        private static string GetFirstPropertyValue (ResultPropertyValueCollection propertyValueCollection)
        {
            if (propertyValueCollection == null || propertyValueCollection.Count == 0)
            {
                return string.Empty;
            }
            var userControlValue = propertyValueCollection [0];
            if (userControlValue != null && userControlValue.ToString () != string.Empty)
            {
                return userControlValue.ToString ();
            }
            return string.Empty;
        }
        #endregion

        #region GetDomainUsersFromGroup

        /// <summary>
        /// Fills domainInfo.DomainUsers with the enabled users of a named domain group, including
        /// members reached through nested groups. It only works for a real domain; the local
        /// machine is served by GetLocalUsers. Only a null domainInfo throws; other failures are
        /// logged.
        /// </summary>
        public static void GetDomainUsersFromGroup (DomainInfo domainInfo, string groupName, Dictionary<string, string> importPropertyMappings)
        {
            if (domainInfo == null)
            {
                throw new ArgumentException ("DomainFnfo musst not be null.");
            }
            _logger.Info ("Get DomainUsers from group " + groupName + " in " + domainInfo.DomainNetBiosName + " (" + domainInfo.DomainName + ")");
            domainInfo.DomainUsers.Clear ();

            if (domainInfo.Domain == null)
            {
                return;
            }
            try
            {
                // The DomainInfo is treated as the local machine when its DomainName equals the
                // computer name. That decides between a Machine and a Domain context.
                var isLocal = domainInfo.DomainName == Environment.MachineName;

                PrincipalContext domain = isLocal ? new PrincipalContext (ContextType.Machine) : new PrincipalContext (ContextType.Domain, domainInfo.DomainName);
                List<UserPrincipal> userPrincipals = null;

                // A local machine yields no users here, and neither does an empty group name. Both
                // leave DomainUsers empty.
                if (isLocal)
                {
                    return;
                }
                if (string.IsNullOrEmpty (groupName))
                {
                    return;
                }
                // FindByIdentity returns null when no group matches. That is logged, and the
                // method then returns through the null userPrincipals check.
                GroupPrincipal group = GroupPrincipal.FindByIdentity (domain, groupName);
                if (group != null)
                {
                    // GetMembers(true) expands nested groups recursively into their non-group
                    // members. OfType<UserPrincipal> then drops any principal that is not a user,
                    // such as a computer.
                    userPrincipals = group.GetMembers (true).OfType<UserPrincipal> ().ToList ();
                }
                else
                {
                    _logger.Error ("Group '" + groupName + "' not found.");
                }

                if (userPrincipals == null)
                {
                    _logger.Info ("No UserPrincipals found.");
                    return;
                }
                _logger.Info ($"UserPrincipals: {userPrincipals.Count}");

                foreach (var userPrincipal in userPrincipals)
                {
                    AddUser (domainInfo, userPrincipal, importPropertyMappings);
                }

                // A user reached through several nested groups would otherwise appear more than
                // once. Duplicates are removed using DomainUserInfoComparer's equality, and the
                // list is replaced by a new one.
                domainInfo.DomainUsers = domainInfo.DomainUsers.Distinct (new DomainUserInfoComparer ()).ToList ();
            }

            catch (ActiveDirectoryOperationException ex)
            {
                var message = string.Format ("The active directory is down or unreachable");
                _logger.Error (message, ex);
            }
            catch (Exception ex)
            {
                var message = string.Format ("An error occured while trying to find the domain users for domain '{0}'", domainInfo.DomainName);
                _logger.Error (message, ex);
            }
        }

        /// <summary>
        /// Counterpart of GetDomainUsersFromGroup for the local machine's accounts. It does nothing
        /// unless DomainName equals the computer name.
        /// </summary>
        public static void GetLocalUsers (DomainInfo domainInfo, Dictionary<string, string> importPropertyMappings)
        {
            if (domainInfo == null)
            {
                throw new ArgumentException ("DomainFnfo musst not be null.");
            }
            _logger.Info ("Get Users from local machine.");
            domainInfo.DomainUsers.Clear ();

            try
            {
                var isLocal = domainInfo.DomainName == Environment.MachineName;

                PrincipalContext domain = isLocal ? new PrincipalContext (ContextType.Machine) : new PrincipalContext (ContextType.Domain, domainInfo.DomainName);
                List<UserPrincipal> userPrincipals = null;

                if (!isLocal)
                {
                    return;
                }
                UserPrincipal filterPrincipal = new UserPrincipal (domain);
                // The wildcard name makes the query-by-example filter match every local user
                // account.
                filterPrincipal.Name = "*";

                PrincipalSearcher srch = new PrincipalSearcher ();
                srch.QueryFilter = filterPrincipal;
                // A failed search is logged here and leaves userPrincipals null, which the
                // following check turns into an early return with an empty list.
                try
                {
                    userPrincipals = srch.FindAll ().OfType<UserPrincipal> ().ToList ();
                }
                catch (Exception ex)
                {
                    _logger.Error (ex.Message, ex);
                }

                if (userPrincipals == null)
                {
                    _logger.Info ("No UserPrincipals found.");
                    return;
                }
                _logger.Info ($"UserPrincipals: {userPrincipals.Count}");

                foreach (var userPrincipal in userPrincipals)
                {
                    AddUser (domainInfo, userPrincipal, importPropertyMappings);
                }

                domainInfo.DomainUsers = domainInfo.DomainUsers.Distinct (new DomainUserInfoComparer ()).ToList ();
            }
            catch (ActiveDirectoryOperationException ex)
            {
                var message = string.Format ("The active directory is down or unreachable");
                _logger.Error (message, ex);
            }
            catch (Exception ex)
            {
                var message = string.Format ("An error occured while trying to find the domain users for domain '{0}'", domainInfo.DomainName);
                _logger.Error (message, ex);
            }
        }
        /// <summary>
        /// Converts one principal into a DomainUserInfo and appends it to the DomainUsers list.
        /// Each user is wrapped in its own try, so one failing principal is logged and skipped
        /// without stopping the rest.
        /// </summary>
        private static void AddUser (DomainInfo domainFnfo, UserPrincipal userPrincipal, Dictionary<string, string> importPropertyMappings)
        {
            try
            {
                var domlogin = domainFnfo.DomainNetBiosName + "\\" + userPrincipal.SamAccountName;
                // Enabled is nullable. Only an explicit false skips the user; null (state unknown)
                // is still imported.
                if (userPrincipal.Enabled == false)
                {
                    _logger.Info (domlogin + " is disabled");
                    return;
                }

                var du = new DomainUserInfo
                {
                    Name = userPrincipal.DisplayName,
                    SamAccountName = userPrincipal.SamAccountName,
                    UserLogin = domlogin
                };

                // Each field is resolved through the property mapping, so which directory
                // attribute feeds FullName, EMail and the others depends on
                // importPropertyMappings.
                du.FullName = ActiveDirectoryImportHelper.GetUserPropertyFromActiveDirectory (userPrincipal, "FullName", importPropertyMappings);
                du.EMail = ActiveDirectoryImportHelper.GetUserPropertyFromActiveDirectory (userPrincipal, "EMail", importPropertyMappings);
                du.Initials = ActiveDirectoryImportHelper.GetUserPropertyFromActiveDirectory (userPrincipal, "Initials", importPropertyMappings);
                du.Mobile = ActiveDirectoryImportHelper.GetUserPropertyFromActiveDirectory (userPrincipal, "Mobile", importPropertyMappings);
                du.Phone = ActiveDirectoryImportHelper.GetUserPropertyFromActiveDirectory (userPrincipal, "Phone", importPropertyMappings);

                var underlyingObject = userPrincipal.GetUnderlyingObject () as DirectoryEntry;
                if (underlyingObject != null)
                {
                    // Disabled is read from the underlying DirectoryEntry when the principal
                    // exposes one; otherwise it keeps its default.
                    du.Disabled = DatabaseUserService.IsAccountDisabled (underlyingObject);
                }

                domainFnfo.DomainUsers.Add (du);
            }
            catch (Exception ex)
            {
                _logger.Error (ex);
            }
        }

        #endregion

        #region GetDomainUsersAssignedToProjectGroups()
        /// <summary>
        /// Method to get ALL DomainUsers in ProjectGroup
        /// </summary>
        /// <param name="projectGroups"></param>
        /// <returns>Dictionary of project groups with their enabled domain users, or null if none were found</returns>
        public static Dictionary<ProjectGroup, IEnumerable<DomainUserInfo>> GetDomainUsersAssignedToProjectGroups (IList<ProjectGroup> projectGroups,
            List<DomainUserInfo> disabledUsersCache,
            Dictionary<string, List<DomainUserInfo>> foundUsersCache)
        {
            // Resolves each project group to its enabled directory users, keyed by group.
            // foundUsersCache is shared with the search methods, so two groups with the same path
            // or name cost only one directory search.
            var output = new Dictionary<ProjectGroup, IEnumerable<DomainUserInfo>> ();
            // One list is shared by every group iteration and grows as each group adds its
            // disabled users. It is never cleared inside the loop.
            var disabledPerGroup = new List<DomainUserInfo> ();
            try
            {
                foreach (var projectGroup in projectGroups)
                {
                    var domainUsersOfProjectGroup = GetDomainUsersByGroupNameOrLDAPPath (disabledPerGroup, projectGroup, foundUsersCache);
                    if (domainUsersOfProjectGroup != null && domainUsersOfProjectGroup.Any ())
                    {
                        // Build a master list of disabled users
                        if (disabledPerGroup.Any ())
                        {
                            // Only entries not already present by DomainUserInfo's equality are
                            // copied, which keeps disabledUsersCache free of repeats when this
                            // shared list is copied again for later groups.
                            disabledUsersCache.AddRange (disabledPerGroup.Where (du => !disabledUsersCache.Contains (du)));
                        }
                        // Only groups with at least one enabled user get an entry. A repeated
                        // ProjectGroup key would make Add throw, which the catch turns into a null
                        // result.
                        output.Add (projectGroup, domainUsersOfProjectGroup);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error (ex.Message, ex);
                return null;
            }

            // Callers get null both when no group had users and when an error occurred, never an
            // empty dictionary.
            if (!output.Any ()) return null;
            return output;
        }

        /// <summary>
        /// Looks up a project group's users by its LDAPPath when one is set, otherwise by its Name.
        /// It returns the enabled ones and appends the disabled ones to disabledUsers. It returns
        /// an empty sequence when nothing was found and null on an exception.
        /// </summary>
        private static IEnumerable<DomainUserInfo> GetDomainUsersByGroupNameOrLDAPPath (List<DomainUserInfo> disabledUsers, ProjectGroup projectGroup, Dictionary<string, List<DomainUserInfo>> foundUsersCache)
        {
            try
            {
                // A fresh mapping dictionary is built on every call: the defaults first, then any
                // additional mappings added on top.
                var importPropertyMappings = ActiveDirectoryImportHelper.GetDefaultActiveDirectoryImportMappings ();
                ActiveDirectoryImportHelper.AddAdditionalActiveDirectoryImportMappings (importPropertyMappings);
                IEnumerable<DomainUserInfo> adUsers;
                if (!string.IsNullOrEmpty (projectGroup.LDAPPath))
                {
                    adUsers = SearchDomainUsersByLDAPPath (importPropertyMappings, projectGroup.LDAPPath, foundUsersCache);
                }
                else
                {
                    adUsers = SearchDomainUsersByGroupName (importPropertyMappings, projectGroup.Name, foundUsersCache);
                }

                // Covers both a null result (path not found, empty name, search error) and an
                // empty list.
                if (adUsers == null || !adUsers.Any ()) return Enumerable.Empty<DomainUserInfo> ();

                // Where is deferred, so this sequence is re-evaluated over the list each time it
                // is enumerated, including by Except and by the caller.
                var enabledAduser = adUsers.Where (domainUser => !domainUser.Disabled);
                if (enabledAduser != null) disabledUsers.AddRange (adUsers.Except (enabledAduser));

                return enabledAduser;
            }
            catch (Exception ex)
            {
                _logger.Error (ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Searches under an LDAP path for users and member-bearing global groups, expanding the
        /// groups. It returns null for an empty or missing path or an error.
        /// </summary>
        private static List<DomainUserInfo> SearchDomainUsersByLDAPPath (Dictionary<string, string> importPropertyMappings, string lDAPPath, Dictionary<string, List<DomainUserInfo>> foundUsersCache)
        {
            try
            {
                if (string.IsNullOrEmpty (lDAPPath)) { return null; }

                List<DomainUserInfo> foundUsers;
                // A cached list is returned as the same instance, so any change made to it by a
                // caller is seen by later lookups.
                if (foundUsersCache.TryGetValue (lDAPPath, out foundUsers)) {
                    return foundUsers;
                }

                // A path that does not exist is logged and not cached, so it is checked again on
                // the next lookup.
                if (DirectoryEntry.Exists (lDAPPath))
                {
                    var domainUsers = new List<DomainUserInfo> ();
                    var findDomainUserDirectorySearcher = new DirectorySearcher (new DirectoryEntry (lDAPPath));
                    // Matches either global groups with at least one member or user persons. The
                    // OID is the bitwise-AND matching rule, so groupType:…:=2 selects groups whose
                    // groupType has bit 2 set, the global-group flag.
                    findDomainUserDirectorySearcher.Filter = "(|(&(objectCategory=group)(groupType:1.2.840.113556.1.4.803:=2)(member=*))(&(objectCategory=person)(objectClass=user)))";
                    ActiveDirectoryImportHelper.InitAdditionalActiveDirectoryPropertiesToLoad (findDomainUserDirectorySearcher, importPropertyMappings);
                    findDomainUserDirectorySearcher.SearchScope = SearchScope.Subtree;

                    AddFoundADUsers (importPropertyMappings, findDomainUserDirectorySearcher, domainUsers);
                    // The list is cached under its path even when empty, so an empty result is not
                    // searched again.
                    foundUsersCache.Add (lDAPPath, domainUsers);

                    return domainUsers;
                }
                else
                {
                    _logger.WarnFormat ("LDAP-PATH {0} not found.", lDAPPath);
                }
                return null;
            }
            catch (Exception ex)
            {
                _logger.Error (ex);
                return null;
            }
        }

        /// <summary>
        /// Finds global groups with members whose name equals groupName, starting from a
        /// DirectoryEntry with no path, and expands their members into users. Results are cached by
        /// name, including empty ones.
        /// </summary>
        private static List<DomainUserInfo> SearchDomainUsersByGroupName (Dictionary<string, string> importPropertyMappings, string groupName, Dictionary<string, List<DomainUserInfo>> foundUsersCache)
        {
            try
            {
                if (string.IsNullOrEmpty (groupName)) { return null; }

                List<DomainUserInfo> foundUsers;
                if (foundUsersCache.TryGetValue (groupName, out foundUsers)) {
                    return foundUsers;
                }

                var domainUsers = new List<DomainUserInfo> ();

                var findDomainUserDirectorySearcher = new DirectorySearcher (new DirectoryEntry ());
                // The group name is escaped before it is put into the filter, so characters such
                // as parentheses or '*' are matched literally instead of changing the filter's
                // structure.
                var filterString = string.Format ("(&(objectCategory=group)(groupType:1.2.840.113556.1.4.803:=2)(name={0})(member=*))", EscapeLdapFilterValue (groupName));
                findDomainUserDirectorySearcher.Filter = filterString;
                findDomainUserDirectorySearcher.SearchScope = SearchScope.Subtree;
                ActiveDirectoryImportHelper.InitAdditionalActiveDirectoryPropertiesToLoad (findDomainUserDirectorySearcher, importPropertyMappings);
                
                AddFoundADUsers (importPropertyMappings, findDomainUserDirectorySearcher, domainUsers);
                foundUsersCache.Add (groupName, domainUsers);


                return domainUsers;
            }
            catch (Exception ex)
            {
                _logger.Error (ex);
                return null;
            }
        }

        /// <summary>
        /// Escapes the characters that have meaning in an LDAP filter value as a backslash plus two
        /// hex digits. For example, "Sales (EU)*" becomes "Sales \28EU\29\2a". Null or empty input
        /// is returned unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue (string value)
        {
            if (string.IsNullOrEmpty (value)) { return value; }

            var escaped = new StringBuilder (value.Length);
            foreach (char character in value)
            {
                switch (character)
                {
                    case '\\': escaped.Append ("\\5c"); break;
                    case '*': escaped.Append ("\\2a"); break;
                    case '(': escaped.Append ("\\28"); break;
                    case ')': escaped.Append ("\\29"); break;
                    case '\0': escaped.Append ("\\00"); break;
                    default: escaped.Append (character); break;
                }
            }
            return escaped.ToString ();
        }

        /// <summary>
        /// Builds a DomainUserInfo directly from fixed directory attribute names, without the
        /// property mappings. UserLogin comes from translating the SID into an account name rather
        /// than from the NetBIOS name.
        /// </summary>
        public static DomainUserInfo CreateDomainUserInfo (SearchResult userResult) {
            var domainUserInfo = new DomainUserInfo ();

            var distinguishedName = GetValueOfUserProperty (userResult, "distinguishedName");
            if (distinguishedName == null) { return null;}
            domainUserInfo.DistinguishedName = distinguishedName;
            domainUserInfo.SamAccountName = GetValueOfUserProperty (userResult, "samAccountName");
            domainUserInfo.EMail = GetValueOfUserProperty (userResult, "mail");
            domainUserInfo.Initials = GetValueOfUserProperty (userResult, "initials");
            domainUserInfo.Phone = GetValueOfUserProperty (userResult, "telephoneNumber");
            domainUserInfo.Mobile = GetValueOfUserProperty (userResult, "mobile");
            // FullName comes from the "name" attribute and Name from "cn".
            domainUserInfo.FullName = GetValueOfUserProperty (userResult, "name");
            domainUserInfo.Name = GetValueOfUserProperty (userResult, "cn");
            try
            {
                byte [] objectSID = userResult.Properties ["objectSid"]?.OfType<byte[]> ().FirstOrDefault ();
                if (objectSID != null)
                {
                    var sid = new SecurityIdentifier (objectSID, 0);
                    domainUserInfo.SID = sid.ToString ();
                    if (!string.IsNullOrEmpty(domainUserInfo.SID)) {
                        // Translate to NTAccount yields the "DOMAIN\account" form. If translation
                        // throws, the empty catch keeps the SID already set and leaves UserLogin
                        // unset.
                        domainUserInfo.UserLogin = sid.Translate(typeof(NTAccount)).ToString();
                    }
                }
            }
            catch
            {
            }
            // GetDirectoryEntry binds to the result's entry to evaluate the disabled state; this
            // runs outside the try, so a failure here propagates to the caller.
            domainUserInfo.Disabled = DatabaseUserService.IsAccountDisabled (userResult.GetDirectoryEntry ());
            return domainUserInfo;
        }
        /// <summary>
        /// Returns the first string value. A null collection gives an empty string, while a
        /// collection with no string value gives null, and CreateDomainUserInfo relies on that
        /// null.
        /// </summary>
        private static string GetValueOfUserProperty (SearchResult userResult, string flag)
        {
            ResultPropertyValueCollection valueCollection = userResult.Properties [flag];
            return (valueCollection == null) ? string.Empty : (valueCollection.OfType<string> ().FirstOrDefault ());
        }
        private static void AddFoundADUsers (Dictionary<string, string> importPropertyMappings, DirectorySearcher findDomainUserDirectorySearcher, List<DomainUserInfo> domainUsers)
        {
            // Entry point for a fresh search: each top-level search starts with its own
            // case-insensitive set of visited member DNs.
            AddFoundADUsers (importPropertyMappings, findDomainUserDirectorySearcher, domainUsers, new HashSet<string> (StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Runs the searcher and adds every user found, recursing into each member of every matched
        /// group. visitedMembers is shared through the recursion so each member DN is searched at
        /// most once, which also stops groups that contain each other from recursing forever. A
        /// failed FindAll is logged and only skips this level.
        /// </summary>
        private static void AddFoundADUsers (Dictionary<string, string> importPropertyMappings, DirectorySearcher findDomainUserDirectorySearcher, List<DomainUserInfo> domainUsers, HashSet<string> visitedMembers)
        {
            SearchResultCollection searchResults;
            try
            {
                searchResults = findDomainUserDirectorySearcher.FindAll ();
            }
            catch (Exception ex)
            {
                _logger.Error (ex);
                return;
            }

            if (searchResults == null) { return; }
            foreach (SearchResult groupOrUser in searchResults)
            {
                // (&(objectCategory=person)(objectClass=user))
                ResultPropertyValueCollection objectClasses = groupOrUser.Properties ["objectClass"];

                // The user check comes first. A result is treated as a group only when its
                // objectClass does not contain both user and person.
                if (objectClasses.Contains ("user") && objectClasses.Contains ("person"))
                {
                    // Users are de-duplicated by distinguishedName, since the same user can be
                    // reached through several groups.
                    var isAlreadySaved = domainUsers.Any (
                        domainUser => domainUser.DistinguishedName == GetValueOfUserProperty (groupOrUser, "distinguishedName"));
                    if (isAlreadySaved) { continue; }

                    // CreateDomainUserInfo returns null when the result has no distinguishedName
                    // value. Such a result is not added to the list.
                    var newDomainUserInfo = CreateDomainUserInfo(groupOrUser);
                    if (newDomainUserInfo != null) domainUsers.Add (newDomainUserInfo);
                }

                // (&(objectCategory=group)(groupType:1.2.840.113556.1.4.803:=2))
                else if (objectClasses.Contains ("group"))
                {
                    ResultPropertyValueCollection valueCollection = groupOrUser.Properties ["member"];
                    if (valueCollection == null) { return; }
                    foreach (var member in valueCollection)
                    {
                        var memberStr = (string) member;
                        if (memberStr == null) continue;
                        // HashSet.Add returns false for a DN already seen at any recursion depth,
                        // case-insensitively, and that member is skipped.
                        if (!visitedMembers.Add (memberStr)) continue;
                        if (domainUsers.Select (name => name.Name).Contains (memberStr)) continue;
                        
                        // Each member DN becomes the root of its own subtree search with the same
                        // group-or-user filter, so a member user matches itself and a member group
                        // is expanded one level deeper.
                        var findDomainUserDirectorySearcher2 = new DirectorySearcher (new DirectoryEntry (string.Format ("LDAP://{0}", memberStr)));
                        findDomainUserDirectorySearcher2.Filter = "(|(&(objectCategory=group)(groupType:1.2.840.113556.1.4.803:=2)(member=*))(&(objectCategory=person)(objectClass=user)))";
                        ActiveDirectoryImportHelper.InitAdditionalActiveDirectoryPropertiesToLoad (findDomainUserDirectorySearcher2, importPropertyMappings);
                        findDomainUserDirectorySearcher2.SearchScope = SearchScope.Subtree;
                        AddFoundADUsers (importPropertyMappings, findDomainUserDirectorySearcher2, domainUsers, visitedMembers);
                    }
                }
            }
        }

        #endregion

        #region ConvertDomainUsersToProjectUsers()
        /// <summary>
        /// Method to change list of DomainUsers(SearchResult) to ProjectUsers
        /// </summary>
        /// <param name="projectUsers"></param>
        /// <param name="groupsWithDomainUsers"></param>
        /// <returns></returns>
        public static Dictionary<ProjectGroup, IEnumerable<ProjectUser>> ConvertDomainUsersToProjectUsers (List<ProjectUser> projectUsers,
        Dictionary<ProjectGroup, IEnumerable<DomainUserInfo>> groupsWithDomainUsers)
        {
            // Returned empty, not null, when there are no project users at all.
            var output = new Dictionary<ProjectGroup, IEnumerable<ProjectUser>> ();
            // No existing users
            if (!projectUsers.Any ()) { return output; }
            try
            {
                foreach (var projectGroupToUserPrincipals in groupsWithDomainUsers)
                {
                    var projectGroupAssignedUsers = new List<ProjectUser> ();
                    // Project users that already belong to this group, matched by group Id.
                    var existingProjectGroupMembers = projectUsers.Where (pu => pu.MemberOfGroup.Count (pg => pg.ProjectGroup.Id == projectGroupToUserPrincipals.Key.Id) > 0);
                    // Despite its name, this holds the project users not yet in the group, who are
                    // the candidates for adding.
                    var projectGroupsWithoutExistingUsers = projectUsers.Except (existingProjectGroupMembers);
                    if (projectGroupToUserPrincipals.Value != null && projectGroupToUserPrincipals.Value.Any ())
                    {

                        // A candidate is added when some enabled domain user of the group has the
                        // same FullName as the candidate's database user, compared exactly. For
                        // example, with user A already in group 7 and user B not, and B's full
                        // name among group 7's domain users, the output maps group 7 to [B].
                        projectGroupAssignedUsers.AddRange (projectGroupsWithoutExistingUsers.Where (pu => projectGroupToUserPrincipals.Value.FirstOrDefault (du => du.FullName == pu.User.DatabaseUser.FullName) != null));
                        if (projectGroupAssignedUsers.Any ())
                        {
                            output.Add (projectGroupToUserPrincipals.Key, projectGroupAssignedUsers);
                        }
                    }
                }
                return output;
            }
            catch (Exception ex)
            {
                _logger.Error (ex.Message, ex);
                // The original exception is only logged. Callers receive a plain Exception
                // carrying this fixed message string.
                throw new Exception ("_MESSAGE_|UserService_Exception_GetAllProjectGroupsWithMembersToAdd");
            }
        }
        #endregion
    }
}
