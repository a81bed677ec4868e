/*
 * Records one database user's standing in an organization: the parent organization's hierarchical
 * id, an admin flag and the AccessKind read for that organization. All values are set once in the
 * constructor and cannot be changed afterwards.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope
{
    /// <summary>
    /// Keep user support organization specific infos
    /// </summary>
    internal class OrganizationUserInfo
    {
        /// <summary>
        /// The arguments are stored without any checks, so a null or empty hierarchical id is
        /// accepted as it is.
        /// </summary>
        public OrganizationUserInfo(string parentOrganizationHid, long databaseUserId, bool isAdmin, AccessKind rightsInOrganization)
        {
            ParentOrganizationHid = parentOrganizationHid;
            DatabaseUserId = databaseUserId;
            IsAdmin = isAdmin;
            RightInOrganization = rightsInOrganization;
        }

        public long DatabaseUserId { get; private set; }
        public bool IsAdmin { get; private set; }
        public string ParentOrganizationHid { get; private set; }
        /// <summary>
        /// Rights that fetched from the database directly
        /// </summary>
        public AccessKind RightInOrganization { get; private set; }
    }
}
