using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
	/// <summary>
	/// Implements the go to definition command.
	/// </summary>
	//varGenerationIgnoreBegin
	#pragma warning disable
	
	[CommandPosition(800)]
	[GenericeCommandForEntityType(typeof(DocumentTemplate))]
	[GenericeCommandForEntityType(typeof(DocumentTemplateRevision))]
	[CommandRequiredAccessRight((AccessKind.List))]
	[IsSessionContextIndependent]
	public class DocumentTemplateCommandsGotoDefinitionCommand : GenericExecuteCmd
	{
		#region implemented service calls
		/// <summary>
		/// Go to definition is carried out through the browser service's query operation rather
		/// than through a direct navigation call.
		/// </summary>
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
		protected override string OperationId => @"QueryBrowserForGotoSemanticElement";

		/// <summary>
		/// Gets a list of all ViewModels which should be refreshed when an instance of the associated service has been
		/// executed.  Derived commands could override that method to add additional ViewModels to that list. If a derived
		/// commands adds additional ViewModels to that list, the base implementation of this method should be
		/// called and the additional ViewModels should be added to the list returned by the base implementation.
		/// </summary>
		/// <param name="contextViewModel">The ViewModel from which the service has been invoked. May be <c>null</c>.</param>
		/// <returns>The list of ViewModel which shall be refreshed when the service has ended.</returns>
		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
		{
			return new List<ViewModel>() { contextViewModel };
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <summary>
		/// The whole flow is delegated to GotoDefinitionService, passing the same service ids,
		/// refresh list and async flag that the base command would use.
		/// </summary>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
		}

		/// <summary>
		/// Gets all view models that must be serialized into XML format and appended to
		/// the service operation request message when this service instance is executed.
		/// Returns the input view model for the context element.
		/// </summary>
		/// <param name="contextViewModel">The view model from which the service has been instantiated. May be <c>null</c>.</param>
		protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
		{
			// The only input sent with the request is the view model built for the context entity
			// id; the contextViewModel argument is not used.
			yield return GotoDefinitionService.GetInputViewModel(this.DevianceContextEntityId);
		}

		/// <summary>
		/// Queries the context browser for the definition of the context element.
		/// </summary>
		public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
		{
			// Queries the context browser directly, honouring the executeAsync value supplied by
			// the caller.
			return GotoDefinitionService.QueryContextBrowser(contextViewModel, this.DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
		}

		#endregion
	}

	//varGenerationIgnoreEnd
}
