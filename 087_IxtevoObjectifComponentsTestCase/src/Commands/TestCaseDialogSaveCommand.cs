/*
 * Saves a test case dialog. When the dialog belongs to a TestCaseNodeDialogModel, the node is
 * released from the factory and then inserted if it has no entity id yet, or updated if it has
 * one. Any other dialog goes through the generic dialog save. In every case Execute then clears
 * the dirty flag, resets IsWorking and closes the view. BeginExecute runs Execute on a background
 * task and reports each exception the task raised.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(1300), CommandRequiredAccessRight(AccessKind.Write|AccessKind.Create)]
    public class TestCaseDialogSaveCommand : ViewModelCommand<TestCaseDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(TestCaseDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is TestCaseNodeDialogModel testCaseNodeDialogModel)
            {
                // The node model is taken out of the factory before it is inserted or updated.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(testCaseNodeDialogModel, true);

                // A null EntityId marks a node that has not been stored yet, so it is inserted
                // rather than updated.
                if (testCaseNodeDialogModel.EntityId == null)
                {
                    InsertNodeViewModel(testCaseNodeDialogModel, contextViewModel);
                }
                else
                {
                    ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, testCaseNodeDialogModel);
                }
            }
            else
            {
                // The false argument is passed on to ExecuteSaveAction unchanged.
                DialogSaveExtensions.ExecuteSaveAction<TestCaseDialogModel, TestCaseViewModel>(contextViewModel,false);
            }
            
            // These steps run after either save path, so the view closes without being reported
            // dirty.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        private void InsertNodeViewModel(TestCaseNodeDialogModel testCaseNodeDialogModel, TestCaseDialogModel contextViewModel)
        {
            // The node's parent is the container the node is inserted into.
            var additionalViewModel = testCaseNodeDialogModel.ParentViewModel;
            // A node in a diagram lane of a requirements diagram is inserted through the diagram
            // service, with node references to the lane.
            if (testCaseNodeDialogModel.ContainerDiagramLane != null && additionalViewModel.GetType().FullName.Equals("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel"))
            {
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementsDiagramService", "InsertNodeWithNodeReferences",
                    additionalViewModel,
                    new List<ViewModel>() { testCaseNodeDialogModel, testCaseNodeDialogModel.ContainerDiagramLane },
                    new List<ViewModel>() { additionalViewModel }, false);

                // Returning here keeps the node from also being inserted through the generic
                // insert below.
                return;
            }
            ViewModelService.InsertViewModelAndQueryResult<TestCaseNodeViewModel>(testCaseNodeDialogModel.ParentViewModel, testCaseNodeDialogModel, GetOwnerCollectionName(testCaseNodeDialogModel.ParentViewModel));
        }

        /// <summary>
        /// Picks the collection that receives the inserted node: an empty string for null,
        /// "AdditionalNodes" for requirements and use case diagram windows, and
        /// "AdditionalChildren" for any other parent.
        /// </summary>
        public string GetOwnerCollectionName(ViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return string.Empty;
            }
            switch (contextViewModel.GetType().FullName)
            {
                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel":
                    return "AdditionalNodes";
                case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel":
                    return "AdditionalNodes";
                default:
                    return "AdditionalChildren";
            }
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking is set before the task starts, and the continuation clears it again even
            // when Execute throws before its own reset.
            IsWorking = true;
            var beginExecute = Task.Factory.StartNew(() =>
            {
                Execute((TestCaseDialogModel)contextViewModel, contextView);
            });
            beginExecute.ContinueWith(c =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    // Each inner exception of the faulted task is reported on its own.
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
