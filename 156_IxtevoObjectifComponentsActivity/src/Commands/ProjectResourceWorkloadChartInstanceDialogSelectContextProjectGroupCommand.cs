/*
 * Lets the user choose the project group of a workload chart instance from a project group
 * browser, and writes its id and name back to the chart dialog model. SetupDialog and
 * GetInputViewModel both use the current ProjectGroupId, to expand the browser and to preload the
 * query. ProcessSelection then applies the result.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Command for selecting container of the chart
    /// </summary>
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.List)]
    public class ProjectResourceWorkloadChartInstanceDialogSelectContextProjectGroupCommand : SelectFromDialogAndProcessCmd<ProjectResourceWorkloadChartInstanceDialogModel, SelectProjectGroupDialogModel>
    {
        /// <summary>
        /// Model service ids of the operations.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <summary>
        /// Operation Id of the operation after which the selection happens.
        /// </summary>
        protected override string OperationId => "QueryProjectGrouptBrowserAndPreloadFirstInput";

        /// <inheritdoc/>
        protected override void SetupDialog(ProjectResourceWorkloadChartInstanceDialogModel contextViewModel, SelectProjectGroupDialogModel dialogModel)
        {
            // With no current project group the browser opens without preselection.
            if (contextViewModel.ProjectGroupId != null)
                BrowserService.ExpandSelectProjectElementBrowser(dialogModel, contextViewModel.ProjectGroupId);
        }

        /// <inheritdoc/>
        protected override ViewModel GetInputViewModel(ProjectResourceWorkloadChartInstanceDialogModel contextViewModel)
        {
            var dataModel = new QueryBrowserInfoModel() { PreLoadedEntityId = contextViewModel.ProjectGroupId };
            // PreLoadedEntityId may be null; InitNew prepares the model before it goes to the
            // operation.
            dataModel.InitNew();
            return dataModel;
        }
        /// <inheritdoc/>
        public override IEnumerable<ViewModel> ProcessSelection(ProjectResourceWorkloadChartInstanceDialogModel contextViewModel, SelectProjectGroupDialogModel dialogModel)
        {
            var selectedElement = dialogModel.SelectedElement;

            // No selection clears the project group id and name.
            if (selectedElement == null)
            {
                contextViewModel.ProjectGroupId = null;
                contextViewModel.ProjectGroupName = null;
                return null;
            }

            // Only a ProjectGroup entity replaces the stored values; any other type leaves them as
            // they were.
            if (selectedElement.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup")
            {
                contextViewModel.ProjectGroupId = selectedElement.EntityId;
                contextViewModel.ProjectGroupName = selectedElement.TryGetName();
            }
            // Null is returned on every path.
            return null;
        }
    }
}
