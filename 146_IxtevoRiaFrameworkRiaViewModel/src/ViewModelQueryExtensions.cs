/*
 * Tests whether a view model and another view model or view data stand for the same query. Both
 * QueryId and DynamicQueryContextEntityId must match, ignoring versions, and a null argument gives
 * false. Both overloads apply the same rule.
 */
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    public static class ViewModelQueryExtensions
    {
        public static bool IsSameQuery(ViewModel contextViewModel, ViewData viewDataToCompare)
        {
            if (contextViewModel == null || viewDataToCompare == null) return false;

            // The query ids must match first; the dynamic context ids decide the result only after
            // that.
            if (!EntityId.AreEqualIgnoreVersion(contextViewModel.QueryId, viewDataToCompare.QueryId)) return false;
            return EntityId.AreEqualIgnoreVersion(contextViewModel.DynamicQueryContextEntityId, viewDataToCompare.DynamicQueryContextEntityId);
        }

        public static bool IsSameQuery(ViewModel contextViewModel, ViewModel viewModelToCompare)
        {
            if (contextViewModel == null || viewModelToCompare == null) return false;

            if (!EntityId.AreEqualIgnoreVersion(contextViewModel.QueryId, viewModelToCompare.QueryId)) return false;
            return EntityId.AreEqualIgnoreVersion(contextViewModel.DynamicQueryContextEntityId, viewModelToCompare.DynamicQueryContextEntityId);
        }
    }
}
