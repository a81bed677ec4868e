/*
 * Defines six commands for OrganizationRoadMapChartInstance entities, tagged with positions 100 to
 * 600 in steps of 100. Delete and Edit derive from generic view commands and mostly forward to
 * their base classes. Delete supplies road-map-specific confirmation texts and turns on the
 * reference check, and Edit makes its dialog read-only when write access is missing. The three
 * link commands pass the context view model and DevianceContextEntityId to LinkCreatorService.
 * GotoDefinition routes both Execute overloads through GotoDefinitionService with a fixed browser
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

#region OrganizationRoadMapChartInstance commands

	
#region Delete command handling

/// <summary>
/// Unlike every other command in this file, the delete command has no CommandRequiredAccessRight
/// attribute.
/// </summary>
[CommandPosition(100)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance")]
public class OrganizationRoadMapChartInstanceCommandsDeleteCommand : GenericDeleteViewCmd
{
	/// <summary>
	/// Forwards to the base unchanged, as do CanExecute and Execute below, so deletion behaves like
	/// the base class except for the confirmation texts and the reference data.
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
		return LocalizationService.Localize("OrganizationRoadMapDeleteCommand_ConfirmCaption");
	}

	protected override String GetConfirmQuestion(ViewModel contextViewModel, object contextView)
	{
		// Prefers the name found for DevianceContextEntityId. If that lookup returns false, the
		// code falls back to contextViewModel.TryGetName(). The localized text is used as a
		// composite format string with the chosen name as argument 0, so a lookup that yields
		// "Plan A" puts "Plan A" wherever {0} appears.
		if (contextViewModel.TryGetElementName(this.DevianceContextEntityId, out String elementName))
		{
			return String.Format(LocalizationService.Localize("OrganizationRoadMapDeleteCommand_ConfirmQuestion"), elementName);
		}
		return String.Format(LocalizationService.Localize("OrganizationRoadMapDeleteCommand_ConfirmQuestion"), contextViewModel.TryGetName());
	}
	
	public override void Execute(ViewModel contextViewModel, Object contextView)
	{
		base.Execute(contextViewModel, contextView);
	}

	/// <summary>
	/// Always true. TryGetElementNameAndReferences below supplies the element name and its
	/// references for this check.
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
		// Both out values and the returned bool come directly from the extension lookup for
		// DevianceContextEntityId.
		return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
	}
}
#endregion Delete command handling

#region Edit command handling

/// <summary>
/// Only Read access is required, so a user without write rights can still open the dialog.
/// SetupDialog then locks it.
/// </summary>
[CommandPosition(200)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance")]
[CommandRequiredAccessRight(AccessKind.Read)]
public class OrganizationRoadMapChartInstanceCommandsEditCommand : GenericUpdateViewWithDialogCmd<OrganizationRoadMapChartInstanceDialogModel>
{
	protected override Boolean GetExecuteAsync(ViewModel contextViewModel, OrganizationRoadMapChartInstanceDialogModel inputViewModel)
	{
		return base.GetExecuteAsync(contextViewModel, inputViewModel);
	}
	
	public override void Execute(ViewModel contextViewModel, Object contextView)
	{
		base.Execute(contextViewModel, contextView);
	}

	protected override void SetupDialog(ViewModel contextViewModel, OrganizationRoadMapChartInstanceDialogModel dialogModel)
	{
		// The base setup runs first. The check below can only set IsReadOnly to true and never
		// clears it, so it cannot undo a read-only state that the base already set.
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
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance")]
[CommandRequiredAccessRight(AccessKind.Read)]
public class OrganizationRoadMapChartInstanceCommandsCreateLinkFileCommand : GenericViewModelCommand
{
	public override void Execute(ViewModel contextViewModel, Object contextView)
	{
		// Any result of the Try call is discarded.
		LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel,this.DevianceContextEntityId);
	}

}

#endregion CreateLinkFile command handling

#region CreateHyperlink command handling

[CommandPosition(400)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance")]
[CommandRequiredAccessRight(AccessKind.Read)]
public class OrganizationRoadMapChartInstanceCommandsCreateHyperlinkCommand : GenericViewModelCommand
{
	public override void Execute(ViewModel contextViewModel, Object contextView)
	{
		// The outcome of TrySaveArtefactAsHyperlink is not used.
		LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel,this.DevianceContextEntityId);
	}

}

#endregion CreateHyperlink command handling

#region CreateLinkMail command handling

[CommandPosition(500)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance")]
[CommandRequiredAccessRight(AccessKind.Read)]
public class OrganizationRoadMapChartInstanceCommandsCreateLinkMailCommand : GenericViewModelCommand
{
	public override void Execute(ViewModel contextViewModel, Object contextView)
	{
		// The outcome of TryCreateLinkMail is not used.
		LinkCreatorService.TryCreateLinkMail(contextViewModel,this.DevianceContextEntityId);
	}

}

#endregion CreateLinkMail command handling

#region GotoDefinition command handling

/// <summary>
/// Needs only List access and is marked session-context independent, unlike the Read-level link
/// commands.
/// </summary>
[CommandPosition(600)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance")]
[CommandRequiredAccessRight(AccessKind.List),IsSessionContextIndependent]
public class OrganizationRoadMapChartInstanceCommandsGotoDefinitionCommand : GenericExecuteCmd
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
		// Returns a fresh single-element list, so only the context view model is refreshed.
		return new List<ViewModel>() { contextViewModel };
	}

	protected override Boolean GetExecuteAsync(ViewModel contextViewModel)
	{
		return base.GetExecuteAsync(contextViewModel);
	}

	public override void Execute(ViewModel contextViewModel, Object contextView)
	{
		// The async mode comes from GetExecuteAsync here. The overload below takes it from its
		// caller instead.
		GotoDefinitionService.GotoDefinition(contextViewModel, this.DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
	}

	protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
	{
		// Deferred iterator: the service is queried only on enumeration, and exactly one view
		// model is yielded.
		yield return GotoDefinitionService.GetInputViewModel(this.DevianceContextEntityId);
	}

	public override ViewModel Execute(ViewModel contextViewModel, Boolean executeAsync)
	{
		// Returns whatever view model QueryContextBrowser produces for the fixed service id and
		// operation name.
		return GotoDefinitionService.QueryContextBrowser(contextViewModel, this.DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
	}

}

#endregion GotoDefinition command handling

#endregion OrganizationRoadMapChartInstance commands
}
