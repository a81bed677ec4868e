/*
 * Defines three commands for OrganizationResourceChartInstance entities, tagged with positions
 * 400, 500 and 600, the entity type name and a required access right. The hyperlink and link-mail
 * commands need Read access and pass the context view model plus DevianceContextEntityId to
 * LinkCreatorService. The GotoDefinition command needs only List access and sends both of its
 * Execute overloads through GotoDefinitionService, using a fixed browser service id and operation
 * name.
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

#region OrganizationResourceChartInstance commands

	
#region CreateHyperlink command handling

[CommandPosition(400)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance")]
[CommandRequiredAccessRight(AccessKind.Read)]
public class OrganizationResourceChartInstanceCommandsCreateHyperlinkCommand : GenericViewModelCommand
{
	public override void Execute(ViewModel contextViewModel, Object contextView)
	{
		// Any result of the Try call is discarded, so the command tells its caller nothing about
		// whether the hyperlink was saved.
		LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel,this.DevianceContextEntityId);
	}

}

#endregion CreateHyperlink command handling

#region CreateLinkMail command handling

[CommandPosition(500)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance")]
[CommandRequiredAccessRight(AccessKind.Read)]
public class OrganizationResourceChartInstanceCommandsCreateLinkMailCommand : GenericViewModelCommand
{
	public override void Execute(ViewModel contextViewModel, Object contextView)
	{
		// As with the hyperlink command, the outcome of TryCreateLinkMail is not inspected here.
		LinkCreatorService.TryCreateLinkMail(contextViewModel,this.DevianceContextEntityId);
	}

}

#endregion CreateLinkMail command handling

#region GotoDefinition command handling

[CommandPosition(600)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance")]
[CommandRequiredAccessRight(AccessKind.List),IsSessionContextIndependent]
public class OrganizationResourceChartInstanceCommandsGotoDefinitionCommand : GenericExecuteCmd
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
	/// Builds a new list on every call that holds only the context view model, so only that model
	/// is handed on for refresh.
	/// </summary>
	protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
	{
		return new List<ViewModel>() { contextViewModel };
	}

	protected override Boolean GetExecuteAsync(ViewModel contextViewModel)
	{
		return base.GetExecuteAsync(contextViewModel);
	}

	public override void Execute(ViewModel contextViewModel, Object contextView)
	{
		// Takes the async mode from GetExecuteAsync, while the overload below takes it from its
		// caller and returns the view model that QueryContextBrowser produces.
		GotoDefinitionService.GotoDefinition(contextViewModel, this.DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
	}

	protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
	{
		// Iterator method: GetInputViewModel is called only when the sequence is enumerated, and
		// the sequence always yields exactly one element.
		yield return GotoDefinitionService.GetInputViewModel(this.DevianceContextEntityId);
	}

	public override ViewModel Execute(ViewModel contextViewModel, Boolean executeAsync)
	{
		return GotoDefinitionService.QueryContextBrowser(contextViewModel, this.DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
	}

}

#endregion GotoDefinition command handling

#endregion OrganizationResourceChartInstance commands
}
