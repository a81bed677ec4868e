/*
 * Defines a create command for the context named in the CommandContext attribute, a system package
 * view model. It opens a VariationPointDialogModel dialog and yields a VariationPointViewModel,
 * and every step is left to the CreateViewWithDialogCmd base.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel")]
    [CommandPosition(100)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.VariationPoint")]
    public class SystemPackageCommandExtensionCreateVariationPointCommand : CreateViewWithDialogCmd<ViewModel, VariationPointDialogModel, VariationPointViewModel> 
    {
        /// <summary>
        /// Passes the property name AdditionalChildren to the base class; the two overrides below
        /// only forward their calls to the base.
        /// </summary>
        public SystemPackageCommandExtensionCreateVariationPointCommand() : base("AdditionalChildren") { }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, VariationPointDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
