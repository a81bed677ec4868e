/*
 * Maps ExplainsLink diagram edges, and their read-only revisions, to and from
 * ExplainsLinkViewData, as overrides of the hooks that EntityAndRevisionViewDataServiceBase
 * declares. Reading copies the edge's label layout and waypoints, turns its source and target
 * references into ids and, for live entities only, finds the owning diagram's id. Writing first
 * checks the view data's version against the entity's, then copies the layout back, resolves both
 * endpoints from their ids and saves. New links are attached to a parent picked by its runtime
 * type. The static LoadExtendingEntities lists the links under a diagram or diagram revision for
 * the "AdditionalEdges" extension point, each paired with ExplainsLinkViewData.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDataServices
{
    /// <summary>
    /// Binds the view data type, the live entity type and the revision type, so the base class can
    /// route both current and historical ExplainsLink data through this one service.
    /// </summary>
    public class ExplainsLinkViewDataService : EntityAndRevisionViewDataServiceBase<ExplainsLinkViewData, ExplainsLink, ExplainsLinkRevision>
    {
        /// <summary>
        /// Fills view data from a live link. Each id field is set only when its reference is
        /// non-null, so a missing endpoint or owner leaves that field as it was in resultViewData
        /// and never resets it. When sourceEntity is null, only OwnerEntityId is filled, from
        /// parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ExplainsLinkViewData resultViewData, object parentEntity, ExplainsLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Label visibility, waypoints and label position and anchor are copied as they
                // are, with no conversion, and CopyToEntity writes the same five fields back.
                resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
                resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
                resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;

                // The target is read from the wrapper's TargetNode, but the source is read from
                // Instance.Source. CopyToEntity writes them to the same two places, so the mapping
                // stays symmetric.
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }
                if (sourceEntity.Instance.Source != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
                }

                // The owner is the first non-null diagram reference in this fixed order. If a link
                // had both UseCaseDiagram and ClassDiagram set, the use case diagram's id would
                // win. If all ten are null, OwnerEntityId is left unset.
                if (sourceEntity.UseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
                else if (sourceEntity.PackageDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PackageDiagram);
                }
                else if (sourceEntity.BlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
                }
                else if (sourceEntity.InternalBlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
                }
                else if (sourceEntity.ClassDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
                }
                else if (sourceEntity.GoalDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
                }
                else if (sourceEntity.SystemContextDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                }
                else if (sourceEntity.ActivityDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
                }
                else if (sourceEntity.ProcessStateMachineDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProcessStateMachineDiagram);
                }
                else if (sourceEntity.RequirementsDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
            }
            else
            {
                // With no entity to read, the owner can only come from the parent the caller
                // passes in. A null parent leaves the view data untouched.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Writes view data back to a link and saves it. The version check happens before any field
        /// is touched, so a conflicting request changes nothing on the entity.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ExplainsLink targetEntity, ExplainsLinkViewData sourceViewData)
        {
            // Optimistic concurrency check: if the entity is at version 5 but the view data was
            // read at version 4, another user saved in between, and the method throws instead of
            // overwriting that change.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // Name and stereotype are not taken from the view data. They are set again on every
            // save, so any name stored on the link is overwritten here.
            targetEntity.Instance.Name = "";
            // The stereotype is looked up by the name "ExplainsLink" through the session on each
            // call, not cached on this service.
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("ExplainsLink");
            targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
            targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
            targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
            targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
            targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;

            // Unlike the reading side, both endpoints are assigned without a null check. The
            // target is queried as a NoteNode, while the source may be any IDiagramElement.
            targetEntity.TargetNode = EntityService.QueryEntity<NoteNode>(session, sourceViewData.TargetNodeId);
            targetEntity.Instance.Source = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.SourceNodeId);

            // Persisting comes last, after every field and both endpoints have been assigned.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Chooses how to attach a new link by the parent's runtime type. The ten known diagram
        /// wrappers become the owner wrapper. Any IElement becomes Instance.Parent. Any other
        /// IDomainEntityWrapper is unwrapped and tried again. Anything else, null included, yields
        /// null, and no link is created.
        /// </summary>
        protected override ExplainsLink CreateEntity(RiaSession session, object parentEntity)
        {
            ExplainsLink result = null;

            // The type is compared by its exact full name, not with "is", so a subclass of one of
            // these diagram types does not match this branch and falls through to the later ones.
            if ((parentEntity != null) && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
				// The cast assumes the named diagram type derives from
				// AbstractDomainEntityWrapper. If it did not, this line would throw
				// InvalidCastException rather than fall through.
				AbstractDomainEntityWrapper ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new ExplainsLink(session);
				result.SetOwnerWrapper(ownerWrapper);
            }
            else if ((parentEntity != null) && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
            {
				// Every diagram branch from here down repeats the same three steps; only the type
				// name matched differs.
				AbstractDomainEntityWrapper ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new ExplainsLink(session);
				result.SetOwnerWrapper(ownerWrapper);
            }
            else if ((parentEntity != null) && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
            {
				AbstractDomainEntityWrapper ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new ExplainsLink(session);
				result.SetOwnerWrapper(ownerWrapper);
            }
            else if ((parentEntity != null) && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
            {
				AbstractDomainEntityWrapper ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new ExplainsLink(session);
				result.SetOwnerWrapper(ownerWrapper);
            }
            else if ((parentEntity != null) && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
            {
				AbstractDomainEntityWrapper ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new ExplainsLink(session);
				result.SetOwnerWrapper(ownerWrapper);
            }
            else if ((parentEntity != null) && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
            {
				AbstractDomainEntityWrapper ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new ExplainsLink(session);
				result.SetOwnerWrapper(ownerWrapper);
            }
            else if ((parentEntity != null) && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
            {
				AbstractDomainEntityWrapper ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new ExplainsLink(session);
				result.SetOwnerWrapper(ownerWrapper);
            }
            else if ((parentEntity != null) && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
            {
				AbstractDomainEntityWrapper ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new ExplainsLink(session);
				result.SetOwnerWrapper(ownerWrapper);
            }
            else if ((parentEntity != null) && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")
            {
				AbstractDomainEntityWrapper ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new ExplainsLink(session);
				result.SetOwnerWrapper(ownerWrapper);
            }
            else if ((parentEntity != null) && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
				AbstractDomainEntityWrapper ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new ExplainsLink(session);
				result.SetOwnerWrapper(ownerWrapper);
            }
            else if (parentEntity is IElement)
            {
                // Reached only when no diagram name matched. Since "is" is false for null, a null
                // parent skips this branch and the next one as well.
                IElement parentElement = (IElement)parentEntity;
                result = new ExplainsLink(session);
                // An element parent is attached through the link's inner instance, not through
                // SetOwnerWrapper, so no owner wrapper is recorded in this case.
                result.Instance.Parent = parentElement;
            }
            else if ((parentEntity != null) && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper's inner instance goes through the whole chain again. For example, a
                // wrapper around an IElement ends up in the IElement branch on the second call.
                // The recursion continues only while each unwrapped value is again a wrapper that
                // matches no earlier branch.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Stays null when no branch applied, so callers must handle a null result.
            return result;
        }

        /// <summary>
        /// Same field copy as CopyFromEntity, but for a revision. OwnerEntityId is never set here,
        /// and when sourceEntity is null nothing is written at all.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ExplainsLinkViewData resultViewData, object parentEntity, ExplainsLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
                resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
                resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;

                // As with live links, ids are only written for non-null references, so an absent
                // endpoint in an old revision leaves the matching id field untouched.
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }
                if (sourceEntity.Instance.Source != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
                }
            }
        }


        // extensions

        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // Lazy iterator: none of these checks runs until the caller enumerates the result.
            // Each block needs a parent view data type name, the "AdditionalEdges" point and an
            // exact parent runtime type name. All twenty parent type names differ, so at most one
            // block yields items. Because && short-circuits, parentEntity.GetType() runs only
            // after the first two tests pass, so a null parentEntity throws only for a matching
            // view type and extension point.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"))
            {
                // The live branch casts to AbstractDomainEntityWrapper and asks for ExplainsLink
                // children. The revision branches below use the revision base type and
                // ExplainsLinkRevision instead.
                AbstractDomainEntityWrapper parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
                // The diagram's ExplainsLink children are handed to the base class's GetItems
                // together with the "DiagramChildWrappers" name and the caller's filter. Only what
                // GetItems returns is yielded.
                foreach (var extendingEntity in GetItems<ExplainsLink>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLink>(session), "DiagramChildWrappers", filter))
                {
                    // Each entity is paired with the view data type to build for it, so the caller
                    // can pick the service that converts it.
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision"))
            {
                // Revisions of a diagram produce ExplainsLinkRevision children, yet they are still
                // paired with ExplainsLinkViewData, which CopyFromEntityRevision fills.
                AbstractDomainEntityWrapperRevision parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLinkRevision>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            // Package diagrams: same pattern, live entity first and its revision in the next
            // block.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram"))
            {
                AbstractDomainEntityWrapper parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLink>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLink>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            // The revision namespace here is "PackageEntityWrappersRevisions", with both plurals.
            // The spelling varies between components below, and each string has to equal the real
            // full type name.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision"))
            {
                AbstractDomainEntityWrapperRevision parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLinkRevision>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            // Block diagrams, live and revision; internal block diagrams follow under the same
            // BlockComponent namespaces.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram"))
            {
                AbstractDomainEntityWrapper parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLink>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLink>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision"))
            {
                AbstractDomainEntityWrapperRevision parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLinkRevision>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            // An internal block diagram has its own window data type, so it does not match the
            // block diagram blocks above, even though both come from BlockComponent.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram"))
            {
                AbstractDomainEntityWrapper parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLink>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLink>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision"))
            {
                AbstractDomainEntityWrapperRevision parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLinkRevision>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            // Class diagrams, live entity then revision.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"))
            {
                AbstractDomainEntityWrapper parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLink>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLink>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision"))
            {
                AbstractDomainEntityWrapperRevision parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLinkRevision>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            // Goal diagrams use the singular "GoalEntityWrapper" namespace for the live type,
            // matching the name used in CreateEntity.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram"))
            {
                AbstractDomainEntityWrapper parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLink>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLink>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            // The goal revision namespace is "GoalEntityWrapperRevisions", not the
            // "...EntityWrappersRevisions" form used by most other components.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision"))
            {
                AbstractDomainEntityWrapperRevision parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLinkRevision>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            // System context diagrams share the GoalComponent namespaces but have their own window
            // data type and entity type names.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"))
            {
                AbstractDomainEntityWrapper parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLink>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLink>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision"))
            {
                AbstractDomainEntityWrapperRevision parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLinkRevision>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            // Activity diagrams come from ModelActivityComponent, whose view data namespace is
            // "ModelActivityViewDatas".
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram"))
            {
                AbstractDomainEntityWrapper parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLink>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLink>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision"))
            {
                AbstractDomainEntityWrapperRevision parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLinkRevision>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            // Process state machine diagrams, live entity then revision, in the same pattern as
            // above.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ProcessStateMachineDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram"))
            {
                AbstractDomainEntityWrapper parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLink>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLink>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ProcessStateMachineDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineDiagramRevision"))
            {
                AbstractDomainEntityWrapperRevision parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLinkRevision>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            // Requirements diagrams: the live type sits in "RequirementEntityWrappers".
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram"))
            {
                AbstractDomainEntityWrapper parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLink>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLink>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
            // The requirements revision namespace is "RequirementEntityWrapperRevisions", with a
            // singular "Wrapper". If no block matched, the iterator simply ends without yielding
            // anything.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData")
            && (extensionPointName == "AdditionalEdges")
            && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision"))
            {
                AbstractDomainEntityWrapperRevision parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var extendingEntity in GetItems<ExplainsLinkRevision>(session, parentWrapper.GetDiagramChildWrappers<ExplainsLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(extendingEntity, typeof(ExplainsLinkViewData));
                }
            }
        }
    }
}
