/*
 * Saves a persona edit dialog and closes its view. When the dialog's parent is a
 * PersonaNodeDialogModel, the node model is first removed from the factory. It is then inserted
 * through InsertNodeViewModel if it has no EntityId, or updated otherwise. Any other parent is
 * saved with ExecuteSaveAction into a PersonaViewModel. BeginExecute runs Execute on a background
 * task, sends any task exceptions to ErrorProvider and clears IsWorking afterwards.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(3100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PersonaDialogSaveCommand : ViewModelCommand<PersonaDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(PersonaDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is PersonaNodeDialogModel)
            {
                PersonaNodeDialogModel personaNodeDialogModel = contextViewModel.ParentViewModel as PersonaNodeDialogModel;
                ViewModelFactory.RemoveViewModelInstanceFromFactory(personaNodeDialogModel, true);
                // No EntityId means the node is new, so it must be inserted rather than updated.
                if (personaNodeDialogModel.EntityId == null)
                {
                    this.InsertNodeViewModel(personaNodeDialogModel);
                }
                else
                {
                    ViewModelService.UpdateViewModel(personaNodeDialogModel, false, null);
                }
            }
            else
            {
                contextViewModel.ExecuteSaveAction<PersonaDialogModel, PersonaViewModel>(false);
            }
            contextViewModel.IsDirty = false;
            this.IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        /// <summary>
        /// Chooses how a new persona node is inserted: a lane-aware insert on a requirements
        /// diagram, and a plain insert everywhere else.
        /// </summary>
        private void InsertNodeViewModel(PersonaNodeDialogModel nodeDialogModel)
        {
            ViewModel parentViewModel = nodeDialogModel.ParentViewModel;
            // Both conditions are needed, so a lane on any other diagram type falls through to the
            // plain insert. Because && short-circuits, the parent's type is read only when a lane
            // is set.
            if (nodeDialogModel.ContainerDiagramLane != null && string.Equals(parentViewModel.GetType().FullName, "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel"))
            {
                // The service operation, named by strings, receives the node and its lane as the
                // items to insert and the parent window as the related list.
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementsDiagramService", "InsertNodeWithNodeReferences", parentViewModel, new List<ViewModel>
                {
                    nodeDialogModel,
                    nodeDialogModel.ContainerDiagramLane
                }, new List<ViewModel>
                {
                    parentViewModel
                }, false, null);
                // Returning here keeps the plain insert below from inserting the node a second
                // time.
                return;
            }
            ViewModelService.InsertViewModelAndQueryResult<PersonaNodeViewModel>(nodeDialogModel, 0, null);
        }

        /// <summary>
        /// Maps the container window's full type name to a collection name. A
        /// UseCaseDiagramWindowModel gives "PersonaNodes", a RequirementsDiagramWindowModel gives
        /// "AdditionalNodes", and any other type gives "AdditionalChildren".
        /// </summary>
        public string GetOwnerCollectionName(ViewModel contextViewModel)
        {
            string fullName = contextViewModel.GetType().FullName;
            string result;
            switch (fullName)
            {
                case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel":
                    result = "PersonaNodes";
                    break;
                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel":
                    result = "AdditionalNodes";
                    break;
                default:
                    result = "AdditionalChildren";
                    break;
            }
            return result;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;
            Task beginExecute = Task.Factory.StartNew(delegate
            {
                Execute((PersonaDialogModel)(object)contextViewModel, contextView);
            });
            beginExecute.ContinueWith(delegate
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var innerException in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(innerException);
                    }
                }
                this.IsWorking = false;
            });
        }
    }
}
