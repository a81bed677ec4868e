/*
 * Wraps a group of ElementWithRight entries that share one hierarchical key and sorts them by
 * which id each entry has set. Nodes can also be built from a key and a list of child nodes, which
 * forms a tree. Such tree nodes hold no entries of their own, so their getters return null or an
 * empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope
{
    internal class HierarchicalElementWithAccessKind
    {
        private string _hierarchicalKey;
        private IGrouping<string, ElementWithRight> _elementAccessInfo;
        private IList<HierarchicalElementWithAccessKind> _subElementsWithRights = new List<HierarchicalElementWithAccessKind>();

        /// <summary>
        /// A null grouping gives an empty key and a node whose getters return null or empty. The
        /// child list starts empty.
        /// </summary>
        public HierarchicalElementWithAccessKind(IGrouping<string, ElementWithRight> contextRightInfo)
        {
            _hierarchicalKey = contextRightInfo == null ? string.Empty : contextRightInfo.Key;
            _elementAccessInfo = contextRightInfo;
        }

        /// <summary>
        /// The list is stored by reference, so later changes the caller makes to it show through
        /// SubElementsWithRights.
        /// </summary>
        public HierarchicalElementWithAccessKind(string hierarchicalKey, IList<HierarchicalElementWithAccessKind> subElementsWithRights)
        {
            _hierarchicalKey = hierarchicalKey;
            _subElementsWithRights = subElementsWithRights;
        }

        public IList<HierarchicalElementWithAccessKind> SubElementsWithRights
        {
            get { return _subElementsWithRights; }
            private set { _subElementsWithRights = value; }
        }

        public string HierarchicalKey
        {
            get { return _hierarchicalKey; }
        }

        /// <summary>
        /// Returns the first entry with none of the three ids set. If there are several such
        /// entries, the later ones are ignored.
        /// </summary>
        public ElementWithRight GetAllUserRights()
        {
            if (_elementAccessInfo != null)
            {
                return _elementAccessInfo.FirstOrDefault(eha => !eha.ProjectGroupId.HasValue && !eha.ProjectUserId.HasValue && !eha.UserId.HasValue);
            }
            return null;
        }

        /// <summary>
        /// Where is deferred, so the grouping is filtered again each time the result is enumerated.
        /// An entry with more than one id set also appears in the other filters.
        /// </summary>
        public IEnumerable<ElementWithRight> GetProjectUserRights()
        {
            if (_elementAccessInfo != null)
            {
                return _elementAccessInfo.Where(eha => eha.ProjectUserId.HasValue);
            }
            return new List<ElementWithRight>();
        }

        public IEnumerable<ElementWithRight> GetProjectGroupRights()
        {
            if (_elementAccessInfo != null)
            {
                return _elementAccessInfo.Where(eha => eha.ProjectGroupId.HasValue);
            }
            return new List<ElementWithRight>();
        }

        public IEnumerable<ElementWithRight> GetUserRights()
        {
            if (_elementAccessInfo != null)
            {
                return _elementAccessInfo.Where(eha => eha.UserId.HasValue);
            }
            return new List<ElementWithRight>();
        }
    }
}
