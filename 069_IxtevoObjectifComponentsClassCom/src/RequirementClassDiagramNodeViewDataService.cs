/*
 * Converts RequirementClassDiagramNode entities and their revisions to and from
 * RequirementClassDiagramNodeViewData. CopyFromEntity and CopyFromEntityRevision fill the view
 * data with layout values, stereotype data and nested class-diagram view data. The nested view
 * data comes from ViewDataServiceFactory at one depth less than the caller's own depth, never
 * below zero. CopyToEntity writes the layout back and saves the node, and the two CreateEntity
 * overloads build a new node and attach it to whatever diagram or element is passed as parent. The
 * static LoadExtendingEntities lets the window data of other diagram kinds pull these nodes, live
 * or revisioned, into their "AdditionalNodes" extension point.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    /// <summary>
    /// Supplies the node-specific overrides of EntityAndRevisionViewDataServiceBase for the
    /// view-data, live-entity and revision types given in its type arguments.
    /// </summary>
    public class RequirementClassDiagramNodeViewDataService : EntityAndRevisionViewDataServiceBase<RequirementClassDiagramNodeViewData, RequirementClassDiagramNode, RequirementClassDiagramNodeRevision>
    {
        /// <summary>
        /// Fills resultViewData from a stored node. When sourceEntity is null it instead prepares
        /// view data for a node that does not exist yet, owned by parentEntity. The depth argument
        /// limits how far nested view data is loaded.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RequirementClassDiagramNodeViewData resultViewData,
            object parentEntity, RequirementClassDiagramNode sourceEntity,
            Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested view data is requested one level shallower and clamped at zero: depth 3 gives
            // 2, depth 1 gives 0, and depth 0 or -2 both give 0.
            int subDepth = Math.Max(0, depth-1);

            // Holds the ClassDiagram entity found through the node's semantic element. It stays
            // null when there is no source, and the simple view at the end is then skipped.
            ClassDiagram classDiagramViewData = null;

            // Read only in the null-source branch, where the caller's parent is passed unchanged
            // to InitViewData.
            object newParentEntity = parentEntity;

            if (sourceEntity != null)
            {
                // Resolves the node's semantic element to a ClassDiagram by its entity id. This
                // lookup is separate from sourceEntity.ClassDiagram, which is read further down
                // for the nested view data.
                classDiagramViewData = EntityService.QueryEntity<ClassDiagram>(session, EntityService.GetEntityId(session, sourceEntity.Instance.SemanticElement));

                // sourceEntity.ClassDiagram is checked for null here, as the block below
                // also checks it.
                if (sourceEntity.ClassDiagram != null)
                    resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.ClassDiagram.Instance, session);
            }

            // Same null test again. The body copies layout and stereotype, nests the class diagram
            // view data and picks the owning diagram's id.
            if (sourceEntity != null)
            {
                // Grandchild counts are gathered only when the caller asked for exactly one level.
                // At any other depth, null is handed to the nested query.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // The id of the node itself, not of its class diagram, keys the grandchild
                    // count lookup.
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // These seven layout values are the same ones CopyToEntity writes back. A round
                // trip through the view data therefore keeps z-order, compartment heights,
                // position, size and expanded state.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;

                // Without a stereotype, StereoTypeId and StereoTypeName keep whatever the view
                // data already held.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The nested class diagram view data gets subDepth and, only when depth is 1, the
                // node's grandchild counts.
                if (sourceEntity.ClassDiagram != null)
                    resultViewData.ClassDiagram = ViewDataServiceFactory.QueryViewData<
                        RequirementClassDiagramNodeClassDiagramViewData>(session, sourceEntity.ClassDiagram, subDepth,
                        filter, grandChildCounts);

                // The owner id comes from the first non-null parent in this fixed order:
                // requirements, activity, block, class, goal, internal block, system context, use
                // case, then package diagram. A node with several parents set reports only the
                // earliest one in this chain. With none set, OwnerEntityId is left as it was.
                if (sourceEntity.RequirementsDiagram != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,
                        sourceEntity.RequirementsDiagram);
                else if (sourceEntity.ParentActivityDiagram != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,
                        sourceEntity.ParentActivityDiagram);
                else if (sourceEntity.ParentBlockDiagram != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,
                        sourceEntity.ParentBlockDiagram);
                else if (sourceEntity.ParentClassDiagram != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,
                        sourceEntity.ParentClassDiagram);
                else if (sourceEntity.ParentGoalDiagram != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentGoalDiagram);
                else if (sourceEntity.ParentInternalBlockDiagram != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,
                        sourceEntity.ParentInternalBlockDiagram);
                else if (sourceEntity.ParentSystemContextDiagram != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,
                        sourceEntity.ParentSystemContextDiagram);
                else if (sourceEntity.ParentUseCaseDiagram != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,
                        sourceEntity.ParentUseCaseDiagram);
                else if (sourceEntity.ParentPackageDiagram != null)
                    resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, sourceEntity.ParentPackageDiagram);
            }
            else
            { 
                // A node not yet stored takes its owner id from the caller's parent. With no
                // parent, OwnerEntityId stays unset.
                if(parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);

                // Uses InitViewData rather than QueryViewData, as there is no stored ClassDiagram
                // to read in this branch. The nested view data is initialised against the same
                // parent at subDepth.
                resultViewData.ClassDiagram =
                    ViewDataServiceFactory.InitViewData<RequirementClassDiagramNodeClassDiagramViewData>(session, newParentEntity, subDepth, filter);
            }

            // Non-null only when the source existed and its semantic element resolved to a
            // ClassDiagram. A ClassDiagramSimpleView is then added at the same subDepth as the
            // nested view data.
            if (classDiagramViewData != null)
                resultViewData.ClassDiagramSimpleView = ViewDataServiceFactory
                    .QueryViewData<ClassDiagramSimpleViewData>(session, classDiagramViewData, subDepth, filter);
        }
        
        /// <summary>
        /// Writes the editable node values from the view data onto targetEntity and saves it
        /// through the session. Stereotype, name and owner are not written here: the two
        /// CreateEntity overloads set those when the node is built.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, RequirementClassDiagramNode targetEntity,
            RequirementClassDiagramNodeViewData sourceViewData)
        {
            // The class diagram link is replaced only when the view data names a creation semantic
            // element. A null id keeps the entity's current ClassDiagram.
            if (sourceViewData.CreationSemanticElementId != null)
                targetEntity.ClassDiagram =
                    EntityService.QueryEntity<ClassDiagram>(session, sourceViewData.CreationSemanticElementId);

            // Mirrors CopyFromEntity's seven layout values one for one. A layout field added on
            // one side needs the matching line on the other, or it will not survive a round trip.
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;
            targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
            
            // Saved last, after every field is assigned, so the stored node holds the whole update
            // at once.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds the node through the two-argument overload, then gives it an empty name and the
        /// project stereotype called "RequirementClassDiagramNode". sourceViewData is not read in
        /// this method.
        /// </summary>
        protected override RequirementClassDiagramNode CreateEntity(RiaSession session, object parentEntity, RequirementClassDiagramNodeViewData sourceViewData)
        {
            RequirementClassDiagramNode requirementClassDiagramNode = CreateEntity(session, parentEntity);
            requirementClassDiagramNode.Name = string.Empty;

            // The stereotype is looked up by this literal name in the session's project, so the
            // name must match a stereotype defined there. What comes back when none matches
            // depends on GetStereoTypeByName.
            requirementClassDiagramNode.StereoType = ProjectExtension.GetStereoTypeByName(session.GetProject(), session, "RequirementClassDiagramNode");

            return requirementClassDiagramNode;
        }

        /// <summary>
        /// Creates a node attached to the given parent and returns it, or returns null when no
        /// branch matches. Branches are tried in order. Most diagram kinds are recognised by their
        /// exact full type name and attached with SetOwnerWrapper. A ClassDiagram becomes
        /// ParentClassDiagram, an IElement becomes the instance's Parent, and any other domain
        /// entity wrapper is unwrapped and tried again.
        /// </summary>
        protected override RequirementClassDiagramNode CreateEntity(RiaSession session, object parentEntity)
        {
            RequirementClassDiagramNode entity = null;

            // Matching on FullName strings needs no compile-time reference to these diagram types,
            // but it matches only that exact type. A subclass, or a type from another namespace,
            // falls through to the later branches.
            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                // The cast throws InvalidCastException if the type with this name does not derive
                // from AbstractDomainEntityWrapper. The same holds for each SetOwnerWrapper branch
                // below.
                AbstractDomainEntityWrapper requirementsDiagram = (AbstractDomainEntityWrapper)parentEntity;
                entity = new RequirementClassDiagramNode(session);
                entity.SetOwnerWrapper(requirementsDiagram);
            }
            else if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
            {
                AbstractDomainEntityWrapper activityDiagram = (AbstractDomainEntityWrapper)parentEntity;
                entity = new RequirementClassDiagramNode(session);
                entity.SetOwnerWrapper(activityDiagram);
            }
            else if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
            {
                AbstractDomainEntityWrapper blockDiagram = (AbstractDomainEntityWrapper)parentEntity;
                entity = new RequirementClassDiagramNode(session);
                entity.SetOwnerWrapper(blockDiagram);
            }
            else if(parentEntity is ClassDiagram)
            {
                ClassDiagram classDiagram = (ClassDiagram)parentEntity;
                entity = new RequirementClassDiagramNode(session);
                entity.ParentClassDiagram = classDiagram;
            }
            else if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
            {
                AbstractDomainEntityWrapper goalDiagram = (AbstractDomainEntityWrapper)parentEntity;
                entity = new RequirementClassDiagramNode(session);
                entity.SetOwnerWrapper(goalDiagram);
            }
            else if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
            {
                AbstractDomainEntityWrapper internalBlockDiagram = (AbstractDomainEntityWrapper)parentEntity;
                entity = new RequirementClassDiagramNode(session);
                entity.SetOwnerWrapper(internalBlockDiagram);
            }
            else if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
            {
                AbstractDomainEntityWrapper systemContextDiagram = (AbstractDomainEntityWrapper)parentEntity;
                entity = new RequirementClassDiagramNode(session);
                entity.SetOwnerWrapper(systemContextDiagram);
            }
            else if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                AbstractDomainEntityWrapper useCaseDiagram = (AbstractDomainEntityWrapper)parentEntity;
                entity = new RequirementClassDiagramNode(session);
                entity.SetOwnerWrapper(useCaseDiagram);
            }
            else if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
            {
                AbstractDomainEntityWrapper packageDiagram = (AbstractDomainEntityWrapper)parentEntity;
                entity = new RequirementClassDiagramNode(session);
                entity.SetOwnerWrapper(packageDiagram);
            }
            else if(parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new RequirementClassDiagramNode(session);
                entity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null when no branch matched.
            return entity;
        }


        /// <summary>
        /// Static and marked new, so it hides the base class's member of the same name rather than
        /// overriding it, and it runs only when reached through this class. It is an iterator, so
        /// none of its code runs until the caller enumerates the result. Each block needs the
        /// "AdditionalNodes" extension point plus one pair of window-data and parent type names.
        /// All sixteen parent type names differ, so at most one block yields for any call. Every
        /// pair maps to RequirementClassDiagramNodeViewData.
        /// </summary>
        public static new IEnumerable<KeyValuePair<object,Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName,
            object parentEntity, IEnumerable<Filter> filter)
        {
            // Live requirements diagram. Its child wrappers of node type pass through GetItems
            // under the name "DiagramChildWrappers" with the caller's filter, and each item
            // returned is yielded.
            if (parentViewDataType.FullName ==
                    "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNode>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNode>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }

            // Revision counterpart of the block above. The window data is the same, but the parent
            // is a requirements diagram revision, so children are read as
            // RequirementClassDiagramNodeRevision through AbstractDomainEntityWrapperRevision.
            // Live and revision nodes are both paired with the same view data type.
            if (parentViewDataType.FullName ==
                "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNodeRevision>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNodeRevision>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }

            // Live activity diagram, handled the same way as the requirements diagram.
            if (parentViewDataType.FullName ==
                    "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNode>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNode>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }

            // The revision namespace here ends in ModelActivityEntityWrappersRevisions, while the
            // requirement and goal revision namespaces end in EntityWrapperRevisions. Each string
            // must match the real FullName exactly, or its block yields nothing.
            if (parentViewDataType.FullName ==
                    "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNodeRevision>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNodeRevision>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }

            // Live block diagram under block diagram window data, same pattern.
            if (parentViewDataType.FullName ==
                    "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNode>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNode>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }

            // Block diagram revision, read as node revisions.
            if (parentViewDataType.FullName ==
                    "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNodeRevision>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNodeRevision>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }

            // Live goal diagram. Its namespace segment is GoalEntityWrapper, singular, and must
            // match exactly.
            if (parentViewDataType.FullName ==
                    "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNode>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNode>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }

            // Goal diagram revision, read as node revisions.
            if (parentViewDataType.FullName ==
                    "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNodeRevision>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNodeRevision>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }

            // Internal block diagrams have their own window data type, separate from plain block
            // diagrams, so a node on one is never listed for the other.
            if (parentViewDataType.FullName ==
                    "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNode>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNode>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }

            // Internal block diagram revision, read as node revisions.
            if (parentViewDataType.FullName ==
                    "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNodeRevision>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNodeRevision>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }

            // Live package diagram, same pattern.
            if (parentViewDataType.FullName ==
                    "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNode>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNode>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }

            // Package diagram revision, read as node revisions.
            if (parentViewDataType.FullName ==
                    "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNodeRevision>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNodeRevision>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }

            // System context diagrams live in the goal component's namespaces but are matched by
            // their own window data and parent names.
            if (parentViewDataType.FullName ==
                    "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNode>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNode>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }

            // System context diagram revision, read as node revisions.
            if (parentViewDataType.FullName ==
                    "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNodeRevision>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNodeRevision>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }

            // Live use case diagram, same pattern.
            if (parentViewDataType.FullName ==
                    "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNode>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNode>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }

            // Use case diagram revision, the last pairing. Any window data type not named in these
            // blocks gets an empty sequence.
            if (parentViewDataType.FullName ==
                    "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData"
                && extensionPointName == "AdditionalNodes"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")
            {
                var diagramParentEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var entity in GetItems<RequirementClassDiagramNodeRevision>(session,
                             diagramParentEntity.GetDiagramChildWrappers<RequirementClassDiagramNodeRevision>(session),
                             "DiagramChildWrappers", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(RequirementClassDiagramNodeViewData));
            }
        }

        /// <summary>
        /// Revision counterpart of CopyFromEntity. It reads layout, stereotype and the nested class
        /// diagram from a stored revision. It sets no stereotype color and no owner id, and with a
        /// null source it writes nothing to resultViewData.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementClassDiagramNodeViewData resultViewData,
            object parentEntity, RequirementClassDiagramNodeRevision sourceEntity,
            int depth, IEnumerable<Filter> filter)
        {
            // Same clamp as the live path: depth 1 or less gives 0 for nested queries.
            int subDepth = Math.Max(0, depth-1);

            ClassDiagramRevision classDiagramViewData = null;

            if (sourceEntity != null)
            {
                // Resolves the semantic element's id to a ClassDiagramRevision, so the simple view
                // at the end is built from revision data rather than from the live diagram.
                classDiagramViewData = EntityService.QueryEntity<ClassDiagramRevision>(session, EntityService.GetEntityId(session, sourceEntity.Instance.SemanticElement));
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // As on the live path, counts are gathered only at depth 1 and keyed by the
                // revision's own id.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // The same seven layout values as CopyFromEntity, so live and revision nodes fill
                // identical view data fields.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;

                // A revision without a stereotype leaves StereoTypeId and StereoTypeName
                // untouched.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The nested view data comes from the revision's ClassDiagram at subDepth, with
                // counts only at depth 1.
                if (sourceEntity.ClassDiagram != null)
                    resultViewData.ClassDiagram = ViewDataServiceFactory.QueryViewData<
                        RequirementClassDiagramNodeClassDiagramViewData>(session, sourceEntity.ClassDiagram, subDepth,
                        filter, grandChildCounts);
            }

            // Set only when the source existed and its semantic element resolved to a
            // ClassDiagramRevision.
            if (classDiagramViewData != null)
                resultViewData.ClassDiagramSimpleView = ViewDataServiceFactory
                    .QueryViewData<ClassDiagramSimpleViewData>(session, classDiagramViewData, subDepth, filter);
        }
    }
}
