/*
 * Hands a tree grid a sorted view of its items, but only when the grid sits inside the
 * select-context-element-property dialog. The MultiBinding must supply the ObservableCompositeList
 * of items first and a ViewModel second. The view model, or one of its parents, must be a
 * SelectContextElementPropertyDialogModel. Sorting is delegated to TreeViewItemsSortConverter, and
 * its ListCollectionView is returned. Every failed check returns Binding.DoNothing, which keeps
 * the target's current value.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    public class SelectContextElementPropertyDialogTreeGridItemsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Order matters: index 0 is read as the items and index 1 as the view model, and any
            // other count of bindings is rejected.
            if (values.Length != 2)
            {
                return Binding.DoNothing;
            }

            ObservableCompositeList? items = values[0] as ObservableCompositeList;
            if (items is null)
            {
                return Binding.DoNothing;
            }

            ViewModel? viewModel = values[1] as ViewModel;
            if (viewModel is null)
            {
                return Binding.DoNothing;
            }

            // Check if it's the dialog?
            if (viewModel.GetThisOrParentViewModelOfType<SelectContextElementPropertyDialogModel>() is null)
            {
                return Binding.DoNothing;
            }

            // The parameter string goes unchanged to the shared sort converter; any result other
            // than a ListCollectionView, including null, counts as failure.
            if(TreeViewItemsSortConverter.Instance.Convert(items, targetType, "DialogSortPosition|Name", culture) is not ListCollectionView treeViewItems)
            {
                return Binding.DoNothing;
            }

            return treeViewItems;
        }

        public object?[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static readonly SelectContextElementPropertyDialogTreeGridItemsConverter Instance = new SelectContextElementPropertyDialogTreeGridItemsConverter();
    }
}
