namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
	using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
	using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Contains methods for reading, writing and copying view data objects of type SystemContextRuleNodeViewData.
	/// </summary>
	public class SystemContextRuleNodeViewDataService : EntityAndRevisionViewDataServiceBase<SystemContextRuleNodeViewData, SystemContextRuleNode, SystemContextRuleNodeRevision>
	{
		/// <summary>
		/// Fetches entity values from the domain data source and puts the values into the given resultViewData.
		/// </summary>
		/// <param name="session">Session.</param>
		/// <param name="resultViewData">The resulting view data, filled with the values of the given source entity.</param>
		/// <param name="parentEntity">Parent entity.</param>
		/// <param name="sourceEntity">Source entity.</param>
		/// <param name="entityType">Entity type.</param>
		/// <param name="depth">Number of levels of linked objects to be fetched. A value of zero indicates that no linked objects will be fetched at all. 
		/// A value of one, fetches the linked Entities, but none of their links. This parameter affects only one-to-one and one-to-many relations. 
		/// The collections of many-to-many relation endpoints are lazily loaded.</param>
		/// <param name="filter">Filter.</param>
		protected override void CopyFromEntity(RiaSession session, SystemContextRuleNodeViewData resultViewData, object parentEntity, SystemContextRuleNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Linked view data is fetched one level shallower, never below zero; depth 1 passes 0
			// down.
			var newDepth = Math.Max(0, depth - 1);
			// For a new node the parent is handed on to initialise the semantic part.
			object customData = parentEntity;
			// The custom colour comes from the linked rule's instance, so a node without a rule
			// gets none.
			if (sourceEntity != null && sourceEntity.SystemContextRule != null)
			{
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.SystemContextRule.Instance, session);
			}

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Counts are only computed for a single-level fetch and are passed on to the
				// linked rule's view data; otherwise null is passed.
				if (depth == 1)
				{
					EntityId idForSourceEntity = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, idForSourceEntity);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.SystemContextRule != null)
				{
					resultViewData.SystemContextRule = ViewDataServiceFactory.QueryViewData<SystemContextRuleNodeSemanticViewData>(session, sourceEntity.SystemContextRule, newDepth, filter, grandChildCounts);
				}

				// The owning diagram is the owner; a node without one reports no owner.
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

				// Initialised from the parent entity, not from a rule, since a new node has no
				// rule yet.
				resultViewData.SystemContextRule = ViewDataServiceFactory.InitViewData<SystemContextRuleNodeSemanticViewData>(session, customData, newDepth, filter);
			}
		}

		/// <summary>
		/// Copies the values of the given sourceViewData to the targetEntity.
		/// </summary>
		/// <param name="session">Session.</param>
		/// <param name="targetEntity">The target entity, is filled with the values of the given view data.</param>
		/// <param name="sourceViewData">The source view data, contains the updated values.</param>
		protected override void CopyToEntity(RiaSession session, SystemContextRuleNode targetEntity, SystemContextRuleNodeViewData sourceViewData)
		{
			// A node not yet stored gets an empty name, because only layout is copied from the
			// view data.
			if (targetEntity.IsEntityTransient)
			{
				targetEntity.Name = string.Empty;
			}

			// With no stereotype chosen, the global SystemContextRuleNode stereotype is written
			// back into the view data and then applied.
			if (sourceViewData.StereoTypeId == null)
			{
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("SystemContextRuleNode"));
			}

			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;

			// A missing semantic part detaches the rule from the node; the rule itself is not
			// deleted.
			if (sourceViewData.SystemContextRule == null)
			{
				targetEntity.SystemContextRule = null;
			}
			else
			{
				// A new rule is inserted first and then loaded by its new id, so the node points
				// to the stored entity.
				if (sourceViewData.SystemContextRule.IsTransient)
				{
					EntityId newSystemContextRuleId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SystemContextRule);
					targetEntity.SystemContextRule = EntityService.QueryEntity<SystemContextRule>(session, newSystemContextRuleId);
				}
				else
				{
					// The link is only changed when the node has no rule or the id differs, to
					// avoid reloading the same rule.
					if (targetEntity.SystemContextRule == null || sourceViewData.SystemContextRule.EntityId != EntityService.GetEntityId(session, targetEntity.SystemContextRule))
					{
						targetEntity.SystemContextRule = EntityService.QueryEntity<SystemContextRule>(session, sourceViewData.SystemContextRule.EntityId);
					}

					// The rule's own values are written back whether or not the link changed.
					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SystemContextRule);
				}
			}

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Diagram parents set the owning diagram; element parents set the instance parent; a null
		/// parent throws in the wrapper check.
		/// </summary>
		protected override SystemContextRuleNode CreateEntity(RiaSession session, object parentEntity)
		{
			SystemContextRuleNode newEntity = null;

			if (parentEntity is SystemContextDiagram)
			{
				var node = (SystemContextDiagram)parentEntity;
				newEntity = new SystemContextRuleNode(session);
				newEntity.SystemContextDiagram = node;
			}
			else if (parentEntity is IElement)
			{
				var node = (IElement)parentEntity;
				newEntity = new SystemContextRuleNode(session);
				newEntity.Instance.Parent = node;
			}

			// In case the parent entity is only a wrapper. This is e. g. the case for domain PropertyValue's.
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Unwraps and retries; gives null if the wrapped instance is neither a diagram nor
				// an element.
				newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return newEntity;
		}

		/// <summary>
		/// Fetches entity revision values from the domain data source and puts the values into the given resultViewData.
		/// </summary>
		/// <param name="session">Session.</param>
		/// <param name="resultViewData">The resulting view data, filled with the values of the given source entity revision.</param>
		/// <param name="parentEntity">Parent entity.</param>
		/// <param name="sourceEntity">Source entity revision.</param>
		/// <param name="depth">Number of levels of linked objects to be fetched. A value of zero indicates that no linked objects will be fetched at all. 
		/// A value of one, fetches the linked Entities, but none of their links. This parameter affects only one-to-one and one-to-many relations. 
		/// The collections of many-to-many relation endpoints are lazily loaded.</param>
		/// <param name="filter">Filter.</param>
		protected override void CopyFromEntityRevision(RiaSession session, SystemContextRuleNodeViewData resultViewData, object parentEntity, SystemContextRuleNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// One level shallower for the linked rule, never below zero.
			var newDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null && sourceEntity.SystemContextRule != null)
			{
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.SystemContextRule.Instance, session);
			}

			// A revision sets no owner, and a null revision leaves only the defaults.
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId idForSourceEntity = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, idForSourceEntity);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.SystemContextRule != null)
				{
					resultViewData.SystemContextRule = ViewDataServiceFactory.QueryViewData<SystemContextRuleNodeSemanticViewData>(session, sourceEntity.SystemContextRule, newDepth, filter, grandChildCounts);
				}
			}
		}
	}
}
