/*
 * Defines four commands for requirements diagrams: delete with a reference check, go to the
 * definition in a browser, choose among diagrams in a dialog, and create a revision. Delete fills
 * its confirmation caption and question from localization, and it falls back to fixed English text
 * when the localized value starts with '@'. The go-to command passes the same entity id, service
 * and operation to GotoDefinitionService in both Execute overloads, and it also supplies one input
 * view model for that id. The revision command brackets the base operation with OutputProvider
 * messages, and it returns null if the base call throws.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(300)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
	public class RequirementsDiagramCommandsDeleteCommand : GenericDeleteViewCmd
	{
		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		/// <summary>
		/// Example: when Localize returns text beginning with '@', the caption becomes "Delete
		/// Requirement Diagram"; any other text is used unchanged.
		/// </summary>
		protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
		{
			string confirmCaption = LocalizationService.Localize("RequirementsDiagramCommandsDeleteCommand_ConfirmCaption");

			if (confirmCaption.StartsWith("@"))
				confirmCaption = "Delete Requirement Diagram";

			return confirmCaption;
		}

		/// <summary>
		/// Follows the same fallback rule as the caption, using the question text instead.
		/// </summary>
		protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
		{
			string confirmQuestion = LocalizationService.Localize("RequirementsDiagramCommandsDeleteCommand_ConfirmQuestion");

			if (confirmQuestion.StartsWith("@"))
				confirmQuestion = "Are you sure you want to delete the requirement diagram?";

			return confirmQuestion;
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <summary>
		/// The name is looked up through the context view model for DevianceContextEntityId and is
		/// not read from the command itself.
		/// </summary>
		public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
		{
			return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
		}

		/// <summary>
		/// This command always returns true. TryGetElementNameAndReferences below supplies the
		/// element name and the references used for that check.
		/// </summary>
		public override bool DeleteWithReferencesCheck
		{
			get {
				return true;
			}
		}

		/// <summary>
		/// References come back as ElementReferenceInfo items from the context view model, and they
		/// are keyed by the same DevianceContextEntityId as the name lookup.
		/// </summary>
		public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
		{
			return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
		}
	}

	[CommandPosition(400)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
	[PopupCommand(1)]
	[CommandRequiredAccessRight(AccessKind.List)]
	[IsSessionContextIndependent]
	public class RequirementsDiagramCommandsGotoDefinitionCommand : GenericExecuteCmd
	{

		protected override string ModelServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
			}
		}

		protected override string OperationId
		{
			get
			{
				return "QueryBrowserForGotoSemanticElement";
			}
		}

		/// <summary>
		/// Only the context view model is listed for refresh after navigating.
		/// </summary>
		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
		{
			return new List<ViewModel>() { contextViewModel };
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <summary>
		/// Takes its async flag from GetExecuteAsync, whereas the ViewModel-returning overload
		/// below uses the flag its caller passes.
		/// </summary>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			GotoDefinitionService.GotoDefinition(
				contextViewModel,
				DevianceContextEntityId,
				ModelServiceId, OperationId,
				GetViewModelsToRefresh(contextViewModel),
				GetExecuteAsync(contextViewModel));
		}
		 
		/// <summary>
		/// This is an iterator method, so GetInputViewModel runs only when the sequence is
		/// enumerated. It yields exactly one input view model, the one for the current entity id.
		/// </summary>
		protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
		{
			yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
		}

		public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
		{
			return GotoDefinitionService.QueryContextBrowser(
				contextViewModel,
				DevianceContextEntityId,
				ModelServiceId, OperationId,
				GetViewModelsToRefresh(contextViewModel),
				executeAsync);
		}
	}

	[CommandPosition(500)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class RequirementsDiagramCommandsGotoDiagramsCommand : GenericViewModelCommand
	{
		/// <summary>
		/// Building the dialog model and showing it are kept separate, so QueryViewModelToProceed
		/// can be called without opening any view.
		/// </summary>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
			ShowView(viewModelToShow);
		}

		/// <summary>
		/// OpenDiagramsService builds the diagram selection dialog for the context entity id. A
		/// null result makes ShowView do nothing.
		/// </summary>
		public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			return OpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId);
		}

		/// <summary>
		/// When the dialog closes, whatever its result, the callback removes the model instance
		/// from ViewModelFactory.
		/// </summary>
		private void ShowView(SelectDiagramsDialogModel viewModelToShow)
		{
			if (viewModelToShow == null)
				return;

			ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
			{
				ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
			});
		}
	}

	[CommandPosition(600)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class RequirementsDiagramCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
	{
		protected override string ModelServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
			}
		}

		protected override string OperationId
		{
			get
			{
				return "CreateRevision";
			}
		}

		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
		{
			return new List<ViewModel>() { contextViewModel }; // dependency viewmodels of id will be added automatically
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <summary>
		/// The start message is written before the base call so the outcome can be appended to it.
		/// An exception from the base call is caught after the failure text is appended, and the
		/// method then returns null instead of a result model.
		/// </summary>
		public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
		{
			try
			{
				OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
				ViewModel resultModel = base.Execute(contextViewModel, dialogModel, executeAsync);
				OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
				return resultModel;
			}
			catch (Exception)
			{
				OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
			}
			return null;
		}
	}
}
