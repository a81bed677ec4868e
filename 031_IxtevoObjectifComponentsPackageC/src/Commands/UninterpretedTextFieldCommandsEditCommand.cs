/*
 * Implements the default edit command for entities implementing IUninterpretedTextField, at
 * position 100, using an UninterpretedTextFieldDialogModel dialog. Both overrides call the
 * GenericUpdateViewWithDialogCmd base unchanged, so dialog setup, async mode and the update itself
 * all follow the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using WorkspaceViewModels = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Implementation of Edit command for UninterpretedTextField.
    /// 
    /// [Created by "CommandsModelDesigner", can be modified]
    /// </summary>
    [CommandPosition(100)]
    [DefaultCommand]
    [GenericeCommandForEntityType(typeof(IUninterpretedTextField))]
    public class UninterpretedTextFieldCommandsEditCommand : GenericUpdateViewWithDialogCmd<UninterpretedTextFieldDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, UninterpretedTextFieldDialogModel inputViewModel)
        {
            // Returns the base decision on asynchronous execution for this dialog model without
            // change.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Delegates the whole dialog and update flow to the base class.
            base.Execute(contextViewModel, contextView);
        }
    }
}
