/*
 * Adds the deviance context-menu entry for customized views of activities, shown only when the
 * base conditions hold and a project is active in the workspace.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Extensions
{
    public class ShowCustomizedViewDynamicCommandExtension : ShowCustomizedViewDynamicCommandExtensionBase
    {
        public override string EntityType => "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";

        public override string DevianceSubMenuName => LocalizationService.Localize("DynamicMenuHeader_ShowCustomizedViews#DevianceContextLocalization");

        public override bool ShowDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // The base check runs first, so the workspace is queried only when the base class
            // allows the commands.
            if (!base.ShowDynamicCommands(contextViewModel, devianceEntityId))
            {
                return false;
            }

            return WorkspaceService.GetActiveProject() != null;
        }
    }
}
