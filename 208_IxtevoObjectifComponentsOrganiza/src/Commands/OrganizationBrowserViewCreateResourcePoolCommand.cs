/*
 * Adds a 'create resource pool' command to the organization browser. The command relies entirely
 * on the base create-with-dialog behaviour, and its overrides only forward to it.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// Describes the CreateResourcePoolCommand of the OrganizationBrowserViewModel.
    /// </summary>
    [CommandPosition(600)]
    public class OrganizationBrowserViewCreateResourcePoolCommand :
        CreateViewWithDialogCmd<OrganizationBrowserViewModel, ResourcePoolDialogModel, ResourcePoolViewModel>
    {
        /// <summary>
        /// The fixed string "ResourcePools" is the only configuration passed to the base command.
        /// </summary>
        public OrganizationBrowserViewCreateResourcePoolCommand() : base("ResourcePools") { }

        /// <inheritdoc />
        protected override bool GetExecuteAsync(OrganizationBrowserViewModel contextViewModel, ResourcePoolDialogModel inputViewModel) =>
            base.GetExecuteAsync(contextViewModel, inputViewModel);

        /// <inheritdoc />
        public override void Execute(OrganizationBrowserViewModel contextViewModel, object contextView) =>
            base.Execute(contextViewModel, contextView);
    }
}
