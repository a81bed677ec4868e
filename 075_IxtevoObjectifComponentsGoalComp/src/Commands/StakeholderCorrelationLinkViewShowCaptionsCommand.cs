/*
 * Shows the edge label of a stakeholder correlation link and needs write access. It mirrors the
 * hide-captions command: it is executable only while the label is hidden, sets the flag and then
 * calls the view model service.
 */
using System.ComponentModel.Composition;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class StakeholderCorrelationLinkViewShowCaptionsCommand : ViewModelCommand<StakeholderCorrelationLinkViewModel>
    {
        public override bool CanExecute(StakeholderCorrelationLinkViewModel contextViewModel)
        {
            // A null view model is rejected before the flag is read. A link whose label is already
            // visible cannot run this command.
            return contextViewModel != null
                && !contextViewModel.IsEdgeLabelVisible;
        }

        public override void Execute(StakeholderCorrelationLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = true;
            // The update runs after the flag is set to true. The link view model is passed as both
            // arguments.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }
}
