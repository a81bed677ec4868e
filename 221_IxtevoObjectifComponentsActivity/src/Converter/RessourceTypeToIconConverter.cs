/*
 * Picks an icon name for an ActivityDialogActivityResourceViewModel from which of its id
 * properties are set. It passes the name to StringToIconConverter.Instance and returns that
 * converter's result.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class RessourceTypeToIconConverter : IValueConverter
    {
        #region Properties and Fields

        public static RessourceTypeToIconConverter Instance = new RessourceTypeToIconConverter();

        #endregion

        #region Methodes

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than an ActivityDialogActivityResourceViewModel, null included,
            // leaves the target unchanged.
            if (value == null
                || !(value is ActivityDialogActivityResourceViewModel))
            {
                return Binding.DoNothing;
            }

            ActivityDialogActivityResourceViewModel resource = value as ActivityDialogActivityResourceViewModel;

            // Default when no id is set; each later non-null id overwrites the name.
            string iconResource = "Unknown";

            // Precedence comes from the order of these checks: ResourceRequestId beats
            // ProjectGroupId, which beats ProjectId, which beats ProjectUserId. For example,
            // ProjectUserId and ProjectId both set give SystemProject.
            if (resource.ProjectUserId != null)
            {
                iconResource = "ProjectUser";
            }

            if (resource.ProjectId != null)
            {
                iconResource = "SystemProject";
            }

            if (resource.ProjectGroupId != null)
            {
                iconResource = "ProjectGroup";
            }

            if (resource.ResourceRequestId != null)
            {
                iconResource = "ResourceRequest";
            }

            // targetType is always string here, and the caller's parameter and culture are
            // forwarded.
            return StringToIconConverter.Instance.Convert(iconResource, typeof(string), parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();

        #endregion
    }
}
