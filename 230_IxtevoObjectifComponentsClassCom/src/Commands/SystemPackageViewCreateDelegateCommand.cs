using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Offered only on system package view models, though its context type is the general
    /// ViewModel.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel")]
    [CommandPosition(1400)]
    public class SystemPackageViewCreateDelegateCommand : CreateViewWithDialogCmd<ViewModel, DelegateDialogModel, DelegateViewModel>
    {
        /// <summary>
        /// "AdditionalChildren" names the collection on the context view model that receives the
        /// created delegate.
        /// </summary>
        public SystemPackageViewCreateDelegateCommand()
            : base("AdditionalChildren")
        { }

        #region IViewModelCommand implementation

        /// <summary>
        /// Only opens the dialog; the base class does not get the dialog result here, so no
        /// follow-up work runs on confirm.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var dialog = ViewModelService.InitViewModel<DelegateDialogModel>(contextViewModel, DialogModelQueryDepth);
            ViewModelService.ViewService.ShowDialog(dialog, contextView);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, DelegateDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
        #endregion // IViewModelCommand implementation
    }
}
