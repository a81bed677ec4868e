using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	/// <summary>
	/// Action for Save&New button on a dialog that saves the dialog, and init a new dialog for inserting an entity of similar kind.
	/// </summary>
	[CommandPosition(1200)]
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
	public class ClassDialogSaveAndNewCommand : ViewModelCommand<ClassDialogModel>, IAsyncViewModelCommand
	{
		// ReSharper disable InconsistentNaming
		private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";

		/// <summary>
		/// Passed nowhere in this class; the saves go through ExecuteSaveAndNewAction.
		/// </summary>
		private const string OperationId = "InsertAndInitViewData";
		// ReSharper restore InconsistentNaming

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(ClassDialogModel contextViewModel, object contextView)
		{
			// Check if class is on! a diagram or in the tree, to see if we are handling a "partition" or a "class" diagram
			var parent = contextViewModel.ParentViewModel as ClassNodeDialogModel;

			// If parent is not null it is a partition diagram, else we are handling a class diagram or the class tree
			if (parent != null)
			{
				// Save the dialog and set up a new dialog model
				ClassNodeDialogModel newNodeModel = SaveNodeDialogAndInitNew(parent);

				// Figure out the window showing the dialog, and change the data context on it
				WpfViewService.PaneService.ChangeWindowDataContext(parent, newNodeModel);
				// In the node branch the old node model is not removed from the factory, unlike
				// the plain class branch below.
				WpfViewService.PaneService.FocusFirstElement(newNodeModel);
			}
			else
			{
				// Save the dialog and set up a new dialog model
				ClassDialogModel newDialogModel = SaveDialogAndInitNew(contextViewModel);

				// Figure out the window showing the dialog, and change the data context on it
				WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogModel);
				WpfViewService.PaneService.FocusFirstElement(newDialogModel);

				// Gets rid of the oldDialog model.
				ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
			}
		}

		/// <summary>
		/// Saves the dialog and sets up a new dialog model for inserting an entity of similar kind.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <returns>The dialog model used for the new dialog.</returns>
		public ClassDialogModel SaveDialogAndInitNew(ClassDialogModel contextViewModel)
		{
			// Check if class is on! a diagram or in the tree, to see if we are handling a "partition" or a "class" diagram
			var parent = contextViewModel.ParentViewModel as ClassNodeDialogModel;

			// If parent is not null it is a partition diagram, else we are handling a class diagram or the class tree
			if (parent != null)
			{
				// For the time being, the partition handles the saving, but in the future the class view models should handle it.
				return SaveNodeDialogAndInitNew(parent).SemanticElement;
			}
			else
			{
				// With no node parent this is a plain class dialog, saved through the system class
				// view model.
				return contextViewModel.ExecuteSaveAndNewAction<ClassDialogModel, SystemClassViewModel>();
			}
		}

		/// <summary>
		/// Saves the class node and returns a fresh node dialog; when the node's parent is a
		/// diagram, a new temporary node is also placed on it.
		/// </summary>
		private ClassNodeDialogModel SaveNodeDialogAndInitNew(ClassNodeDialogModel classNodeDialogModel)
		{
			var ownerElement = new List<ViewModel>();
			if (classNodeDialogModel.ParentViewModel != null)
			{
				ownerElement.Add(classNodeDialogModel.ParentViewModel);
			}

			// Null leaves the extension's optional argument unset; the owner list carries the
			// node's parent when there is one.
			var dialogModel = classNodeDialogModel.ExecuteSaveAndNewAction<ClassNodeDialogModel, ClassDiagramClassNodeViewModel>(null, ownerElement);

			dialogModel.CopyNodeDialogProperties(classNodeDialogModel);
			// The stereotype colour is copied here on its own, next to CopyNodeDialogProperties.
			dialogModel.StereoTypeCustomColor = classNodeDialogModel.StereoTypeCustomColor;

			var parentViewModel = classNodeDialogModel.ParentViewModel;
			var diagram = parentViewModel as RiaFramework.RiaDiagram.DiagramViewModel;

			// For any parent that is not a DiagramViewModel, no node is added.
			if (diagram != null)
			{
				// Add the new element to the diagram
				ViewModelService.ViewService.AsyncDispatch(
					new Action(() =>
					{
						// This runs through AsyncDispatch on the view's dispatcher, so it may
						// happen after this method has returned.
						var newNode = dialogModel.InitNewTempNode<ClassDiagramClassNodeViewModel>(diagram.EntityId, diagram);

						// The temporary node is bound to the new dialog model, so it follows edits
						// made in that dialog.
						newNode.InitSemanticElementAndAttachTmpNodeToPropertyChanged(diagram.OwnerEntityId, dialogModel);
						// Applied again on the node's class, because the node gets its own
						// semantic element.
						newNode.Class.StereoTypeCustomColor = dialogModel.StereoTypeCustomColor;

						// The owner property depends on the diagram's concrete type; see
						// GetOwnerPropertyName.
						diagram.AddNode(newNode, GetOwnerPropertyName(diagram));
						diagram.BringToFront(newNode);
					}));
			}

			// Static data is copied after the dispatch is queued, so the diagram node may be built
			// before this copy is made.
			DialogSaveAndNewService.CopyStaticDialogData(classNodeDialogModel, dialogModel);

			return dialogModel;
		}

		/// <summary>
		/// Fetches the name of the property in the diagram model that should hold the diagram nodes
		/// </summary>
		/// <param name="contextViewModel">the view model where the node is to be added</param> 
		/// <returns name="ownerPropertyName">the name of the property in the owner view model that holds the diagram's nodes collection</returns> 
		public string GetOwnerPropertyName(ViewModel contextViewModel)
		{
			// Matching is on the full type name, so renaming or moving one of these window models
			// sends it to the default.
			switch (contextViewModel.GetType().FullName)
			{
				case "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel":
					return "ClassNodes";
				case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel":
					return "ActorNodes";
				case "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel":
					return "AdditionalNodes";
				default:
					// Any diagram type not listed here stores its nodes under AdditionalChildren.
					return "AdditionalChildren";
			}
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;

			// Execute runs on a pool thread; the continuation reports faults and clears IsWorking.
			Task beginExecute = Task.Factory.StartNew(() => Execute((ClassDialogModel) contextViewModel, contextView));

			beginExecute.ContinueWith(
				(a) =>
				{
					// Faults are sent to ErrorProvider one inner exception at a time.
					if (beginExecute.IsFaulted && beginExecute.Exception != null)
					{
						foreach (Exception exception in beginExecute.Exception.InnerExceptions)
						{
							ErrorProvider.Instance.AddError(exception);
						}
					}

					// IsWorking is cleared on both success and failure.
					IsWorking = false;
				});
		}
	}
}
