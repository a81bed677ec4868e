namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The counts of the children of one element, by child role and, for the children that
    /// extensions add, by extension point and view data type. A view-data service that is asked
    /// at depth 0 sends these counts instead of the children (see LazyViewDataCollection); a role
    /// without a count has to be loaded.
    /// </summary>
    public class ChildCounts
    {
        private readonly Dictionary<string, long> _countByRoleName = new Dictionary<string, long>();

        private readonly Dictionary<string, Dictionary<string, long>> _countByExtensionPointName = new Dictionary<string, Dictionary<string, long>>();

        /// <summary>
        /// The count of the role's children, or null when it was not counted.
        /// </summary>
        public long? GetChildCount(string roleName)
        {
            long count;
            return roleName != null && _countByRoleName.TryGetValue(roleName, out count) ? count : null;
        }

        /// <summary>
        /// The counts of the extension point's children by view data type, or null when they were
        /// not counted.
        /// </summary>
        public Dictionary<string, long> GetExtensionChildrenCounts(string extensionPointName)
        {
            Dictionary<string, long> counts;
            return extensionPointName != null && _countByExtensionPointName.TryGetValue(extensionPointName, out counts) ? new Dictionary<string, long>(counts) : null;
        }

        public void SetChildCountForRoleName(string roleName, long count)
        {
            _countByRoleName[roleName] = count;
        }

        public void AddChildCountForRoleName(string roleName, long count)
        {
            long current;
            _countByRoleName.TryGetValue(roleName, out current);
            _countByRoleName[roleName] = current + count;
        }

        public void SetChildCountForExtensionPointName(string extensionPointName, string viewDataTypeFullName, long count)
        {
            GetExtensionPoint(extensionPointName)[viewDataTypeFullName] = count;
        }

        public void AddChildCountForExtensionPointName(string extensionPointName, string viewDataTypeFullName, long count)
        {
            var counts = GetExtensionPoint(extensionPointName);
            long current;
            counts.TryGetValue(viewDataTypeFullName, out current);
            counts[viewDataTypeFullName] = current + count;
        }

        public ChildCounts Clone()
        {
            var clone = new ChildCounts();
            foreach (var roleCount in _countByRoleName)
            {
                clone._countByRoleName.Add(roleCount.Key, roleCount.Value);
            }
            foreach (var extensionPoint in _countByExtensionPointName)
            {
                clone._countByExtensionPointName.Add(extensionPoint.Key, new Dictionary<string, long>(extensionPoint.Value));
            }
            return clone;
        }

        private Dictionary<string, long> GetExtensionPoint(string extensionPointName)
        {
            Dictionary<string, long> counts;
            if (!_countByExtensionPointName.TryGetValue(extensionPointName, out counts))
            {
                counts = new Dictionary<string, long>();
                _countByExtensionPointName.Add(extensionPointName, counts);
            }
            return counts;
        }
    }

    /// <summary>
    /// The child counts of each child of an element, by the child's id (EntityId.Id).
    /// </summary>
    public class GrandChildCounts
    {
        private readonly Dictionary<string, ChildCounts> _childCountsById = new Dictionary<string, ChildCounts>();

        public void Add(string childId, ChildCounts childCounts)
        {
            _childCountsById[childId] = childCounts;
        }

        public bool TryGetChildCount(string childId, out ChildCounts childCounts)
        {
            childCounts = null;
            return childId != null && _childCountsById.TryGetValue(childId, out childCounts);
        }

        /// <summary>
        /// Takes the other counts over; a child in both keeps the other's counts.
        /// </summary>
        public void Merge(GrandChildCounts other)
        {
            if (other == null)
            {
                return;
            }
            foreach (var entry in other._childCountsById)
            {
                _childCountsById[entry.Key] = entry.Value;
            }
        }
    }

    /// <summary>
    /// Which children (by role) and extension children (by extension point) a view data type
    /// shows, with the entity and view data type of each; the counting of grandchildren follows
    /// it.
    /// </summary>
    public class ViewDataChildEntityInformation
    {
        public ViewDataChildEntityInformation(Type viewDataType, Type entityType)
        {
            this.ViewDataType = viewDataType;
            this.EntityType = entityType;
            this.Children = new Dictionary<string, ViewDataChildEntityInformation>();
            this.ExtensionChildren = new Dictionary<string, List<ViewDataChildEntityInformation>>();
        }

        public Type ViewDataType { get; private set; }

        public Type EntityType { get; private set; }

        public Dictionary<string, ViewDataChildEntityInformation> Children { get; private set; }

        public Dictionary<string, List<ViewDataChildEntityInformation>> ExtensionChildren { get; private set; }
    }
}
