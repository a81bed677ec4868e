using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	/// <summary>
	/// Works on packages and package revisions, and is not bound to the session context.
	/// </summary>
	[IsSessionContextIndependent]
    [GenericeCommandForEntityType(typeof(IPackage))]
    [GenericeCommandForEntityType(typeof(IPackageRevision))]
	[CommandRequiredAccessRight(AccessKind.List)]
	[PopupCommand(1)]
	[CommandPosition(900)]
    public class PackageCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
		/// <summary>
		/// Gets the ids of the model service and the operation to execute.
		/// </summary>
		/// <value>The ids of the model service and the operation to execute.</value>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

		/// <summary>
		/// Gets the ids of the model service and the operation to execute.
		/// </summary>
		/// <value>The ids of the model service and the operation to execute.</value>
        protected override string OperationId
        {
            get { return "QueryBrowserForGotoSemanticElement"; }
        }

		/// <summary>
		/// Gets the <see cref="ViewModel"/>s which needs to be refresh by RIA.
		/// </summary>
		/// <param name="contextViewModel">The ViewModel instance on which this command is executed.</param>
		/// <returns>A list containing the <see cref="ViewModel"/>s which needs to be refresh by RIA.</returns>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>{contextViewModel};
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="ModelService"/> operation should be executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">The current <see cref="ViewModel"/> instance which describes the context of the <see cref="ICommand"/>.</param>
        /// <returns>Returns true if the <see cref="ModelService"/> operation should be executed asynchronously, otherwise false.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

		/// <summary>
		/// Executes the command on the provided context view model.
		/// </summary>
		/// <param name="contextViewModel">The current <see cref="ViewModel"/> instance which describes the context of the <see cref="GenericViewModelCommand"/>.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
            // Navigation is handed to the service together with the browser service and operation
            // ids from this class.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
		}

        /// <summary>
        /// Gets the input data <see cref="ViewModel"/>s to be used for the <see cref="IModelService"/>.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel instance on which this command is executed.</param>
        /// <returns>The input data <see cref="ViewModel"/>s to be used for the <see cref="IModelService"/>.</returns>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
		{
            // One input view model, built from the context entity id.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
		}
        
		/// <summary>
		/// Executes the <see cref="IModelService"/> with the <see cref="IModelServiceOperation"/>.
		/// </summary>
		/// <param name="contextViewModel">The ViewModel instance on which this command is executed.</param>
		/// <param name="executeAsync">if set to <c>true</c> execute the model service operation asynchronously.</param>
        /// <returns>The result <see cref="ViewModel"/> of the <see cref="ModelService"/>operation.</returns>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // Used when the base flow runs the operation; it queries the browser for the element's
            // definition.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
	}
}
