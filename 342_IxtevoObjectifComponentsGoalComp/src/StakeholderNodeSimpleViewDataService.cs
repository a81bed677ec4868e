#region Using Directives

using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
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
    /// Loader for Stakeholder view data
    /// </summary>
    public class StakeholderNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<StakeholderNodeSimpleViewData, StakeholderNode, StakeholderNodeRevision>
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
        /// <param name="filter">filter</param>
        /// <returns>all the entities which need to be loaded for the given view</returns>
        public static new IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // RequirementsDiagramSimpleViewData.AdditionalChildren
            if (parentViewDataType.FullName == s_Type140f77b34ebb4f9dbee4818b60f70bfd_FullName &&
                extensionPointName == "AdditionalChildren" &&
                parentEntity.GetType().FullName == s_Type0c0b1ea3f22a4c0d9448557c022a99a4_FullName)
            {
                // The name match above means only a RequirementsDiagram reaches this cast. A
                // GoalDiagram parent never matches these checks, so this block only adds
                // stakeholders to requirements diagrams. parentEntity must not be null once the
                // type and extension point match, because GetType is called on it.
                var typedParentEntity = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity;
                // Stakeholder nodes are filtered the same way as other diagram children. An empty
                // diagram yields no entries.
                foreach (var target in GetItems<StakeholderNode>(session, typedParentEntity.GetDiagramChildWrappers<StakeholderNode>(session), "DiagramChildWrappers", filter))
                {
                    // The stakeholder wrapper is paired with its view data type, and the caller's
                    // service creates the view data from it.
                    yield return new KeyValuePair<object, Type>(target, typeof(StakeholderNodeSimpleViewData));
                }
            }
            // RequirementsDiagramSimpleViewData.AdditionalChildren
            if (parentViewDataType.FullName == s_Type140f77b34ebb4f9dbee4818b60f70bfd_FullName &&
                extensionPointName == "AdditionalChildren" &&
                parentEntity.GetType().FullName == s_Type7c24de990ebb441b9830b2d5fc4c3d00_FullName)
            {
                // This is the revision counterpart. It can only match when the parent is a
                // RequirementsDiagramRevision, so it never overlaps the block above.
                var typedParentEntity = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision)parentEntity;
                // Revision nodes come from the revision parent, which keeps the view on one stored
                // state.
                foreach (var target in GetItems<StakeholderNodeRevision>(session, typedParentEntity.GetDiagramChildWrappers<StakeholderNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    // The sequence is lazy, so these reads happen only when the caller enumerates
                    // it.
                    yield return new KeyValuePair<object, Type>(target, typeof(StakeholderNodeSimpleViewData));
                }
            }
        }

        /// <summary>
        /// Copies all necessary properties from the wrapper to the view data.
        /// All assignments that require creation of a childs view data via the <see cref="ViewDataService"/> shall be done in the
        /// <see cref="ViewDataService&lt;TViewData, TEntity&gt;.CopyFromEntity(RiaSession, TViewData, object, TEntity, Type, Int32, IEnumerable&lt;Filter&gt;)"/> method.
        /// </summary>
        /// <param name="session">The RIA session in which this instance is created</param>
        /// <param name="resultViewData">The view data to copy all the properties to</param>
        /// <param name="parentEntity">The entity of the parents domain object</param>
        /// <param name="sourceEntity">The entity instance to copy all the properties from</param>
        /// <param name="entityType">The entity type that has to be created if the source parameter is null</param>
        /// <param name="depth">The depth of the crawling (if modified in <see cref="ViewDataService&lt;TViewData, TEntity&gt;.GetEntityLoadDepth(RiaSession, Ixtevo.Objectif.Components.RequirementComponent.ViewDatas.RequirementSimpleViewData, int)"/>).</param>        
        /// <param name="filter">subpackage filter specification</param>
        protected override void CopyFromEntity(RiaSession session, StakeholderNodeSimpleViewData resultViewData, object parentEntity, StakeholderNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The colour is read from the wrapped stakeholder, not the node, so it is only read
            // when the node has a stakeholder.
            if (sourceEntity != null && sourceEntity.Stakeholder != null)
            {
                // custom colors
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Stakeholder.Instance, session);
            }

            // handle asymmetric create case
            // initialize with source parameter
            if (sourceEntity != null)
            {
                {
                    // Layout values are copied as they are, with no scaling or clamping, so the
                    // client gets the stored geometry.
                    resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                    resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                    resultViewData.Width = sourceEntity.Instance.Width;
                    resultViewData.X = sourceEntity.Instance.X;
                    resultViewData.Y = sourceEntity.Instance.Y;
                    resultViewData.Height = sourceEntity.Instance.Height;
                }

                // manual implementation of ElementWrapperExtension.SetLookupIdsAndSimpleValues
                if (sourceEntity.Instance.StereoType != null)
                {
                    // If there is no stereotype, the id and name keep their defaults.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // manual implementation of DiagramChildWrapperExtension.SetContainerId
                // set container id of diagram child to container (uses exitsing EntityId where possible; existing container view datas are reused)
                if (sourceEntity.GoalDiagram != null)
                {
                    // A goal diagram owner takes precedence. The requirements diagram is only
                    // consulted when GoalDiagram is null.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
                }
                else if (sourceEntity.RequirementsDiagram != null)
                {
                {
                        // A stakeholder node can sit on a requirements diagram, so that diagram
                        // becomes its owner. If neither diagram is set, OwnerEntityId stays at its
                        // default.
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
                }
            }
            // initialize with parent parameter
            else if (parentEntity != null)
            {
                // set container id to parent entity id
                {
                    // With no source node, only the owner id is set, taken from the parent. If
                    // both arguments are null, nothing is assigned.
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
        protected override void CopyFromEntityRevision(RiaSession session, StakeholderNodeSimpleViewData resultViewData, object parentEntity, StakeholderNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // The stakeholder colour is also taken for revisions, only when the revision has a
            // Stakeholder.
            if (sourceEntity != null && sourceEntity.Stakeholder != null)
            {
                // custom colors
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Stakeholder.Instance, session);
            }

            // handle asymmetric create case
            // initialize with source parameter
            if (sourceEntity != null)
            {
                {
                    // This is the same geometry copy as the live node, read from the stored
                    // revision instance.
                    resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                    resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                    resultViewData.Width = sourceEntity.Instance.Width;
                    resultViewData.X = sourceEntity.Instance.X;
                    resultViewData.Y = sourceEntity.Instance.Y;
                    resultViewData.Height = sourceEntity.Instance.Height;
                }

                // manual implementation of ElementWrapperExtension.SetLookupIdsAndSimpleValues
                if (sourceEntity.Instance.StereoType != null)
                {
                    // The stereotype of the revision is resolved to an id and name, the same as
                    // for live data.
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
