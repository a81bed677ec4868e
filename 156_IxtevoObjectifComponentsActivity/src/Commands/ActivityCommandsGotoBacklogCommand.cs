/*
 * Navigates from an activity to its backlog in two steps. GetBacklog first runs the backlog
 * service's GetActivityBacklog operation to get a QueryBrowserInfoModel for the activity's
 * backlog. The model and its PreLoadedEntityId then go to GotoDefinitionService, together with the
 * browser service and its QueryBrowserForGotoSemanticElement operation. Both Execute overloads
 * share GetBacklog, so they behave the same when no backlog is found: a localized warning is
 * written and the void overload returns while the other returns null. Only the context view model
 * is listed for refresh.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(2300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ActivityCommandsGotoBacklogCommand: GenericExecuteCmd
    {
        #region ICmd implementation
        #endregion /ICmd implementation

        #region ViewModelCommand implementation
        /// <summary>
        /// ModelServiceId and OperationId name the navigation target, not the backlog lookup, which
        /// uses the two private ids below.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoSemanticElement"; }
        }

        /// <summary>
        /// Used only by GetBacklog to find the activity's backlog before any navigation happens.
        /// </summary>
        private string QueryBacklogServiceId
        {
            get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ActivityBacklogService"; }
        }

        private string QueryBacklogOperationId
        {
            get { return "GetActivityBacklog"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Returns the base class's choice unchanged.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Passes false, so the lookup runs synchronously; its result is tested on the next
            // line.
            var queryBrowserInfoModel = GetBacklog(contextViewModel, false);
            if (queryBrowserInfoModel == null)
            {
                return;
            }

            // PreLoadedEntityId is known to be non-null here, because GetBacklog returns null
            // otherwise.
            GotoDefinitionService.GotoDefinition(queryBrowserInfoModel, queryBrowserInfoModel.PreLoadedEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // In this overload the caller's executeAsync flag applies to both the backlog lookup
            // and the browser query.
            var queryBrowserInfoModel = GetBacklog(contextViewModel, executeAsync);
            if (queryBrowserInfoModel == null)
            {
                return null;
            }

            // Returns the browser view model produced by QueryContextBrowser, where the other
            // overload calls GotoDefinition.
            return GotoDefinitionService.QueryContextBrowser(queryBrowserInfoModel, queryBrowserInfoModel.PreLoadedEntityId,
                                                             ModelServiceId, OperationId,
                                                             GetViewModelsToRefresh(contextViewModel), executeAsync);
        }

        private Objectif.Components.CoreComponent.CoreViewModels.QueryBrowserInfoModel GetBacklog(ViewModel contextViewModel, bool executeAsync)
        {
            // The lookup uses DevianceContextEntityId from the base class and passes no input view
            // models or filters. The "as" cast turns a result of any other type into null.
            var queryBrowserInfoModel =
                ViewModelService.ExecuteOperation(QueryBacklogServiceId,
                                                  QueryBacklogOperationId, contextViewModel, DevianceContextEntityId,
                                                  Enumerable.Empty<ViewModel>(),
                                                  Enumerable.Empty<Filter>(),
                                                  GetViewModelsToRefresh(contextViewModel), executeAsync, null) as QueryBrowserInfoModel;

            // Both a result of the wrong type and a backlog model without a preloaded entity id
            // count as "no backlog". The caller then stops after the warning.
            if (queryBrowserInfoModel == null || queryBrowserInfoModel.PreLoadedEntityId == null)
            {
                OutputProvider.Instance.AddMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Warning, LocalizationService.Localize("ActivityComponent_Exceptions_ActivityHasNoBacklog"));
                return null;
            }
            return queryBrowserInfoModel;
        }
        #endregion /ViewModelCommand implementation
    }
}
