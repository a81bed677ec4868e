/*
 * Turns activity diagram nodes, live or as stored revisions, into view data for the client, and
 * writes edited view data back onto node entities. The two copy-out methods read geometry and
 * stereotype from the node's Instance and query two nested view data shapes of the linked activity
 * diagram one level shallower. The live variant also resolves the owning diagram and the
 * stereotype color. CopyToEntity and CreateEntity form the write path: a node is first created
 * under a matching owner, then filled and saved. LoadExtendingEntities is the lookup that lists
 * existing nodes of other diagram kinds, matched by full type names, so they can be rendered as
 * additional nodes.
 */
#region

using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// Fills the copy, create and save hooks of the generic base class for one triple of view data,
    /// live entity and revision types. The class keeps no fields of its own, so all state comes in
    /// through the session and the arguments of each call.
    /// </summary>
    public class ActivityDiagramNodeViewDataService : 
        EntityAndRevisionViewDataServiceBase<ActivityDiagramNodeViewData, ActivityDiagramNode, ActivityDiagramNodeRevision>
    {
        /// <summary>
        /// Copies one live node into view data. With a null source it still produces a usable
        /// object: the owner id comes from parentEntity and both nested diagram views are
        /// initialised empty instead of queried.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActivityDiagramNodeViewData resultViewData, object parentEntity, ActivityDiagramNode sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // Nested view data is always requested one level shallower, clamped at zero. For
            // example, depth 3 gives 2 and depth 0 gives 0 rather than -1.
            int childDepth = Math.Max(0, depth - 1);
            // Both locals hold the caller's parent and are read only in the null-source branch
            // further down, where they seed the two nested initialisations.
            object parentForChildren = parentEntity;
            object fallthroughParent = parentEntity;
            
            // The color is looked up from the linked activity diagram's Instance, so a node
            // without a linked diagram keeps whatever color value the view data already held.
            if (null != sourceEntity && null != sourceEntity.ActivityDiagram)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper
                    .GetStereoTypeCustomColor(sourceEntity.ActivityDiagram.Instance, session);
            }
            
            if (null != sourceEntity)
            {
                // Stays null unless depth is exactly 1; the nested queries then get null counts
                // and work them out on their own.
                GrandChildCounts sourceEntityChildCounts = null;
                // Depth 1 is the case where the nested diagram queries run with childDepth 0.
                // Tracing it: depth 1 fetches the counts once and hands the same object to both
                // queries below; depth 2 sends them depth 1 with null counts.
                if (depth == 1)
                {
                    // The child count of a diagram can be read without loading the diagram. If this is needed during copy, it is loaded once for the diagram instead of loading it for each child separately.
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    sourceEntityChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }
                
                // Layout values are copied one to one from the node's Instance, mirroring the
                // field list that CopyToEntity writes back.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                // Id and name are set together, and only when a stereotype exists; otherwise both
                // keep their prior values.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The same linked diagram is queried twice, each time into a different view data
                // type, and both calls share childDepth, filter and the prefetched counts.
                if (null != sourceEntity.ActivityDiagram)
                {
                    resultViewData.ActivityDiagram = ViewDataServiceFactory.QueryViewData<ActivityDiagramNodeActivityDiagramViewData>(session, sourceEntity.ActivityDiagram, childDepth, filter, sourceEntityChildCounts);
                }
                if (null != sourceEntity.ActivityDiagram)
                {
                    resultViewData.ActivityDiagramSimpleView = ViewDataServiceFactory.QueryViewData<ActivityDiagramSimpleViewData>(session, sourceEntity.ActivityDiagram, childDepth, filter, sourceEntityChildCounts);
                }
                
                // The parent links are tested in a fixed order and the first non-null one wins. A
                // node that had both ParentActivityDiagram and ParentClassDiagram set would get
                // the activity diagram's id. With none set, OwnerEntityId is left untouched.
                if (null != sourceEntity.ParentActivityDiagram)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentActivityDiagram);
                }
                else if (null != sourceEntity.ParentBlockDiagram)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlockDiagram);
                }
                else if (null != sourceEntity.ParentClassDiagram)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentClassDiagram);
                }
                else if (null != sourceEntity.ParentGoalDiagram)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentGoalDiagram);
                }
                else if (null != sourceEntity.ParentInternalBlockDiagram)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentInternalBlockDiagram);
                }
                else if (null != sourceEntity.ParentPackageDiagram)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackageDiagram);
                }
                else if (null != sourceEntity.ParentRequirementsDiagram)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentRequirementsDiagram);
                }
                else if (null != sourceEntity.ParentSystemContextDiagram)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSystemContextDiagram);
                }
                else if (null != sourceEntity.ParentUseCaseDiagram)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentUseCaseDiagram);
                }
                
            }
            else
            {
                // Without a source entity the owner is simply the parent passed in, and it stays
                // unset when that is null too.
                if (null != parentEntity)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                
                // InitViewData builds the nested views from the parent instead of a linked
                // diagram, so the result has the same shape as for an existing node.
                resultViewData.ActivityDiagram = ViewDataServiceFactory.InitViewData<ActivityDiagramNodeActivityDiagramViewData>(session, parentForChildren, childDepth, filter);
                resultViewData.ActivityDiagramSimpleView = ViewDataServiceFactory.InitViewData<ActivityDiagramSimpleViewData>(session, fallthroughParent, childDepth, filter);
            }
            
        }
        
        /// <summary>
        /// Revision counterpart of CopyFromEntity. It copies the same layout, stereotype and nested
        /// diagram views, but sets no stereotype color and no owner id. For a null source it leaves
        /// the view data completely unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityDiagramNodeViewData resultViewData, object parentEntity, ActivityDiagramNodeRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // Same clamping as the live variant: depth 2 gives 1, and depth 0 stays 0.
            int childDepth = Math.Max(0, depth - 1);
            if (null != sourceEntity)
            {
                GrandChildCounts sourceEntityChildCounts = null;
                // Counts are prefetched under the same depth 1 rule as for live entities, keyed by
                // the revision's own id.
                if (depth == 1)
                {
                    // The child count of a diagram can be read without loading the diagram. If this is needed during copy, it is loaded once for the diagram instead of loading it for each child separately.
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    sourceEntityChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }
                
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Both nested views are queried from the revision's linked diagram; without one,
                // both properties keep their previous values.
                if (null != sourceEntity.ActivityDiagram)
                {
                    resultViewData.ActivityDiagram = ViewDataServiceFactory.QueryViewData<ActivityDiagramNodeActivityDiagramViewData>(session, sourceEntity.ActivityDiagram, childDepth, filter, sourceEntityChildCounts);
                }
                if (null != sourceEntity.ActivityDiagram)
                {
                    resultViewData.ActivityDiagramSimpleView = ViewDataServiceFactory.QueryViewData<ActivityDiagramSimpleViewData>(session, sourceEntity.ActivityDiagram, childDepth, filter, sourceEntityChildCounts);
                }
            }
        }
        
        
        /// <summary>
        /// Writes view data onto a node and persists it. Whatever stereotype the client sent is
        /// replaced by the global stereotype named "ActivityDiagramNode". That id is also written
        /// back into sourceViewData, so the caller sees the value that was actually stored.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ActivityDiagramNode targetEntity, ActivityDiagramNodeViewData sourceViewData)
        {
            // This assignment runs first because both stereotype lookups below read StereoTypeId
            // from the view data.
            sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("ActivityDiagramNode"));
            // The node's name is always reset to an empty string, whatever the entity held before.
            targetEntity.Name = string.Empty;
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // The activity diagram link is replaced only when a creation id is supplied; a null id
            // keeps the existing link, so repeated saves do not clear it.
            if (sourceViewData.CreationSemanticElementId != null)
            {
                targetEntity.ActivityDiagram = EntityService.QueryEntity<ActivityDiagram>(session, sourceViewData.CreationSemanticElementId);
            }
            // The layout fields mirror, in reverse, what CopyFromEntity reads.
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;
            // The same stereotype is set both on the node and on its Instance, so the read path,
            // which uses Instance.StereoType, finds it.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // Saving comes last so that the session persists the entity with every field above
            // already applied.
            session.SaveOrUpdate(targetEntity);
        }
        
        
        /// <summary>
        /// Builds a new node attached to the given parent. The parent's runtime type chooses how it
        /// is linked: a typed ActivityDiagram becomes ParentActivityDiagram. The diagram types of
        /// other components become owners through SetOwnerWrapper, and an IElement becomes
        /// Instance.Parent. Any other domain wrapper is unwrapped and tried again. A parent that
        /// matches none of these yields null.
        /// </summary>
        protected override ActivityDiagramNode CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityDiagramNode result = null;
            // This test comes before the string comparisons, so an ActivityDiagram parent never
            // reaches the generic IElement or wrapper branches.
            if (parentEntity is ActivityDiagram)
            {
                ActivityDiagram owner = (ActivityDiagram) parentEntity;
                result = new ActivityDiagramNode(session);
                result.ParentActivityDiagram = owner;
            }
            else if (null != parentEntity && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
            {
                // Each matched diagram is treated as the framework's base wrapper, which is enough
                // to register it as owner.
                var wrapper = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                result = new ActivityDiagramNode(session);
                result.SetOwnerWrapper(wrapper);
            }
            else if (null != parentEntity && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
            {
                var wrapper = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                result = new ActivityDiagramNode(session);
                result.SetOwnerWrapper(wrapper);
            }
            else if (null != parentEntity && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
            {
                var wrapper = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                result = new ActivityDiagramNode(session);
                result.SetOwnerWrapper(wrapper);
            }
            else if (null != parentEntity && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
            {
                var wrapper = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                result = new ActivityDiagramNode(session);
                result.SetOwnerWrapper(wrapper);
            }
            else if (null != parentEntity && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
            {
                var wrapper = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                result = new ActivityDiagramNode(session);
                result.SetOwnerWrapper(wrapper);
            }
            else if (null != parentEntity && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                var wrapper = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                result = new ActivityDiagramNode(session);
                result.SetOwnerWrapper(wrapper);
            }
            else if (null != parentEntity && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
            {
                var wrapper = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                result = new ActivityDiagramNode(session);
                result.SetOwnerWrapper(wrapper);
            }
            else if (null != parentEntity && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                var wrapper = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                result = new ActivityDiagramNode(session);
                result.SetOwnerWrapper(wrapper);
            }
            else if (parentEntity is IElement)
            {
                var owner = (IElement) parentEntity;
                result = new ActivityDiagramNode(session);
                result.Instance.Parent = owner;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Null here means no branch matched, so callers get no node for an unsupported parent.
            return result;
        }
        
        /// <summary>
        /// Lazily yields the activity diagram nodes held by a diagram of another kind, each paired
        /// with ActivityDiagramNodeViewData as its view data type. A block runs only when all three
        /// keys match: the parent view data type name, the "AdditionalNodes" extension point and
        /// the parent entity's full type name. The sixteen entity type names are all different, so
        /// at most one block yields per call; with no match the sequence is empty. Nothing runs
        /// until the result is enumerated.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // Live block diagram: the node wrappers are fetched through the parent's diagram
            // children.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                // The child wrappers pass through GetItems with the property name
                // "DiagramChildWrappers" and the caller's filter before anything is yielded.
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNode>(session), @"DiagramChildWrappers", filter))
                {
                    // The pair tells the caller which view data type to build for each returned
                    // node.
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
            // The revision variant checks the same window data type but a revision entity name. It
            // casts to the revision base wrapper and asks for ActivityDiagramNodeRevision
            // children, yet pairs them with the same view data type as live nodes.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNodeRevision>(session), @"DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
            // Class diagram window, live entity; same steps as the block case.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNode>(session), @"DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
            // Class diagram revisions come from the ClassEntityWrappersRevisions namespace.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNodeRevision>(session), @"DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
            // Goal diagram window, live entity from the GoalEntityWrapper namespace.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNode>(session), @"DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
            // Goal revisions use the spelling GoalEntityWrapperRevisions, which differs from the
            // block and class pattern and must match exactly.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNodeRevision>(session), @"DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
            // Internal block diagram window; this has its own window data type, separate from the
            // block diagram one.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNode>(session), @"DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
            // Internal block diagram revisions, read as revision children.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNodeRevision>(session), @"DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
            // Package diagram window, live entity.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNode>(session), @"DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
            // Package diagram revisions, from the PackageEntityWrappersRevisions namespace.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNodeRevision>(session), @"DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
            // Requirements diagram window, live entity.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNode>(session), @"DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
            // Requirements revisions use the RequirementEntityWrapperRevisions spelling.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNodeRevision>(session), @"DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
            // System context diagrams belong to the goal component, both for the window data type
            // and the entity.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNode>(session), @"DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
            // System context revisions share the goal component's revision namespace.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNodeRevision>(session), @"DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
            // Use case diagram window, live entity.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNode>(session), @"DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
            // Use case diagram revisions, the last of the sixteen combinations.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")
            {
                var windowData = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var activityDiagramNode in GetItems(session,
                        windowData.GetDiagramChildWrappers<ActivityDiagramNodeRevision>(session), @"DiagramChildWrappers", filter))
                {
                    // Nodes are yielded one at a time as GetItems produces them, so a caller that
                    // stops early never loads the rest.
                    yield return new System.Collections.Generic.KeyValuePair<object, Type>(activityDiagramNode, typeof(ActivityDiagramNodeViewData));
                }
            }
        }
    }
}
