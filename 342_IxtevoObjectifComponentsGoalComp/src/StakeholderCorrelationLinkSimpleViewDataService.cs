#region Using Directives

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using GoalDiagramSimpleViewData = Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramSimpleViewData;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion Using Directives

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    /// <summary>
    /// Loader for Stakeholder correlation link view data
    /// </summary>
    public class StakeholderCorrelationLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<StakeholderCorrelationLinkSimpleViewData, StakeholderCorrelationLink, StakeholderCorrelationLinkRevision>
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
        /// <param name="filter">Filter used to create all eqference sub packages</param>
        /// <returns>all the entities which need to be loaded for the given view</returns>
        public static new IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // RequirementsDiagramSimpleViewData.AdditionalChildren
            if (parentViewDataType.FullName == s_Type140f77b34ebb4f9dbee4818b60f70bfd_FullName &&
                extensionPointName == "AdditionalChildren" &&
                parentEntity.GetType().FullName == s_Type0c0b1ea3f22a4c0d9448557c022a99a4_FullName)
            {
                // This cast is reached only for a RequirementsDiagram parent, because the type is
                // matched by exact full name.
                var typedParentEntity = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                // Correlation links on a requirements diagram are added through its
                // AdditionalChildren extension point, after the caller's filter is applied.
                foreach (var target in GetItems<StakeholderCorrelationLink>(session, typedParentEntity.GetDiagramChildWrappers<StakeholderCorrelationLink>(session), "DiagramChildWrappers", filter))
                {
                    // The link is paired with its view data type, so the matching service performs
                    // the copy.
                    yield return new KeyValuePair<object, Type>(target, typeof(StakeholderCorrelationLinkSimpleViewData));
                }
            }
            // RequirementsDiagramSimpleViewData.AdditionalChildren
            if (parentViewDataType.FullName == s_Type140f77b34ebb4f9dbee4818b60f70bfd_FullName &&
                extensionPointName == "AdditionalChildren" &&
                parentEntity.GetType().FullName == s_Type7c24de990ebb441b9830b2d5fc4c3d00_FullName)
            {
                // The revision parent branch is exclusive with the live branch, because one
                // runtime type name can match only one constant.
                var typedParentEntity = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision)parentEntity;
                // Only revision links of the revision parent are loaded.
                foreach (var target in GetItems<StakeholderCorrelationLinkRevision>(session, typedParentEntity.GetDiagramChildWrappers<StakeholderCorrelationLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    // Results are yielded lazily, so enumerating twice repeats the lookup.
                    yield return new KeyValuePair<object, Type>(target, typeof(StakeholderCorrelationLinkSimpleViewData));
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
        /// <param name="filter">subpackage filter</param>
        protected override void CopyFromEntity(RiaSession session, StakeholderCorrelationLinkSimpleViewData resultViewData, object parentEntity, StakeholderCorrelationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // handle asymmetric create case
            // initialize with source parameter
            if (sourceEntity != null)
            {
                {
                    // Routing is copied as the stored string together with the join kind, and both
                    // are needed to draw the edge.
                    resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                    resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                }

                // manual implementation of ElementWrapperExtension.SetLookupIdsAndSimpleValues
                if (sourceEntity.Instance.StereoType != null)
                {
                    // If there is no stereotype, StereoTypeId and StereoTypeName keep their
                    // defaults.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // manual implementation of DiagramChildWrapperExtension.SetContainerId
                // set container id of diagram child to container (uses exitsing EntityId where possible; existing container view datas are reused)
                if (sourceEntity.GoalDiagram != null)
                {
                    // GoalDiagram wins when it is set. The requirements diagram is only used as
                    // owner when GoalDiagram is null.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
                }
                else if (sourceEntity.RequirementsDiagram != null)
                {
                {
                        // If neither diagram is set, OwnerEntityId stays at its default.
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
                }
            }
            // initialize with parent parameter
            else if (parentEntity != null)
            {
                // set container id to parent entity id
                {
                    // When creating without a source, the owner is the parent's id and nothing
                    // else is set.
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
        /// <param name="filter">subpackage filter</param>
        protected override void CopyFromEntityRevision(RiaSession session, StakeholderCorrelationLinkSimpleViewData resultViewData, object parentEntity, StakeholderCorrelationLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // A null revision leaves the view data unchanged.
            if (sourceEntity != null)
            {
                {
                    // Routing values come from the stored revision instance.
                    resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                    resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                }

                // manual implementation of ElementWrapperExtension.SetLookupIdsAndSimpleValues
                if (sourceEntity.Instance.StereoType != null)
                {
                    // The stereotype of the revision is resolved the same way as for live data.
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
