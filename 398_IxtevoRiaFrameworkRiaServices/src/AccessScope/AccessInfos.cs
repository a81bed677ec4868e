namespace Ixtevo.RiaFramework.RiaServices.AccessScope
{
    using System.Collections.Concurrent;

    using Ixtevo.RiaFramework.RiaAccessScopes;

    /// <summary>
    /// The access kinds one user has to the stereotypes of a context, by stereotype id. A
    /// stereotype without an entry is not restricted.
    /// </summary>
    public class StereoTypeAccessInfo
    {
        /// <summary>
        /// The access where no scope or no entry restricts a stereotype.
        /// </summary>
        public static AccessKind DefaultHierarchyAccessInfo
        {
            get { return AccessKind.All; }
        }

        public StereoTypeAccessInfo(ConcurrentDictionary<string, AccessKind> accessKindById)
        {
            this.AccessKindById = accessKindById ?? new ConcurrentDictionary<string, AccessKind>();
        }

        public ConcurrentDictionary<string, AccessKind> AccessKindById { get; private set; }

        public AccessKind GetStereoTypeAccessKind(string stereoTypeId)
        {
            AccessKind accessKind;
            return stereoTypeId != null && this.AccessKindById.TryGetValue(stereoTypeId, out accessKind) ? accessKind : DefaultHierarchyAccessInfo;
        }
    }

    /// <summary>
    /// The access kinds the states of a lifecycle leave one user in a context, by state id. A
    /// state without an entry is not restricted.
    /// </summary>
    public class StateAccessInfo
    {
        /// <summary>
        /// The access where no scope or no entry restricts a state.
        /// </summary>
        public static AccessKind DefaultStateAccessInfo
        {
            get { return AccessKind.All; }
        }

        public StateAccessInfo()
        {
            this.AccessKindById = new ConcurrentDictionary<string, AccessKind>();
        }

        public ConcurrentDictionary<string, AccessKind> AccessKindById { get; private set; }

        public AccessKind GetStateAccessKind(string stateId)
        {
            AccessKind accessKind;
            return stateId != null && this.AccessKindById.TryGetValue(stateId, out accessKind) ? accessKind : DefaultStateAccessInfo;
        }
    }

    /// <summary>
    /// The access kinds one user has been given in the element hierarchy of a context, by the
    /// hierarchical id of the element they were given on. An element has the access of the
    /// nearest element above it (or itself) that holds an entry.
    /// </summary>
    public class HierarchyAccessInfo
    {
        public HierarchyAccessInfo()
        {
            this.AccessByHierarchicalId = new ConcurrentDictionary<string, AccessKind>();
        }

        public ConcurrentDictionary<string, AccessKind> AccessByHierarchicalId { get; private set; }

        /// <summary>
        /// The entry of the longest hierarchical id that the element's id starts with;
        /// NotDefined when no element above it holds one.
        /// </summary>
        public AccessKind GetAccessKind(string hierarchicalElementId)
        {
            AccessKind accessKind;
            if (string.IsNullOrEmpty(hierarchicalElementId))
            {
                return AccessKind.NotDefined;
            }
            if (this.AccessByHierarchicalId.TryGetValue(hierarchicalElementId, out accessKind))
            {
                return accessKind;
            }
            accessKind = AccessKind.NotDefined;
            int longest = -1;
            foreach (var entry in this.AccessByHierarchicalId)
            {
                if (entry.Key.Length > longest && hierarchicalElementId.StartsWith(entry.Key, System.StringComparison.Ordinal))
                {
                    longest = entry.Key.Length;
                    accessKind = entry.Value;
                }
            }
            return accessKind;
        }
    }
}
