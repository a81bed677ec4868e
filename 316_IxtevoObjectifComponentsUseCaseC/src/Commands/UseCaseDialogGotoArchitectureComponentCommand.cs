/*
 * Performs the same go-to-architecture-component navigation as the use case command, but from a
 * UseCaseDialogModel, so the linked component is reached from the dialog being edited. There is no
 * lookup step: the dialog model itself supplies ArchitectureComponentId and is the only view model
 * refreshed. Both overloads call GotoDefinitionService with the browser service and the
 * "QueryBrowserForGotoDefinition" operation. A missing model or component id produces the
 * localized error message instead.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Position 4200 follows the select command at 4100 on the same dialog type.
    /// </summary>
    [CommandPosition( 4200 )]
    [CommandRequiredAccessRight( AccessKind.Read )]
    [IsSessionContextIndependent]
    public class UseCaseDialogGotoArchitectureComponentCommand : ExecuteCmd<UseCaseDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForGotoDefinition";

        protected override List<ViewModel> GetViewModelsToRefresh( UseCaseDialogModel contextViewModel )
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync( UseCaseDialogModel contextViewModel )
        {
            return base.GetExecuteAsync( contextViewModel );
        }

        public override void Execute( UseCaseDialogModel contextViewModel, object contextView )
        {
            // The null test on the model comes first, so a null dialog model reports an error
            // rather than throwing.
            if( contextViewModel != null && contextViewModel.ArchitectureComponentId != null )
            {
                // The void overload navigates using the async mode from GetExecuteAsync.
                GotoDefinitionService.GotoDefinition( contextViewModel, contextViewModel.ArchitectureComponentId, ModelServiceId, OperationId, GetViewModelsToRefresh( contextViewModel ), GetExecuteAsync( contextViewModel ) );
            }
            else
            {
                OutputProvider.Instance.AddMessage( MessageType.Error, LocalizationManager.Instance.Localize( "UseCase_Goto_Architecture_Package_Err" ) as string );
            }
        }

        public override ViewModel Execute( UseCaseDialogModel contextViewModel, bool executeAsync )
        {
            if( contextViewModel != null && contextViewModel.ArchitectureComponentId != null )
            {
                // The returning overload lets the caller choose async mode and hands back the
                // browser view model.
                return GotoDefinitionService.QueryContextBrowser( contextViewModel, contextViewModel.ArchitectureComponentId, ModelServiceId, OperationId, GetViewModelsToRefresh( contextViewModel ), executeAsync );
            }
            else
            {
                OutputProvider.Instance.AddMessage( MessageType.Error, LocalizationManager.Instance.Localize( "UseCase_Goto_Architecture_Package_Err" ) as string );
            }

            // Only reached after the error branch.
            return null;
        }
    }
}
