#region Using Directives

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Collections.Generic;
using System.Linq;

#endregion Using Directives

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    /// <summary>
    /// Loader for Stakeholder requirement interest link view data
    /// </summary>
    public class StakeholderReqInterestLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<StakeholderReqInterestLinkSimpleViewData, StakeholderReqInterestLink, StakeholderReqInterestLinkRevision>
    {
        /// <summary>
        /// Loads all additional entities that are children to the given entity that are not necessarily included in the data model of the
        /// specified view data type.  This additional entities (entities not represented by <see cref="ViewDataService.ViewDataType"/>)
        /// will be also passed to the view so that a requirement which has more than one view can copy the data from the entity to the view data
        /// using the <see cref="ViewDataService&lt;TViewData, TEntity&gt;.CopyFromEntity(RiaSession, TViewData, object, TEntity, Type, Int32, IEnumerable&lt;Filter&gt;)" /> method respectively the
        /// <see cref="ViewDataService&lt;TViewData, TRevision&gt;.CopyFromEntityRevision(RiaSession, TViewData, object, TRevision, Int32, IEnumerable&lt;Filter&gt;)"/> method
        /// </summary>
        /// <param name="session">The RIA session used to create view datas</param>
        /// <param name="parentViewDataType">The view data type of the parent of the loaded extending entities (not the view data corresponding to this instance)</param>
        /// <param name="extensionPointName">The name of the extension point on the parent view data where the extending entities shall be loaded</param>
        /// <param name="parentEntity">The entity instance of the parent</param>
        /// <param name="filter">The filter that was passed wenn creating the parentsView</param>
        /// <returns>All the entities which need to be loaded for the given view</returns>
        public static new IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // RequirementsDiagramSimpleViewData.AdditionalChildren
            if (parentViewDataType.FullName == s_Type140f77b34ebb4f9dbee4818b60f70bfd_FullName &&
                extensionPointName == "AdditionalChildren" &&
                parentEntity.GetType().FullName == s_Type0c0b1ea3f22a4c0d9448557c022a99a4_FullName)
            {
                // The name check above matched exactly, so this cast is taken only for a
                // RequirementsDiagram parent. It throws InvalidCastException if that type does not
                // derive from AbstractDomainEntityWrapper.
                var typedParentEntity = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                // GetItems applies the caller's filter to the diagram's child link wrappers.
                // "DiagramChildWrappers" is the member name it is given for that collection. An
                // empty collection yields nothing.
                foreach (var target in GetItems<StakeholderReqInterestLink>(session, typedParentEntity.GetDiagramChildWrappers<StakeholderReqInterestLink>(session), "DiagramChildWrappers", filter))
                {
                    // Each link is paired with the view data type to build, so the caller knows
                    // which service copies it. Live links and revision links map to the same view
                    // data type.
                    yield return new KeyValuePair<object, Type>(target, typeof(StakeholderReqInterestLinkSimpleViewData));
                }
            }
            // RequirementsDiagramSimpleViewData.AdditionalChildren
            if (parentViewDataType.FullName == s_Type140f77b34ebb4f9dbee4818b60f70bfd_FullName &&
                extensionPointName == "AdditionalChildren" &&
                parentEntity.GetType().FullName == s_Type7c24de990ebb441b9830b2d5fc4c3d00_FullName)
            {
                // This branch only runs when the parent is a RequirementsDiagramRevision, so at
                // most one of the two blocks yields. Types are compared by full name string, so a
                // subclass of either diagram type matches neither block.
                var typedParentEntity = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision)parentEntity;
                // Only revision children of the revision parent are read here, so stored states
                // never mix with live elements.
                foreach (var target in GetItems<StakeholderReqInterestLinkRevision>(session, typedParentEntity.GetDiagramChildWrappers<StakeholderReqInterestLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    // Results stream lazily, so no lookup runs until the caller enumerates the
                    // sequence.
                    yield return new KeyValuePair<object, Type>(target, typeof(StakeholderReqInterestLinkSimpleViewData));
                }
            }
        }

        /// <summary>
        /// Copies all necessary properties from the wrapper to the view data.
        /// All assignments that require creation of a childs view data via the <see cref="ViewDataService"/> shall be done in the 
        /// <see cref="ViewDataService&lt;TViewData, TEntity&gt;.CopyFromEntity(RiaSession, TViewData, object, TEntity, Type, Int32, IEnumerable&lt;Filter&gt;)"/> method
        /// </summary>
        /// <param name="session">The RIA session in which this instance is created</param>
        /// <param name="resultViewData">The view data to copy all the properties to</param>
        /// <param name="parentEntity">The entity of the parents domain object</param>
        /// <param name="sourceEntity">The entity instance to copy all the properties from</param>        
        /// <param name="entityType">The entity type that has to be created if the source parameter is null</param>
        /// <param name="depth">The depth of the crawling (if modified in <see cref="ViewDataService&lt;TViewData, TEntity&gt;.GetEntityLoadDepth(RiaSession, Ixtevo.Objectif.Components.RequirementComponent.ViewDatas.RequirementSimpleViewData, int)"/>).</param>
        /// <param name="filter">Optional filter specification</param>
        protected override void CopyFromEntity(RiaSession session, StakeholderReqInterestLinkSimpleViewData resultViewData, object parentEntity, StakeholderReqInterestLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // handle asymmetric create case
            // initialize with source parameter
            if (sourceEntity != null)
            {
                {
                    // Routing is stored as a string and copied unchanged, so the client must parse
                    // the same format the entity writes.
                    resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                    // The edge join kind is copied together with the waypoints because both are
                    // needed to draw the edge.
                    resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                }

                // manual implementation of ElementWrapperExtension.SetLookupIdsAndSimpleValues
                if (sourceEntity.Instance.StereoType != null)
                {
                    // When there is no stereotype, StereoTypeId and StereoTypeName keep their
                    // default values and are not cleared.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    // The name is copied beside the id so the view can show it without a second
                    // lookup.
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // manual implementation of DiagramChildWrapperExtension.SetContainerId
                // set container id of diagram child to container (uses exitsing EntityId where possible; existing container view datas are reused)
                if (sourceEntity.RequirementsDiagram != null)
                {
                {
                        // The owner is the requirements diagram that holds the link. If the link
                        // has no diagram, OwnerEntityId stays at its default.
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
                }
            }
            // initialize with parent parameter
            else if (parentEntity != null)
            {
                // set container id to parent entity id
                {
                    // This branch covers creating a new element with no source entity. The owner
                    // then comes from the parent, and no other fields are set. If both source and
                    // parent are null, nothing is assigned.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Copies all necessary properties from the wrapper to the view data.
        /// All assignments that require creation of a childs view data via the <see cref="ViewDataService"/> shall be done in the
        /// <see cref="ViewDataService&lt;TViewData, TRevision&gt;.CopyFromEntityRevision(RiaSession, TViewData, object, TRevision, Int32, IEnumerable&lt;Filter&gt;)"/> method.
        /// </summary>
        /// <param name="session">The RIA session in which this instance is created</param>
        /// <param name="resultViewData">The view data to copy all the properties to</param>
        /// <param name="parentEntity">The entity of the parents domain object</param>
        /// <param name="sourceEntity">The entity instance to copy all the properties from</param>
        /// <param name="depth">The depth of the crawling (if modified in <see cref="ViewDataService&lt;TViewData, TRevision&gt;.GetEntityLoadDepth(RiaSession, Ixtevo.Objectif.Components.RequirementComponent.ViewDatas.RequirementSimpleViewData, int)"/>).</param>
        /// <param name="filter">Optional filter specification</param>
        protected override void CopyFromEntityRevision(RiaSession session, StakeholderReqInterestLinkSimpleViewData resultViewData, object parentEntity, StakeholderReqInterestLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // A null revision leaves the view data untouched. There is no parent fallback here,
            // unlike the live copy.
            if (sourceEntity != null)
            {
                {
                    // These are the same routing fields as the live copy, read from the stored
                    // revision instance.
                    resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                    resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                }

                // manual implementation of ElementWrapperExtension.SetLookupIdsAndSimpleValues
                if (sourceEntity.Instance.StereoType != null)
                {
                    // A stereotype reference inside a revision resolves to an id through the same
                    // EntityService as live data.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }
        /// <summary>
        /// Names of types in the namespace 'Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas',
        /// containing all expected types
        /// </summary>
        #region Types Names in Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
        /// <summary>
        /// The full name of the type RequirementsDiagramSimpleViewData
        /// </summary>
        private const string s_Type140f77b34ebb4f9dbee4818b60f70bfd_FullName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramSimpleViewData";
        #endregion Types Names in Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
        /// <summary>
        /// Names of types in the namespace 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers',
        /// containing all expected types
        /// </summary>
        #region Types Names in Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
        /// <summary>
        /// The full name of the type RequirementsDiagram
        /// </summary>
        private const string s_Type0c0b1ea3f22a4c0d9448557c022a99a4_FullName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram";
        #endregion Types Names in Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
        /// <summary>
        /// Names of types in the namespace 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions',
        /// containing all expected types
        /// </summary>
        #region Types Names in Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
        /// <summary>
        /// The full name of the type RequirementsDiagramRevision
        /// </summary>
        private const string s_Type7c24de990ebb441b9830b2d5fc4c3d00_FullName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision";
        #endregion Types Names in Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
    }
}
