/*
 * Edit command for CustomizedViewType entities; it opens a CustomizedViewTypeDialogModel dialog
 * through the generic update-with-dialog base, and its attributes place it at position 1000 and
 * bind it to that entity type. The overrides of GetExecuteAsync and Execute pass straight through
 * to the base, so the only added behaviour is in SetupDialog, which prepares the dialog before it
 * is shown.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    [CommandPosition(1000)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType")]
    public class CustomizedViewTypeCommandsEditCommand : GenericUpdateViewWithDialogCmd<CustomizedViewTypeDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, CustomizedViewTypeDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, CustomizedViewTypeDialogModel dialogModel)
        {
            var guids = new Dictionary<Guid, string>();

            foreach (var i in dialogModel.ChildCustomizedViewTypeCompositions)
            {
                guids.Add(i.ChildCustomizedViewType.CustomizedViewUuid, i.ChildCustomizedViewType.Filter);
            }

            // A user without write access still gets the dialog, but locked; IsReadOnly is only
            // set here, never cleared.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
