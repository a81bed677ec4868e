/*
 * Flips a customized view type property's sort direction between ascending and descending. A
 * property with a SortIndex is flipped directly. An unsorted one instead flips the first sorted
 * property with the same name in its parent dialog. On the ProjectPlan view type, the context
 * property's direction is then copied to every other property of that name.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands;

using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

/// <summary>
/// Toggles the sort direction of the customized view type property.
/// </summary>
[CommandPosition(2000)]
[CommandRequiredAccessRight(AccessKind.Write)]
public class CustomizedViewTypePropertyViewToggleSortOrderCommand : ViewModelCommand<CustomizedViewTypePropertyViewModel>
{
    /// <inheritdoc />
    public override void Execute(CustomizedViewTypePropertyViewModel contextViewModel, object contextView)
    {
        // The dialog may be null, and the sorted branch still works without it.
        var dialog = contextViewModel.TryFindParentDialog();

        if (contextViewModel.SortIndex.HasValue)
        {
            // Any value other than ASCENDING becomes ASCENDING, so DESCENDING flips to ASCENDING.
            contextViewModel.SortOrder = contextViewModel.SortOrder == SortOrderKind.ASCENDING
                                                      ? SortOrderKind.DESCENDING
                                                      : SortOrderKind.ASCENDING;
        }
        else
        {
            if (dialog == null)
            {
                // Without a dialog there is no related property to find, so the method exits
                // without any change notification.
                return;
            }

            // If several sorted properties share the name, only the first in GetAllProperties
            // order is flipped.
            var relatedSortedProperty = dialog.GetAllProperties().FirstOrDefault(prop => prop.SortIndex.HasValue && prop.Name == contextViewModel.Name);

            if (relatedSortedProperty != null)
            {
                relatedSortedProperty.SortOrder = relatedSortedProperty.SortOrder == SortOrderKind.ASCENDING
                                                      ? SortOrderKind.DESCENDING
                                                      : SortOrderKind.ASCENDING;
            }
        }

        // On ProjectPlan all the same properties (even if they are different view instances) need to be sorted the same way.
        if (dialog != null && dialog.SelectedViewType != null && dialog.SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData")
        {
            // Reference inequality skips the context property itself, and ToList materializes the
            // matches before they are modified.
            dialog.GetAllProperties()
                .Where(prop => prop.Name == contextViewModel.Name && prop != contextViewModel)
                .ToList()
                .ForEach(prop =>
                {
                    prop.SortOrder = contextViewModel.SortOrder;
                    // Each updated copy raises its own sorting notification.
                    prop.SortingPropertyChanged();
                });
        }

        // The context property is notified last, after any ProjectPlan copies have been updated.
        contextViewModel.SortingFromRelatedPropertyChanged();
    }
}
