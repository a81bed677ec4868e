/*
 * Saves a UseCase dialog and replaces it with a fresh one for the next entry, either in a dialog
 * pane or inside a use case node dialog. Execute picks the path from the parent view model.
 * SaveDialogAndInitNew saves through UseCaseService, or through DeriveService for goal-derived
 * dialogs. SaveNodeDialogAndInitNew saves the node dialog and adds a temporary node to a parent
 * diagram. The new model takes over the saved one's context and is shown in its place.
 * BeginExecute runs Execute as a task and reports failures to ErrorProvider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// Implementation of the <see cref="Ixtevo.Objectif.Entities.UseCase" /> save and add new command.
	/// </summary>
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
	[CommandPosition(1700)]
	[IsSessionContextIndependent]
	public class UseCaseDialogSaveAndNewCommand : ViewModelCommand<UseCaseDialogModel>, IAsyncViewModelCommand
	{
		private const string ModelServiceId = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.UseCaseService";

		private const string UseCaseDialogOperationId = "SaveUseCaseDialogAndInitNew";

		private const string SaveUseCaseDialogOperationId = "SaveUseCaseDialog";

		private const string UseCaseNodeDialogOperationId = "SaveUseCaseNodeDialogAndInitNew";

		private const string DeriveServiceId = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.DeriveService";

		private const string CreateFromGoalDerivedUseCaseOperationId = "CreateFromGoalDerivedUseCaseAndInitDialogData";

		/// <exclude />
		public UseCaseDialogModel SaveDialogAndInitNew(UseCaseDialogModel modelToSave)
		{
			// A dialog hosted by a node dialog is saved through the node path, and the
			// SemanticElement of the new node dialog is returned instead.
			UseCaseNodeDialogModel useCaseNodeDialogModel = modelToSave.ParentViewModel as UseCaseNodeDialogModel;
			if (useCaseNodeDialogModel != null)
			{
				return SaveNodeDialogAndInitNew(useCaseNodeDialogModel).SemanticElement;
			}
			// Passed to the service operation as context, and empty when the dialog has no parent.
			List<ViewModel> list = new List<ViewModel>();
			if (modelToSave.ParentViewModel != null)
			{
				list.Add(modelToSave.ParentViewModel);
			}
			UseCaseDialogModel useCaseDialogModel;
			if (modelToSave.IsCreateFromGoalDerivedUseCaseDialog)
			{
				// The derive operation saves and returns the next dialog data in one call. The
				// result is cast with as, so the next line needs it to be a UseCaseDialogModel.
				useCaseDialogModel = (ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.DeriveService", "CreateFromGoalDerivedUseCaseAndInitDialogData", modelToSave, modelToSave, list) as UseCaseDialogModel);
				// Set again so the next save-and-new from this dialog also takes the derive
				// branch.
				useCaseDialogModel.IsCreateFromGoalDerivedUseCaseDialog = true;
			}
			else
			{
				ViewModel useCase = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.UseCaseService", "SaveUseCaseDialog", modelToSave, modelToSave, list);
				useCaseDialogModel = ViewModelService.InitViewModel<UseCaseDialogModel>(modelToSave.OwnerEntityId, 0);
				modelToSave.SafeProcessResultActionAndSetProcessResultAction(useCaseDialogModel, useCase);
				if (useCase != null)
				{
					ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Opened, useCase);
				}
			}
			// The new dialog takes over the saved dialog's parent, last opened diagram and static
			// data, and is made editable, so the next entry continues in the same context.
			useCaseDialogModel.SetParentViewModel(modelToSave.ParentViewModel);
			useCaseDialogModel.LastOpenedDiagram = modelToSave.LastOpenedDiagram;
			useCaseDialogModel.IsReadOnly = false;
			DialogSaveAndNewService.CopyStaticDialogData(modelToSave, useCaseDialogModel);
			return useCaseDialogModel;
		}

		private UseCaseNodeDialogModel SaveNodeDialogAndInitNew(UseCaseNodeDialogModel contextViewModel)
		{
			List<ViewModel> list = new List<ViewModel>();
			if (contextViewModel.ParentViewModel != null)
			{
				list.Add(contextViewModel.ParentViewModel);
			}
			UseCaseNodeDialogModel useCaseNodeDialogModel = contextViewModel.ExecuteSaveAndNewAction<UseCaseNodeDialogModel, UseCaseDiagramUseCaseNodeViewModel>(list);
			useCaseNodeDialogModel.CopyNodeDialogProperties(contextViewModel);
			useCaseNodeDialogModel.StereoTypeCustomColor = contextViewModel.StereoTypeCustomColor;
			useCaseNodeDialogModel.IsExpanded = contextViewModel.IsExpanded;
			useCaseNodeDialogModel.LastOpenedDiagram = contextViewModel.LastOpenedDiagram;
			useCaseNodeDialogModel.SemanticElement.IsReadOnly = false;
			ViewModel parentViewModel = contextViewModel.ParentViewModel;
			DiagramViewModel diagram = parentViewModel as DiagramViewModel;
			// A temporary node is added only when the node dialog's parent is a DiagramViewModel.
			// The node is created through AsyncDispatch rather than inline.
			if (diagram != null)
			{
				ViewModelService.ViewService.AsyncDispatch(new Action(delegate
				{
					UseCaseDiagramUseCaseNodeViewModel useCaseDiagramUseCaseNodeViewModel = useCaseNodeDialogModel.InitNewTempNode<UseCaseDiagramUseCaseNodeViewModel>(diagram.EntityId, diagram);
					useCaseDiagramUseCaseNodeViewModel.IsExpanded = useCaseNodeDialogModel.IsExpanded;
					useCaseDiagramUseCaseNodeViewModel.InitSemanticElementAndAttachTmpNodeToPropertyChanged(diagram.OwnerEntityId, useCaseNodeDialogModel);
					useCaseDiagramUseCaseNodeViewModel.StereoTypeCustomColor = useCaseNodeDialogModel.StereoTypeCustomColor;
					// The owner property comes from GetOwnerPropertyName on the diagram. For a
					// UseCaseDiagramWindowModel it is "UseCaseNodes", and for a type not in its
					// switch it is an empty string.
					diagram.AddNode(useCaseDiagramUseCaseNodeViewModel, GetOwnerPropertyName(diagram));
					diagram.BringToFront(useCaseDiagramUseCaseNodeViewModel);
				}));
			}
			DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement, useCaseNodeDialogModel.SemanticElement);
			return useCaseNodeDialogModel;
		}

		/// <exclude />
		public override void Execute(UseCaseDialogModel contextViewModel, object contextView)
		{
			// Dispatches on where the dialog is hosted. The node branch casts ParentViewModel,
			// which this check guarantees is a UseCaseNodeDialogModel.
			if (!(contextViewModel.ParentViewModel is UseCaseNodeDialogModel))
			{
				UseCaseDialogModel useCaseDialogModel = SaveDialogAndInitNew(contextViewModel);
				// The pane that showed the saved dialog is rebound to the new model, renamed from
				// the old one and focused.
				WpfViewService.PaneService.ChangeClosableContentControlDataContext(contextView, useCaseDialogModel);
				WpfViewService.PaneService.UpdatePaneName(contextViewModel, useCaseDialogModel);
				WpfViewService.PaneService.FocusFirstElement(useCaseDialogModel);
				ViewModelService.ViewService.AsyncDispatch(new Action(delegate
				{
					useCaseDialogModel.IsDirty = false;
				}), null);
				// Only this branch removes the saved dialog model and its children from the
				// factory; the node branch does not.
				ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, withChildren: true);
			}
			else
			{
				UseCaseNodeDialogModel useCaseNodeDialogModel = (UseCaseNodeDialogModel)contextViewModel.ParentViewModel;
				UseCaseNodeDialogModel useCaseNodeDialogModel2 = SaveNodeDialogAndInitNew(useCaseNodeDialogModel);
				// The window bound to the old node dialog is rebound to the new one, while the
				// pane name is updated starting from the inner dialog model.
				WpfViewService.PaneService.ChangeWindowDataContext(useCaseNodeDialogModel, useCaseNodeDialogModel2);
				WpfViewService.PaneService.UpdatePaneName(contextViewModel, useCaseNodeDialogModel2);
				WpfViewService.PaneService.FocusFirstElement(useCaseNodeDialogModel2);
			}
		}

		/// <exclude />
		public string GetOwnerPropertyName(ViewModel contextViewModel)
		{
			// A null FullName falls into the default case and yields an empty string. For example,
			// a SystemPackageViewModel yields "AdditionalChildren".
			string text = contextViewModel.GetType().FullName;
			if (text == null)
			{
				text = string.Empty;
			}
			string result;
			switch (text)
			{
			case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel":
				result = "UseCaseNodes";
				break;
			case "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel":
				result = "AdditionalChildren";
				break;
			default:
				result = string.Empty;
				break;
			}
			return result;
		}

		/// <exclude />
		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			// IsWorking is raised before the task starts and lowered in the continuation, which
			// runs whether Execute succeeded or faulted.
			base.IsWorking = true;
			System.Threading.Tasks.Task beginExecute = System.Threading.Tasks.Task.Factory.StartNew(delegate
			{
				// A context that is not a UseCaseDialogModel throws InvalidCastException here,
				// inside the task, and it is reported like any other failure.
				Execute((UseCaseDialogModel)contextViewModel, contextView);
			});
			beginExecute.ContinueWith(delegate(System.Threading.Tasks.Task _)
			{
				if (beginExecute.IsFaulted && beginExecute.Exception != null)
				{
					// Each inner exception of the task's AggregateException is reported
					// separately.
					foreach (Exception innerException in beginExecute.Exception.InnerExceptions)
					{
						ErrorProvider.Instance.AddError(innerException);
					}
				}
				base.IsWorking = false;
			});
		}
	}
}
