/*
 * Maps a goal diagram between its persisted form (a live GoalDiagram or a historical
 * GoalDiagramRevision) and the flat GoalDiagramWindowData object shown in a diagram window.
 * CopyFromEntity and CopyFromEntityRevision follow the same path. They load the extending entities
 * for AdditionalNodes and AdditionalEdges, work out the stereotype hierarchy, and copy the scalar
 * fields and the stereotype and context references. Each association list is then fetched through
 * GetItems with the filter and converted by ViewDataServiceFactory into view-data collections. All
 * of those conversions share one grandChildCounts lookup, which is built only at depth 1.
 * CopyToEntity runs the other way: it writes back the scalars, resolves the stereotype and diagram
 * context by id, saves the diagram and then reconciles each owned list. CreateEntity builds a new
 * diagram and picks its ownership link from the runtime type of the parent, retrying with the
 * inner instance when it is handed a domain entity wrapper.
 */
#region using
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
#endregion using

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    /// <summary>View data service GoalDiagramWindowDataService</summary>
    public class GoalDiagramWindowDataService : EntityAndRevisionViewDataServiceBase<GoalDiagramWindowData, GoalDiagram, GoalDiagramRevision>
    {
        ///<summary>Copies wrapped entity to GoalDiagramWindowData instance</summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="resultViewData">The GoalDiagramWindowData instance</param>
        /// <param name="parentEntity">The containing entity</param>
        /// <param name="sourceEntity">The source entity</param>
        /// <param name="entityType">The actual type of entity</param>
        /// <param name="depth">The actual loading depth in the object hierarchy</param>
        /// <param name="filter">The filter to apply to the list properties</param>
        protected override void CopyFromEntity(RiaSession session, GoalDiagramWindowData resultViewData, object parentEntity, GoalDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Math.Max keeps the child depth at zero or above: depth 3 gives 2, while depth 0
            // gives 0 rather than -1.
            var childDepth = Math.Max(0, depth - 1);//never negative
            //AdditionalNodes ToOneExtending
            IEnumerable<KeyValuePair<object,Type>> resultAdditionalNodes = new List<KeyValuePair<object,Type>>();
            // Extension loading is skipped for a null source, which leaves the lists empty.
            if (sourceEntity != null)
            {
                // LoadExtendingEntities returns object/Type pairs for the entities registered
                // under the "AdditionalNodes" key for this view-data type, narrowed by the same
                // filter used for the ordinary lists.
                resultAdditionalNodes = ViewDataServiceFactory.LoadExtendingEntities<GoalDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter);
            }

            //AdditionalEdges ToOneExtending
            IEnumerable<KeyValuePair<object,Type>> resultAdditionalEdges = new List<KeyValuePair<object,Type>>();
            if (sourceEntity != null)
            {
                // Same lookup as for AdditionalNodes, under the "AdditionalEdges" key.
                resultAdditionalEdges = ViewDataServiceFactory.LoadExtendingEntities<GoalDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter);
            }

            //StereoTypeHierarchy CalculatedStereoTypeHierarchy
            if (sourceEntity?.Instance?.StereoType != null)
            {
                // The hierarchy is set only when the source, its instance and its stereotype are
                // all non-null; otherwise StereoTypeHierarchy keeps whatever value resultViewData
                // already had.
                resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.Instance.StereoType, session);
            }

            // With a source entity the full copy runs; without one, only the owner id is filled,
            // from parentEntity, in the else branch below.
            if (sourceEntity != null)
            {
                // Stays null unless depth is exactly 1, and the null is then passed on to every
                // collection query.
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched once per diagram, keyed by its entity id, and
                // shared by all ten association queries and both extension queries.
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                // Copy properties
                resultViewData.Name = sourceEntity.Instance.Name;
                // Name and DiagramDescription live on the wrapped Instance, while DiagramContext,
                // Package and ParentAsPattern are read from the wrapper itself.
                resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
                // StereoTypeId and StereoTypeName are written only when a stereotype exists, so
                // for a diagram without one they keep their previous values.
                if (sourceEntity.Instance.StereoType != null)
                {
                    // CopyToEntity later uses this id to resolve the stereotype again through
                    // EntityService.QueryEntity.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Same rule as for the stereotype: both context fields are left untouched when the
                // diagram has no context.
                if (sourceEntity.DiagramContext != null)
                {
                    // CopyToEntity compares this id with the entity's current context id to detect
                    // renames, re-links and version conflicts.
                    resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
                    resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
                }

                // associations
                IEnumerable<GoalNode> resultGoalNodes = GetItems<GoalNode>(session, sourceEntity.GoalNodes, nameof(GoalDiagram.GoalNodes), filter);
                // Each association is passed to GetItems together with the name of its GoalDiagram
                // property and the shared filter list.
                IEnumerable<GoalAndLink> resultGoalAndLinks = GetItems<GoalAndLink>(session, sourceEntity.GoalAndLinks, nameof(GoalDiagram.GoalAndLinks), filter);
                IEnumerable<GoalOrLink> resultGoalOrLinks = GetItems<GoalOrLink>(session, sourceEntity.GoalOrLinks, nameof(GoalDiagram.GoalOrLinks), filter);
                IEnumerable<GoalConflictLink> resultGoalConflictLinks = GetItems<GoalConflictLink>(session, sourceEntity.GoalConflictLinks, nameof(GoalDiagram.GoalConflictLinks), filter);
                IEnumerable<GoalDemandLink> resultGoalDemandLinks = GetItems<GoalDemandLink>(session, sourceEntity.GoalDemandLinks, nameof(GoalDiagram.GoalDemandLinks), filter);
                IEnumerable<StakeholderNode> resultStakeholderNodes = GetItems<StakeholderNode>(session, sourceEntity.StakeholderNodes, nameof(GoalDiagram.StakeholderNodes), filter);
                IEnumerable<GoalOwnsLink> resultGoalOwnsLinks = GetItems<GoalOwnsLink>(session, sourceEntity.GoalOwnsLinks, nameof(GoalDiagram.GoalOwnsLinks), filter);
                IEnumerable<StakeholderCorrelationLink> resultStakeholderCorrelationLinks = GetItems<StakeholderCorrelationLink>(session, sourceEntity.StakeholderCorrelationLinks, nameof(GoalDiagram.StakeholderCorrelationLinks), filter);
                IEnumerable<GoalDiagramNode> resultChildGoalDiagramNodes = GetItems<GoalDiagramNode>(session, sourceEntity.ChildGoalDiagramNodes, nameof(GoalDiagram.ChildGoalDiagramNodes), filter);
                // The entity side is named ChildSystemContextDiagramNodes, but the view-data
                // property it fills is SystemContextDiagramNodes; CopyToEntity maps the two back
                // the same way.
                IEnumerable<SystemContextDiagramNode> resultSystemContextDiagramNodes = GetItems<SystemContextDiagramNode>(session, sourceEntity.ChildSystemContextDiagramNodes, nameof(GoalDiagram.ChildSystemContextDiagramNodes), filter);

                // copy collections
                resultViewData.GoalNodes = ViewDataServiceFactory.QueryViewDataCollection<GoalNodeViewData>(session, resultGoalNodes, depth, filter, grandChildCounts);
                // Every collection query receives the caller's depth, not childDepth, plus the
                // same filter and the same grandChildCounts object.
                resultViewData.GoalAndLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalAndLinkViewData>(session, resultGoalAndLinks, depth, filter, grandChildCounts);
                resultViewData.GoalOrLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalOrLinkViewData>(session, resultGoalOrLinks, depth, filter, grandChildCounts);
                resultViewData.GoalConflictLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalConflictLinkViewData>(session, resultGoalConflictLinks, depth, filter, grandChildCounts);
                resultViewData.GoalDemandLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalDemandLinkViewData>(session, resultGoalDemandLinks, depth, filter, grandChildCounts);
                resultViewData.StakeholderNodes = ViewDataServiceFactory.QueryViewDataCollection<StakeholderNodeViewData>(session, resultStakeholderNodes, depth, filter, grandChildCounts);
                resultViewData.GoalOwnsLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalOwnsLinkViewData>(session, resultGoalOwnsLinks, depth, filter, grandChildCounts);
                resultViewData.StakeholderCorrelationLinks = ViewDataServiceFactory.QueryViewDataCollection<StakeholderCorrelationLinkViewData>(session, resultStakeholderCorrelationLinks, depth, filter, grandChildCounts);
                resultViewData.ChildGoalDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<GoalDiagramNodeViewData>(session, resultChildGoalDiagramNodes, depth, filter, grandChildCounts);
                resultViewData.SystemContextDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<SystemContextDiagramNodeViewData>(session, resultSystemContextDiagramNodes, depth, filter, grandChildCounts);

                // Handle extensions
                resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, resultAdditionalNodes, depth, filter, grandChildCounts);
                // The extension pairs can hold entities of several types, so both extension lists
                // are queried with the base ViewData type.
                resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, resultAdditionalEdges, depth, filter, grandChildCounts);

                // Define owner
                if (sourceEntity.Package != null)
                {
                    // Package is checked first, so a diagram that has both a package and a pattern
                    // parent reports the package as its owner.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    // If neither Package nor ParentAsPattern is set, OwnerEntityId is not assigned
                    // here.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else if (parentEntity != null)
            {
                // Only reached when sourceEntity is null, so the owner comes from the caller's
                // parent object.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        ///<summary>Copies GoalDiagramWindowData instance attributes to wrapped entity</summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="targetEntity">The wrapped entity</param>
        /// <param name="sourceViewData">The GoalDiagramWindowData instance</param>
        protected override void CopyToEntity(RiaSession session, GoalDiagram targetEntity, GoalDiagramWindowData sourceViewData)
        {
            // properties
            targetEntity.Instance.Name = sourceViewData.Name;
            // The stereotype is looked up again from the id carried by the view data each time the
            // diagram is saved.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;

            // currentContextId is null when the diagram has no context, so any non-null incoming
            // id then counts as a change of context.
            var currentContextId = targetEntity.DiagramContext == null ? null : EntityService.GetEntityId(session, targetEntity.DiagramContext);
            // A null incoming context id unlinks the context from the diagram.
            if (sourceViewData.DiagramContextId == null)
            {
                targetEntity.DiagramContext = null;
            }
            else if (!sourceViewData.DiagramContextId.EqualsIgnoreVersion(currentContextId))
            {
                // An incoming id that points to a different entity, ignoring version, replaces the
                // context with the element loaded for that id.
                targetEntity.DiagramContext = EntityService.QueryEntity<IElement>(session, sourceViewData.DiagramContextId);
            }
            else if (currentContextId == sourceViewData.DiagramContextId)
            {
                // The ids match including version, so only the context's name is edited, and the
                // context itself is saved.
                targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;
                session.SaveOrUpdate(targetEntity.DiagramContext);
            }
            else
            {
                // Reached when the ids refer to the same entity but fail the == comparison. For
                // example, the view data carries an older version of the context than the one now
                // stored.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The diagram is saved before its owned lists are reconciled against it.
            session.SaveOrUpdate(targetEntity);
            // owned entities
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GoalNodes, sourceViewData.GoalNodes);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GoalAndLinks, sourceViewData.GoalAndLinks);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GoalOrLinks, sourceViewData.GoalOrLinks);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GoalConflictLinks, sourceViewData.GoalConflictLinks);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GoalDemandLinks, sourceViewData.GoalDemandLinks);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.StakeholderNodes, sourceViewData.StakeholderNodes);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GoalOwnsLinks, sourceViewData.GoalOwnsLinks);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.StakeholderCorrelationLinks, sourceViewData.StakeholderCorrelationLinks);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildGoalDiagramNodes, sourceViewData.ChildGoalDiagramNodes);
            // The view-data list SystemContextDiagramNodes maps back to the entity's
            // ChildSystemContextDiagramNodes, matching the naming used in CopyFromEntity.
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildSystemContextDiagramNodes, sourceViewData.SystemContextDiagramNodes);
        }

        ///<summary> Creates a new wrapped entity instance</summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="parentEntity">The containing entity</param>
        protected override GoalDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            // Stays null when parentEntity matches none of the branches below.
            GoalDiagram result = null;
            // Branch order decides the link when a parent matches more than one type: IPackage is
            // tested first, then Pattern, then IElement. A null parentEntity fails every is-check
            // and reaches the GetType call.
            if (parentEntity is IPackage)
            {
                IPackage actualparent = (IPackage)(parentEntity);
                result = new GoalDiagram(session);
                // A package parent is linked through the wrapper's Package property, which
                // CopyFromEntity reads first when it sets OwnerEntityId.
                result.Package = actualparent;
            }
            else if (parentEntity is Pattern)
            {
                Pattern actualparent = (Pattern)(parentEntity);
                result = new GoalDiagram(session);
                // A pattern parent is linked through ParentAsPattern, CopyFromEntity's second
                // choice for the owner.
                result.ParentAsPattern = actualparent;
            }
            else if (parentEntity is IElement)
            {
                IElement actualparent = (IElement)(parentEntity);
                result = new GoalDiagram(session);
                // A plain element parent is linked through the wrapped instance's Parent, not
                // through a wrapper property.
                result.Instance.Parent = actualparent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped with GetInstance and the same type checks run again on
                // the inner object. If that object matches nothing, the recursive call returns
                // null.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
            }
            return result;
        }

        ///<summary>Copies wrapped entity to GoalDiagramWindowData revision instance</summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="resultViewData">The GoalDiagramWindowData instance</param>
        /// <param name="parentEntity">The containing entity</param>
        /// <param name="sourceEntity">The source entity</param>
        protected override void CopyFromEntityRevision(RiaSession session, GoalDiagramWindowData resultViewData, object parentEntity, GoalDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Same clamp as in CopyFromEntity: depth 0 gives 0.
            var childDepth = Math.Max(0, depth - 1);//never negative
            //AdditionalNodes ToOneExtending
            IEnumerable<KeyValuePair<object,Type>> resultAdditionalNodes = new List<KeyValuePair<object,Type>>();
            if (sourceEntity != null)
            {
                // The revision object is the source for the extension lookup, under the same
                // "AdditionalNodes" key used for live diagrams.
                resultAdditionalNodes = ViewDataServiceFactory.LoadExtendingEntities<GoalDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter);
            }

            //AdditionalEdges ToOneExtending
            IEnumerable<KeyValuePair<object,Type>> resultAdditionalEdges = new List<KeyValuePair<object,Type>>();
            if (sourceEntity != null)
            {
                // Same lookup as above, under the "AdditionalEdges" key.
                resultAdditionalEdges = ViewDataServiceFactory.LoadExtendingEntities<GoalDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter);
            }

            if (sourceEntity != null)
            {
                // Only the revision path sets RevisionDateTime, using the revision time of the
                // instance or a default when there is none.
                resultViewData.RevisionDateTime = sourceEntity.Instance.GetRevisionTimeOrDefault(session);
            }

            //StereoTypeHierarchy CalculatedStereoTypeHierarchy
            if (sourceEntity?.Instance?.StereoType != null)
            {
                // The revision stereotype's hierarchy comes from the revision-specific extension,
                // not from IStereoTypeExtension.
                resultViewData.StereoTypeHierarchy = IStereoTypeRevisionAdditionalExtension.GetStereoTypeHierarchy(sourceEntity.Instance.StereoType, session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // As for live diagrams, grandchild counts are fetched only at depth 1, keyed here
                // by the revision's entity id.
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                // Copy properties
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
                if (sourceEntity.Instance.StereoType != null)
                {
                    // Stereotype and context fields follow the same only-when-present rule as in
                    // CopyFromEntity.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.DiagramContext != null)
                {
                    resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
                    resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
                }

                // associations
                IEnumerable<GoalNodeRevision> resultGoalNodes = GetItems<GoalNodeRevision>(session, sourceEntity.GoalNodes, nameof(GoalDiagram.GoalNodes), filter);
                // The revision item types are paired with GoalDiagram property names, so the same
                // filter entries apply to both live and revision lists.
                IEnumerable<GoalAndLinkRevision> resultGoalAndLinks = GetItems<GoalAndLinkRevision>(session, sourceEntity.GoalAndLinks, nameof(GoalDiagram.GoalAndLinks), filter);
                IEnumerable<GoalOrLinkRevision> resultGoalOrLinks = GetItems<GoalOrLinkRevision>(session, sourceEntity.GoalOrLinks, nameof(GoalDiagram.GoalOrLinks), filter);
                IEnumerable<GoalConflictLinkRevision> resultGoalConflictLinks = GetItems<GoalConflictLinkRevision>(session, sourceEntity.GoalConflictLinks, nameof(GoalDiagram.GoalConflictLinks), filter);
                IEnumerable<GoalDemandLinkRevision> resultGoalDemandLinks = GetItems<GoalDemandLinkRevision>(session, sourceEntity.GoalDemandLinks, nameof(GoalDiagram.GoalDemandLinks), filter);
                IEnumerable<StakeholderNodeRevision> resultStakeholderNodes = GetItems<StakeholderNodeRevision>(session, sourceEntity.StakeholderNodes, nameof(GoalDiagram.StakeholderNodes), filter);
                IEnumerable<GoalOwnsLinkRevision> resultGoalOwnsLinks = GetItems<GoalOwnsLinkRevision>(session, sourceEntity.GoalOwnsLinks, nameof(GoalDiagram.GoalOwnsLinks), filter);
                IEnumerable<StakeholderCorrelationLinkRevision> resultStakeholderCorrelationLinks = GetItems<StakeholderCorrelationLinkRevision>(session, sourceEntity.StakeholderCorrelationLinks, nameof(GoalDiagram.StakeholderCorrelationLinks), filter);
                IEnumerable<GoalDiagramNodeRevision> resultChildGoalDiagramNodes = GetItems<GoalDiagramNodeRevision>(session, sourceEntity.ChildGoalDiagramNodes, nameof(GoalDiagram.ChildGoalDiagramNodes), filter);
                IEnumerable<SystemContextDiagramNodeRevision> resultSystemContextDiagramNodes = GetItems<SystemContextDiagramNodeRevision>(session, sourceEntity.ChildSystemContextDiagramNodes, nameof(GoalDiagram.ChildSystemContextDiagramNodes), filter);

                // copy collections
                resultViewData.GoalNodes = ViewDataServiceFactory.QueryViewDataCollection<GoalNodeViewData>(session, resultGoalNodes, depth, filter, grandChildCounts);
                // Revision items are converted into the same view-data types as live items, so the
                // window shows history with the same classes.
                resultViewData.GoalAndLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalAndLinkViewData>(session, resultGoalAndLinks, depth, filter, grandChildCounts);
                resultViewData.GoalOrLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalOrLinkViewData>(session, resultGoalOrLinks, depth, filter, grandChildCounts);
                resultViewData.GoalConflictLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalConflictLinkViewData>(session, resultGoalConflictLinks, depth, filter, grandChildCounts);
                resultViewData.GoalDemandLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalDemandLinkViewData>(session, resultGoalDemandLinks, depth, filter, grandChildCounts);
                resultViewData.StakeholderNodes = ViewDataServiceFactory.QueryViewDataCollection<StakeholderNodeViewData>(session, resultStakeholderNodes, depth, filter, grandChildCounts);
                resultViewData.GoalOwnsLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalOwnsLinkViewData>(session, resultGoalOwnsLinks, depth, filter, grandChildCounts);
                resultViewData.StakeholderCorrelationLinks = ViewDataServiceFactory.QueryViewDataCollection<StakeholderCorrelationLinkViewData>(session, resultStakeholderCorrelationLinks, depth, filter, grandChildCounts);
                resultViewData.ChildGoalDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<GoalDiagramNodeViewData>(session, resultChildGoalDiagramNodes, depth, filter, grandChildCounts);
                resultViewData.SystemContextDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<SystemContextDiagramNodeViewData>(session, resultSystemContextDiagramNodes, depth, filter, grandChildCounts);

                // Handle extensions
                resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, resultAdditionalNodes, depth, filter, grandChildCounts);
                // Unlike CopyFromEntity, this path never assigns OwnerEntityId, and a null source
                // leaves resultViewData with only its earlier values.
                resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, resultAdditionalEdges, depth, filter, grandChildCounts);
            }
        }
    }
}
