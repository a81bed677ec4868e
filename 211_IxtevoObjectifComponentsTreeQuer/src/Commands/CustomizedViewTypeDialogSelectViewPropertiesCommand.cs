/*
 * Lets the user change which properties a customized child view type shows, through a
 * property-selection dialog whose confirmed choice is merged back. Execute takes the target from
 * the dialog model and preselects its current properties. It then shows the dialog and, on
 * confirmation, merges the selection into the target. For the project-plan view data type it
 * merges into every child in the composition tree that shares the target's ViewUuid instead.
 * GetEqualChildCustomizedViewType does that tree search and is also called by the property delete
 * command.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class CustomizedViewTypeDialogSelectViewPropertiesCommand : ViewModelCommand<CustomizedViewTypeDialogModel>
    {
        public override void Execute(CustomizedViewTypeDialogModel contextViewModel, object contextView)
        {
            // With no target chosen in the dialog model, the command returns without showing
            // anything.
            ChildCustomizedViewTypeViewModel selectedCustomizedViewType = contextViewModel.CustomizedViewTypeForSelectProperties;
            if (selectedCustomizedViewType == null)
            {
                return;
            }

            ViewTypePropertySelectionViewModel viewTypePropertySelectionViewModel = selectedCustomizedViewType.ViewTypePropertySelectionView;
            if (viewTypePropertySelectionViewModel == null)
            {
                return;
            }

            // Preselecting makes the dialog open with the properties the view type already has
            // ticked, not an empty selection.
            ViewPropertySelector.PreselectProperties(viewTypePropertySelectionViewModel,
                                                    selectedCustomizedViewType.CustomizedViewTypeProperties);

            // Merging happens only when ShowDialog returns true, so a cancelled dialog leaves the
            // properties unchanged.
            if (ViewModelService.ViewService.ShowDialog(viewTypePropertySelectionViewModel, contextView))
            {
                // For project-plan view data the same view can occur at several places in the
                // composition tree, so every occurrence with the same ViewUuid receives the new
                // selection.
                if (contextViewModel.SelectedViewType != null &&
                    contextViewModel.SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData")
                {
                    // Matches are gathered from every top-level composition; the selected child is
                    // among them when it lies in that tree.
                    var eqChildCust = new List<ChildCustomizedViewTypeViewModel>();
                    foreach (var customizedViewTypeComposition in contextViewModel.ChildCustomizedViewTypeCompositions)
                    {
                        eqChildCust.AddRange(GetEqualChildCustomizedViewType(selectedCustomizedViewType.ViewUuid, customizedViewTypeComposition));
                    }
                    foreach (var childCust in eqChildCust)
                    {
                        ViewPropertyMerger.MergeSelectedPropertiesToViewProperties(childCust, viewTypePropertySelectionViewModel);
                    }
                }
                else
                {
                    ViewPropertyMerger.MergeSelectedPropertiesToViewProperties(selectedCustomizedViewType, viewTypePropertySelectionViewModel);
                }
            }
        }
        
        /// <summary>
        /// Depth-first search that adds the composition's own child when its ViewUuid matches, then
        /// recurses into each sub-composition. Example: child A (uuid u) holding a sub-composition
        /// with child B (uuid u) yields [A, B]. With no match the list is empty.
        /// </summary>
        public static List<ChildCustomizedViewTypeViewModel> GetEqualChildCustomizedViewType(Guid viewUuid, CustomizedViewTypeCompositionViewModel customizedViewType)
        {
            List<ChildCustomizedViewTypeViewModel> eqChildCusts = new List<ChildCustomizedViewTypeViewModel>();
            var childCustomized = customizedViewType.ChildCustomizedViewType;
            if(childCustomized.ViewUuid == viewUuid)
            {
                eqChildCusts.Add(childCustomized);
            }
            foreach (CustomizedViewTypeCompositionViewModel childCustomizedViewTypeSubComposition in childCustomized.ChildCustomizedViewTypeCompositions)
            {
                eqChildCusts.AddRange(GetEqualChildCustomizedViewType(viewUuid, childCustomizedViewTypeSubComposition));
            }

            return eqChildCusts;
        }
    }
}
