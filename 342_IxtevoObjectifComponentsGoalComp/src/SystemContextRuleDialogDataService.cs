namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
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
	/// Contains methods for reading, writing and copying view data objects of type SystemContextRuleDialogData.
	/// </summary>
	public class SystemContextRuleDialogDataService : EntityAndRevisionViewDataServiceBase<SystemContextRuleDialogData, SystemContextRule, SystemContextRuleRevision>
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
		protected override void CopyFromEntity(RiaSession session, SystemContextRuleDialogData resultViewData, object parentEntity, SystemContextRule sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The depth passed on to linked view data never goes below zero; a depth of 3 gives 2,
			// while 0 and 1 both give 0.
			var newDepth = Math.Max(0, depth - 1);
			// Stays null, so the DialogSettings override at the end of the method never runs.
			object customData = null;
			var databaseUser = SessionExtension.GetDatabaseUser(session);
			// Settings are loaded per database user and per view data type before any entity
			// check, so a new dialog gets them too.
			resultViewData.DialogSettings = Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils.SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());

			if (sourceEntity != null)
			{
				// Grandchild counts are only requested when exactly one level is fetched; the
				// result is not kept here.
				if (depth == 1)
				{
					EntityId idForSourceEntity = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, idForSourceEntity);
				}

				resultViewData.Description = sourceEntity.Description;
				resultViewData.ExternalUri = sourceEntity.ExternalUri;
				resultViewData.IsNotWithinContext = sourceEntity.IsNotWithinContext;
				resultViewData.Name = sourceEntity.Instance.Name;
				// Element and history view get the full depth rather than newDepth, because they
				// read the same instance as this rule.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, entityType, depth, filter);

				// Parent takes precedence; ParentAsPattern is used only when no package parent is
				// set, and with neither the owner stays unset.
				if (sourceEntity.Parent != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			}
			else
			{
				// With no source entity, a new dialog is being prepared and its owner is the given
				// parent, if any.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				// Initialised from the parent so the element part of a new dialog starts with
				// values for that parent.
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
				resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.InitViewData<ElementDialogHistoryViewData>(session, parentEntity, entityType, depth, filter);
			}

			if (customData != null)
			{
				resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, customData, newDepth, filter);
			}
		}

		/// <summary>
		/// Copies the values of the given sourceViewData to the targetEntity.
		/// </summary>
		/// <param name="session">Session.</param>
		/// <param name="targetEntity">The target entity, is filled with the values of the given view data.</param>
		/// <param name="sourceViewData">The source view data, contains the updated values.</param>
		protected override void CopyToEntity(RiaSession session, SystemContextRule targetEntity, SystemContextRuleDialogData sourceViewData)
		{
			// Dialog settings are written back first, independently of the entity values that
			// follow.
			Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils.SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

			targetEntity.Description = sourceViewData.Description;
			targetEntity.ExternalUri = sourceViewData.ExternalUri;
			targetEntity.IsNotWithinContext = sourceViewData.IsNotWithinContext;
			// The name lives on the wrapped instance, not on the rule itself.
			targetEntity.Instance.Name = sourceViewData.Name;

			// A missing Element leaves the instance state as it was instead of clearing it.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}

			// Saves after all fields and the instance state are applied, so the rule is stored in
			// one step.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates a rule under a package, a pattern or an element; any other parent gives null,
		/// and a null parent throws in the wrapper check.
		/// </summary>
		protected override SystemContextRule CreateEntity(RiaSession session, object parentEntity)
		{
			SystemContextRule newEntity = null;

			// Package is checked before Pattern and IElement, so a parent matching more than one
			// kind is treated as a package.
			if (parentEntity is IPackage)
			{
				var node = (IPackage)parentEntity;
				newEntity = new SystemContextRule(session) { Parent = node };
			}
			else if (parentEntity is Pattern)
			{
				var node = (Pattern)parentEntity;
				newEntity = new SystemContextRule(session) { ParentAsPattern = node };
			}
			else if (parentEntity is IElement)
			{
				var node = (IElement)parentEntity;
				newEntity = new SystemContextRule(session);
				newEntity.Instance.Parent = node;
			}

			// In case the parent entity is only a wrapper. This is e. g. the case for domain PropertyValue's.
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Unwraps and retries with the wrapped instance; the result is null if that
				// instance fits none of the kinds.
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
		protected override void CopyFromEntityRevision(RiaSession session, SystemContextRuleDialogData resultViewData, object parentEntity, SystemContextRuleRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Never below zero, e.g. depth 2 gives 1; used only by the unreachable settings
			// branch.
			var newDepth = Math.Max(0, depth - 1);
			object customData = null;

			// A revision has no owner to report, and a null revision leaves the view data
			// untouched.
			if (sourceEntity != null)
			{
				// Counts are requested only for a single-level fetch, as for the live entity.
				if (depth == 1)
				{
					EntityId idForSourceEntity = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, idForSourceEntity);
				}

				resultViewData.Description = sourceEntity.Description;
				resultViewData.ExternalUri = sourceEntity.ExternalUri;
				resultViewData.IsNotWithinContext = sourceEntity.IsNotWithinContext;
				resultViewData.Name = sourceEntity.Instance.Name;
				// Revision queries take no entity type, unlike the live entity queries.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, depth, filter);
				resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, depth, filter);
			}

			if (customData != null)
			{
				resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, customData, newDepth, filter);
			}
		}
	}
}
