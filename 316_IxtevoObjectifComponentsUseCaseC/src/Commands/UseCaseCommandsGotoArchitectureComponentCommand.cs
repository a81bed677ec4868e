/*
 * Navigates from a use case to its linked architecture component, as a generic read-access command
 * registered for IUseCase entities. Both Execute overloads resolve a UseCaseViewModel the same
 * way: either the context itself or one queried by DevianceContextEntityId. They hand its
 * ArchitectureComponentId to GotoDefinitionService with the browser service id, the
 * "QueryBrowserForGotoDefinition" operation and the refresh list. When no view model or no
 * component id is found, a localized error goes to the output provider instead.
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
    [CommandPosition( 2600 )]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase" )]
    [CommandRequiredAccessRight( AccessKind.Read )]
    [IsSessionContextIndependent]
    public class UseCaseCommandsGotoArchitectureComponentCommand : GenericExecuteCmd
    {
        /// <summary>
        /// Service and operation ids are passed through to GotoDefinitionService by both overloads.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForGotoDefinition";

        protected override List<ViewModel> GetViewModelsToRefresh( ViewModel contextViewModel )
        {
            // Only the context view model is refreshed, even when the use case view model was
            // looked up separately.
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync( ViewModel contextViewModel )
        {
            return base.GetExecuteAsync( contextViewModel );
        }

        public override void Execute( ViewModel contextViewModel, object contextView )
        {
            // The cast is tried first; a lookup by the deviance context entity id happens only
            // when the context is not a UseCaseViewModel.
            var useCaseViewModel = contextViewModel as UseCaseViewModel ?? ViewModelService.QueryViewModel<UseCaseViewModel>( DevianceContextEntityId );
            if( useCaseViewModel != null && useCaseViewModel.ArchitectureComponentId != null )
            {
                // Async mode comes from GetExecuteAsync here, whereas the other overload takes it
                // from its caller.
                GotoDefinitionService.GotoDefinition( useCaseViewModel, useCaseViewModel.ArchitectureComponentId, ModelServiceId, OperationId, GetViewModelsToRefresh( contextViewModel ), GetExecuteAsync( contextViewModel ) );
            }
            else
            {
                // Reached when the use case cannot be resolved or has no linked component; nothing
                // is navigated.
                OutputProvider.Instance.AddMessage( MessageType.Error, LocalizationManager.Instance.Localize( "UseCase_Goto_Architecture_Package_Err" ) as string );
            }
        }

        public override ViewModel Execute( ViewModel contextViewModel, bool executeAsync )
        {
            var useCaseViewModel = contextViewModel as UseCaseViewModel ?? ViewModelService.QueryViewModel<UseCaseViewModel>( DevianceContextEntityId );
            if( useCaseViewModel != null && useCaseViewModel.ArchitectureComponentId != null )
            {
                // Returns whatever view model the context browser query yields.
                return GotoDefinitionService.QueryContextBrowser( useCaseViewModel, useCaseViewModel.ArchitectureComponentId, ModelServiceId, OperationId, GetViewModelsToRefresh( contextViewModel ), executeAsync );
            }
            else
            {
                OutputProvider.Instance.AddMessage( MessageType.Error, LocalizationManager.Instance.Localize( "UseCase_Goto_Architecture_Package_Err" ) as string );
            }

            // Null is returned after the error has been reported.
            return null;
        }
    }
}
