using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    public partial class ViewModel
    {
        /// <summary>
        /// Two query results are the same query when query and dynamic query context match.
        /// </summary>
        public bool IsSameQuery(ViewData viewData)
        {
            return viewData != null && Equals(QueryId, viewData.QueryId) && Equals(DynamicQueryContextEntityId, viewData.DynamicQueryContextEntityId);
        }

        /// <summary>
        /// A new, empty view data of the type this view model is declared for (ViewModelAttribute);
        /// null when that type is not a TViewData.
        /// </summary>
        protected virtual TViewData CreateViewData<TViewData>() where TViewData : ViewData
        {
            var viewDataType = ViewModelAttribute.GetFromType(GetType())?.ViewDataType;
            if (viewDataType == null || !typeof(TViewData).IsAssignableFrom(viewDataType))
                return null;
            return (TViewData)System.Activator.CreateInstance(viewDataType);
        }

        public bool IsSameQuery(ViewModel viewModel)
        {
            return viewModel != null && Equals(QueryId, viewModel.QueryId) && Equals(DynamicQueryContextEntityId, viewModel.DynamicQueryContextEntityId);
        }
    }
}
