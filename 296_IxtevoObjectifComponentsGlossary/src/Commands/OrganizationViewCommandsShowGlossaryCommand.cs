/*
 * Opens the glossary from a workspace organization view by running the GetOrCreateGlossary
 * operation of the service named in ModelServiceId with the context view model. If the result is a
 * GlossaryWindowModel it is opened in the document content host; otherwise nothing is shown.
 * Execute only chains QueryViewModelToProceed and ShowViewToProceed, and the attributes place it
 * in the workspace menu's info group and require create rights.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels.Commands
{
	/// <summary>
	/// Command to launch Glossary Window and show the content in the DocumentPanel.
	/// </summary>
	[CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.WorkspaceOrganizationViewModel")]
	[CommandPosition(100)]
	[WorkspaceMenuCommand("InfoGroup", 10)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class OrganizationViewCommandsShowGlossaryCommand : ExecuteAndProceedCmd<ViewModel, GlossaryWindowModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.GlossaryComponent.GlossaryServices.GlossaryService";
		protected override string OperationId => "GetOrCreateGlossary";

		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
		{
			// Only the context view model is listed for refresh after the operation.
			return new List<ViewModel> { contextViewModel };
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object? contextView)
		{
			var viewModelToProceed = QueryViewModelToProceed(contextViewModel);
			if (viewModelToProceed != null)
				ShowViewToProceed(viewModelToProceed);
		}

		public override GlossaryWindowModel? QueryViewModelToProceed(ViewModel contextViewModel)
		{
			// Both extra view model arrays are empty, so the context view model is the operation's
			// only input.
			var result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, new ViewModel[0], new ViewModel[0]);
			// A null result or one of another type gives null, and Execute then opens nothing.
			return result as GlossaryWindowModel;
		}

		protected override void ShowViewToProceed(GlossaryWindowModel viewModelToProceed)
		{
			// The window is opened as document content rather than as a separate dialog.
			WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
		}
	}
}
