/*
 * Reroutes the links of requirement block diagram nodes through the generic
 * ReRouteNodeLinksCommand. Both overrides only call the base with the same arguments, so all
 * behaviour is the base class's.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    public class RequirementBlockDiagramNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<RequirementBlockDiagramNodeViewModel>
    {
        /// <summary>
        /// Returns the base's decision unchanged.
        /// </summary>
        protected override bool GetExecuteAsync(RequirementBlockDiagramNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(RequirementBlockDiagramNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
