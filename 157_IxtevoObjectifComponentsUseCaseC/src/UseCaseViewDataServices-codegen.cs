/*
 * Fills the simple view-data objects a diagram uses for use-case nodes, actor nodes and the
 * communicates, extends and includes links, working from either a live entity wrapper or a
 * revision wrapper. Each service derives from EntityAndRevisionViewDataServiceBase and overrides
 * two hooks, CopyFromEntity for the live wrapper and CopyFromEntityRevision for a revision. Both
 * hooks write into a view-data object that is passed in. Nodes get layout geometry and links get
 * routing data, and both get stereotype data and the id of the model element they show, each id
 * resolved through EntityService.GetEntityId in the same session. The actor service also supplies
 * actor nodes as extra children of system context diagrams.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    #region UseCaseNodeSimpleViewDataService

    /// <summary>
    /// View-data service for a use-case node on a diagram. It maps both UseCaseNode and
    /// UseCaseNodeRevision onto one UseCaseNodeSimpleViewData type.
    /// </summary>
    public class UseCaseNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseNodeSimpleViewData, UseCaseNode, UseCaseNodeRevision>
    {

        /// <summary>
        /// Writes fields into resultViewData in place and returns nothing, so any field that is
        /// skipped here keeps the value it already had. With a null sourceEntity the only field
        /// written is OwnerEntityId, and only when parentEntity is given.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, UseCaseNodeSimpleViewData resultViewData, object parentEntity, UseCaseNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The custom colour is looked up from the use case this node shows, not from the
                // node itself.
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.UseCase, session);
            }

            if (sourceEntity != null)
            {
                // Position, size and stacking order come from the wrapped Instance, which is read
                // without a null check.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.ExtensionPointsVisible = sourceEntity.ExtensionPointsVisible;
                if (sourceEntity.UseCase != null)
                {
                    // The stereotype id and name are written together and only when the use case
                    // has a stereotype. Without one, both fields keep their previous values.
                    if (sourceEntity.UseCase.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.UseCase.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.UseCase.StereoType.Name;
                    }
                    // The use-case id is written whether or not a stereotype exists.
                    resultViewData.UseCaseId = EntityService.GetEntityId(session, sourceEntity.UseCase);
                }
                // When the node has no use-case diagram, OwnerEntityId is left as it was. The
                // parent is not used as a fallback in this branch.
                if (sourceEntity.UseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
            }
            else
            {
                // With no source entity, the owner id falls back to the parent entity's id.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }


        /// <summary>
        /// Mirrors CopyFromEntity for a revision, but never writes OwnerEntityId. It ignores
        /// parentEntity, depth and filter.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseNodeSimpleViewData resultViewData, object parentEntity, UseCaseNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.UseCase, session);
            }

            if (sourceEntity != null)
            {
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.ExtensionPointsVisible = sourceEntity.ExtensionPointsVisible;
                if (sourceEntity.UseCase != null)
                {
                    if (sourceEntity.UseCase.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.UseCase.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.UseCase.StereoType.Name;

                    }
                    resultViewData.UseCaseId = EntityService.GetEntityId(session, sourceEntity.UseCase);
                }
            }
        }

    }

    #endregion
    #region ActorNodeSimpleViewDataService

    /// <summary>
    /// View-data service for an actor node. An actor node can sit on a use-case diagram or on a
    /// system context diagram.
    /// </summary>
    public class ActorNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<ActorNodeSimpleViewData, ActorNode, ActorNodeRevision>
    {

        /// <summary>
        /// Works like the use-case node copy, with the actor in place of the use case. It has no
        /// extension-points flag and has a two-way choice of owner.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActorNodeSimpleViewData resultViewData, object parentEntity, ActorNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The colour is taken from the actor the node shows.
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Actor, session);
            }

            if (sourceEntity != null)
            {
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                // The stereotype fields are set only when the actor has a stereotype, while
                // ActorId is set whenever the actor is present.
                if (sourceEntity.Actor != null)
                {
                    if (sourceEntity.Actor.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Actor.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Actor.StereoType.Name;
                    }
                    resultViewData.ActorId = EntityService.GetEntityId(session, sourceEntity.Actor);
                }
                // The use-case diagram wins over the system context diagram. If both are set,
                // OwnerEntityId is the use-case diagram's id; if only the system context diagram
                // is set, its id is used; if neither is set, the field is untouched.
                if (sourceEntity.UseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
                else
                {
                    if (sourceEntity.SystemContextDiagram != null)
                    {
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                    }
                }
            }
            else
            {
                // A null source falls back to the parent's id, as in the other services.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }


        /// <summary>
        /// The revision copy sets the same geometry, stereotype and actor fields as the live copy
        /// but never sets OwnerEntityId.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActorNodeSimpleViewData resultViewData, object parentEntity, ActorNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Actor, session);
            }

            if (sourceEntity != null)
            {
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                if (sourceEntity.Actor != null)
                {
                    if (sourceEntity.Actor.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Actor.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Actor.StereoType.Name;
                    }
                    resultViewData.ActorId = EntityService.GetEntityId(session, sourceEntity.Actor);
                }
            }
        }

        /// <summary>
        /// Iterator that yields each extra child entity paired with the view-data type to build for
        /// it, always ActorNodeSimpleViewData. Because it uses yield, nothing runs until the result
        /// is enumerated. When no branch matches, the sequence is empty.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, 
            object parentEntity, IEnumerable<Filter> filter)
        {
            {
                {
                    // Matching compares full type names as strings, so the goal component's types
                    // are never referenced directly. The && chain stops early, so
                    // parentEntity.GetType() is only reached when the view-data type and the
                    // extension point name both match.
                    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramSimpleViewData" && extensionPointName == "AdditionalChildren"
                    && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
                    {
                        // Live case. The parent is cast to the domain wrapper, and its diagram
                        // children of type ActorNode are collected. They are then passed with the
                        // "DiagramChildWrappers" name and the caller's filter to GetItems.
                        var p = (AbstractDomainEntityWrapper)parentEntity;
                        var items = GetItems<UseCaseComponent.UseCaseEntityWrappers.ActorNode>(session, p.GetDiagramChildWrappers<UseCaseComponent.UseCaseEntityWrappers.ActorNode>(session), "DiagramChildWrappers", filter);
                        foreach (var item in items)
                        {
                            // Each actor node is paired with ActorNodeSimpleViewData so the caller
                            // knows which view-data type to build for it.
                            yield return new KeyValuePair<object, Type>(item, typeof(ActorNodeSimpleViewData));
                        }
                    }
                    // Revision case. It is tested separately from the live case, but a given
                    // parent object has only one runtime type, so at most one of the two branches
                    // yields items.
                    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramSimpleViewData" && extensionPointName == "AdditionalChildren"
                    && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")
                    {
                        // Same collection as the live case, using the revision wrapper base and
                        // ActorNodeRevision children.
                        var p = (AbstractDomainEntityWrapperRevision)parentEntity;
                        var items = GetItems<UseCaseComponent.UseCaseEntityWrappersRevisions.ActorNodeRevision>(session, p.GetDiagramChildWrappers<UseCaseComponent.UseCaseEntityWrappersRevisions.ActorNodeRevision>(session), "DiagramChildWrappers", filter);
                        foreach (var item in items)
                        {
                            yield return new KeyValuePair<object, Type>(item, typeof(ActorNodeSimpleViewData));
                        }
                    }
                }
            }
        }
    }

    #endregion
    #region UseCaseCommunicatesLinkSimpleViewDataService

    /// <summary>
    /// View-data service for the link that draws a communicates relationship on a use-case diagram.
    /// </summary>
    public class UseCaseCommunicatesLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseCommunicatesLinkSimpleViewData, UseCaseCommunicatesLink, UseCaseCommunicatesLinkRevision>
    {

        /// <summary>
        /// Copies the link's route and its relationship data. OwnerEntityId comes from the use-case
        /// diagram, or from the parent when there is no source.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, UseCaseCommunicatesLinkSimpleViewData resultViewData, object parentEntity, UseCaseCommunicatesLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The waypoints are passed through as the string the instance already holds and
                // are not parsed here. The edge join kind is copied next to them.
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                // The relationship id is set whenever the relationship exists. The stereotype id
                // and name are set only when it also has a stereotype.
                if (sourceEntity.CommunicatesRelationship != null)
                {
                    if (sourceEntity.CommunicatesRelationship.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.CommunicatesRelationship.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.CommunicatesRelationship.StereoType.Name;
                    }
                    resultViewData.CommunicatesRelationshipId = EntityService.GetEntityId(session, sourceEntity.CommunicatesRelationship);
                }
                // A link with no use-case diagram leaves OwnerEntityId unchanged.
                if (sourceEntity.UseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
            }
            else
            {
                // With a null source, the owner id comes from the parent entity when one is given.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }


        /// <summary>
        /// Revision variant: the same route and relationship fields, with OwnerEntityId never
        /// written.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseCommunicatesLinkSimpleViewData resultViewData, object parentEntity, UseCaseCommunicatesLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.CommunicatesRelationship != null)
                {
                    if (sourceEntity.CommunicatesRelationship.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.CommunicatesRelationship.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.CommunicatesRelationship.StereoType.Name;
                    }
                    resultViewData.CommunicatesRelationshipId = EntityService.GetEntityId(session, sourceEntity.CommunicatesRelationship);
                }
            }
        }

    }

    #endregion
    #region UseCaseExtendsLinkSimpleViewDataService

    /// <summary>
    /// View-data service for the link that draws an extends relationship. It is built the same way
    /// as the communicates link service.
    /// </summary>
    public class UseCaseExtendsLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseExtendsLinkSimpleViewData, UseCaseExtendsLink, UseCaseExtendsLinkRevision>
    {

        /// <summary>
        /// Copies the route, the extends relationship id and the optional stereotype. The owner
        /// comes from the use-case diagram, or from the parent when there is no source.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, UseCaseExtendsLinkSimpleViewData resultViewData, object parentEntity, UseCaseExtendsLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                // ExtendsRelationshipId is written only when the relationship is present; the
                // stereotype fields also need its StereoType.
                if (sourceEntity.ExtendsRelationship != null)
                {
                    if (sourceEntity.ExtendsRelationship.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.ExtendsRelationship.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.ExtendsRelationship.StereoType.Name;
                    }
                    resultViewData.ExtendsRelationshipId = EntityService.GetEntityId(session, sourceEntity.ExtendsRelationship);
                }
                // The owner is written only when the link has a diagram, and otherwise keeps its
                // previous value.
                if (sourceEntity.UseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }


        /// <summary>
        /// Revision copy of the extends link; it skips the owner id entirely.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseExtendsLinkSimpleViewData resultViewData, object parentEntity, UseCaseExtendsLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.ExtendsRelationship != null)
                {
                    if (sourceEntity.ExtendsRelationship.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.ExtendsRelationship.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.ExtendsRelationship.StereoType.Name;
                    }
                    resultViewData.ExtendsRelationshipId = EntityService.GetEntityId(session, sourceEntity.ExtendsRelationship);
                }
            }
        }

    }

    #endregion
    #region UseCaseIncludesLinkSimpleViewDataService

    /// <summary>
    /// View-data service for the link that draws an includes relationship. It follows the same
    /// pattern as the other two link services.
    /// </summary>
    public class UseCaseIncludesLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseIncludesLinkSimpleViewData, UseCaseIncludesLink, UseCaseIncludesLinkRevision>
    {

        /// <summary>
        /// Copies the route, the includes relationship id and the optional stereotype, and picks
        /// the owner the same way as the other link copies.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, UseCaseIncludesLinkSimpleViewData resultViewData, object parentEntity, UseCaseIncludesLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                // Both stereotype fields depend on the relationship and its stereotype being
                // present, and the relationship id only on the relationship.
                if (sourceEntity.IncludesRelationship != null)
                {
                    if (sourceEntity.IncludesRelationship.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.IncludesRelationship.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.IncludesRelationship.StereoType.Name;
                    }
                    resultViewData.IncludesRelationshipId = EntityService.GetEntityId(session, sourceEntity.IncludesRelationship);
                }
                // The owner comes from the diagram when the source exists. The parent is used only
                // in the null-source branch below.
                if (sourceEntity.UseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Revision copy of the includes link. It writes no OwnerEntityId and ignores parentEntity,
        /// depth and filter.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseIncludesLinkSimpleViewData resultViewData, object parentEntity, UseCaseIncludesLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.IncludesRelationship != null)
                {
                    if (sourceEntity.IncludesRelationship.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.IncludesRelationship.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.IncludesRelationship.StereoType.Name;
                    }
                    resultViewData.IncludesRelationshipId = EntityService.GetEntityId(session, sourceEntity.IncludesRelationship);
                }
            }
        }

    }

    #endregion
}
