/*
 * Creates a delegate under a system package. The generic context type is plain ViewModel, while
 * CommandContext names the package view model type by string. The constructor passes
 * "AdditionalChildren" to the base, and Execute and GetExecuteAsync only forward to the base
 * implementations.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel")]
    [CommandPosition(1400)]
    public class SystemPackageViewCreateDelegateCommand : CreateViewWithDialogCmd<ViewModel, DelegateDialogModel, DelegateViewModel>
    {
        /// <summary>
        /// The string given to the base is the only setting this class adds besides its context and
        /// position attributes.
        /// </summary>
        public SystemPackageViewCreateDelegateCommand()
            : base("AdditionalChildren")
        { }

        #region IViewModelCommand implementation

        /// <summary>
        /// Opens the dialog through the base class, which handles the dialog result.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, DelegateDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
        #endregion // IViewModelCommand implementation
    }
}
