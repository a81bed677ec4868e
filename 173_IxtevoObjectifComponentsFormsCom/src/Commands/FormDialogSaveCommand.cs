/*
 * Saves a form dialog in two steps: dialog settings go to the form dialog service first, then the
 * entity goes through the default or a custom save operation. The created element is recorded in
 * access history and passed to ProcessResultAction. Afterwards the dialog either closes or, in
 * save-and-new mode, is reset for another entity, and a node attached to a diagram gets a fresh
 * temporary node. IsDialogClosing is shared state: placing the node can set it to force a close,
 * and Execute clears it at the end. BeginExecute runs Execute on a background task and then may
 * open the created diagram.
 */
#pragma warning disable

using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
	[global::Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRight(global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create | global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write | global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
	[global::Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPosition(0)]
	[global::Ixtevo.RiaFramework.RiaViewModel.Commands.IsSessionContextIndependent]
	public class FormDialogSaveCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.ExecuteCmd<global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel>, global::Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand
	{
		#region Custom_Methods

		// ReSharper disable once MemberCanBePrivate.Global
		// ReSharper disable once UnusedMember.Global
		public global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel SaveDialogAndInitNew(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel contextViewModel)
		{
			// Performs the same save-and-new steps as Execute, but without IsWorking, factory
			// removal or closing, and returns the same dialog model. A document pane also gets its
			// name refreshed. A modal dialog needs nothing extra, and any other container kind
			// throws.
			GetServiceAndOperationIds(contextViewModel, out var modelServiceId, out var operationId);
			SaveFormDialogSettings(contextViewModel);

			var refreshViewModels = new global::System.Collections.Generic.List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel>();
			SaveEntityAndProcessResult(contextViewModel, modelServiceId, operationId, refreshViewModels);

			if (contextViewModel.IsSaveAndNewChecked && !contextViewModel.IsDialogClosing)
			{
				// Prepare dialog and form for new entity (the dialog is most likely not closed)
				// Create a new dialog for Save and New if necessary (e.g. in Workspace Attributes)
				if (contextViewModel.ReinitDialogOnSaveAndNew)
				{
					ReinitDialogForSaveAndNew(contextViewModel);
				}

				contextViewModel.ResetDataForSaveAndNew();
				switch (contextViewModel.Layout.ContainerType)
				{
					case global::Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.FormLayoutContainerKind.DocumentPane:
						global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService.PaneService.UpdatePaneName(contextViewModel, contextViewModel);
						break;
					case global::Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.FormLayoutContainerKind.ModalDialog:
						break;
					default:
						throw new global::System.InvalidOperationException("The FormLayoutContainerKind '" + contextViewModel.Layout.ContainerType + "' is unknown!");
				}

				global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService.PaneService.FocusFirstElement(contextViewModel);
				contextViewModel.PropagateDialogValidation();
				if (contextViewModel.NodeView != null)
				{
					CreateTmpNodeAndAddToDiagram(contextViewModel);
				}
			}

			contextViewModel.Layout.ResetIsDirty();
			contextViewModel.IsDirty = false;
			return contextViewModel;
		}

		private void CreateTmpNodeAndAddToDiagram(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel contextViewModel)
		{
			var nodeView = contextViewModel.NodeView;
			// Moves the original node 25 units down and right and raises its z-order. For example,
			// X 100 becomes 125. The temporary node then copies this position and the original
			// size.
			nodeView.X = nodeView.X + 25;
			nodeView.Y = nodeView.Y + 25;
			nodeView.ZIndex = nodeView.ZIndex + 1;

			// A missing delegate, or a result that is not a graph node, ends in
			// NoResponseExeption.
			var tmpNode = contextViewModel.CreateNewNodeFunction?.Invoke(contextViewModel.OwnerEntityId) as global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel;
			if (tmpNode == null)
			{
				throw new global::Ixtevo.RiaFramework.RiaServiceInterface.NoResponseExeption("The delegate CreateNewNodeFunction is not defined");
			}

			nodeView.TempNode = tmpNode;
			nodeView.TempNode.X = nodeView.X;
			nodeView.TempNode.Y = nodeView.Y;
			nodeView.TempNode.Width = nodeView.Width;
			nodeView.TempNode.Height = nodeView.Height;
			nodeView.TempNode.ZIndex = nodeView.ZIndex;

			// The first lane among the regions or lanes containing the temporary node must belong
			// to the node's container. Two null ids also count as equal. If that check fails or
			// the node overlaps a region, a warning is shown and IsDialogClosing is set, so
			// Execute closes the dialog instead of staying in save-and-new mode.
			var tmpNodeLane = nodeView.Diagram.GetNodeContainingRegionOrLane(nodeView.TempNode).OfType<global::Ixtevo.RiaFramework.RiaDiagram.LaneViewModel>().FirstOrDefault();
			if (!nodeView.TempNode.SatisfiesNodeOverlapConstraint(nodeView.Diagram.Regions.ToList()) || tmpNodeLane?.EntityId?.Id != nodeView.ContainerEntityId?.Id)
			{
				global::Ixtevo.RiaFramework.RiaViewModel.OutputProvider.Instance.AddMessage(global::Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Warning, global::Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager.Instance.LocalizeString("Diagram_CreateNewNode_Message_NoFreeSpace"));
				contextViewModel.IsDialogClosing = true;
				return;
			}

			// Property-change actions are attached before the node is added, and the addition runs
			// asynchronously through the view service.
			global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.AsyncDispatch(
				new global::System.Action(() =>
				{
					contextViewModel.SetPropertyChangedActions(nodeView.TempNode);
					nodeView.Diagram.AddNode(nodeView.TempNode, nodeView.OwnerPropertyName);
					nodeView.Diagram.BringToFront(nodeView.TempNode);
				}));
		}

		#endregion Custom_Methods

		#region Generated_Methods

		public override void Execute(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel contextViewModel, object contextView)
		{
			global::Ixtevo.RiaFramework.RiaViewModel.ViewModel createdViewModel = null;
			try
			{
				try
				{
					contextViewModel.IsWorking = true;
					// Cleared first because CanOpenDiagramAfterSave reads this id, so a failed
					// save cannot reopen an earlier save's diagram.
					contextViewModel.CreatedEntityId = null;
					GetServiceAndOperationIds(contextViewModel, out var modelServiceId, out var operationId);

					SaveFormDialogSettings(contextViewModel);
					
					var refreshViewModels = new global::System.Collections.Generic.List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel>();
					createdViewModel = SaveEntityAndProcessResult(contextViewModel, modelServiceId, operationId, refreshViewModels);

					if (!contextViewModel.IsSaveAndNewChecked)
					{
						contextViewModel.CreatedEntityId = createdViewModel?.EntityId;
					}

					// The factory instance is removed whenever the dialog will close, which is
					// every case except active save-and-new.
					if (!(contextViewModel.IsSaveAndNewChecked && !contextViewModel.IsDialogClosing))
					{
						global::Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
					}

					if (contextViewModel.IsSaveAndNewChecked && !contextViewModel.IsDialogClosing)
					{
						// Prepare dialog and form for new entity (the dialog is most likely not closed)
						// Create a new dialog for Save and New if necessary (e.g. in Workspace Attributes)
						if (contextViewModel.ReinitDialogOnSaveAndNew)
						{
							ReinitDialogForSaveAndNew(contextViewModel);
						}

						ResetDialogOnSaveAndNew(contextViewModel);
					}

					// Dirty state is reset after every completed save, including save-and-new.
					contextViewModel.Layout.ResetIsDirty();
					contextViewModel.IsDirty = false;
				}
				finally
				{
					// The inner finally clears the model's IsWorking even when saving throws. The
					// outer finally clears IsDialogClosing, so a forced close from node placement
					// affects only this run.
					contextViewModel.IsWorking = false;
				}

				// Close dialog if it shouldn't be in save and new mode
				if (!contextViewModel.IsSaveAndNewChecked || contextViewModel.IsDialogClosing)
				{
					contextViewModel.RemoveActions();

					if (contextViewModel.Layout != null && contextViewModel.Layout.ContainerType == global::Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.FormLayoutContainerKind.DocumentPane)
					{
						global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.Dispatch(
							new global::System.Action(() =>
							{
								global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
							}));
					}
					else if (contextView != null)
					{
						global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.CloseView(contextView, true);
					}
				}

				// This is the command's own IsWorking, which BeginExecute set, not the dialog
				// model's.
				IsWorking = false;
			}
			finally
			{
				contextViewModel.IsDialogClosing = false;
			}
		}

		public override bool CanExecute(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel contextViewModel)
		{
			// Adds the dialog's read-only state to the base check.
			return base.CanExecute(contextViewModel) && !contextViewModel.IsReadOnly;
		}

		/// <summary>
		/// Runs Execute on a background task. The continuation reports each inner exception of a
		/// fault, dispatches OpenDiagramForResult only after success, and always clears IsWorking.
		/// A context that is not a FormDialogModel makes the cast throw inside the task, so it is
		/// reported as a fault.
		/// </summary>
		public void BeginExecute(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;
			var beginExecute = global::System.Threading.Tasks.Task.Factory.StartNew(() =>
			{
				Execute((global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel)contextViewModel, contextView);
			});
			beginExecute.ContinueWith(delegate(System.Threading.Tasks.Task t)
			{
				if (beginExecute.IsFaulted && beginExecute.Exception != null)
				{
					foreach (var exception in beginExecute.Exception.InnerExceptions)
					{
						global::Ixtevo.RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(exception);
					}
				}

				if (!beginExecute.IsFaulted && !beginExecute.IsCanceled)
				{
					global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.Dispatch(
						new global::System.Action(() =>
						{
							var createdFormDialog = contextViewModel as FormDialogModel;
							OpenDiagramForResult(createdFormDialog);
						}));
				}

				IsWorking = false;
			});
		}

		/// <summary>
		/// These defaults apply unless GetServiceAndOperationIds finds both custom ids on the
		/// dialog.
		/// </summary>
		protected override string ModelServiceId => @"Ixtevo.Objectif.Components.FormsComponent.FormsServices.SavePropertiesService";

		protected override string OperationId => @"Save";

		#endregion Generated_Methods
		
		#region Service_Related
		protected const string SettingsModelServiceId = @"Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormDialogService";
		protected const string SaveSettingsOperationId = "SaveSettings";
		
		/// <summary>
		/// Both custom ids must be non-blank to replace the defaults. If the service is set but the
		/// operation is whitespace, the defaults are used for both.
		/// </summary>
		private void GetServiceAndOperationIds(
			global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel contextViewModel,
			out string modelServiceId,
			out string operationId)
		{
			modelServiceId = ModelServiceId;
			operationId = OperationId;
			
			// check if it should be substituted with a specific service and operation id
			if (string.IsNullOrWhiteSpace(contextViewModel.CustomSaveServiceId) ||
				string.IsNullOrWhiteSpace(contextViewModel.CustomSaveOperationId))
			{
				return;
			}
			
			modelServiceId = contextViewModel.CustomSaveServiceId;
			operationId = contextViewModel.CustomSaveOperationId;
		}

		/// <summary>
		/// Both callers keep executeAsync false, so settings are stored before the entity save
		/// starts.
		/// </summary>
		private void SaveFormDialogSettings(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel contextViewModel, bool executeAsync = false)
		{
			// Serialise Size of Dialog to backend
			global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(
				modelServiceId: SettingsModelServiceId,
				operationId: SaveSettingsOperationId,
				context: contextViewModel,
				inputViewModel: contextViewModel,
				executeAsync: executeAsync);
		}
		
		/// <summary>
		/// The diagram, if any, goes into the refresh list. Inputs are the dialog's Data and, when
		/// present, its node view. No context view model is passed, and ContextEntityId serves as
		/// the deviance context. A null result skips the access history and ProcessResultAction.
		/// </summary>
		private global::Ixtevo.RiaFramework.RiaViewModel.ViewModel SaveEntityAndProcessResult(
			FormDialogModel contextViewModel,
			string modelServiceId,
			string operationId,
			System.Collections.Generic.IList<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel> refreshViewModels)
		{
			if (contextViewModel.NodeView?.Diagram != null)
			{
				refreshViewModels.Add(contextViewModel.NodeView.Diagram);
			}

			var continueOperationViewModels = new System.Collections.Generic.List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel> { contextViewModel.Data };
			if (contextViewModel.NodeView != null)
			{
				continueOperationViewModels.Add(contextViewModel.NodeView);
			}

			var createdViewModel = global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(
				modelServiceId: modelServiceId,
				operationId: operationId,
				contextViewModel: null,
				devianceContextEntity: contextViewModel.ContextEntityId,
				inputViewModels: continueOperationViewModels,
				resultViewModels: refreshViewModels);

			if (createdViewModel == null)
			{
				return createdViewModel;
			}

			global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.AddViewModelsToElementAccessHistory(global::Ixtevo.RiaFramework.RiaViewModel.TypeOfElementAccess.Created, createdViewModel);

			contextViewModel.ProcessResultAction?.Invoke(createdViewModel);

			return createdViewModel;
		}

		/// <summary>
		/// The diagram opens only through its default command, and only when that command exists
		/// and can execute.
		/// </summary>
		private void OpenDiagramForResult(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel contextViewModel)
		{
			if (!TryGetViewModelForDiagramToOpen(contextViewModel, out var viewModelToOpen))
			{
				return;
			}

			var diagramOpenCommand = viewModelToOpen.GetDefaultCommand();
			if (diagramOpenCommand == null || !diagramOpenCommand.CanExecute(viewModelToOpen))
			{
				return;
			}

			diagramOpenCommand.Execute(viewModelToOpen, null);
		}

		/// <summary>
		/// Builds a fresh dialog from the same form, tag, context and parent ids, and copies its
		/// initial data into the current dialog. If the result is not a FormDialogModel, nothing
		/// changes.
		/// </summary>
		private void ReinitDialogForSaveAndNew(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel contextViewModel)
		{
			var newDialog = global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.CreateWithFormService.GetFormDialog(contextViewModel.FormEntityId, contextViewModel.Tag, contextViewModel.ContextEntityId, contextViewModel.ParentIdForCreateReference) as global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel;
			if (newDialog != null)
			{
				contextViewModel.SetDataCopyForSaveAndNew(newDialog.GetDataCopyForSaveAndNew());
			}
		}

		private void ResetDialogOnSaveAndNew(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel contextViewModel)
		{
			if (contextViewModel == null)
			{
				return;
			}
			contextViewModel.ResetDataForSaveAndNew();
			global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService.PaneService.FocusFirstElement(contextViewModel);
			contextViewModel.PropagateDialogValidation();
			if (contextViewModel.NodeView != null)
			{
				CreateTmpNodeAndAddToDiagram(contextViewModel);
			}
		}

		/// <summary>
		/// Wraps the created entity id in a SimpleElementViewModel when CanOpenDiagramAfterSave
		/// allows it; otherwise the out value is null.
		/// </summary>
		public static bool TryGetViewModelForDiagramToOpen(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel contextViewModel, out global::Ixtevo.RiaFramework.RiaViewModel.ViewModel viewModelToOpen)
		{
			viewModelToOpen = null;

			if (!CanOpenDiagramAfterSave(contextViewModel, out var diagramEntityIdToOpen))
			{
				return false;
			}

			viewModelToOpen = global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions.ViewModelExtension.InitContextViewModel<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SimpleElementViewModel>(diagramEntityIdToOpen);
			return true;
		}

		/// <summary>
		/// This method handles color cases of Save&#38;Open diagrams processing for FormDialogSaveCommand command.
		/// Standard command allow Save&#38;Open diagram for each diagram in FormLayout run in modal/non modal mode.
		/// Standard command disallow Save&#38;Open diagram for each SaveAndNew dialog.
		/// Redefine from project is full equivalent of that.
		/// This method is reusable by project artifacts.
		/// </summary>
		/// <param name="contextViewModel"></param>
		/// <param name="diagramEntityIdToOpen"></param>
		/// <returns></returns>
		public static bool CanOpenDiagramAfterSave(
			global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel contextViewModel,
			out global::Ixtevo.RiaFramework.RiaViewData.EntityId diagramEntityIdToOpen)
		{
			// The out value is assigned before the checks, so it can hold an id even when the
			// method returns false. For example, with an id and save-and-new checked, it returns
			// false but still outputs the id.
			diagramEntityIdToOpen = contextViewModel?.CreatedEntityId;

			if (contextViewModel?.CreatedEntityId == null)
				return false;
			if (contextViewModel.IsSaveAndNewChecked)
				return false;
			if (!contextViewModel.IsContextEntityDiagram)
				return false;
			if (!contextViewModel.IsCreateWithDialog)
				return false;
			
			return true;
		}
		#endregion Service_Related
	}
}
#pragma warning restore
