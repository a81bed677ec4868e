/*
 * Fills RequirementNodeSimpleViewData objects from either a live RequirementNode or a
 * RequirementNodeRevision. It copies the node's position, size, expansion state and z-order, plus
 * the ids, stereotype data and custom colour of the requirement it shows. The live path also finds
 * the diagram that owns the node, checking diagram kinds in a fixed order, and uses the parent
 * entity as owner when no node is given; the revision path sets no owner. The static
 * LoadExtendingEntities offers requirement nodes as extra children of class, block, internal block
 * and goal diagrams, live or revision, and pairs each node with the view-data type to build for
 * it.
 */
#nullable enable

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{

    /// <summary>
    /// Supplies the live and revision copy steps as overrides of
    /// EntityAndRevisionViewDataServiceBase, typed to requirement nodes and their view data.
    /// </summary>
    public class RequirementNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<RequirementNodeSimpleViewData, RequirementNode, RequirementNodeRevision>
    {
        /// <summary>
        /// Writes into the given view data and touches only fields whose source is present, so
        /// anything missing keeps the value it already had. depth, entityType and filter are not
        /// read here.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RequirementNodeSimpleViewData resultViewData, object? parentEntity, RequirementNode? sourceEntity, Type entityType, int depth, IEnumerable<Filter>? filter)
        {
            if (sourceEntity != null
                && sourceEntity.Requirement != null)
            {
                // The colour is resolved from the requirement's instance through the session. It
                // is set only when a requirement is linked.
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Requirement.Instance, session);
            }
            if (sourceEntity != null)
            {
                // Layout values are copied unchanged from the node instance, so the view shows
                // exactly the stored geometry and stacking order.
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                if (sourceEntity.Requirement != null)
                {
                    // Stereotype id and name are set only when the requirement has a stereotype;
                    // otherwise both keep their prior values.
                    if (sourceEntity.Requirement.Instance.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Requirement.Instance.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Requirement.Instance.StereoType.Name;
                    }
                    // RequirementId is set for any linked requirement, with or without a
                    // stereotype.
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                }
                // Owner lookup runs in this order: requirements, class, block, internal block, use
                // case, then goal diagram, and the first non-null one wins. For example, a node
                // with both ClassDiagram and GoalDiagram set gets the class diagram's id. If none
                // is set, OwnerEntityId is left as is, and parentEntity is not used as a fallback
                // on this path.
                if (sourceEntity.RequirementsDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
                else
                if (sourceEntity.ClassDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
                }
                else
                if (sourceEntity.BlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
                }
                else
                if (sourceEntity.InternalBlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
                }
                else
                if (sourceEntity.UseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
                else
                if (sourceEntity.GoalDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
                }
            }
            else
            if (parentEntity != null)
            {
                // Reached only when no source node is given. The parent entity's id then becomes
                // the owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Because this is an iterator, nothing is checked or loaded until the caller enumerates
        /// it. Each block matches three things: the parent view-data type's full name, the
        /// extension point name and the parent entity's runtime full type name. All are compared as
        /// strings, not as types. An unmatched combination yields an empty sequence. Each yielded
        /// pair holds a child node and the view-data type to build from it.
        /// </summary>
        public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, Object parentEntity, IEnumerable<Filter>? filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramSimpleViewData"
                && extensionPointName == "AdditionalChildren"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
            {
                // The cast relies on the matched class diagram deriving from
                // AbstractDomainEntityWrapper. If it did not, the cast would throw
                // InvalidCastException during enumeration.
                AbstractDomainEntityWrapper diagramEntity = (AbstractDomainEntityWrapper)parentEntity;
                // Takes the diagram's RequirementNode children, passes them through GetItems with
                // the "DiagramChildWrappers" name and the caller's filter, and yields each child
                // paired with RequirementNodeSimpleViewData.
                foreach (RequirementNode child in RequirementNodeSimpleViewDataService.GetItems(session, diagramEntity.GetDiagramChildWrappers<RequirementNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, Type>(child, typeof(RequirementNodeSimpleViewData));
                }
            }

            // This is the revision form of the class-diagram case. It matches the
            // ClassDiagramRevision type name, casts to the revision base class and yields
            // RequirementNodeRevision children. The target view-data type stays the same.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramSimpleViewData"
                && extensionPointName == "AdditionalChildren"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision diagramEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (RequirementNodeRevision child in RequirementNodeSimpleViewDataService.GetItems(session, diagramEntity.GetDiagramChildWrappers<RequirementNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, Type>(child, typeof(RequirementNodeSimpleViewData));
                }
            }

            // Live block diagrams are matched by BlockDiagramSimpleViewData and the BlockDiagram
            // type name. Children are loaded the same way as for class diagrams.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramSimpleViewData"
                && extensionPointName == "AdditionalChildren"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
            {
                AbstractDomainEntityWrapper diagramEntity = (AbstractDomainEntityWrapper)parentEntity;
                foreach (RequirementNode child in RequirementNodeSimpleViewDataService.GetItems(session, diagramEntity.GetDiagramChildWrappers<RequirementNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, Type>(child, typeof(RequirementNodeSimpleViewData));
                }
            }

            // This is the revision counterpart for block diagrams. It yields
            // RequirementNodeRevision children from a BlockDiagramRevision.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramSimpleViewData"
                && extensionPointName == "AdditionalChildren"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision diagramEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (RequirementNodeRevision child in RequirementNodeSimpleViewDataService.GetItems(session, diagramEntity.GetDiagramChildWrappers<RequirementNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, Type>(child, typeof(RequirementNodeSimpleViewData));
                }
            }

            // Live internal block diagrams use InternalBlockDiagramSimpleViewData as the parent
            // view-data name and the same child loading.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramSimpleViewData"
                && extensionPointName == "AdditionalChildren"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
            {
                AbstractDomainEntityWrapper diagramEntity = (AbstractDomainEntityWrapper)parentEntity;
                foreach (RequirementNode child in RequirementNodeSimpleViewDataService.GetItems(session, diagramEntity.GetDiagramChildWrappers<RequirementNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, Type>(child, typeof(RequirementNodeSimpleViewData));
                }
            }

            // This is the revision counterpart for internal block diagrams. It casts to
            // AbstractDomainEntityWrapperRevision before reading children.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramSimpleViewData"
                && extensionPointName == "AdditionalChildren"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision diagramEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (RequirementNodeRevision child in RequirementNodeSimpleViewDataService.GetItems(session, diagramEntity.GetDiagramChildWrappers<RequirementNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, Type>(child, typeof(RequirementNodeSimpleViewData));
                }
            }

            // Goal diagrams are matched by the GoalEntityWrapper namespace in the type name.
            // Children are loaded as in the other live cases.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramSimpleViewData"
                && extensionPointName == "AdditionalChildren"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
            {
                AbstractDomainEntityWrapper diagramEntity = (AbstractDomainEntityWrapper)parentEntity;
                foreach (RequirementNode child in RequirementNodeSimpleViewDataService.GetItems(session, diagramEntity.GetDiagramChildWrappers<RequirementNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, Type>(child, typeof(RequirementNodeSimpleViewData));
                }
            }

            // This is the revision counterpart for goal diagrams. Its type name lies under
            // GoalEntityWrapperRevisions.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramSimpleViewData"
                && extensionPointName == "AdditionalChildren"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision diagramEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (RequirementNodeRevision child in RequirementNodeSimpleViewDataService.GetItems(session, diagramEntity.GetDiagramChildWrappers<RequirementNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, Type>(child, typeof(RequirementNodeSimpleViewData));
                }
            }
        }

        /// <summary>
        /// Follows the live copy step for colour, layout, stereotype and requirement id, but sets
        /// no owner and never reads parentEntity. With a null source revision the view data is
        /// returned unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementNodeSimpleViewData resultViewData, object? parentEntity, RequirementNodeRevision? sourceEntity, int depth, IEnumerable<Filter>? filter)
        {
            if (sourceEntity != null
                && sourceEntity.Requirement != null)
            {
                // Colour lookup uses the revision's requirement instance. Only its presence is
                // checked here.
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Requirement.Instance, session);
            }
            if (sourceEntity != null)
            {
                // Revision layout values are copied as stored, so a historic view shows the node
                // where it was at that revision.
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                if (sourceEntity.Requirement != null)
                {
                    // Without a stereotype, StereoTypeId and StereoTypeName keep their prior
                    // values. RequirementId below is still set.
                    if (sourceEntity.Requirement.Instance.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Requirement.Instance.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Requirement.Instance.StereoType.Name;
                    }
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                }
            }
        }
    }
}
