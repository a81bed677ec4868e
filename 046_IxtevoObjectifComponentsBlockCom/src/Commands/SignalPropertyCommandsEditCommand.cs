/*
 * Default command for a signal property: it opens the generic update dialog for the property and
 * makes that dialog read-only when the dialog reports no write access kind. The required access
 * right combines the Write and Read flags. The other overrides only pass through to the base
 * class.
 */
#region Using Directives

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalProperty")]
    [DefaultCommand]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read)]
    public class SignalPropertyCommandsEditCommand : GenericUpdateViewWithDialogCmd<SignalPropertyDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, SignalPropertyDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        /// <summary>
        /// Base setup runs first; afterwards a dialog without write access is switched to
        /// read-only, so the property can be viewed but not changed. This method never sets
        /// IsReadOnly back to false.
        /// </summary>
        protected override void SetupDialog(ViewModel contextViewModel, SignalPropertyDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
