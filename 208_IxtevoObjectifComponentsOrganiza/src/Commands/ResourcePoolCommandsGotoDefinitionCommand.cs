/*
 * Provides the "go to definition" command for resource pools and their revisions as a
 * GenericExecuteCmd. The command identifies the model service and operation by fixed string ids.
 * It passes these, DevianceContextEntityId, the list of view models to refresh and the async flag
 * to GotoDefinitionService. The void Execute calls GotoDefinitionService.GotoDefinition. The
 * overload that returns a ViewModel calls QueryContextBrowser instead, and GetInputViewModels
 * supplies the input view model from the same service.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// The command applies to two entity types, ResourcePool and ResourcePoolRevision. It needs
    /// only Read access and is marked as independent of the session context.
    /// </summary>
    [CommandPositionAttribute(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourcePoolRevision")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]

	public class ResourcePoolCommandsGotoDefinitionCommand : GenericExecuteCmd
	{
		#region Constant values
		/// <summary>
		/// This id and the operation id below are passed unchanged to both GotoDefinitionService
		/// calls, so they must match a service and operation that exist.
		/// </summary>
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		/// <summary>
		/// The operation name the browser service runs to find the target element.
		/// </summary>
		protected override string OperationId => "QueryBrowserForGotoSemanticElement";
		#endregion

		#region Protected Methods
		/// <summary>
		/// Zu aktualisierende ViewModels.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <returns>Liste der zu aktualisierenden ViewModels.</returns>
		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
		{
			// Only the context view model is refreshed after the jump; no other view models are
			// included.
			return new List<ViewModel>() { contextViewModel };
		}

		/// <summary>
		/// Asynchrone Ausführung.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <returns>Ob asynchron ausgeführt wird.</returns>
		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			// This override adds no behaviour: the flag is whatever the base GenericExecuteCmd
			// returns, and the void Execute passes it to GotoDefinition.
			return base.GetExecuteAsync(contextViewModel);
		}
		#endregion

		#region Override methods
		/// <summary>
		/// Ausführung.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <param name="contextView">Kontextansicht.</param>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// DevianceContextEntityId comes from the base class. The async choice is taken from
			// GetExecuteAsync, not from a caller.
			GotoDefinitionService.GotoDefinition(contextViewModel,
												 DevianceContextEntityId,
												 ModelServiceId,
												 OperationId,
												 GetViewModelsToRefresh(contextViewModel),
												 GetExecuteAsync(contextViewModel));
		}

		/// <summary>
		/// Eingabeansicht.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <returns>Eingabe-ViewModels.</returns>
		protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
		{
			// The iterator yields exactly one input view model, built from
			// DevianceContextEntityId; the context view model argument is not used.
			yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
		}

		/// <summary>
		/// Ausführung.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <param name="executeAsync">Asynchron ausführen.</param>
		/// <returns>Browser-ViewModel.</returns>
		public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
		{
			// Unlike the void overload, this one uses the caller's executeAsync instead of
			// GetExecuteAsync, and it returns the browser view model from QueryContextBrowser.
			return GotoDefinitionService.QueryContextBrowser(contextViewModel,
															 DevianceContextEntityId,
															 ModelServiceId,
															 OperationId,
															 GetViewModelsToRefresh(contextViewModel),
															 executeAsync);
		}
		#endregion
	}
}
