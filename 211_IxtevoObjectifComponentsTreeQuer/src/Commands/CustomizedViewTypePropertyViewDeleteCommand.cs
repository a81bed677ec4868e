/*
 * Removes one property from a customized child view type. When the owning dialog's selected view
 * type is the project-plan view data, the property with the same AttributeUuid is removed from
 * every child view type sharing the parent's ViewUuid. Those children are found with
 * CustomizedViewTypeDialogSelectViewPropertiesCommand.GetEqualChildCustomizedViewType. Otherwise
 * only the given property leaves its own parent, and a parent of any other type raises an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class CustomizedViewTypePropertyViewDeleteCommand : ViewModelCommand<CustomizedViewTypePropertyViewModel>
    {
        public override void Execute(CustomizedViewTypePropertyViewModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is ChildCustomizedViewTypeViewModel)
            {
                var parentViewModel = contextViewModel.ParentViewModel as ChildCustomizedViewTypeViewModel;
                // When no parent dialog is found, the condition below fails and the else branch
                // removes just this property.
                var customizedViewTypeCompositionViewModel = parentViewModel.TryFindParentDialog();
                
                if(customizedViewTypeCompositionViewModel != null && customizedViewTypeCompositionViewModel.SelectedViewType != null &&
                    customizedViewTypeCompositionViewModel.SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData")
                {
                    
                    var eqChildCust = new List<ChildCustomizedViewTypeViewModel>();
                    foreach (var customizedViewTypeComposition in customizedViewTypeCompositionViewModel.ChildCustomizedViewTypeCompositions)
                    {
                        eqChildCust.AddRange(CustomizedViewTypeDialogSelectViewPropertiesCommand.GetEqualChildCustomizedViewType(parentViewModel.ViewUuid, customizedViewTypeComposition));
                    }
                    foreach (var childCust in eqChildCust)
                    {
                        // Each copy is matched by AttributeUuid, not by object identity, so a copy
                        // holding its own property view model for the same attribute is found too;
                        // a copy without that attribute gets null from FirstOrDefault.
                        childCust.RemoveItemFromCustomizedViewTypeProperties(childCust.CustomizedViewTypeProperties.FirstOrDefault(vtp => vtp.AttributeUuid == contextViewModel.AttributeUuid));
                    }

                }
                else
                {
                    ((ChildCustomizedViewTypeViewModel)contextViewModel.ParentViewModel).RemoveItemFromCustomizedViewTypeProperties(contextViewModel);
                    return;
                }
               
            }
            else
            {
                // Any parent other than a ChildCustomizedViewTypeViewModel ends in an exception
                // rather than a silent no-op.
                throw new Exception("Delete Property failed.");
            }
        }
    }
}
