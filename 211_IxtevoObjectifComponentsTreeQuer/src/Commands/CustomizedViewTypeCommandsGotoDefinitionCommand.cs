/*
 * Sends a go-to-definition request for a CustomizedViewType entity to the browser service's
 * QueryBrowserForGotoSemanticElement operation. Both Execute overloads pass the same two ids,
 * DevianceContextEntityId and the refresh list to GotoDefinitionService, so the service does the
 * navigation and this class only supplies parameters. The void overload takes its async flag from
 * GetExecuteAsync, while the returning overload takes it from the caller.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands;

using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

/// <summary>
/// Goto definition command.
/// </summary>
[CommandPosition(500)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType")]
[CommandRequiredAccessRight(AccessKind.Read)]
[IsSessionContextIndependent]
public class CustomizedViewTypeCommandsGotoDefinitionCommand : GenericExecuteCmd
{
    /// <inheritdoc />
    protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

    /// <inheritdoc />
    protected override string OperationId => "QueryBrowserForGotoSemanticElement";

    /// <inheritdoc />
    protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
    {
        // After the operation, only the view model the command ran on is refreshed.
        return [contextViewModel];
    }

    /// <inheritdoc />
    protected override bool GetExecuteAsync(ViewModel contextViewModel)
    {
        // Passes straight through, so the base class decides whether the operation runs
        // asynchronously.
        return base.GetExecuteAsync(contextViewModel);
    }

    /// <inheritdoc />
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
        // Passes no view model back, unlike the overload below that returns the result of
        // QueryContextBrowser.
        GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
    }

    /// <inheritdoc />
    protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
    {
        // Yields exactly one input view model, which the service builds from
        // DevianceContextEntityId.
        yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
    }

    /// <inheritdoc />
    public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
    {
        return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
    }
}
