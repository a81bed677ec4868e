/*
 * Edits a block aggregation link through a dialog and needs write or create access. Execute loads
 * a BlockAggregationDialogModel for the link's aggregation and makes it read-only without write
 * access. It remembers the container cardinality, role name and navigability, shows the dialog
 * and, on acceptance, applies the changes. If any of the three values differs afterwards, it also
 * runs the block service's UpdateBlockAggregationReferenceProperties operation. Whether the
 * command is redirected is decided from the semantic element's entity id.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands;

[CommandPosition( 2400 )]
[CommandRequiredAccessRight( RiaFramework.RiaAccessScopes.AccessKind.Write | RiaFramework.RiaAccessScopes.AccessKind.Create )]
public class BlockAggregationLinkViewEditCommand : UpdateViewWithDialogCmd<BlockAggregationLinkViewModel, BlockAggregationDialogModel>
{
    public override bool IsViewModelCommandRedirected( BlockAggregationLinkViewModel contextViewModel, bool areModifierKeysPressed,
                                                        out IViewModelCommand redirectionCommand )
    {
        // The decision is delegated to the view model, keyed by SemanticElement.EntityId, with the
        // modifier-key state passed through.
        return contextViewModel.IsViewModelCommandRedirected( contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand );
    }
    
    public override void Execute( BlockAggregationLinkViewModel contextViewModel, object contextView )
    {
        var inputViewModel =
            ViewModelService.QueryViewModel<BlockAggregationDialogModel>( contextViewModel.BlockAggregation );
        // Without write access the dialog still opens, but read-only.
        inputViewModel.IsReadOnly = !inputViewModel.HasWriteAccessKind;

        // The originals are captured before ShowDialog because the same properties are read again
        // after the update to detect changes.
        var containerCardinality = inputViewModel.ContainerCardinality;
        var containerRoleName = inputViewModel.ContainerRoleName;
        var containerIsNavigable = inputViewModel.ContainerIsNavigable;
   
        // A cancelled dialog applies nothing and skips the reference update.
        if ( ViewModelService.ViewService.ShowDialog( inputViewModel, contextView ) )
        {
            var executeAsync = GetExecuteAsync( contextViewModel, inputViewModel );
            ViewModelService.UpdateViewModelAndQueryResult( contextViewModel, inputViewModel, executeAsync );
            
            var newContainerCardinality = inputViewModel.ContainerCardinality;
            var newContainerRoleName = inputViewModel.ContainerRoleName;
            var newContainerIsNavigable = inputViewModel.ContainerIsNavigable;
            // Changing only the role name, say from "parts" to "components", is enough to trigger
            // the extra update; an unchanged dialog triggers none.
            if ( containerCardinality != newContainerCardinality 
                 || containerRoleName != newContainerRoleName
                 || containerIsNavigable != newContainerIsNavigable)
            {
                UpdateBlockAggregationReferenceProperties( contextViewModel.BlockAggregation );
            }
        }
    }
    
    public void UpdateBlockAggregationReferenceProperties( BlockAggregationLinkSemanticViewModel viewModel )
    {
        // Always asynchronous, regardless of what GetExecuteAsync would return.
        const bool executeAsync = true;
        var affectedViewModels = new List<ViewModel>();
        ViewModelService.ExecuteOperation( "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "UpdateBlockAggregationReferenceProperties", viewModel, viewModel, affectedViewModels, executeAsync );
    }

    protected override bool GetExecuteAsync( BlockAggregationLinkViewModel contextViewModel, BlockAggregationDialogModel inputViewModel )
    {
        return base.GetExecuteAsync( contextViewModel, inputViewModel );
    }
    
    public override BlockAggregationDialogModel QueryDialog( BlockAggregationLinkViewModel contextViewModel )
    {
        var inputViewModel = ViewModelService.QueryViewModel<BlockAggregationDialogModel>( contextViewModel.BlockAggregation );
        // Read-only here depends on Element.HasWriteAccessKind, while Execute uses the dialog
        // model's own HasWriteAccessKind.
        inputViewModel.IsReadOnly = !inputViewModel.Element.HasWriteAccessKind;
        return inputViewModel;
    }
}
