/*
 * Maps an activity diagram entity to and from the dialog view data used to edit it. CopyFromEntity
 * fills the view data from an existing diagram (name, description, context element, use-case and
 * test-case refinement lists, element state), or seeds owner and element state from the parent
 * when there is none. CopyToEntity writes edits back, settles the diagram context by id and
 * version, saves the diagram and then syncs its two owned relationship lists. CreateEntity builds
 * a new diagram attached to an activity or an element.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    
    public class ActivityDiagramDialogDataService : EntityViewDataServiceBase<ActivityDiagramDialogData, ActivityDiagram>
    {
        /// <summary>
        /// sourceEntity is null when the dialog opens for a diagram not yet created; parentEntity
        /// then supplies the owner.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActivityDiagramDialogData resultViewData, object parentEntity, ActivityDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            Object dialogSettingsSourceEntity = null;
            // Settings are read for the current database user, keyed by the view data's runtime
            // type, whether or not a diagram exists.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, session.GetDatabaseUser(), resultViewData.GetType());
            if (sourceEntity != null)
            {
                GrandChildCounts childCounts = null;
                // Grandchild counts are fetched only for a top-level query (depth 1); at any other
                // depth childCounts is still null when passed to both collection queries below.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    childCounts = GetGrandChildCounts(session, entityId);
                }
                // Name and description live on the wrapped Instance, not on the diagram itself.
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
                if (sourceEntity.DiagramContext != null)
                {
                    resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
                    resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
                }
                // Each relationship list is narrowed by its property name and the filter, then
                // converted at the same depth as this dialog.
                var childActDiagramRefinesUseCaseRshps = GetItems<ActDiagramRefinesUseCaseRshp>(session, sourceEntity.ChildActDiagramRefinesUseCaseRshps, "ChildActDiagramRefinesUseCaseRshps", filter);
                var childActDiagramRefinesTestCaseRshps = GetItems<ActDiagramRefinesTestCaseRshp>(session, sourceEntity.ChildActDiagramRefinesTestCaseRshps, "ChildActDiagramRefinesTestCaseRshps", filter);
                resultViewData.ChildActDiagramRefinesUseCaseRshps = ViewDataServiceFactory.QueryViewDataCollection<RefiningUseCaseViewData>(session, childActDiagramRefinesUseCaseRshps, depth, filter, childCounts);
                resultViewData.ChildActDiagramRefinesTestCaseRshps = ViewDataServiceFactory.QueryViewDataCollection<RefiningTestCaseViewData>(session, childActDiagramRefinesTestCaseRshps, depth, filter, childCounts);
                    
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                // An existing diagram's owner is its activity; with no activity, OwnerEntityId
                // stays unset.
                if (sourceEntity.Activity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Activity);
            }
            else
            {
                // The parent becomes the owner, and element state is initialised from it rather
                // than queried.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
            if (dialogSettingsSourceEntity != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogSettingsSourceEntity, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ActivityDiagram targetEntity, ActivityDiagramDialogData sourceViewData)
        {
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;
            
            // Current context id, or null when the diagram has no context.
            var diagramContextId = targetEntity.DiagramContext == null ? null : EntityService.GetEntityId(session, targetEntity.DiagramContext);
            // Four outcomes: a null id clears the context; an id for another element, version
            // ignored, loads and assigns that element; an id that also passes == renames the
            // existing context and saves it; an id equal only when version is ignored throws
            // EntityVersionConflict. For example, a null id clears even a context that is set.
            if (sourceViewData.DiagramContextId == null)
            {
                targetEntity.DiagramContext = null;
            }
            else if (!sourceViewData.DiagramContextId.EqualsIgnoreVersion(diagramContextId))
            {
                targetEntity.DiagramContext = EntityService.QueryEntity<IElement>(session, sourceViewData.DiagramContextId);
            }
            else if (diagramContextId == sourceViewData.DiagramContextId)
            {
                targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;
                session.SaveOrUpdate(targetEntity.DiagramContext);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // Without an Element from the dialog, the instance keeps its current state.
            if (sourceViewData.Element != null)
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            // The diagram is saved before its owned relationship lists are synced against the
            // lists the dialog sent back.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList<ActDiagramRefinesUseCaseRshp, RefiningUseCaseViewData>(session, targetEntity, targetEntity.ChildActDiagramRefinesUseCaseRshps, sourceViewData.ChildActDiagramRefinesUseCaseRshps);
            ViewDataServiceFactory.SaveOwnedEntityList<ActDiagramRefinesTestCaseRshp, RefiningTestCaseViewData>(session, targetEntity, targetEntity.ChildActDiagramRefinesTestCaseRshps, sourceViewData.ChildActDiagramRefinesTestCaseRshps);
        }

        /// <summary>
        /// Returns null when the parent matches none of the branches.
        /// </summary>
        protected override ActivityDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityDiagram entity = null;
            // Tested first, so a parent that is both an activity and an element is linked through
            // Activity.
            if (parentEntity is ModelActivity)
            {
                var activity = (ModelActivity) parentEntity;
                entity = new ActivityDiagram(session);
                entity.Activity = activity;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                entity = new ActivityDiagram(session);
                // A generic element parents the wrapped instance, not the diagram itself.
                entity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The unwrapped instance goes back through this method, so it lands in one of the
                // branches above.
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
