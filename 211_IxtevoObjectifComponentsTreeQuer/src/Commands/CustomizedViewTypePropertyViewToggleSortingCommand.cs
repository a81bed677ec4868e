namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands;

using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

/// <summary>
/// Toggles the sort index of the customized view type property.
/// </summary>
[CommandPosition(1900)]
[CommandRequiredAccessRight(AccessKind.Write)]
public class CustomizedViewTypePropertyViewToggleSortingCommand : ViewModelCommand<CustomizedViewTypePropertyViewModel>
{
    /// <inheritdoc />
    public override void Execute(CustomizedViewTypePropertyViewModel contextViewModel, object contextView)
    {
        // Outside a dialog, or when the dialog returns no property list, the toggle does nothing.
        var dialog = contextViewModel.TryFindParentDialog();

        if (dialog == null)
        {
            return;
        }

        var allProperties = dialog.GetAllProperties();

        if (allProperties == null)
        {
            return;
        }

        // When property sorting is automatically computed when the property was created, the property isn't sorted until it is changed. A new "View-instance" property should be set to be sorted by default.
        var originalContextProperty = contextViewModel;
        // A same-named property that is already sorted stands in for the clicked one. Toggling an
        // unsorted view-instance copy therefore unsorts the shared sort entry instead of adding a
        // second one.
        var fallbackPropertyToDefault = dialog.GetAllProperties().FirstOrDefault(prop => prop.SortIndex.HasValue && prop.Name == contextViewModel.Name);

        if (!contextViewModel.SortIndex.HasValue && fallbackPropertyToDefault != null)
        {
            contextViewModel = fallbackPropertyToDefault;
        }

        if (!contextViewModel.SortIndex.HasValue)
        {
            // Max over nullable ints ignores nulls, so the first sorted property gets 0. If
            // indexes 0 and 1 already exist, the property gets 2.
            var currentMaxSortingIndex = allProperties.Max(i => i.SortIndex);
            contextViewModel.SortIndex = !currentMaxSortingIndex.HasValue ? 0 : currentMaxSortingIndex + 1;
            contextViewModel.SortOrder = SortOrderKind.ASCENDING;
        }
        else
        {
            // Removing a sort closes the gap: with indexes 0, 1 and 2, removing 1 turns 2 into 1,
            // so the indexes stay contiguous from 0.
            foreach (var item in allProperties.Where(i => i.SortIndex > contextViewModel.SortIndex))
            {
                item.SortIndex--;
                item.SortingFromRelatedPropertyChanged();
            }

            contextViewModel.SortIndex = null;
            contextViewModel.SortOrder = SortOrderKind.ASCENDING;
        }

        // On ProjectPlan all the same properties (even if they are different view instances) need to be sorted the same way.
        if (dialog.SelectedViewType != null && dialog.SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData")
        {
            // contextViewModel may be the fallback here, so the clicked original is also updated
            // by this pass when it shares the name.
            dialog.GetAllProperties()
                .Where(prop => prop.Name == contextViewModel.Name && contextViewModel != prop)
                .ToList()
                .ForEach(prop =>
                {
                    prop.SortIndex = contextViewModel.SortIndex;
                    prop.SortOrder = contextViewModel.SortOrder;
                    prop.SortingPropertyChanged();
                });
        }

        // The originally clicked property is notified even when the change went to its fallback.
        originalContextProperty.SortingFromRelatedPropertyChanged();
    }
}
