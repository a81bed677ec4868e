/*
 * Opens the edit dialog for a fork/join node and writes the result back through the generic
 * update-with-dialog command. GetFilters limits which stereotypes the dialog offers, and
 * SetupDialog, after the base has prepared the dialog model, makes the dialog read-only when the
 * edited element lacks write access. Execute and GetExecuteAsync only forward to the base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    /// <summary>
    /// Marked as the default command for the node and requires both read and write access rights
    /// before it is offered.
    /// </summary>
    [CommandPosition(1000)]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read)]
    public class ActivityForkJoinNodeViewEditCommand : UpdateViewWithDialogCmd<ActivityForkJoinNodeViewModel, ActivityForkJoinNodeDialogModel>
    {
        protected override bool GetExecuteAsync(ActivityForkJoinNodeViewModel contextViewModel, ActivityForkJoinNodeDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ActivityForkJoinNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        /// <summary>
        /// A single filter on the AvailableStereoTypes collection keeps only stereotypes for which
        /// the StereoTypeIsInHierarchyOf predicate holds with parameter "ModelActivityForkJoin".
        /// </summary>
        protected override IEnumerable<Filter> GetFilters()
        {
            return new Filter[]
            {
            new Filter()
            {
	            ContextType = typeof(IStereoType).FullName,
	            CollectionName = "AvailableStereoTypes",
	            Condition = new PredicateCondition()
	            {
		            PredicateType = "StereoTypeIsInHierarchyOf",
		            Param = "ModelActivityForkJoin"
	            },
             }
            };
        }

        protected override void SetupDialog(ActivityForkJoinNodeViewModel contextViewModel, ActivityForkJoinNodeDialogModel dialogModel)
        {
            // The base call must come first, since it fills the dialog model whose ActivityElement
            // is inspected next.
            base.SetupDialog(contextViewModel, dialogModel);
            // Without an element the read-only flag stays as the base left it.
            if (dialogModel.ActivityElement == null)
            {
                return;
            }
            // The dialog is read-only exactly when the element lacks write access, and the element
            // gets the same flag so its fields follow the dialog.
            dialogModel.IsReadOnly = !dialogModel.ActivityElement.HasWriteAccessKind;
            dialogModel.ActivityElement.IsReadOnly = dialogModel.IsReadOnly;
        }
    }
}
