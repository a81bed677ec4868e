namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Converter to get the matching icon the given view model represents.
    /// The converter is built to use viewmodels without knowing their type.
    /// This means viewModelType is extremly dynamic, liues the way we do not know which stereotype hierarchy attribute
    /// is added by the developer, we search all possibilities via reflection.
    /// </summary>
    public class ViewModelToCachedStereoTypeConverter : IValueConverter, IMultiValueConverter
    {
        /// <summary>
        /// The convert method searches for all stereotype hierarchy type attribues fulfilling two conditions.
        /// First: they have to exist.
        /// Second: They have to be found within the viewModel properties (they are defined per type).
        /// <remarks>
        /// With this combination, every viewModel type is mapped to its stereotype.
        /// The order is defined via previous possibleAttributes and has following meaning: 
        /// If an earlier attribute is not set, because more specific viewModel can overwrite the default, it will continue with the next attributes
        /// </remarks>
        /// The found attribute is returned as cached stereotype.
        /// </summary>
        public static ViewModelToCachedStereoTypeConverter Instance = new ViewModelToCachedStereoTypeConverter();

        /// <summary>
        /// All Stereotype attibutes.
        /// </summary>
        private static readonly IList<string> possibleAttributes = new List<string>
        {
            "StereoTypeHierarchy",
            "ActivityStereoTypeHierarchy",
            "ContextStereoTypeHierarchy",
            "ClientElementStereoTypeHierarchy",
            "DiagramStereoTypeHierarchy",
            "ElementStereotypeHierarchy",
            "GoalStereoTypeHierarchy",
            "ProjectStereoTypeHierarchy",
            "RequirementStereoTypeHierarchy",
            "StakeholderStereoTypeHierarchy",
            "ServerElementStereoTypeHierarchy",
            "TargetUseCaseStereoTypeHierarchy",
            "TargetElementStereoTypeHierarchy",
            "TargetGoalStereoTypeHierarchy",
            "TestCaseStereoTypeHierarchy",
            "UseCaseStereoTypeHierarchy",
            "ValueStreamProjectStereoTypeHierarchy"
        };

        /// <summary>
        /// An explicit hierarchy parameter takes precedence over any reflection on the bound value.
        /// </summary>
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            string stereoTypeHierarchy = parameter as string;
            if (!string.IsNullOrEmpty(stereoTypeHierarchy))
            {
                return StereoTypeCacheHelper.GetCachedStereoType(stereoTypeHierarchy);
            }

            ViewModel viewModel = value as ViewModel;
            ViewData viewData = null;

            if (viewModel == null)
            {
                viewData = value as ViewData;

                if (viewData == null)
                {
                    // UnsetValue lets the binding fall back to its FallbackValue or default.
                    return DependencyProperty.UnsetValue;
                }
            }

            // The first property in list order that yields a non-empty string wins, so the list
            // order is the priority order; moving a name changes which stereotype a view model
            // gets.
            foreach (string possibleAttribute in possibleAttributes)
            {
                stereoTypeHierarchy = viewModel != null ? 
                                          ReceiveStereotypeHierarchy(viewModel, possibleAttribute) : 
                                          ReceiveStereotypeHierarchy(viewData, possibleAttribute);

                // If attribute was found, stop doing more.
                if (!string.IsNullOrEmpty(stereoTypeHierarchy))
                {
                    break;
                }
            }

            // If no property matched, the helper is called with null or empty.
            return StereoTypeCacheHelper.GetCachedStereoType(stereoTypeHierarchy);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Tries to find the value of a property with the given attributes name, therefore using reflection
        /// </summary>
        /// <param name="viewModel"> The current viewModel.</param>
        /// <param name="stereotypeAttribute"> The stereotype attribute we are looking for.</param>
        private string ReceiveStereotypeHierarchy(ViewModel viewModel, string stereotypeAttribute)
        {
            // GetProperty looks up public instance and static members by exact, case-sensitive
            // name; an ambiguous match throws.
            PropertyInfo stereoTypeHierarchyAttribute = viewModel.GetType().GetProperty(stereotypeAttribute);
            if (stereoTypeHierarchyAttribute == null)
            {
                return null;
            }

            // A property of a non-string type gives null and the search moves on.
            return stereoTypeHierarchyAttribute.GetValue(viewModel, null) as string;
        }

        /// <summary>
        /// Tries to find the value of a property with the given attributes name, therefore using reflection
        /// </summary>
        /// <param name="viewData"> The current viewData.</param>
        /// <param name="stereotypeAttribute"> The stereotype attribute we are looking for.</param>
        private string ReceiveStereotypeHierarchy(ViewData viewData, string stereotypeAttribute)
        {
            PropertyInfo stereoTypeHierarchyAttribute = viewData.GetType().GetProperty(stereotypeAttribute);
            if (stereoTypeHierarchyAttribute == null)
            {
                return null;
            }

            return stereoTypeHierarchyAttribute.GetValue(viewData, null) as string;
        }

        /// <summary>
        /// Only the first binding value is used; the others just trigger reconversion. An empty
        /// array throws.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Convert(values[0], targetType, parameter, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
