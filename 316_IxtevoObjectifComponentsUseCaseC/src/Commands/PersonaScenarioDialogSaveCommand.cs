/*
 * Saves a persona scenario dialog and closes its view, either directly through Execute or through
 * BeginExecute on a background task. When the dialog sits inside a persona scenario node dialog,
 * the node dialog is stored instead: it is inserted as a new node if it has no entity id and
 * updated otherwise. Otherwise the dialog's own save action runs. BeginExecute sets IsWorking
 * before the task starts and clears it in a continuation whether or not the task faulted.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using System.Threading.Tasks;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaAccessScopes;

    /// <summary>
    /// Provides a command to save the model of DialogModel
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Create)]
    [CommandPosition(600)]
    public class PersonaScenarioDialogSaveCommand
        : ViewModelCommand<PersonaScenarioDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context UI.</param>
        public override void Execute(PersonaScenarioDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is PersonaScenarioNodeDialogModel)
            {
                PersonaScenarioNodeDialogModel parentDialog = contextViewModel.ParentViewModel as PersonaScenarioNodeDialogModel;
                ViewModelFactory.RemoveViewModelInstanceFromFactory(parentDialog, true);
                // A null EntityId marks a node that has not been stored yet, so it is inserted
                // under its own parent into the collection chosen by GetOwnerCollectionName.
                if (parentDialog.EntityId == null)
                {
                    ViewModelService.InsertViewModelAndQueryResult<PersonaScenarioNodeViewModel>(parentDialog.ParentViewModel, parentDialog, GetOwnerCollectionName(parentDialog.ParentViewModel));
                }
                else
                {
                    ViewModelService.UpdateViewModel(parentDialog);
                }
            }
            else
            {
                contextViewModel.ExecuteSaveAction<PersonaScenarioDialogModel, PersonaScenarioViewModel>(false);
            }

            // Runs on both branches, before the view is closed.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        /// <summary>
        /// A diagram window keeps its scenario nodes in "PersonaScenarioNodes", and every other
        /// parent uses "AdditionalChildren"; the check compares the full type name as a string.
        /// </summary>
        public string GetOwnerCollectionName(ViewModel contextViewModel)
        {
            if (contextViewModel.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel")
            {
                return "PersonaScenarioNodes";
            }
            return "AdditionalChildren";
            
        }
        /// <summary>
        /// Executes the command asynchronously.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context UI.</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            // Execute runs on a task, and the continuation runs after it on both success and
            // fault, passing each inner exception of a fault to ErrorProvider.
            var task = Task.Factory.StartNew(() => Execute((PersonaScenarioDialogModel)contextViewModel, contextView));
            task.ContinueWith(c =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var ex in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
