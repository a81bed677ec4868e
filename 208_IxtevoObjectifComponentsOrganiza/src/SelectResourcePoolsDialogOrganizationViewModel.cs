using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    /// <summary>View model for SelectResourcePoolsDialogOrganizationViewData</summary>
    public partial class SelectResourcePoolsDialogOrganizationViewModel
    {
        #region OwnSubElements

        /// <summary>
        /// Filter predicate for sub elements
        /// Filters out organizations without any resource pool in the hierarchy
        /// </summary>
        public System.Predicate<object> SubElementsFilterPredicate
        {
            get
            {
                // A new delegate is built on every read, so a binding that compares predicates by
                // reference sees a different instance each time.
                return new System.Predicate<object>( IsSubElementVisible );
            }
        }

        /// <summary>
        /// Items that are not organization view models, such as resource pools, always pass the
        /// filter; an organization passes only when its subtree holds at least one resource pool.
        /// </summary>
        private bool IsSubElementVisible( object obj )
        {
            return !( obj is SelectResourcePoolsDialogOrganizationViewModel organization ) || SelectResourcePoolsDialogModel.HasResourcePoolsInHierarchy( organization );
        }

        #endregion OwnSubElements
    }
}
