/*
 * Opens the edit dialog for an organization performance chart instance through the generic
 * update-with-dialog command. It changes only the dialog setup: the dialog becomes read-only when
 * its model reports no write access. The other overrides just call the base implementation.
 */
using System.Windows;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance))]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Delete)]
    public class OrganizationPerformanceChartInstanceCommandsEditCommand : GenericUpdateViewWithDialogCmd<OrganizationPerformanceChartInstanceDialogModel>
    {
        /// <summary>
        /// Only calls the base class, so async behaviour is exactly the base class's.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, OrganizationPerformanceChartInstanceDialogModel inputViewModel)
        {
        	return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
        	base.Execute(contextViewModel, contextView);
        }
        protected override void SetupDialog(ViewModel contextViewModel, OrganizationPerformanceChartInstanceDialogModel dialogModel)
        {
            // The base setup runs first, so the read-only flag below is applied to the fully
            // prepared dialog.
            base.SetupDialog(contextViewModel, dialogModel);
            // IsReadOnly is only ever set to true here, never reset, so one the base setup already
            // made read-only stays that way.
            if (!dialogModel.HasWriteAccessKind) dialogModel.IsReadOnly = true;
        }
    }
}
