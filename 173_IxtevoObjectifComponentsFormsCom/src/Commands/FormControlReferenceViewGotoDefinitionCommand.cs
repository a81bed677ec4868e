/*
 * Offers a read-only go-to-definition action for a form reference control that points at one
 * related entity. Each entry point first resolves the target entity id from the view model's
 * "Property" relationship property, then passes it to GotoDefinitionService with the browser
 * service id and an operation id. The operation id switches for Activity targets. CanExecute
 * rejects a missing target and deleted revision stubs before deferring to
 * QueryRelationshipTargetViewModel.CanGoToDefinition. The refresh list handed to the service is
 * always empty.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// A command that opens the currently (one) referenced target.
    /// </summary>
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class FormControlReferenceViewGotoDefinitionCommand : ExecuteCmd<FormControlReferenceViewModel>
    {
        #region properties 
        /// <inheritdoc/>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <inheritdoc/>
        protected override string OperationId
        {
            get { return "QueryBrowserForGotoDefinition"; }
        }
        #endregion

        #region methods
        /// <inheritdoc/>
        protected override List<ViewModel> GetViewModelsToRefresh(FormControlReferenceViewModel contextViewModel)
        {
            // The list is built with the context view model and then cleared, so callers receive
            // an empty list and no view model is named for refresh.
            var ret = new List<ViewModel> { contextViewModel };
            ret.Clear();

            return ret;
        }

        /// <inheritdoc/>
        protected override bool GetExecuteAsync(FormControlReferenceViewModel contextViewModel)
        {
            // Defers entirely to the base class, so the base class decides whether the UI overload
            // of Execute navigates asynchronously.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc/>
        public override void Execute(FormControlReferenceViewModel contextViewModel, object contextView)
        {
            // The UI overload navigates directly. The overload below instead returns the queried
            // browser view model and uses the caller's async flag rather than GetExecuteAsync.
            EntityId targetEntityId = this.GetTargetEntityId(contextViewModel);
            GotoDefinitionService.GotoDefinition(contextViewModel, targetEntityId, ModelServiceId, this.GetOperationId(targetEntityId), GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetInputViewModels(FormControlReferenceViewModel contextViewModel)
        {
            EntityId targetEntityId = this.GetTargetEntityId(contextViewModel);
            // Exactly one input view model is yielded, built from the id as resolved, including a
            // null id.
            yield return GotoDefinitionService.GetInputViewModel(targetEntityId);
        }

        /// <inheritdoc />
        public override ViewModel Execute(FormControlReferenceViewModel contextViewModel, bool executeAsync)
        {
            EntityId targetEntityId = this.GetTargetEntityId(contextViewModel);
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, targetEntityId, ModelServiceId, this.GetOperationId(targetEntityId), GetViewModelsToRefresh(contextViewModel), executeAsync);
        }

        /// <inheritdoc/>
        public override bool CanExecute(FormControlReferenceViewModel contextViewModel)
        {
            EntityId targetEntityId = this.GetTargetEntityId(contextViewModel);
            if (targetEntityId == null)
            {
                return false;
            }

            // Revision ids flagged as deleted revision stubs are refused. Other kinds of id skip
            // this check and go to CanGoToDefinition.
            var deletedRevisionStub = targetEntityId as RevisionEntityId;

            if (deletedRevisionStub != null && deletedRevisionStub.IsDeletedRevisionStub)
            {
                return false;
            }

            return QueryRelationshipTargetViewModel.CanGoToDefinition(targetEntityId);
        }

        /// <summary>
        /// Picks the browser operation for a target. For example, an id whose EntityTypeId is the
        /// Activity entity type yields QueryBrowserForGotoActivityDefinition, while a null id or
        /// any other type yields the OperationId default, QueryBrowserForGotoDefinition.
        /// </summary>
        private string GetOperationId(EntityId targetEntityId)
        {
            string operationId = this.OperationId;
            if (targetEntityId == null)
            {
                return operationId;
            }

            if (targetEntityId != null && targetEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
            {
                operationId = "QueryBrowserForGotoActivityDefinition";
            }

            return operationId;
        }

        /// <summary>
        /// Reads the view model's "Property" entry, and when it is a relationship property takes
        /// its only Targets item if the context is the source, else its only Sources item.
        /// SingleOrDefault returns null for an empty collection but throws when it holds more than
        /// one item, so the command supports at most one reference.
        /// </summary>
        private EntityId GetTargetEntityId(FormControlReferenceViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return null;
            }

            var rshipProperty = contextViewModel.Properties["Property"].Value as QueryRelationshipPropertyViewModel;
            if (rshipProperty == null)
            {
                return null;
            }

            QueryRelationshipTargetViewModel target = rshipProperty.ContextIsSource ? rshipProperty.Targets.SingleOrDefault() : rshipProperty.Sources.SingleOrDefault();
            if (target != null)
            {
                return target.TargetEntityId;
            }

            return null;
        }
        #endregion
    }
}
