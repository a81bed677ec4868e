/*
 * Opens a guideline pane reference item. If the item supplies a default command, that command runs
 * and nothing else happens. Otherwise the command goes synchronously to the referenced element's
 * definition through the browser service's semantic-element query. A failure in that fallback is
 * reported as a localized general error instead of being thrown; exceptions from the default
 * command are not caught here.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.List)]
    public class GuidelinePaneReferenceItemViewOpenCommand : ViewModelCommand<GuidelinePaneReferenceItemViewModel>
    {
        public override void Execute(GuidelinePaneReferenceItemViewModel contextViewModel, object contextView)
        {
            var defaultCommand = contextViewModel.GetDefaultCommand();

            if (defaultCommand != null)
            {
                defaultCommand.Execute(contextViewModel, contextView);
                // Returning here stops the fallback navigation from also running after the default
                // command.
                return;
            }

            try
            {
                const string modelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
                const string operationId = "QueryBrowserForGotoSemanticElement";
                GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.ReferencedElementId, modelServiceId, operationId, Enumerable.Empty<ViewModel>(), false, null);
            }
            catch
            {
                ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.Localize("GuidelinePaneReferenceItemView_GoToDefinitionFailed"), string.Empty));
            }
        }
    }
}
