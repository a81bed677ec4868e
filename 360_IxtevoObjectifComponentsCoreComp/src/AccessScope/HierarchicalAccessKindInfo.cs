/*
 * Holds the rights for one element in three parts: one optional entry for all users, and per-user
 * and per-group entries keyed by id. Both dictionaries exist from construction and callers fill
 * them in place.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope
{
    internal class HierarchicalAccessKindInfo
    {
        private ElementWithRight allUsersRight;
        private IDictionary<long, ElementWithRight> userRights = new Dictionary<long, ElementWithRight>();
        private IDictionary<long, ElementWithRight> groupRights = new Dictionary<long, ElementWithRight>();
        /// <summary>
        /// This is null until it is set, while the two dictionaries below are never null.
        /// </summary>
        public ElementWithRight AllUsersRight
        {
            get { return allUsersRight; }
            set { allUsersRight = value; }
        }
        public IDictionary<long, ElementWithRight> UserRights
        {
            get { return userRights; }
        }
        public IDictionary<long, ElementWithRight> GroupRights
        {
            get { return groupRights; }
        }
    }
}
