using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults
{
    /// <summary>
    /// This records which element ids have children that load lazily for its query. The id set is
    /// created on the first add.
    /// </summary>
    public class LazyTreeQuerySqlResult
    {
        #region Ctor

        public LazyTreeQuerySqlResult(TreeQuery query)
        {
            TreeQuery = query;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the tree query.
        /// </summary>
        public TreeQuery TreeQuery { get; private set; }

        /// <summary>
        /// Gets the ids of elements with lazy load children.
        /// </summary>
        private List<string> _idsOfElementsWithLazyLoadChildren { get; set; }

        #endregion

        /// <summary>
        /// Adds the ids of elements with lazy load children.
        /// </summary>
        /// <param name="elementIds">The element ids.</param>
        public void AddIdsOfElementsWithLazyLoadChildren(IList elementIds)
        {

            if (_idsOfElementsWithLazyLoadChildren == null)
            {
                _idsOfElementsWithLazyLoadChildren = new List<string>();
            }
            foreach (var elementId in elementIds)
            {
                // Ids are kept as strings with duplicates removed, so a lookup must pass the same
                // ToString form.
                if (!_idsOfElementsWithLazyLoadChildren.Contains(elementId.ToString()))
                {
                    _idsOfElementsWithLazyLoadChildren.Add(elementId.ToString());
                }
            }
        }

        /// <summary>
        /// Returns true, if has lazy load children.
        /// </summary>
        /// <param name="id">The id.</param>
        public bool HasLazyLoadChildren(string id)
        {
            // Before any ids are added the list is null, and the check answers false.
            return (_idsOfElementsWithLazyLoadChildren != null && _idsOfElementsWithLazyLoadChildren.Contains(id));
        }
    }
}
