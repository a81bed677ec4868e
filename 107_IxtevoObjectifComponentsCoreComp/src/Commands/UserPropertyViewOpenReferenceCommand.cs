using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    /// <summary>
    /// A command <see cref="ExecuteCmd&lt;UserPropertyViewModel&gt;"/> to open the reference of a user property via viewmodel command pattern.
    /// </summary>
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UserPropertyViewOpenReferenceCommand
        : ExecuteCmd<UserPropertyViewModel>
    {
        #region ISecureCommand members

        /// <summary>
        /// Gets the model service identifier.
        /// </summary>
        /// <value>
        /// The model service identifier.
        /// </value>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <summary>
        /// Gets the operation service identifier.
        /// </summary>
        /// <value>
        /// The operation service identifier.
        /// </value>
        protected override string OperationId => "QueryBrowserForOpenReferenceUserProperty";

        /// <summary>
        /// Gets the view models to refresh.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns></returns>
        protected override List<ViewModel> GetViewModelsToRefresh(UserPropertyViewModel contextViewModel)
        {
            // Only the context view model is refreshed after navigating to the reference.
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Gets the asynchronous execution of the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>
        ///   <c>true</c> if command will be executed asynchronous; otherwise, <c>false</c>.
        /// </returns>
        protected override bool GetExecuteAsync(UserPropertyViewModel contextViewModel)
        {
            // Behaves as the base class does; overriding here only keeps the hook in this command.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Execute command via <see cref="ExecuteCmd&lt;TContext&gt;" />.
        /// </summary>
        /// <see cref="ICommand.Execute" />
        public override void Execute(UserPropertyViewModel contextViewModel, object contextView)
        {
            // Navigation goes through GotoDefinitionService with the entity id of the property,
            // using the browser service operation and refresh list defined above.
            GotoDefinitionService.GotoDefinition(contextViewModel,
                                                 contextViewModel.EntityId,
                                                 ModelServiceId,
                                                 OperationId,
                                                 GetViewModelsToRefresh(contextViewModel),
                                                 GetExecuteAsync(contextViewModel));
        }

        #endregion
    }
}
