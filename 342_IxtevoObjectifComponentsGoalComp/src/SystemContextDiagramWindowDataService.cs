/*
 * Converts a system context diagram, either the live entity or one of its revisions, into the
 * window view data sent to the client, and writes client edits back to the live entity. Both read
 * paths copy the name, description, diagram context and stereotype, and run eight owned child
 * collections through GetItems with the caller's filter. They then turn those collections, plus
 * the extending nodes and edges, into view data collections through
 * ViewDataServiceFactory.QueryViewDataCollection. The write path copies the scalar fields and
 * diagram context, saves the diagram, and then reconciles each owned list. CreateEntity attaches a
 * new diagram to whichever parent kind it receives.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	/// <summary>
	/// ViewData Service for SystemContextDiagramWindowData.
	/// </summary>
	public class SystemContextDiagramWindowDataService  :  EntityAndRevisionViewDataServiceBase<SystemContextDiagramWindowData, SystemContextDiagram, SystemContextDiagramRevision>
	{

		/// <summary>
		/// Is called by the framework for each instance before the ViewData object is serialised and sent to client.
		/// This method is the place where you can provide aggregated(non domain data) data for the client.
		/// </summary>
		/// <param name="session">Sessioncontext session for database access</param>
		/// <param name="resultViewData">ViewData object that will be sent to client.</param>
		/// <param name="parentEntity">Parent entity from which the <paramref name="sourceEntity"/> is retrieved.</param>
		/// <param name="sourceEntity">Domain entity object from which ViewData object is built.</param>
		/// <param name="entityType">The type of the entity to create. Could be a sub type of SystemContextDiagramWindowData.</param>
		/// <param name="filter">Filter</param>
		/// <param name="depth">The depth of ViewData built</param>
		protected override void CopyFromEntity(RiaSession session, SystemContextDiagramWindowData resultViewData, object parentEntity, SystemContextDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Extending entities stored under the "AdditionalNodes" key come back as object and
			// Type pairs, which are later turned into plain ViewData. The empty list is only
			// replaced when a source entity exists.
			IEnumerable<KeyValuePair<object, Type>> additionalNodes = new List<KeyValuePair<Object, Type>>();
			if (sourceEntity != null)
			{
				additionalNodes = ViewDataServiceFactory.LoadExtendingEntities<SystemContextDiagramWindowData>(session, "AdditionalNodes", sourceEntity,  filter);
			}
			// The "AdditionalEdges" key is loaded the same way as the nodes above, with the same
			// session, source and filter.
			IEnumerable<KeyValuePair<object, Type>> additionalEdges = new List<KeyValuePair<Object, Type>>();
			if (sourceEntity != null)
			{
				additionalEdges = ViewDataServiceFactory.LoadExtendingEntities<SystemContextDiagramWindowData>(session, "AdditionalEdges", sourceEntity,  filter);
			}
			// The null-conditional chain sets the stereotype hierarchy only when the source, its
			// Instance and its stereotype are all present. Otherwise StereoTypeHierarchy keeps its
			// prior value.
			if (sourceEntity?.Instance?.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				GrandChildCounts counts = null;
				// Grandchild counts are fetched only for the top-level build (depth 1). At any
				// other depth counts stays null, and that null is what every collection query
				// below receives.
				if (depth == 1)
				{
					EntityId id = EntityService.GetEntityId(session, sourceEntity);
					counts = GetGrandChildCounts(session, id);
				}
	
				resultViewData.Name = sourceEntity.Instance.Name;
					resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
	
				// The context id and name are written only when a diagram context exists, so a
				// diagram without one leaves DiagramContextId and DiagramContextName unset rather
				// than cleared.
				if (sourceEntity.DiagramContext != null)
				{
					resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
					resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
				}
				// The stereotype id and name are filled here separately from the hierarchy set
				// above, but under the same condition that a stereotype is present.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				// Each owned collection goes through GetItems together with its property name, so
				// filters aimed at that name can narrow it before conversion.
				IEnumerable<PlannedSystemNode> plannedSystemNodes = 	 	 	 GetItems(session, sourceEntity.PlannedSystemNodes, "PlannedSystemNodes",  filter);
				IEnumerable<SystemContextElementNode> systemContextElementNodes = 	 	 	 GetItems(session, sourceEntity.SystemContextElementNodes, "SystemContextElementNodes",  filter);
				IEnumerable<SystemContextRuleNode> systemContextRuleNodes = 	 	 	 GetItems(session, sourceEntity.SystemContextRuleNodes, "SystemContextRuleNodes",  filter);
				IEnumerable<ContextElementLink> systemContextLinks = 	 	 	 GetItems(session, sourceEntity.SystemContextLinks, "SystemContextLinks",  filter);
				IEnumerable<ContextRuleApplicationLink> contextRuleApplicationLinks = 	 	 	 GetItems(session, sourceEntity.ContextRuleApplicationLinks, "ContextRuleApplicationLinks",  filter);
				IEnumerable<ContextElementRuleApplicationLink> contextElementRuleApplicationLinks = 	 	 	 GetItems(session, sourceEntity.ContextElementRuleApplicationLinks, "ContextElementRuleApplicationLinks",  filter);
				IEnumerable<GoalDiagramNode> childGoalDiagramNodes = 	 	 	 GetItems(session, sourceEntity.ChildGoalDiagramNodes, "ChildGoalDiagramNodes",  filter);
				IEnumerable<SystemContextDiagramNode> childSystemContextDiagramNodes = 	 	 	 GetItems(session, sourceEntity.ChildSystemContextDiagramNodes, "ChildSystemContextDiagramNodes",  filter);

				// All ten conversions share the same depth, filter and counts. For example, at
				// depth 1 every child collection sees the counts loaded above, and at depth 2 each
				// one gets null.
				resultViewData.PlannedSystemNodes = ViewDataServiceFactory.QueryViewDataCollection<PlannedSystemNodeViewData>(session, plannedSystemNodes, depth, filter, counts);
				resultViewData.SystemContextElementNodes = ViewDataServiceFactory.QueryViewDataCollection<SystemContextElementNodeViewData>(session, systemContextElementNodes, depth, filter, counts);
				resultViewData.SystemContextRuleNodes = ViewDataServiceFactory.QueryViewDataCollection<SystemContextRuleNodeViewData>(session, systemContextRuleNodes, depth, filter, counts);
				resultViewData.SystemContextLinks = ViewDataServiceFactory.QueryViewDataCollection<ContextElementLinkViewData>(session, systemContextLinks, depth, filter, counts);
				resultViewData.ContextRuleApplicationLinks = ViewDataServiceFactory.QueryViewDataCollection<ContextRuleApplicationLinkViewData>(session, contextRuleApplicationLinks, depth, filter, counts);
				resultViewData.ContextElementRuleApplicationLinks = ViewDataServiceFactory.QueryViewDataCollection<ContextElementRuleApplicationLinkViewData>(session, contextElementRuleApplicationLinks, depth, filter, counts);
				resultViewData.ChildGoalDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<GoalDiagramNodeViewData>(session, childGoalDiagramNodes, depth, filter, counts);
				resultViewData.ChildSystemContextDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<SystemContextDiagramNodeViewData>(session, childSystemContextDiagramNodes, depth, filter, counts);
				// The extending nodes and edges are converted as generic ViewData because their
				// concrete types come from the Type half of each loaded pair.
				resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalNodes, depth, filter, counts);
				resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalEdges, depth, filter, counts);

				// The owner id comes from the package when one is set, else from the parent
				// pattern. If neither is set, OwnerEntityId is left untouched.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
            }
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Is called by the framework before any entity is modified when a Save is being performed. This method is the place where the view data object
		/// is copied to the entity. Any necessary aggregated data must be handled here.
		/// </summary>
		/// <param name="session">Sessioncontext session for database access</param>
		/// <param name="targetEntity">Domain entity to be updated with new data.</param>
		/// <param name="sourceViewData">ViewData object containing new data, shuiold be copied to <paramref name="targetEntity"/></param>
		protected override void CopyToEntity(RiaSession session, SystemContextDiagram targetEntity, SystemContextDiagramWindowData sourceViewData)
		{
  			// The stereotype is always reassigned from StereoTypeId, so the looked-up result
  			// replaces whatever stereotype the instance held before.
  			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;

			 		 		// The current context id is captured before any change so that it can
			 		 		// be compared with the id the client sent.
			 		 		EntityId oldDiagramContext = targetEntity.DiagramContext == null ? null : EntityService.GetEntityId(session, targetEntity.DiagramContext); 
			// Four outcomes follow. A null id clears the context. An id naming a different entity,
			// ignoring versions, loads that element. A match on the final equality renames the
			// existing context and saves it. A version-ignoring match that fails the final
			// equality throws a MultiUserException for an entity version conflict.
			if (sourceViewData.DiagramContextId == null)
			{
				targetEntity.DiagramContext = null;
			}
			else if (!sourceViewData.DiagramContextId.EqualsIgnoreVersion(oldDiagramContext))
			{
				targetEntity.DiagramContext = EntityService.QueryEntity<IElement>(session, sourceViewData.DiagramContextId);
			}
			else if (oldDiagramContext == sourceViewData.DiagramContextId)
			{
				// Only in this branch is the client's DiagramContextName written back, and the
				// context entity is saved on its own, apart from the diagram.
				targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;
				session.SaveOrUpdate(targetEntity.DiagramContext);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			// The diagram is saved after its own fields and context are settled and before its
			// owned child lists are reconciled.
			session.SaveOrUpdate(targetEntity);

			// Each owned list on the entity is reconciled against the matching view data list in
			// the same fixed order as the read path. AdditionalNodes and AdditionalEdges are not
			// written back here.
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.PlannedSystemNodes, sourceViewData.PlannedSystemNodes);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.SystemContextElementNodes, sourceViewData.SystemContextElementNodes);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.SystemContextRuleNodes, sourceViewData.SystemContextRuleNodes);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.SystemContextLinks, sourceViewData.SystemContextLinks);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ContextRuleApplicationLinks, sourceViewData.ContextRuleApplicationLinks);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ContextElementRuleApplicationLinks, sourceViewData.ContextElementRuleApplicationLinks);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildGoalDiagramNodes, sourceViewData.ChildGoalDiagramNodes);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildSystemContextDiagramNodes, sourceViewData.ChildSystemContextDiagramNodes);

		}

		/// <summary>
		/// Creates new instance of entity.
		/// </summary>
		/// <param name="session">Sessioncontext session for database access</param>
		/// <param name="parentEntity">If the viewdata serice has been called with parentId parameters the loaded parent entity is sent here.</param>
		/// <returns>Created entity.</returns>
		protected override SystemContextDiagram CreateEntity(RiaSession session, object parentEntity)
		{
			// The method returns null when the parent matches none of the checks below.
			SystemContextDiagram result = null;
			// The checks run in order, so a parent that is both an IPackage and an IElement is
			// treated as a package and sets Package rather than Instance.Parent.
			if (parentEntity is IPackage)
			{
				IPackage parent = (IPackage) parentEntity;

				result = new SystemContextDiagram(session);

				result.Package = parent;
			}
			else if (parentEntity is Pattern)
			{
				Pattern parent = (Pattern) parentEntity;

				result = new SystemContextDiagram(session);

				result.ParentAsPattern = parent;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement) parentEntity;

				result = new SystemContextDiagram(session);

				result.Instance.Parent = parent;
 			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}

		/// <summary>
		/// Is called by the framework for each instance before the ViewData object is serialised and sent to client.
		/// This method is the place where you can provide aggregated(non domain data) data for the client.
		/// </summary>
		/// <param name="session">Sessioncontext session for database access</param>
		/// <param name="resultViewData">ViewData object that will be sent to client.</param>
		/// <param name="parentEntity">Parent entity from which the <paramref name="sourceEntity"/> is retrieved.</param>
		/// <param name="sourceEntity">Domain entity object from which ViewData object is built.</param>
		/// <param name="filter">Filter</param>
		/// <param name="depth">The depth of ViewData built</param>
		protected override void CopyFromEntityRevision(RiaSession session, SystemContextDiagramWindowData resultViewData, object parentEntity, SystemContextDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// The revision read path mirrors CopyFromEntity on a SystemContextDiagramRevision. It
			// also sets RevisionDateTime, but never sets OwnerEntityId and takes no entityType
			// argument.
			IEnumerable<KeyValuePair<object, Type>> additionalNodes = new List<KeyValuePair<Object, Type>>();
			if (sourceEntity != null)
			{
				// The extending entities are loaded from the revision object itself, under the
				// same "AdditionalNodes" and "AdditionalEdges" keys that the live path uses.
				additionalNodes = ViewDataServiceFactory.LoadExtendingEntities<SystemContextDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter);
			}
			IEnumerable<KeyValuePair<object, Type>> additionalEdges = new List<KeyValuePair<Object, Type>>();
			if (sourceEntity != null)
			{
				additionalEdges = ViewDataServiceFactory.LoadExtendingEntities<SystemContextDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter);
			}
			if (sourceEntity != null)
			{
				// The revision time comes from GetRevisionTimeOrDefault, so a revision with no
				// recorded time still yields that method's default value rather than an error.
				resultViewData.RevisionDateTime = sourceEntity.Instance.GetRevisionTimeOrDefault(session);
			}
			if (sourceEntity?.Instance?.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				GrandChildCounts counts = null;
				// As in the live path, grandchild counts are looked up only at depth 1, here using
				// the revision's entity id.
				if (depth == 1)
				{
					EntityId id = EntityService.GetEntityId(session, sourceEntity);
					counts = GetGrandChildCounts(session, id);
				}
	
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
	
				if (sourceEntity.DiagramContext != null)
				{
					resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
					resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
				}
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				// The collections hold revision types such as PlannedSystemNodeRevision, yet below
				// they become the same view data types the live path produces. That lets the
				// client read a revision and the current diagram through the same window data.
				IEnumerable<PlannedSystemNodeRevision> plannedSystemNodes = 	 	 	 GetItems(session, sourceEntity.PlannedSystemNodes, "PlannedSystemNodes",  filter);
				IEnumerable<SystemContextElementNodeRevision> systemContextElementNodes = 	 	 	 GetItems(session, sourceEntity.SystemContextElementNodes, "SystemContextElementNodes",  filter);
				IEnumerable<SystemContextRuleNodeRevision> systemContextRuleNodes = 	 	 	 GetItems(session, sourceEntity.SystemContextRuleNodes, "SystemContextRuleNodes",  filter);
				IEnumerable<ContextElementLinkRevision> systemContextLinks = 	 	 	 GetItems(session, sourceEntity.SystemContextLinks, "SystemContextLinks",  filter);
				IEnumerable<ContextRuleApplicationLinkRevision> contextRuleApplicationLinks = 	 	 	 GetItems(session, sourceEntity.ContextRuleApplicationLinks, "ContextRuleApplicationLinks",  filter);
				IEnumerable<ContextElementRuleApplicationLinkRevision> contextElementRuleApplicationLinks = 	 	 	 GetItems(session, sourceEntity.ContextElementRuleApplicationLinks, "ContextElementRuleApplicationLinks",  filter);
				IEnumerable<GoalDiagramNodeRevision> childGoalDiagramNodes = 	 	 	 GetItems(session, sourceEntity.ChildGoalDiagramNodes, "ChildGoalDiagramNodes",  filter);
				IEnumerable<SystemContextDiagramNodeRevision> childSystemContextDiagramNodes = 	 	 	 GetItems(session, sourceEntity.ChildSystemContextDiagramNodes, "ChildSystemContextDiagramNodes",  filter);

				// Each revision collection is converted with the same depth, filter and counts as
				// in the live path, so the two paths produce matching view data shapes.
				resultViewData.PlannedSystemNodes = ViewDataServiceFactory.QueryViewDataCollection<PlannedSystemNodeViewData>(session, plannedSystemNodes, depth, filter, counts);
				resultViewData.SystemContextElementNodes = ViewDataServiceFactory.QueryViewDataCollection<SystemContextElementNodeViewData>(session, systemContextElementNodes, depth, filter, counts);
				resultViewData.SystemContextRuleNodes = ViewDataServiceFactory.QueryViewDataCollection<SystemContextRuleNodeViewData>(session, systemContextRuleNodes, depth, filter, counts);
				resultViewData.SystemContextLinks = ViewDataServiceFactory.QueryViewDataCollection<ContextElementLinkViewData>(session, systemContextLinks, depth, filter, counts);
				resultViewData.ContextRuleApplicationLinks = ViewDataServiceFactory.QueryViewDataCollection<ContextRuleApplicationLinkViewData>(session, contextRuleApplicationLinks, depth, filter, counts);
				resultViewData.ContextElementRuleApplicationLinks = ViewDataServiceFactory.QueryViewDataCollection<ContextElementRuleApplicationLinkViewData>(session, contextElementRuleApplicationLinks, depth, filter, counts);
				resultViewData.ChildGoalDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<GoalDiagramNodeViewData>(session, childGoalDiagramNodes, depth, filter, counts);
				resultViewData.ChildSystemContextDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<SystemContextDiagramNodeViewData>(session, childSystemContextDiagramNodes, depth, filter, counts);
				resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalNodes, depth, filter, counts);
				resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalEdges, depth, filter, counts);
 			}
		}

	}
}
