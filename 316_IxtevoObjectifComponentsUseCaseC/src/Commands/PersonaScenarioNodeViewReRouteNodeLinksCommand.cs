/*
 * Re-routes the links of a persona scenario node through ReRouteNodeLinksCommand; both overrides
 * only forward to the base, so the behaviour is entirely that of the base command.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram.Commands;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    public class PersonaScenarioNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<PersonaScenarioNodeViewModel>
    {
        protected override bool GetExecuteAsync(PersonaScenarioNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(PersonaScenarioNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

    }
}
