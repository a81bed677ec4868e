/*
 * Maps a ContextRuleApplicationLink, which ties a SystemContextDiagram to a
 * ContextRuleApplication, to and from dialog view data. The linked application's own dialog data
 * is nested as SemanticElement and is read, created or updated through ViewDataServiceFactory one
 * level shallower. On write, the link is cleared, pointed at a newly inserted application, or
 * re-pointed to an existing one, and the link itself is saved afterwards.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class ContextRuleApplicationLinkDialogDataService : EntityViewDataServiceBase<ContextRuleApplicationLinkDialogData, ContextRuleApplicationLink>
	{
		#region Protected Methods

		protected override void CopyFromEntity(RiaSession session, ContextRuleApplicationLinkDialogData resultViewData, object parentEntity, ContextRuleApplicationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The nested view is built one level shallower but never below zero: depth 1 gives 0,
			// and depth 0 stays 0.
			var actualDepth = Math.Max(0, depth - 1);
			var actualParentEntity = parentEntity;

			if (sourceEntity != null)
			{
				GrandChildCounts childCounts = null;
				// Counts are fetched only at depth 1; at other depths null is handed to the nested
				// query.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					childCounts = GetGrandChildCounts(session, entityId);
				}
				var source = sourceEntity.ContextRuleApplication;
				// A link without an application leaves SemanticElement unset.
				if (source != null)
				{
					// Create view for contained element
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ContextRuleApplicationDialogData>(session, source, actualDepth, filter, childCounts);
				}

				// The owner of an existing link is its diagram, if it has one.
				if (sourceEntity.SystemContextDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// For a new link, the nested dialog data is initialised from the same parent at
				// the reduced depth.
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<ContextRuleApplicationDialogData>(session, actualParentEntity, actualDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, ContextRuleApplicationLink targetEntity, ContextRuleApplicationLinkDialogData sourceViewData)
		{
			// Null nested data clears the link's application.
			if (sourceViewData.SemanticElement == null)
			{
				targetEntity.ContextRuleApplication = null;
			}
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				// The nested data is inserted first because the id it returns is what the link is
				// then pointed at.
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.ContextRuleApplication = EntityService.QueryEntity<ContextRuleApplication>(session, entityId);
			}
			else
			{
				// A persisted application is re-fetched only when the link has none or its id
				// differs from the one in the dialog; its data is updated either way.
				if (targetEntity.ContextRuleApplication == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.ContextRuleApplication))
				{
					targetEntity.ContextRuleApplication = EntityService.QueryEntity<ContextRuleApplication>(session, sourceViewData.SemanticElement.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Accepts a diagram, an element or a wrapper as parent, and returns null for anything
		/// else. A null parent throws at GetType().
		/// </summary>
		protected override ContextRuleApplicationLink CreateEntity(RiaSession session, object parentEntity)
		{
			ContextRuleApplicationLink result = null;
			if (parentEntity is SystemContextDiagram)
			{
				var diagram = (SystemContextDiagram)parentEntity;
				result = new ContextRuleApplicationLink(session);
				result.SystemContextDiagram = diagram;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				result = new ContextRuleApplicationLink(session);
				result.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}

		#endregion
	}
}
