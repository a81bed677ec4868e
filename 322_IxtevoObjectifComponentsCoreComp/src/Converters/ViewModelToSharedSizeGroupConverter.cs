using System;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    /// <summary>
    /// Converts the view model (see parameter "value" of method Convert) to a string which is used as value for property SharedSizeGroup.
    /// </summary>
    public class ViewModelToSharedSizeGroupConverter
        : IValueConverter
    {
        /// <summary>
        /// Nonzero-length initial value, so the null check below never replaces it with a parent
        /// id.
        /// </summary>
        private string _firstViewModelId = "00000000";

        #region Constructors
        public ViewModelToSharedSizeGroupConverter()
        {
        }
        #endregion Constructors

        public static ViewModelToSharedSizeGroupConverter Instance
            = new ViewModelToSharedSizeGroupConverter();

        /// <summary>
        /// Builds a SharedSizeGroup name so that grid columns of sibling views under the same
        /// parent share their widths.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ViewModel vm = null;

            // to comply with GUI profile filtering, conversion is done here -> after check of sub view on filter; getting the ParentViewModel (Groupview) is used to evaluate the filter
            if (value is ViewModel)
            {
                vm = value as ViewModel;
            }

            // A framework element is resolved to its data context, so content filtered by profile
            // still gets its group from the parent view model.
            FrameworkElement content = value as FrameworkElement;
            if (content != null)
                vm = content.DataContext as ViewModel;
            // ende of conversion for profile filter

            if (vm == null || vm.ParentViewModel == null || vm.ParentViewModel.Id == null)
                return Binding.DoNothing;

            if (_firstViewModelId == null && vm.ParentViewModel != null)
            {
                _firstViewModelId = vm.ParentViewModel.Id;
            }

            string stringParameter = parameter as string ?? string.Empty;
            // Top-level parents all share _firstViewModelId; e.g. parent id "A1" with parameter
            // "Lbl" gives "SZG_A1Lbl".
            return String.Format("SZG_{0}{1}", vm.ParentViewModel.ParentViewModel == null ? _firstViewModelId : vm.ParentViewModel.Id, stringParameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
