/*
 * Registers a read-access command for profiles and profile revisions that, when run, hands the
 * browser service id and a goto-semantic-element operation to GotoDefinitionService. It asks for
 * only the current view model to be refreshed, and it takes its async setting from the base class.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace
Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels.
Commands
{
    /// <summary>
    /// The two entity type strings attach this command to both profiles and their revisions, and
    /// users need Read access to run it.
    /// </summary>
    [
    CommandPosition (400),
    GenericeCommandForEntityType ("Ixtevo.Objectif.Components.EntityComponent.Entities.Profile"),
GenericeCommandForEntityType ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProfileRevision"),
    CommandRequiredAccessRight (Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read),    
    IsSessionContextIndependent
    ]
public class ProfileCommandsGotoDefinitionCommand : GenericExecuteCmd
{

        protected override string ModelServiceId { get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; } }

        protected override string OperationId { get { return "QueryBrowserForGotoSemanticElement"; } }

        /// <summary>
        /// Builds a new one-item list on each call, so only the view model that ran the command is
        /// refreshed.
        /// </summary>
        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetViewModelsToRefresh(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            return new System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel>()
            {
                contextViewModel
            };
        }

        protected override bool GetExecuteAsync(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // The last three arguments are fixed values passed on every call.
            Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel) , GetExecuteAsync(contextViewModel), null, true, false);
        }
 }
 
}
