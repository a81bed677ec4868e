/*
 * Maps goal diagram nodes between their persisted form and the view data a diagram client shows,
 * in both directions, and creates new nodes under a given parent. The two CopyFrom methods fill a
 * GoalDiagramNodeViewData from a live node or from a revision of one, then query nested goal
 * diagram view data one depth level lower. CopyToEntity writes client view data back onto a node
 * and saves it through the session. CreateEntity picks how a new node is attached from the runtime
 * type of the parent. The static LoadExtendingEntities lists goal diagram nodes placed on other
 * kinds of diagrams, such as activity, block or use case diagrams, under their "AdditionalNodes"
 * extension point.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    /// <summary>
    /// Binds the generic entity/revision base to GoalDiagramNode, its revision type and
    /// GoalDiagramNodeViewData; it overrides the copy and create steps, and adds one static lookup.
    /// </summary>
    public class GoalDiagramNodeViewDataService : EntityAndRevisionViewDataServiceBase<GoalDiagramNodeViewData, GoalDiagramNode, GoalDiagramNodeRevision>
    {
        /// <summary>
        /// Fills resultViewData from a live node. A null sourceEntity is a valid call and means no
        /// node exists yet: only the owner id and empty nested view data are set from parentEntity.
        /// depth limits how far nested view data is loaded.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, GoalDiagramNodeViewData resultViewData, object parentEntity, GoalDiagramNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Clamped at zero, so nested queries never get a negative depth: depth 3 gives 2,
            // depth 1 gives 0, and depth 0 also gives 0.
            int childDepth = Math.Max(0, depth - 1); // decrement

            // Both locals alias parentEntity. They are read only in the null-source branch, where
            // each is passed as the parent of one nested InitViewData call.
            var parentViewData = parentEntity;
            var viewDataParentIsControlTreeItem = parentEntity;
            // The custom colour is taken from the linked goal diagram's underlying instance, so it
            // is set only when both the node and that link exist; otherwise the field keeps
            // whatever value it had.
            if (sourceEntity != null && sourceEntity.GoalDiagram != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.GoalDiagram.Instance, session);

            }

            // Existing node: copy layout and stereotype, load nested goal diagram views, and
            // resolve the owning diagram.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only when depth is exactly 1, which is the level
                // where childDepth becomes 0. They are then handed to both nested queries. At any
                // other depth they stay null.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                // Layout values are read from the underlying Instance, not from the wrapper.
                // CopyToEntity writes the same seven values back to Instance.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                // With no stereotype, StereoTypeId and StereoTypeName are left untouched rather
                // than cleared.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The same goal diagram is queried twice, as two view data types, with identical
                // depth, filter and counts. The second null check guards only the simple view.
                if (sourceEntity.GoalDiagram != null)
                {
                    resultViewData.GoalDiagram = ViewDataServiceFactory.QueryViewData<GoalDiagramNodeGoalDiagramViewData>(session, sourceEntity.GoalDiagram, childDepth, filter, grandChildCounts);
                }
                // GoalDiagramSimpleView is a second, separate projection of the same linked
                // diagram; it is not derived from the GoalDiagram view data above.
                if (sourceEntity.GoalDiagram != null)
                {
                    resultViewData.GoalDiagramSimpleView = ViewDataServiceFactory.QueryViewData<GoalDiagramSimpleViewData>(session, sourceEntity.GoalDiagram, childDepth, filter, grandChildCounts);
                }
                // OwnerEntityId takes the id of the first non-null parent link, in this order:
                // goal, activity, block, class, internal block, package, requirements, system
                // context, use case. If a node had several links set, only the first in this order
                // counts. If none is set, OwnerEntityId keeps its previous value.
                if (sourceEntity.ParentGoalDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentGoalDiagram);
                }
                else if (sourceEntity.ParentActivityDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentActivityDiagram);
                }
                else if (sourceEntity.ParentBlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlockDiagram);
                }
                else if (sourceEntity.ParentClassDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentClassDiagram);
                }
                else if (sourceEntity.ParentInternalBlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentInternalBlockDiagram);
                }
                else if (sourceEntity.ParentPackageDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackageDiagram);
                }
                else if (sourceEntity.ParentRequirementsDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentRequirementsDiagram);
                }
                else if (sourceEntity.ParentSystemContextDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSystemContextDiagram);
                }
                else if (sourceEntity.ParentUseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentUseCaseDiagram);
                }
            }
            else
            {
                // No node yet: the owner id comes straight from the parent supplied by the caller,
                // and is skipped when that parent is null too.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // InitViewData is used instead of QueryViewData because there is no linked goal
                // diagram to read from. It receives the parent and the already reduced depth.
                resultViewData.GoalDiagram = ViewDataServiceFactory.InitViewData<GoalDiagramNodeGoalDiagramViewData>(session, parentViewData, childDepth, filter);
                // Same initialisation for the simple view, given the same parent object under its
                // other alias.
                resultViewData.GoalDiagramSimpleView = ViewDataServiceFactory.InitViewData<GoalDiagramSimpleViewData>(session, viewDataParentIsControlTreeItem, childDepth, filter);
            }
        }

        /// <summary>
        /// Revision counterpart of CopyFromEntity. It copies the same layout, stereotype and nested
        /// goal diagram views, but sets no custom colour and no OwnerEntityId, and has no
        /// null-source branch: a null revision leaves resultViewData unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, GoalDiagramNodeViewData resultViewData, object parentEntity, GoalDiagramNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Same clamping as in CopyFromEntity: depth 1 and depth 0 both give 0.
            int childDepth = Math.Max(0, depth - 1); // decrement

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Counts are looked up with the revision's own entity id, only at depth 1, as in
                // the live-entity path.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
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
                // Nested views are queried from the revision's goal diagram link, so they follow
                // the revision rather than the current diagram.
                if (sourceEntity.GoalDiagram != null)
                {
                    resultViewData.GoalDiagram = ViewDataServiceFactory.QueryViewData<GoalDiagramNodeGoalDiagramViewData>(session, sourceEntity.GoalDiagram, childDepth, filter, grandChildCounts);
                }
                if (sourceEntity.GoalDiagram != null)
                {
                    resultViewData.GoalDiagramSimpleView = ViewDataServiceFactory.QueryViewData<GoalDiagramSimpleViewData>(session, sourceEntity.GoalDiagram, childDepth, filter, grandChildCounts);
                }
            }

        }

        /// <summary>
        /// Writes client view data onto targetEntity and persists it. sourceViewData is also
        /// changed: its StereoTypeId is overwritten before use.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, GoalDiagramNode targetEntity, GoalDiagramNodeViewData sourceViewData)
        {
            // Any StereoTypeId the client sent is replaced with the id of the global stereotype
            // named "GoalDiagramNode". Every saved node therefore gets that stereotype, and the
            // caller's view data now holds this id as well.
            sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("GoalDiagramNode"));
            // The node name is always reset to empty on save, whatever it was before.
            targetEntity.Name = string.Empty;
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // The goal diagram link is changed only when a creation element id is present. With a
            // null id the node keeps its current link, so an existing link is never cleared here.
            if (sourceViewData.CreationSemanticElementId != null)
            {
                targetEntity.GoalDiagram = EntityService.QueryEntity<GoalDiagram>(session, sourceViewData.CreationSemanticElementId);
            }
            // Layout values go to Instance, mirroring the reads in the CopyFrom methods, so a
            // round trip keeps them.
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;
            // The stereotype is set a second time, on Instance, from the same id already assigned
            // to the wrapper. Both stay in step because the id was fixed above.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // Saving comes last, so the store sees the node only after every field above has been
            // assigned.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds a new node attached to parentEntity, choosing the attachment by the parent's
        /// runtime type. It returns null when the parent is null or matches none of the cases.
        /// Types from other components are matched by exact full type name, so subclasses of those
        /// types, or types moved to another namespace, do not match.
        /// </summary>
        protected override GoalDiagramNode CreateEntity(RiaSession session, object parentEntity)
        {
            GoalDiagramNode result = null;
            if(parentEntity is GoalDiagram)
            {
                // Goal diagrams are matched with "is" and linked through the typed
                // ParentGoalDiagram property.
                GoalDiagram goalDiagram = (GoalDiagram) parentEntity;
                result = new GoalDiagramNode(session);
                result.ParentGoalDiagram = goalDiagram;
            }
            else if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
            {
                // For diagram types matched by name, the parent is treated as a generic wrapper
                // and attached with SetOwnerWrapper. The cast fails if a type with this name is
                // not an AbstractDomainEntityWrapper.
                AbstractDomainEntityWrapper activityDiagram = (AbstractDomainEntityWrapper) parentEntity;
                result = new GoalDiagramNode(session);
                result.SetOwnerWrapper(activityDiagram);
            }
            else if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
            {
                // Same owner-wrapper attachment for a block diagram parent.
                AbstractDomainEntityWrapper blockDiagram = (AbstractDomainEntityWrapper) parentEntity;
                result = new GoalDiagramNode(session);
                result.SetOwnerWrapper(blockDiagram);
            }
            else if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
            {
                // Same owner-wrapper attachment for a class diagram parent.
                AbstractDomainEntityWrapper classDiagram = (AbstractDomainEntityWrapper) parentEntity;
                result = new GoalDiagramNode(session);
                result.SetOwnerWrapper(classDiagram);
            }
            else if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
            {
                // Same owner-wrapper attachment for an internal block diagram parent.
                AbstractDomainEntityWrapper internalBlockDiagram = (AbstractDomainEntityWrapper) parentEntity;
                result = new GoalDiagramNode(session);
                result.SetOwnerWrapper(internalBlockDiagram);
            }
            else if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
            {
                // Same owner-wrapper attachment for a package diagram parent.
                AbstractDomainEntityWrapper packageDiagram = (AbstractDomainEntityWrapper) parentEntity;
                result = new GoalDiagramNode(session);
                result.SetOwnerWrapper(packageDiagram);
            }
            else if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                // Same owner-wrapper attachment for a requirements diagram parent.
                AbstractDomainEntityWrapper requirementsDiagram = (AbstractDomainEntityWrapper) parentEntity;
                result = new GoalDiagramNode(session);
                result.SetOwnerWrapper(requirementsDiagram);
            }
            else if(parentEntity is SystemContextDiagram)
            {
                // System context diagrams are matched with "is", like goal diagrams, and set
                // through a typed property instead of SetOwnerWrapper.
                SystemContextDiagram systemContextDiagram = (SystemContextDiagram) parentEntity;
                result = new GoalDiagramNode(session);
                result.ParentSystemContextDiagram = systemContextDiagram;
            }
            else if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                // Same owner-wrapper attachment for a use case diagram parent.
                AbstractDomainEntityWrapper useCaseDiagram = (AbstractDomainEntityWrapper) parentEntity;
                result = new GoalDiagramNode(session);
                result.SetOwnerWrapper(useCaseDiagram);
            }

            else if(parentEntity is IElement)
            {
                // A plain model element that is none of the diagram types above becomes the node's
                // Instance.Parent. A parent that is both an IElement and a domain wrapper is
                // handled here and is never unwrapped below.
                IElement parentElement = (IElement) parentEntity;
                result = new GoalDiagramNode(session);
                result.Instance.Parent = parentElement;
            }
            else if(parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Any other domain wrapper is unwrapped, and the method runs again on its
                // underlying instance. The result is null if that instance matches no case either.
                result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }
            // Null here means no case matched; callers get no exception from this method.
            return result;
        }
        /// <summary>
        /// Lazy iterator, so nothing runs until the result is enumerated, and the session must
        /// still be usable then. Each case needs three exact string matches: the parent window's
        /// view data type, the extension point "AdditionalNodes", and the parent entity's runtime
        /// type name. The fourteen parent type names are all different, so at most one block yields
        /// items for a given call. Any other combination yields an empty sequence. parentEntity
        /// must be non-null whenever the first two conditions hold, because GetType is called on
        /// it.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // Activity diagram window, live diagram: yields its goal diagram node children.
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
            {
                AbstractDomainEntityWrapper activityDiagram = (AbstractDomainEntityWrapper) parentEntity;
                // Children of the given node type go through GetItems with the property name
                // "DiagramChildWrappers" and the caller's filter. The typed foreach casts each
                // returned item to GoalDiagramNode.
                foreach (GoalDiagramNode result in GetItems(session, activityDiagram.GetDiagramChildWrappers<GoalDiagramNode>(session), "DiagramChildWrappers", filter))
                {
                    // Each item is paired with the view data type the caller should use to render
                    // it.
                    yield return new KeyValuePair<object, Type>(result, typeof (GoalDiagramNodeViewData));
                }
            }

            // Same window type, but the parent is a revision of an activity diagram, so revision
            // children are loaded.
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision activityDiagramRevision = (AbstractDomainEntityWrapperRevision) parentEntity;
                // Revision nodes are paired with the same GoalDiagramNodeViewData type as live
                // nodes. The view data is shared and only the entity kind differs.
                foreach (GoalDiagramNodeRevision result in GetItems(session, activityDiagramRevision.GetDiagramChildWrappers<GoalDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(result, typeof (GoalDiagramNodeViewData));
                }
            }

            // Block diagram window with a live block diagram.
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
            {
                AbstractDomainEntityWrapper blockDiagram = (AbstractDomainEntityWrapper) parentEntity;
                foreach (GoalDiagramNode result in GetItems(session, blockDiagram.GetDiagramChildWrappers<GoalDiagramNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(result, typeof (GoalDiagramNodeViewData));
                }
            }

            // Block diagram window with a block diagram revision.
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision blockDiagramRevision = (AbstractDomainEntityWrapperRevision) parentEntity;
                foreach (GoalDiagramNodeRevision result in GetItems(session, blockDiagramRevision.GetDiagramChildWrappers<GoalDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(result, typeof (GoalDiagramNodeViewData));
                }
            }

            // Class diagram window with a live class diagram.
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
            {
                AbstractDomainEntityWrapper classDiagram = (AbstractDomainEntityWrapper) parentEntity;
                foreach (GoalDiagramNode result in GetItems(session, classDiagram.GetDiagramChildWrappers<GoalDiagramNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(result, typeof (GoalDiagramNodeViewData));
                }
            }

            // Class diagram window with a class diagram revision.
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision classDiagramRevision = (AbstractDomainEntityWrapperRevision) parentEntity;
                foreach (GoalDiagramNodeRevision result in GetItems(session, classDiagramRevision.GetDiagramChildWrappers<GoalDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(result, typeof (GoalDiagramNodeViewData));
                }
            }

            // Internal block diagram window with a live internal block diagram.
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
            {
                AbstractDomainEntityWrapper internalBlockDiagram = (AbstractDomainEntityWrapper) parentEntity;
                foreach (GoalDiagramNode result in GetItems(session, internalBlockDiagram.GetDiagramChildWrappers<GoalDiagramNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(result, typeof (GoalDiagramNodeViewData));
                }
            }

            // Internal block diagram window with an internal block diagram revision.
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision internalBlockDiagramRevision = (AbstractDomainEntityWrapperRevision) parentEntity;
                foreach (GoalDiagramNodeRevision result in GetItems(session, internalBlockDiagramRevision.GetDiagramChildWrappers<GoalDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(result, typeof (GoalDiagramNodeViewData));
                }
            }

            // Package diagram window with a live package diagram.
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
            {
                AbstractDomainEntityWrapper packageDiagram = (AbstractDomainEntityWrapper) parentEntity;
                foreach (GoalDiagramNode result in GetItems(session, packageDiagram.GetDiagramChildWrappers<GoalDiagramNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(result, typeof (GoalDiagramNodeViewData));
                }
            }

            // Package diagram window with a package diagram revision.
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision packageDiagramRevision = (AbstractDomainEntityWrapperRevision) parentEntity;
                foreach (GoalDiagramNodeRevision result in GetItems(session, packageDiagramRevision.GetDiagramChildWrappers<GoalDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(result, typeof (GoalDiagramNodeViewData));
                }
            }

            // Requirements diagram window with a live requirements diagram.
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                AbstractDomainEntityWrapper requirementsDiagram = (AbstractDomainEntityWrapper) parentEntity;
                foreach (GoalDiagramNode result in GetItems(session, requirementsDiagram.GetDiagramChildWrappers<GoalDiagramNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(result, typeof (GoalDiagramNodeViewData));
                }
            }

            // Requirements diagram revision. Its expected namespace is spelled
            // RequirementEntityWrapperRevisions, unlike the other revision cases, and the match is
            // exact.
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision requirementsDiagramRevision = (AbstractDomainEntityWrapperRevision) parentEntity;
                foreach (GoalDiagramNodeRevision result in GetItems(session, requirementsDiagramRevision.GetDiagramChildWrappers<GoalDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(result, typeof (GoalDiagramNodeViewData));
                }
            }

            // Use case diagram window with a live use case diagram.
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                AbstractDomainEntityWrapper useCaseDiagram = (AbstractDomainEntityWrapper) parentEntity;
                foreach (GoalDiagramNode result in GetItems(session, useCaseDiagram.GetDiagramChildWrappers<GoalDiagramNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(result, typeof (GoalDiagramNodeViewData));
                }
            }

            // Use case diagram window with a use case diagram revision. A system context diagram
            // has no case in this method, although CreateEntity accepts one as a parent.
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision useCaseDiagramRevision = (AbstractDomainEntityWrapperRevision) parentEntity;
                foreach (GoalDiagramNodeRevision result in GetItems(session, useCaseDiagramRevision.GetDiagramChildWrappers<GoalDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(result, typeof (GoalDiagramNodeViewData));
                }
            }

        }
    }
}
