/*
 * Defines six commands for ProjectResourceWorkloadChartInstance entities, tagged with positions
 * 100 to 600. Delete and Edit extend generic view commands: Delete adds generic chart-instance
 * confirmation texts and a reference check, and Edit switches its dialog to read-only when write
 * access is missing. The link-file, hyperlink and link-mail commands need Read access and pass the
 * context view model and DevianceContextEntityId to LinkCreatorService. GotoDefinition needs List
 * access and sends both Execute overloads through GotoDefinitionService with a fixed browser
 * service id and operation name.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;

#region ProjectResourceWorkloadChartInstance commands

	
#region Delete command handling

/// <summary>
/// Of the commands in this file, only the delete command carries no CommandRequiredAccessRight
/// attribute.
/// </summary>
[CommandPosition(100)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance")]
public class ProjectResourceWorkloadChartInstanceCommandsDeleteCommand : GenericDeleteViewCmd
{
	/// <summary>
	/// Passes straight through to the base, as CanExecute and Execute below do, so only the texts
	/// and the reference data differ from the base delete.
	/// </summary>
	protected override Boolean GetExecuteAsync(ViewModel contextViewModel)
	{
		return base.GetExecuteAsync(contextViewModel);
	}

	public override bool CanExecute(ViewModel contextViewModel)
	{
		return base.CanExecute(contextViewModel);
	}

	protected override String GetConfirmCaption(ViewModel contextViewModel, object contextView)
	{
		// Uses the ChartInstanceDeleteCommand resource keys rather than keys named after this
		// entity type.
		return LocalizationService.Localize("ChartInstanceDeleteCommand_ConfirmCaption");
	}

	protected override String GetConfirmQuestion(ViewModel contextViewModel, object contextView)
	{
		// Tries the name of the DevianceContextEntityId element first. When that returns false, it
		// uses contextViewModel.TryGetName() instead. Either name fills argument 0 of the
		// localized format string, so an element named "Q3 load" appears as "Q3 load" at {0}.
		if (contextViewModel.TryGetElementName(this.DevianceContextEntityId, out String elementName))
		{
			return String.Format(LocalizationService.Localize("ChartInstanceDeleteCommand_ConfirmQuestion"), elementName);
		}
		return String.Format(LocalizationService.Localize("ChartInstanceDeleteCommand_ConfirmQuestion"), contextViewModel.TryGetName());
	}
	
	public override void Execute(ViewModel contextViewModel, Object contextView)
	{
		base.Execute(contextViewModel, contextView);
	}

	/// <summary>
	/// Fixed at true. The element name and references for the check come from
	/// TryGetElementNameAndReferences below.
	/// </summary>
	public override Boolean DeleteWithReferencesCheck
	{
		get
		{
			return true;
		}
	}

	public override Boolean TryGetElementNameAndReferences(ViewModel contextViewModel, out String elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
	{
		// Returns the lookup's bool and out values unchanged, keyed by DevianceContextEntityId.
		return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
	}
}
#endregion Delete command handling

#region Edit command handling

/// <summary>
/// Read access is enough to open this dialog. Without write rights, SetupDialog makes it read-only.
/// </summary>
[CommandPosition(200)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance")]
[CommandRequiredAccessRight(AccessKind.Read)]
public class ProjectResourceWorkloadChartInstanceCommandsEditCommand : GenericUpdateViewWithDialogCmd<ProjectResourceWorkloadChartInstanceDialogModel>
{
	protected override Boolean GetExecuteAsync(ViewModel contextViewModel, ProjectResourceWorkloadChartInstanceDialogModel inputViewModel)
	{
		return base.GetExecuteAsync(contextViewModel, inputViewModel);
	}
	
	public override void Execute(ViewModel contextViewModel, Object contextView)
	{
		base.Execute(contextViewModel, contextView);
	}

	protected override void SetupDialog(ViewModel contextViewModel, ProjectResourceWorkloadChartInstanceDialogModel dialogModel)
	{
		// Base setup comes first. The branch below only ever sets IsReadOnly to true, so a
		// read-only state that the base already set is kept.
		base.SetupDialog(contextViewModel, dialogModel);
		if (!dialogModel.HasWriteAccessKind)
		{
			dialogModel.IsReadOnly = true;
		}
	}
}
#endregion Edit command handling

#region CreateLinkFile command handling

[CommandPosition(300)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance")]
[CommandRequiredAccessRight(AccessKind.Read)]
public class ProjectResourceWorkloadChartInstanceCommandsCreateLinkFileCommand : GenericViewModelCommand
{
	public override void Execute(ViewModel contextViewModel, Object contextView)
	{
		// Any result of TrySaveArtefactAsLinkFile is ignored.
		LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel,this.DevianceContextEntityId);
	}

}

#endregion CreateLinkFile command handling

#region CreateHyperlink command handling

[CommandPosition(400)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance")]
[CommandRequiredAccessRight(AccessKind.Read)]
public class ProjectResourceWorkloadChartInstanceCommandsCreateHyperlinkCommand : GenericViewModelCommand
{
	public override void Execute(ViewModel contextViewModel, Object contextView)
	{
		// Any result of TrySaveArtefactAsHyperlink is ignored.
		LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel,this.DevianceContextEntityId);
	}

}

#endregion CreateHyperlink command handling

#region CreateLinkMail command handling

[CommandPosition(500)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance")]
[CommandRequiredAccessRight(AccessKind.Read)]
public class ProjectResourceWorkloadChartInstanceCommandsCreateLinkMailCommand : GenericViewModelCommand
{
	public override void Execute(ViewModel contextViewModel, Object contextView)
	{
		// Any result of TryCreateLinkMail is ignored.
		LinkCreatorService.TryCreateLinkMail(contextViewModel,this.DevianceContextEntityId);
	}

}

#endregion CreateLinkMail command handling

#region GotoDefinition command handling

/// <summary>
/// List access suffices here, and the command is marked session-context independent, unlike the
/// other commands in this file.
/// </summary>
[CommandPosition(600)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance")]
[CommandRequiredAccessRight(AccessKind.List),IsSessionContextIndependent]
public class ProjectResourceWorkloadChartInstanceCommandsGotoDefinitionCommand : GenericExecuteCmd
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

	protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
	{
		// A new list holding only the context view model is built on each call.
		return new List<ViewModel>() { contextViewModel };
	}

	protected override Boolean GetExecuteAsync(ViewModel contextViewModel)
	{
		return base.GetExecuteAsync(contextViewModel);
	}

	public override void Execute(ViewModel contextViewModel, Object contextView)
	{
		// The async flag comes from GetExecuteAsync, which only forwards to the base.
		GotoDefinitionService.GotoDefinition(contextViewModel, this.DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
	}

	protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
	{
		// Runs lazily: GetInputViewModel is called only when a consumer enumerates the result,
		// which always holds one view model.
		yield return GotoDefinitionService.GetInputViewModel(this.DevianceContextEntityId);
	}

	public override ViewModel Execute(ViewModel contextViewModel, Boolean executeAsync)
	{
		// The caller decides the async mode here, and the view model from QueryContextBrowser is
		// returned.
		return GotoDefinitionService.QueryContextBrowser(contextViewModel, this.DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
	}

}

#endregion GotoDefinition command handling

#endregion ProjectResourceWorkloadChartInstance commands
}
