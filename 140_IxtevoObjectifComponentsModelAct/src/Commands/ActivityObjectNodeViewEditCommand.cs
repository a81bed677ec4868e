/*
 * Opens the edit dialog for an object node through the generic update-with-dialog command.
 * GetFilters narrows the offered stereotypes to the object node hierarchy, and SetupDialog, once
 * the base has prepared the dialog model, makes it read-only when the edited element lacks write
 * access. Execute and GetExecuteAsync only forward to the base.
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
    /// Default command for object nodes; it is offered only with both read and write access.
    /// </summary>
    [CommandPosition(800)]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read)]
    public class ActivityObjectNodeViewEditCommand : UpdateViewWithDialogCmd<ActivityObjectNodeViewModel, ActivityObjectNodeDialogModel>
    {
        protected override bool GetExecuteAsync(ActivityObjectNodeViewModel contextViewModel, ActivityObjectNodeDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ActivityObjectNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        
        /// <summary>
        /// The filter keeps only entries of AvailableStereoTypes for which
        /// StereoTypeIsInHierarchyOf holds with parameter "ModelActivityObject".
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
		            Param = "ModelActivityObject"
	            },
             }
            };
        }

        protected override void SetupDialog(ActivityObjectNodeViewModel contextViewModel, ActivityObjectNodeDialogModel dialogModel)
        {
            // The base call must run first, since it fills the dialog model whose ActivityElement
            // is checked next.
            base.SetupDialog(contextViewModel, dialogModel);

            // With no element the read-only flag keeps the value the base gave it.
            if (dialogModel.ActivityElement == null)
            {
                return;
            }
            // Read-only mirrors missing write access, and the same flag is pushed to the element
            // so its fields follow the dialog.
            dialogModel.IsReadOnly = !dialogModel.ActivityElement.HasWriteAccessKind;
            dialogModel.ActivityElement.IsReadOnly = dialogModel.IsReadOnly;
        }
    }
}
