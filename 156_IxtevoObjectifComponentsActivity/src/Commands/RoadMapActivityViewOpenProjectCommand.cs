/*
 * Opens the project of a road-map activity by running an ActivityCommandsGotoDefinitionCommand
 * whose deviance context id is the activity's entity id.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class RoadMapActivityViewOpenProjectCommand : ViewModelCommand<RoadMapActivityViewModel>
    {
        public override void Execute(RoadMapActivityViewModel contextViewModel, object contextView)
        {
            // A new instance is created on each call and given the id before Execute runs.
            new ActivityCommandsGotoDefinitionCommand()
            {
                DevianceContextEntityId = contextViewModel.EntityId
            }.Execute(contextViewModel, contextView);
        }
    }
}
