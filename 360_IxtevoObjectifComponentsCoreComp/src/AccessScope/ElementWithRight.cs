using System;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope
{
    /// <summary>
    /// Holds access right information for elements.
    /// Used to handle the difference between parent and child rights.
    /// </summary>
    internal class ElementWithRight
    {
        /// <summary>
        /// The id is hierarchical --> Format:  EXT_HID/INT_HID (see: e.g. Project.ExtHid)
        /// </summary>
        public string HierarchicalOwnerId { get; set; }
        public AccessKind ElementHierarchyAccessKind { get; set; }
        /// <summary>
        /// When UserId, ProjectGroupId and ProjectUserId are all null, the row applies to all
        /// users; GetAllUserRights picks such rows by exactly that test.
        /// </summary>
        public Nullable<long> UserId { get; set; }
        public Nullable<long> ProjectGroupId { get; set; }
        public Nullable<long> ProjectUserId { get; set; }
    }
}
