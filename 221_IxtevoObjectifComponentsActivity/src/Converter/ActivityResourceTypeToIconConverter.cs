/*
 * Picks an icon name for a tree-grid row's view model and passes that name to
 * StringToIconConverter.Instance, which turns it into the icon value that is returned. The
 * single-value and multi-value Convert methods share GetTreeGridIconForViewModel. The multi-value
 * form looks only at values[0]. For ActivityResourceProjectUserTreeViewModel, the name depends on
 * which id fields are set, and GetTreeGridIconForActivityResourceViewModel makes that choice.
 * Input that is not a ViewModel, or a ViewModel of a type not listed, yields Binding.DoNothing, so
 * the binding target keeps its current value.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class ActivityResourceTypeToIconConverter : IValueConverter, IMultiValueConverter
    {
        /// <summary>
        /// Shared instance; the converter keeps no per-call state, so one object can serve every
        /// binding.
        /// </summary>
        public static ActivityResourceTypeToIconConverter Instance = new ActivityResourceTypeToIconConverter();

        /// <summary>
        /// Icon keys handed to StringToIconConverter; changing a value changes which icon is looked
        /// up.
        /// </summary>
        private const string ResourceIcon_Unknown = "Unknown";
        private const string ResourceIcon_Role = "Role";
        private const string ResourceIcon_ProjectUser = "ProjectUser";
        private const string ResourceIcon_SystemProject = "SystemProject";
        private const string ResourceIcon_ProjectGroup = "ProjectGroup";
        private const string ResourceIcon_ResourceRequest = "ResourceRequest";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is ViewModel))
            {
                return Binding.DoNothing;
            }

            string treeGridIcon = GetTreeGridIconForViewModel((ViewModel)value);

            if (treeGridIcon == null)
            {
                return Binding.DoNothing;
            }

            return StringToIconConverter.Instance.Convert(treeGridIcon, typeof(string), parameter, culture);
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The empty check guards the values[0] index; any further values are ignored.
            if (values.Count() == 0 || !(values[0] is ViewModel))
            {
                return Binding.DoNothing;
            }

            string treeGridIcon = GetTreeGridIconForViewModel((ViewModel)values[0]);

            if (treeGridIcon == null)
            {
                return Binding.DoNothing;
            }

            return StringToIconConverter.Instance.Convert(treeGridIcon, typeof(string), parameter, culture);
        }

        /// <summary>
        /// Both ConvertBack overloads throw, so bindings using this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();

        private static string GetTreeGridIconForViewModel(ViewModel resourceViewModel)
        {
            // Stays null for any view model type not listed below; both Convert methods turn that
            // null into Binding.DoNothing.
            string treeGridIcon = null;

            if (resourceViewModel is ResourceAssignmentProjectTreeViewModel)
            {
                treeGridIcon = ResourceIcon_SystemProject;
            }
            else if (resourceViewModel is ResourceAssignmentProjectGroupTreeViewModel)
            {
                treeGridIcon = ResourceIcon_ProjectGroup;
            }
            else if (resourceViewModel is ResourceAssignmentProjectUserTreeViewModel)
            {
                treeGridIcon = ResourceIcon_ProjectUser;
            }
            else if (resourceViewModel is ResourceAssignmentResourceRequestTreeViewModel)
            {
                treeGridIcon = ResourceIcon_ResourceRequest;
            }
            else if (resourceViewModel is ActivityResourceProjectUserTreeViewModel)
            {
                treeGridIcon = GetTreeGridIconForActivityResourceViewModel((ActivityResourceProjectUserTreeViewModel)resourceViewModel);
            }

            return treeGridIcon;
        }

        private static string GetTreeGridIconForActivityResourceViewModel(ActivityResourceProjectUserTreeViewModel resourceViewModel)
        {
            // Later checks overwrite earlier ones, so the precedence is ResourceRequestId, then
            // ProjectGroupId, then ProjectId, then ProjectUser, then Unknown. For example, a row
            // with both ProjectUser and ProjectGroupId set gets ProjectGroup. Unlike the outer
            // method, this one never returns null.
            string treeGridIcon = ResourceIcon_Unknown;

            if (resourceViewModel.ProjectUser != null)
            {
                treeGridIcon = ResourceIcon_ProjectUser;
            }

            if (resourceViewModel.ProjectId != null)
            {
                treeGridIcon = ResourceIcon_SystemProject;
            }

            if (resourceViewModel.ProjectGroupId != null)
            {
                treeGridIcon = ResourceIcon_ProjectGroup;
            }

            if (resourceViewModel.ResourceRequestId != null)
            {
                treeGridIcon = ResourceIcon_ResourceRequest;
            }

            return treeGridIcon;
        }
    }
}
