using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Provides a service class to supply the ViewData for the <see cref="GoalDerivedReqLink"/> entity wrapper using the
    /// <see cref="GoalDerivedReqLinkSimpleViewData"/> ViewData.
    /// </summary>
    public class GoalDerivedReqLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<GoalDerivedReqLinkSimpleViewData, GoalDerivedReqLink, GoalDerivedReqLinkRevision>
    {

		/// <summary>
		/// Override this method if you need to copy an entity to a Pdata object.
		/// </summary>
		/// <param name="session">The session to be used by this method.</param>
		/// <param name="resultViewData">The data object.</param>
        /// <param name="parentEntity">The parent entity if any, null otherwise.</param>
        /// <param name="sourceEntity">The entity object.</param>
        /// <param name="entityType">The entity type (used by EntityAndViewDataServiceBase).</param>
        /// <param name="depth">The recursion depth (used by recursive copy process). The used parameter notifies an
		/// implementation of a copy method - such as this one - how much child objects have to be prefetched/cloned.
		/// A parameter value of zero means prefetch/clone as much as possible, a parameter value larger than zero means
		/// prefetch/clone just so much child objects that the parameter is decreased to 0. If a copy method uses the
		/// <see cref="ViewDataServiceFactory.QueryViewData"/> method with decreased values the sub-copy can use the depth parameter
		/// to decide what to do.</param>
		/// <param name="filter">Optional filter instructions if a method filters the entities to be cloned.</param>
		protected override void CopyFromEntity(RiaSession session, GoalDerivedReqLinkSimpleViewData resultViewData, object parentEntity, GoalDerivedReqLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Layout fields come from the underlying Instance, while the owner comes from the
			// wrapper's GoalDiagram.
			if (sourceEntity != null)
			{   
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
				// The stereotype is optional; without one, StereoTypeId and StereoTypeName stay
				// unset.
				if(sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// DiagramEdge
				if(sourceEntity.GoalDiagram != null)
				{
					// The owner is the goal diagram on which the link is drawn as an edge; a link
					// with no diagram has no owner id.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
				}
			}
			else if (parentEntity != null)
			{
				// With no link, the parent's id becomes the owner so that a new link can attach to
				// it.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
        
        /// <summary>
        /// Override this method if you need to copy an entity to a Pdata object.
        /// </summary>
        /// <param name="session">The session to be used by this method.</param>
        /// <param name="resultViewData">The data object.</param>
        /// <param name="parentEntity">The parent entity if any, null otherwise.</param>
        /// <param name="sourceEntity">The entity object.</param>
        /// <param name="depth">The recursion depth (used by recursive copy process). The used parameter notifies an
        /// implementation of a copy method - such as this one - how much child objects have to be prefetched/cloned.
        /// A parameter value of zero means prefetch/clone as much as possible, a parameter value larger than zero means
        /// prefetch/clone just so much child objects that the parameter is decreased to 0. If a copy method uses the
        /// <see cref="ViewDataServiceFactory.QueryViewData"/> method with decreased values the sub-copy can use the depth parameter
        /// to decide what to do.</param>
        /// <param name="filter">Optional filter instructions if a method filters the entities to be cloned.</param>
        protected override void CopyFromEntityRevision(RiaSession session, GoalDerivedReqLinkSimpleViewData resultViewData, object parentEntity, GoalDerivedReqLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Unlike the entity copy, a revision copy never sets OwnerEntityId, and a null
            // revision leaves the view data untouched.
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }

        /// <summary>
        /// Load extended entity wrappers.
        /// </summary>
        /// <param name="session">The session to be used.</param>
        /// <param name="parentViewDataType">The type of view-data of the parent data. Used to select the correct extension function.</param>
        /// <param name="extensionPointName">The name of the extension point being extended.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="filter">Optional filter instructions for the extended entities, if the business logic supports filtering.</param>
        /// <returns>A enumeration of key value pairs (entity wrapper, view-data type).</returns>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            #region DiagramSimpleViewData backreferences

			// Types are matched by full-name strings instead of type references, so renaming or
			// moving the goal view data or wrapper classes silently stops these children from
			// being returned.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramSimpleViewData" && extensionPointName == "AdditionalChildren" &&
			    parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
			{
				AbstractDomainEntityWrapper goalDiagram = (AbstractDomainEntityWrapper)parentEntity;
				// Diagram children of the link type pass through GetItems with the given filter
				// under the name "DiagramChildWrappers" before they are yielded.
				foreach (GoalDerivedReqLink childEntity in GetItems(session, goalDiagram.GetDiagramChildWrappers<GoalDerivedReqLink>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<object, Type>(childEntity, typeof(GoalDerivedReqLinkSimpleViewData));
				}
			}

            // This is the revision counterpart of the previous block: a goal diagram revision
            // yields link revisions mapped to the same simple view data type.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramSimpleViewData" && extensionPointName == "AdditionalChildren" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision goalDiagramRevision = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (GoalDerivedReqLinkRevision childEntityRevision in GetItems(session, goalDiagramRevision.GetDiagramChildWrappers<GoalDerivedReqLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(childEntityRevision, typeof(GoalDerivedReqLinkSimpleViewData));
                }
            }
            #endregion DiagramSimpleViewData backreferences

        }
    }
}
