/*
 * Picks the ActivityResourceKind for a resource row. Each of the three resource-assignment tree
 * view model types maps straight to one kind, while the activity-resource user model is classified
 * by which of its ids is set. Any other value, including null, falls through to ProjectUser.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Editors;
using System;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class ActivityResourceKindConverter : IValueConverter
    {
        public static ActivityResourceKindConverter Instance = new ActivityResourceKindConverter();

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ResourceAssignmentProjectUserTreeViewModel)
            {
                return ActivityResourceKind.ProjectUser;
            }

            if (value is ResourceAssignmentProjectGroupTreeViewModel)
            {
                return ActivityResourceKind.ProjectGroup;
            }

            if (value is ResourceAssignmentResourceRequestTreeViewModel)
            {
                return ActivityResourceKind.ResourceRequest;
            }

            if (value is ActivityResourceProjectUserTreeViewModel tmpUser)
            {
                // The checks run in the order request, group, user, so a row with both a request
                // id and a group id counts as a request.
                if (tmpUser.ResourceRequestId != null)
                {
                    return ActivityResourceKind.ResourceRequest;
                }

                if (tmpUser.ProjectGroupId != null)
                {
                    return ActivityResourceKind.ProjectGroup;
                }

                if (tmpUser.ProjectUserId != null)
                {
                    return ActivityResourceKind.ProjectUser;
                }
            }

            // An activity-resource user model whose three ids are all null also ends up here.
            return ActivityResourceKind.ProjectUser;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
