/*
 * Produces the sorted and filtered item view for the tree grid of the query hierarchy selection
 * dialogs. It takes the composite item list and a view model, and finds the enclosing hierarchy
 * dialog model or properties dialog model. It then sorts the list through
 * TreeViewItemsSortConverter and attaches a filter whose rules depend on which dialog was found.
 */
using System;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    public class SelectQueryHierarchyTreeGridItemsConverter : IMultiValueConverter
    {
        /// <summary>
        /// (singleton instance)
        /// </summary>
        public static readonly SelectQueryHierarchyTreeGridItemsConverter Instance = new SelectQueryHierarchyTreeGridItemsConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any invalid input returns Binding.DoNothing, which leaves the target's current value
            // in place instead of clearing it.
            if (values.Length != 2)
            {
                return Binding.DoNothing;
            }

            var compositeList = values[0] as ObservableCompositeList;
            if (compositeList == null)
            {
                return Binding.DoNothing;
            }

            var viewModel = values[1] as ViewModel;
            if (viewModel == null)
            {
                return Binding.DoNothing;
            }

            var selectHierarchyDialogModel = viewModel.GetThisOrParentViewModelOfType<SelectQueryHierarchyDialogModel>();
            var selectPropertiesDialogModel = viewModel.GetThisOrParentViewModelOfType<SelectQueryHierarchyPropertiesDialogModel>();

            if (selectHierarchyDialogModel == null && selectPropertiesDialogModel == null)
            {
                return Binding.DoNothing;
            }

            // The sort converter gets DialogSortPosition|Name as its parameter; a result that is
            // not a ListCollectionView stops the conversion.
            var sorted = TreeViewItemsSortConverter.Instance.Convert(compositeList, targetType, "DialogSortPosition|Name", culture) as ListCollectionView;

            if (sorted == null)
            {
                return Binding.DoNothing;
            }

            // The closure captures both dialog models as found at this point. Items pass when they
            // are the top-most entity of either dialog; property items pass only inside a
            // properties dialog; single entities always pass. Multiple entities pass in a
            // hierarchy dialog, or in a properties dialog marked as a select-filter-property
            // dialog, and are hidden in any other properties dialog. Items of other types are
            // rejected.
            sorted.Filter = item =>
            {
                if (selectHierarchyDialogModel != null && item == selectHierarchyDialogModel.TopMostEntity)
                {
                    return true;
                }

                if (selectPropertiesDialogModel != null && item == selectPropertiesDialogModel.TopMostEntity)
                {
                    return true;
                }

                if (selectPropertiesDialogModel != null && item is SelectQueryHierarchyPropertyViewModel)
                {
                    return true;
                }
                
                if (item is SelectQueryHierarchyEntityViewModel && !((SelectQueryHierarchyEntityViewModel)item).IsMultiple)
                {
                    return true;
                }

                if (selectHierarchyDialogModel != null && item is SelectQueryHierarchyEntityViewModel && ((SelectQueryHierarchyEntityViewModel)item).IsMultiple)
                {
                    return true;
                }

                if (selectPropertiesDialogModel != null && selectPropertiesDialogModel.IsSelectFilterPropertyDialog && item is SelectQueryHierarchyEntityViewModel && ((SelectQueryHierarchyEntityViewModel)item).IsMultiple)
                {
                    return true;
                }

                return false;
            };

            return sorted;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
