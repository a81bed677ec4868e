/*
 * The default, dialog-based edit command for action nodes, marked with Read and Write access
 * together. It limits the stereotypes the dialog offers with one filter. After the base dialog
 * setup, it makes both the dialog and its activity element read-only when the element lacks write
 * access. Execute and GetExecuteAsync only delegate to the base.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(800)]
    [DefaultCommand]
    [CommandRequiredAccessRightAttribute(AccessKind.Read | AccessKind.Write)]
    public class ActivityActionNodeViewEditCommand : UpdateViewWithDialogCmd<ActivityActionNodeViewModel, ActivityActionNodeDialogModel>
    {
        protected override bool GetExecuteAsync(ActivityActionNodeViewModel contextViewModel, ActivityActionNodeDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ActivityActionNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override IEnumerable<Filter> GetFilters()
        {
            // There is one filter: for IStereoType contexts, the AvailableStereoTypes collection
            // is narrowed by the StereoTypeIsInHierarchyOf predicate with parameter
            // ModelActivityAction.
            var filters = new Filter[]
            {
                new Filter()
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType",
                    CollectionName = "AvailableStereoTypes",
                    Condition = new PredicateCondition()
                    {
                        PredicateType = "StereoTypeIsInHierarchyOf",
                        Param = "ModelActivityAction"
                    }
                }
            };

            return filters;
        }

        protected override void SetupDialog(ActivityActionNodeViewModel contextViewModel, ActivityActionNodeDialogModel dialogModel)
        {
            // The base setup runs first, so the read-only values set below are the last ones
            // written.
            base.SetupDialog(contextViewModel, dialogModel);
            
            // With no activity element there is nothing to lock, and the dialog keeps whatever the
            // base set.
            if (dialogModel.ActivityElement == null)
                return;
                
            // For example, HasWriteAccessKind false gives IsReadOnly true on the dialog, and the
            // element is then given the same value.
            dialogModel.IsReadOnly = !dialogModel.ActivityElement.HasWriteAccessKind;
            dialogModel.ActivityElement.IsReadOnly = dialogModel.IsReadOnly;
        }
    }
}
