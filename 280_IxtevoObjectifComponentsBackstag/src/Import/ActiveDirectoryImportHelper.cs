/*
 * Maps application user properties to Active Directory attribute names and reads those attributes
 * for a user. GetMappedActiveDirectoryProperty resolves a name: the caller's mapping wins,
 * otherwise the built-in defaults apply. GetUserPropertyFromActiveDirectory uses that result to
 * pick a UserPrincipal property or a raw DirectoryEntry attribute.
 * InitAdditionalActiveDirectoryPropertiesToLoad makes a DirectorySearcher fetch the default and
 * mapped attributes. AddAdditionalActiveDirectoryImportMappings fills in identity-related mappings
 * without overwriting the caller's entries.
 */
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Import
{
    public static class ActiveDirectoryImportHelper
    {
        #region Methods

        #region Public

        /// <summary>
        /// Builds a new dictionary on each call, so a caller may change the result without
        /// affecting later calls. Keys use the default case-sensitive comparer, so "Email" would
        /// not match "EMail".
        /// </summary>
        public static Dictionary<string, string> GetDefaultActiveDirectoryImportMappings()
        {
            return new Dictionary<string, string>
            {
                { "FullName", "name" },
                { "Initials", "initials" },
                { "EMail", "mail" },
                { "Phone", "telephoneNumber" },
                { "Mobile", "mobile" }
            };
        }

        public static void InitAdditionalActiveDirectoryPropertiesToLoad(DirectorySearcher dirSearcher, Dictionary<string, string> importPropertyMappings)
        {
            // The five default attributes are requested whatever the mappings say. Each Contains
            // check keeps an identically spelled attribute from being listed twice.
            if(!dirSearcher.PropertiesToLoad.Contains("name"))
            {
                dirSearcher.PropertiesToLoad.Add("name");
            }

            if(!dirSearcher.PropertiesToLoad.Contains("initials"))
            {
                dirSearcher.PropertiesToLoad.Add("initials");
            }

            if(!dirSearcher.PropertiesToLoad.Contains("mail"))
            {
                dirSearcher.PropertiesToLoad.Add("mail");
            }

            if(!dirSearcher.PropertiesToLoad.Contains("telephoneNumber"))
            {
                dirSearcher.PropertiesToLoad.Add("telephoneNumber");
            }

            if(!dirSearcher.PropertiesToLoad.Contains("mobile"))
            {
                dirSearcher.PropertiesToLoad.Add("mobile");
            }

            // Adds every non-blank mapped attribute name as well. importPropertyMappings must not
            // be null here, unlike in GetMappedActiveDirectoryProperty.
            foreach(KeyValuePair<string, string> importPropertyMapping in importPropertyMappings)
            {
                string mappedActiveDirectoryProperty = importPropertyMapping.Value;
                if(!string.IsNullOrWhiteSpace(mappedActiveDirectoryProperty) && !dirSearcher.PropertiesToLoad.Contains(mappedActiveDirectoryProperty))
                {
                    dirSearcher.PropertiesToLoad.Add(mappedActiveDirectoryProperty);
                }
            }
        }

        /// <summary>
        /// Returns null when no attribute is mapped, when the underlying object is not a
        /// DirectoryEntry, or when the attribute has no value. Example: "Phone" with no caller
        /// mapping resolves to "telephoneNumber" and is read from the DirectoryEntry.
        /// </summary>
        public static string GetUserPropertyFromActiveDirectory(UserPrincipal userPrincipal, string userPropertyName, Dictionary<string, string> importPropertyMappings)
        {
            string activeDirectoryPropertyName = GetMappedActiveDirectoryProperty(userPropertyName, importPropertyMappings);
            if(string.IsNullOrWhiteSpace(activeDirectoryPropertyName))
            {
                return null;
            }

            // nameof gives "Name" and the comparison ignores case. So the default FullName mapping
            // "name" is served from UserPrincipal.Name, not from the raw attribute.
            if(string.Equals(activeDirectoryPropertyName, nameof(userPrincipal.Name), System.StringComparison.InvariantCultureIgnoreCase))
            {
                return userPrincipal.Name;
            }

            // Either "EmailAddress" or the default "mail" is answered from
            // UserPrincipal.EmailAddress.
            if(string.Equals(activeDirectoryPropertyName, nameof(userPrincipal.EmailAddress), System.StringComparison.InvariantCultureIgnoreCase) ||
                string.Equals(activeDirectoryPropertyName, "mail", System.StringComparison.InvariantCultureIgnoreCase))
            {
                return userPrincipal.EmailAddress;
            }

            if(userPrincipal.GetUnderlyingObject() is DirectoryEntry underlying)
            {
                PropertyValueCollection propertyValue = underlying.Properties[activeDirectoryPropertyName];
                // A non-null Value is converted with ToString.
                if(propertyValue != null && propertyValue.Value != null)
                {
                    return propertyValue.Value.ToString();
                }
            }

            return null;
        }

        /// <summary>
        /// Resolution order: the caller's mapping if present and not blank, then the default table,
        /// then null, because TryGetValue sets the out value to null on a miss. Example: "Initials"
        /// mapped to "   " yields "initials", while an unknown name yields null. userPropertyName
        /// must not be null, because Dictionary.TryGetValue throws on a null key.
        /// </summary>
        public static string GetMappedActiveDirectoryProperty(string userPropertyName, Dictionary<string, string> importPropertyMappings)
        {
            string activeDirectoryPropertyName;
            if(importPropertyMappings == null || !importPropertyMappings.TryGetValue(userPropertyName, out activeDirectoryPropertyName) || string.IsNullOrWhiteSpace(activeDirectoryPropertyName))
            {
                GetDefaultActiveDirectoryImportMappings().TryGetValue(userPropertyName, out activeDirectoryPropertyName);
            }

            return activeDirectoryPropertyName;
        }

        /// <summary>
        /// Changes the given dictionary in place. It adds six identity-related mappings only where
        /// the key is absent, so existing caller entries are kept. Key matching follows the
        /// dictionary's own comparer.
        /// </summary>
        public static void AddAdditionalActiveDirectoryImportMappings(Dictionary<string, string> importPropertyMappings)
        {
            if(!importPropertyMappings.ContainsKey("DistinguishedName"))
            {
                importPropertyMappings.Add("DistinguishedName", "distinguishedName");
            }

            if(!importPropertyMappings.ContainsKey("SamAccountName"))
            {
                importPropertyMappings.Add("SamAccountName", "samAccountName");
            }

            if(!importPropertyMappings.ContainsKey("Name"))
            {
                importPropertyMappings.Add("Name", "cn");
            }

            if(!importPropertyMappings.ContainsKey("Member"))
            {
                importPropertyMappings.Add("Member", "member");
            }

            if(!importPropertyMappings.ContainsKey("ObjectClass"))
            {
                importPropertyMappings.Add("ObjectClass", "objectClass");
            }

            if(!importPropertyMappings.ContainsKey("Sid"))
            {
                importPropertyMappings.Add("Sid", "objectSid");
            }
        }

        #endregion

        #endregion
    }
}
