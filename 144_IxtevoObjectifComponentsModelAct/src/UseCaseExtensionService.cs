/*
 * Server-side operations that link activity diagrams to a use case through refines relationships.
 * ExecuteCommand dispatches on an operation id to three entry points: assigning existing diagrams,
 * creating a new activity with a diagram inside a chosen package and linking it, and building the
 * selection browser for the assignment dialog. Each entry point first resolves the use case from
 * the context entity through GetUseCaseFromContext, and both writing paths end in
 * CreateRefinesRelationship, which skips pairs already linked. The browser query derives the
 * already linked diagram and activity ids from the use case's relationships and appends filters
 * built from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.Filters;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;


namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices
{
    public partial class UseCaseExtensionService : IModelService
    {
        /// <summary>
        /// True when one of the diagram's refines relationships has this diagram as its source and
        /// an id matching the use case's; CreateRefinesRelationship relies on it so a repeated
        /// assignment adds no second relationship.
        /// </summary>
        private static bool RelationshipExists(ActivityDiagram sourceActivityDiagram, IUseCase targetUseCase)
        {
            return sourceActivityDiagram.ActDiagramRefinesUseCaseRshp.Any(r => r.SourceActivityDiagram.Instance.Id == sourceActivityDiagram.Instance.Id && r.Instance.ServerElement.Id == targetUseCase.Id );
        }

        /// <summary>
        /// Accepts either the use case itself or a wrapper whose instance is a diagram node, in
        /// which case the node's semantic element is taken. Any other object, null included, ends
        /// in InvalidOperationException, while a wrapped node whose semantic element is not a use
        /// case fails at the cast instead.
        /// </summary>
        private static IUseCase GetUseCaseFromContext(object serverUseCaseOrUseCaseNode)
        {
            if (serverUseCaseOrUseCaseNode is IUseCase)
            {
                return (IUseCase)serverUseCaseOrUseCaseNode;
            }

            if (serverUseCaseOrUseCaseNode is AbstractDomainEntityWrapper)
            {
                return (IUseCase)((IAbstractDiagramNode)((AbstractDomainEntityWrapper)serverUseCaseOrUseCaseNode).GetInstance()).SemanticElement;
            }
            throw new InvalidOperationException("Context Entity is no Activity Diagram");
        }

        private static void CreateRefinesRelationship(RiaSession session, ActivityDiagram sourceActivityDiagram, IUseCase targetUseCase)
        {
            // Returning here makes the method idempotent per diagram and use case pair: assigning
            // the same diagram twice leaves one relationship.
            if (RelationshipExists(sourceActivityDiagram, targetUseCase))
            {
                return;
            }

            // The diagram is both parent and source of the relationship, and the stereotype is
            // looked up by name in the session's project.
            var actDiagramRefinesUseCaseRshp = new ActDiagramRefinesUseCaseRshp(session)
            {
                ParentActivityDiagram = sourceActivityDiagram,
                SourceActivityDiagram = sourceActivityDiagram,
                TargetUseCase = targetUseCase,
                Name = string.Empty,
                StereoType = session.GetProject().GetStereoTypeByName(session, "ActDiagramRefinesUseCaseRshp")
            };
            session.SaveOrUpdate(actDiagramRefinesUseCaseRshp);
        }

        public ViewData AssignUseCaseByActivityDiagrams(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Never reassigned, so this operation always returns null to the caller.
            ViewData viewData = null;

            IUseCase useCase = GetUseCaseFromContext(contextEntity);

            // model rule: all activity diagrams have to be within the same pattern
            var patternOfUseCase = useCase.GetOwningPattern();

            // A use case outside any pattern skips the check. The check runs over all inputs
            // before anything is written, so one diagram in another pattern, or in none, aborts
            // the whole assignment before any relationship is created.
            if (patternOfUseCase != null)
            {
                foreach (ViewData inputViewData in inputViewDatas)
                {
                    var activityDiagram = EntityService.QueryEntity<ActivityDiagram>(session, inputViewData.EntityId);

                    var patternOfActivityDiagram = activityDiagram.CastToIElement().GetOwningPattern();

                    if (patternOfActivityDiagram == null || patternOfActivityDiagram != patternOfUseCase )
                    {
                        throw new Exception("_MESSAGE_|ModelActivityComponent_Exceptions_UseCaseAssignToDiagramInPattenError");
                    }
                }
            }

            // Each diagram needs write access; one that fails throws after the earlier diagrams in
            // the list have already gone through CreateRefinesRelationship.
            foreach (ViewData inputViewData in inputViewDatas)
            {
                var sourceActivityDiagram = EntityService.QueryEntity<ActivityDiagram>(session, inputViewData.EntityId);

                EntityId entityId = EntityService.GetEntityId(session, sourceActivityDiagram);

                if (!entityId.HasWriteAccessKind())
                {
                    throw new InsufficientAccessRightsException(RiaFramework.RiaAccessScopes.AccessKind.Write, entityId.ElementAccessKind);
                }

                CreateRefinesRelationship(session, sourceActivityDiagram, useCase);
            }

            return viewData;
        }


        private static ActivityDiagram CreateActivityWithDiagram(RiaSession session, IPackage parentPackage, EntityId parentPackageId,
            UseCaseRefineActDiagramDialogData activityDiagramViewData)
        {
            // The new activity takes the dialog's diagram name and is owned by the selected
            // package; the diagram is then owned by the activity, giving package, activity,
            // diagram as the ownership chain.
            var modelActivity = new ModelActivity();
            modelActivity.Owner = parentPackage;
            modelActivity.Name = activityDiagramViewData.ActivityDiagramName;
            modelActivity.StereoType = session.GetProject().GetStereoTypeByName(session, "ModelActivity");

            var activity = new ActivityDiagram(session)
            {
                Name = activityDiagramViewData.ActivityDiagramName,
                StereoType = session.GetProject().GetStereoTypeByName(session, "ActivityDiagram")
            };
            activity.Instance.Owner = modelActivity;

            // Only the activity is saved explicitly here; the diagram is returned for linking and
            // for building the window data.
            session.SaveOrUpdate(modelActivity);

            return activity;
        }


        public ViewData RefineUseCaseByActivityDiagram(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            
            // Only the first input is read and it must be the dialog data: an empty sequence makes
            // First throw, and any other view data type fails the cast.
            UseCaseRefineActDiagramDialogData activityDiagramViewData = (UseCaseRefineActDiagramDialogData)inputViewDatas.First();
            
            // Checked before any lookup, so a missing package selection surfaces as this
            // message-key exception.
            if (activityDiagramViewData.ParentPackageId == null)
            {
                throw new Exception("_MESSAGE_|ModelActivityComponent_Messages_PackageMustBeSelected");
            }

            IPackage parentPackage = EntityService.QueryEntity<IPackage>(session, activityDiagramViewData.ParentPackageId);

            EntityId entityId = EntityService.GetEntityId(session, parentPackage);

            // The use case is resolved only after this check, so without create access the error
            // concerns access even if the context entity is unusable.
            if (!entityId.HasCreateAccessKind())
            {
                throw new InsufficientAccessRightsException(RiaFramework.RiaAccessScopes.AccessKind.Create, entityId.ElementAccessKind);
            }
            IUseCase targetUseCase = GetUseCaseFromContext(contextEntity);

            var newActivityDiagram = CreateActivityWithDiagram(session, parentPackage, activityDiagramViewData.ParentPackageId,
                activityDiagramViewData);

            CreateRefinesRelationship(session, newActivityDiagram, targetUseCase);

            return ViewDataServiceFactory.QueryViewData<ActivityDiagramWindowData>(session, newActivityDiagram);
        }
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            // Operation ids are compared exactly and case-sensitively; any other id throws with
            // the id in the message.
            if (operationId == "AssignUseCaseByActivityDiagrams")
            {
                result = this.AssignUseCaseByActivityDiagrams(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RefineUseCaseByActivityDiagram")
            {
                result = this.RefineUseCaseByActivityDiagram(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForActivityDialogAssignment")
            {
                result = this.QueryBrowserForActivityDialogAssignment(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        /// <summary>
        /// The browser in which the client picks the activity diagrams to assign to the use case:
        /// it offers the activity diagrams of packages (within the use case's pattern, if it has
        /// one) and leaves out the diagrams already assigned and the activities all of whose
        /// diagrams are.
        /// </summary>
        public ViewData QueryBrowserForActivityDialogAssignment(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IUseCase useCase = GetUseCaseFromContext(contextEntity);
            // Both id lists are materialized so the lazy queries run once rather than at every
            // Contains check made by the second computation and the filters.
            var alreadyAssignedActivityDiagramIds = GetAlreadyAssignedActivityDiagramIds(session, useCase).ToList();
            var alreadyAssignedModelActivityIds = GetAlreadyAssignedModelActivityIds(session, useCase, alreadyAssignedActivityDiagramIds).ToList();
            // The caller's filters are kept and the model activity filters are appended; a null
            // filter sequence makes Concat throw.
            var browserFilter = filter.Concat(ModelActivityFilters.GetModelActivityFilters(session, useCase, alreadyAssignedActivityDiagramIds, alreadyAssignedModelActivityIds)).ToList();
            return new BrowserService().QueryBrowserForSelectElements(session, contextEntity, inputViewDatas, browserFilter);
        }

        private IEnumerable<long> GetAlreadyAssignedActivityDiagramIds (RiaSession session, IUseCase sourceUseCase)
        {
            // One id per refines relationship of the use case, namely its source diagram's id,
            // evaluated lazily when enumerated.
            return sourceUseCase.GetActDiagramRefinesUseCaseRshp(session).Select(rship => rship.SourceActivityDiagram.Id);
        }

        private IEnumerable<long> GetAlreadyAssignedModelActivityIds (RiaSession session, IUseCase sourceUseCase, IEnumerable<long> alreadyAssignedActivityDiagramIds)
        {
            // For each relationship, gathers every diagram owned by the source diagram's activity
            // and keeps the group only when all are already assigned; each kept diagram then
            // contributes its owner's id. Example: an activity owning diagrams 1 and 2, both
            // assigned, is reached through two relationships and yields its id four times; if only
            // 1 were assigned, diagram 2 fails the check and nothing is yielded. An empty group
            // passes the filter but adds no id, since SelectMany over it yields nothing.
            return sourceUseCase.GetActDiagramRefinesUseCaseRshp(session)
                .Select(rship => rship.SourceActivityDiagram.Activity.OwnedElements.OfType<IAbstractDiagram>().ToArray())
                .Where(diagrams => !diagrams.Any() || diagrams.All(diagram => alreadyAssignedActivityDiagramIds.Contains(diagram.Id)))
                .SelectMany(diagrams => diagrams.Select(diagram => diagram.Owner.Id));
        }
    }
}
