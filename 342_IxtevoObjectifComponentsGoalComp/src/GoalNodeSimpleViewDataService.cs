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
using System;
using System.Collections.Generic;
using System.Linq;

#endregion Using Directives

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    /// <summary>
    /// Loader for Goal view data
    /// </summary>
    public class GoalNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<GoalNodeSimpleViewData, GoalNode, GoalNodeRevision>
    {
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
        protected override void CopyFromEntity(RiaSession session, GoalNodeSimpleViewData resultViewData, object parentEntity, GoalNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The colour comes from the wrapped goal, so it is only read when the node has a goal.
            if (sourceEntity != null && sourceEntity.Goal != null)
            {
                // custom colors
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Goal.Instance, session);
            }

            // handle asymmetric create case
            // initialize with source parameter
            if (sourceEntity != null)
            {
                {
                    // Geometry and expansion state are copied as stored, with no adjustment.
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
                    // If there is no stereotype, StereoTypeId and StereoTypeName keep their
                    // defaults.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // manual implementation of DiagramChildWrapperExtension.SetContainerId
                // set container id of diagram child to container (uses exitsing EntityId where possible; existing container view datas are reused)
                if (sourceEntity.GoalDiagram != null)
                {
                    // A goal node is only given an owner through GoalDiagram. If GoalDiagram is
                    // null, OwnerEntityId stays at its default.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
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
        protected override void CopyFromEntityRevision(RiaSession session, GoalNodeSimpleViewData resultViewData, object parentEntity, GoalNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // As for the live node, the colour is only read when the revision has a Goal.
            if (sourceEntity != null && sourceEntity.Goal != null)
            {
                // custom colors
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Goal.Instance, session);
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
    }
}
