/*
 * Lets the user pick one entity in a dialog and stores it as the task configuration's context
 * element. Execute asks the task manager service for the dialog model, then SetupDialog sets the
 * title and single selection, then the dialog is shown. ProcessSelection then writes the chosen
 * entity's name and id back to the configuration, but only if the dialog was confirmed. If no
 * entity is selected, both values are cleared.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
    [CommandPosition(1700)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ObjectifTaskConfigurationDialogSelectEntityCommand :
        SelectFromDialogAndProcessCmd<ObjectifTaskConfigurationDialogModel, SelectEntityNamesDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerServices.TaskManagerService";
        protected override string OperationId => "QuerySelectContextElementDialog";

        public override IEnumerable<ViewModel> ProcessSelection(ObjectifTaskConfigurationDialogModel contextViewModel,
            SelectEntityNamesDialogModel dialogModel)
        {
            // Only the first entry flagged IsSelected counts; with single selection set in
            // SetupDialog there should be at most one.
            var selectedEntityName = dialogModel.EntityNames.Where(isselect => isselect.IsSelected).FirstOrDefault();
            if (selectedEntityName != null)
            {
                contextViewModel.ContextElementName = selectedEntityName.Name;
                contextViewModel.ContextElementId = selectedEntityName.EntityId;
            }
            else
            {
                // Id and name are cleared together, so the configuration never keeps a name
                // without an id or the reverse.
                contextViewModel.ContextElementId = null;
                contextViewModel.ContextElementName = null;
            }
            // Execute ignores the return value; the effect of this method is the change to
            // contextViewModel.
            return null;
        }
        
        public override void Execute(ObjectifTaskConfigurationDialogModel contextViewModel, object contextView)
        {
            // A configuration with no EntityId cannot serve as the query context, so its parent
            // view model is used instead.
            ViewModel executeContext = contextViewModel.EntityId != null ? contextViewModel : contextViewModel.ParentViewModel;
            // Empty filter and input lists are passed. Any result that is not a
            // SelectEntityNamesDialogModel, null included, ends the command with no dialog shown.
            if (ViewModelService.ExecuteOperation(ModelServiceId, OperationId, executeContext, contextViewModel, new List<Filter>(), new List<ViewModel>()) is SelectEntityNamesDialogModel dialogModel)
            {
                SetupDialog(contextViewModel, dialogModel);
                // If ShowDialog returns false, the current context element is left unchanged.
                if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView, contextViewModel))
                {
                    ProcessSelection(contextViewModel, dialogModel);
                }
            }
        }

        protected override void SetupDialog(ObjectifTaskConfigurationDialogModel contextViewModel,
            SelectEntityNamesDialogModel dialogModel)
        {
            // Only the import and export task types compared here get the Azure DevOps headline;
            // every other task type, including a null type name, gets the generic one.
            if (contextViewModel.TaskTypeFullName == "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks.TaskImportFromAzureDevOps" || 
                contextViewModel.TaskTypeFullName == "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks.TaskExportToAzureDevOps")
            {
                dialogModel.DialogTitleLocalizationKey = "TaskDialog_SelectAzureDevOpsConfigurations_Headline";
            }
            else
            {
                dialogModel.DialogTitleLocalizationKey = "TaskDialog_SelectEntityDialog_Headline";
            }
            dialogModel.SelectionMode = DialogSelectionMode.Single;
        }
    }
}
