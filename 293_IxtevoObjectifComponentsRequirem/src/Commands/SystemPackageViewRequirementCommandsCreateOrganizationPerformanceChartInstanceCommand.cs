/*
 * Creates an organization performance chart instance for a package through an
 * OrganizationPerformanceChartInstanceDialogModel dialog. Its save command in this document
 * inserts the model when EntityId is null. Both overrides only delegate to
 * GenericCreateViewWithDialogCmd.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// The attributes tie the command to any IPackage entity and declare
    /// OrganizationPerformanceChartInstance as the created type.
    /// </summary>
    [CommandPositionAttribute(2700)]
    [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypesAttribute("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance")]
    public class SystemPackageViewRequirementCommandsCreateOrganizationPerformanceChartInstanceCommand : GenericCreateViewWithDialogCmd<OrganizationPerformanceChartInstanceDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, OrganizationPerformanceChartInstanceDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
