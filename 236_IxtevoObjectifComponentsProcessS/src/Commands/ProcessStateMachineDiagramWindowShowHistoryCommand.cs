/*
 * Opens a history dialog for the state machine shown in a diagram window. QueryViewModelToProceed
 * builds a system view model from the window's owner entity and queries the history dialog model
 * for it. ShowView shows that model modally and hands ShowDialog a delegate that removes the
 * instance from the view model factory. The command needs read access and the session's
 * CreateRevisions flag.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;


namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>Defines the ProcessStateMachineDiagramWindowShowHistoryCommand.</summary>
	[CommandPosition(1700)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class ProcessStateMachineDiagramWindowShowHistoryCommand : ProceedToNextViewCmd<ProcessStateMachineDiagramWindowModel, ProcessStateMachineHistoryDialogModel>
		{
		/// <see cref="ProceedToNextViewCmd{T,T2}.Execute(T, Object)"/>
		public override void Execute(ProcessStateMachineDiagramWindowModel contextViewModel, object contextView)
			{
			// Hands the work entirely to the base flow.
			base.Execute(contextViewModel, contextView);
			}

		/// <see cref="ProceedToNextViewCmd{T, T2}.QueryViewModelToProceed(T)"/>
        public override ProcessStateMachineHistoryDialogModel QueryViewModelToProceed(ProcessStateMachineDiagramWindowModel contextViewModel)
			{
            // History is queried for the owning state machine entity, not for the window model.
            var systemProcessStateMachineViewModel = new SystemProcessStateMachineViewModel();
            // Only the owner's id is set on the system view model before the query.
            systemProcessStateMachineViewModel.Init(contextViewModel.OwnerEntityId);

            // query the dialog model
            var dialogModel = ViewModelService.QueryViewModel<ProcessStateMachineHistoryDialogModel>(systemProcessStateMachineViewModel, ViewModelQueryDepth);

            // ShowView returns early if this is null.
            return dialogModel;
			}

		/// <see cref="ProceedToNextViewCmd{T, T2}.ShowView(T2)"/>
        protected override void ShowView(ProcessStateMachineHistoryDialogModel viewModelToShow)
			{
			if (viewModelToShow == null)
				{
				// With no dialog model there is nothing to show and nothing to remove from the
				// factory.
				return;
				}
            // No owner view is passed. The delegate removes the dialog model instance from the
            // view model factory.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, delegate
                { ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true); });
			}

        /// <see cref="ProceedToNextViewCmd{T, T2}.CanExecute"/>
        public override bool CanExecute(ProcessStateMachineDiagramWindowModel contextViewModel)
            {
            // Read access alone is not enough. The session info is cast to ObjectifSessionInfo and
            // its CreateRevisions flag must be set.
            return base.CanExecute(contextViewModel) &&
                ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
            }
		}
}
