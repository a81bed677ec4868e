/*
 * Implements the default command for SourceFile entities at position 100, requiring both read and
 * write access rights. It edits the file through a SourceFileDialogModel dialog driven by
 * GenericUpdateViewWithDialogCmd. The only behaviour added beyond the base is in SetupDialog:
 * after the base has prepared the dialog, the dialog is made read-only whenever the model reports
 * no write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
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
    /// Implementation of Edit command for SourceFile.
    /// 
    /// [Created by "CommandsModelDesigner", can be modified]
    /// </summary>
    [CommandPosition(100)]
    [DefaultCommand]
    [GenericeCommandForEntityType(typeof(SourceFile))]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    public class SourceFileCommandsEditCommand : GenericUpdateViewWithDialogCmd<SourceFileDialogModel>
    {
        /// <summary>
        /// Pass-through; the base alone decides whether the update runs asynchronously for this
        /// dialog model.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, SourceFileDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Delegates the entire open-dialog-and-update flow to the base class.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Setup the dialog
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="dialogModel"></param>
        protected override void SetupDialog(ViewModel contextViewModel, SourceFileDialogModel dialogModel)
        {
            // Base setup runs first, so the read-only flag set below cannot be overwritten by it;
            // for example, HasWriteAccessKind false gives IsReadOnly true.
            base.SetupDialog(contextViewModel, dialogModel);

            // Set attributes with access restriction to read-only it ViewModel is only read-only accessible.
            dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
        }
    }
}
