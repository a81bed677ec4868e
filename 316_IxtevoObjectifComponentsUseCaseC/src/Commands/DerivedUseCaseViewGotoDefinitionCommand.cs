/*
 * Runs the go-to-definition action for a derived use case row. Both Execute overloads pass the
 * row's UseCaseId, along with the browser service id and operation name below, to
 * GotoDefinitionService. The first overload navigates and uses the base class's async choice. The
 * second queries the context browser with an async flag from the caller and returns the resulting
 * view model. Only the row itself is listed for refresh.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands {
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    
    
    /// <summary>
    /// Implementation of DerivedUseCaseView.GotoDefinition command
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(300)]
    public class DerivedUseCaseViewGotoDefinitionCommand : ExecuteCmd<DerivedUseCaseViewModel> {
		protected override string ModelServiceId {
			get {
				return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
			}
		}

		protected override string OperationId {
			get {
				return "QueryBrowserForGotoDefinition";
			}
		}

		/// <summary>
		/// Yields the single input view model the base command sends, built from the row's
		/// UseCaseId with no second argument.
		/// </summary>
		protected override IEnumerable<ViewModel> GetInputViewModels(DerivedUseCaseViewModel contextViewModel) {
			yield return GotoDefinitionService.GetInputViewModel(contextViewModel.UseCaseId, null);
		}

		/// <summary>
		/// A new list is built on each call and holds only the row, so no other view model is
		/// refreshed after the operation.
		/// </summary>
		protected override List<ViewModel> GetViewModelsToRefresh(DerivedUseCaseViewModel contextViewModel) {
			return new List<ViewModel> { contextViewModel };
		}

		protected override bool GetExecuteAsync(DerivedUseCaseViewModel contextViewModel) {
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(DerivedUseCaseViewModel contextViewModel, object contextView) {
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.UseCaseId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null, true, false);
		}
		/// <summary>
		/// Takes the async flag from the caller instead of from GetExecuteAsync, and returns the
		/// browser view model instead of navigating.
		/// </summary>
		public override ViewModel Execute(DerivedUseCaseViewModel contextViewModel, bool executeAsync) {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.UseCaseId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync, null);
		}
    }
}
