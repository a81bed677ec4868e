namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
	using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Contains methods for reading, writing and copying view data objects of type SystemContextRuleViewData.
	/// </summary>
	public class SystemContextRuleViewDataService : EntityViewDataServiceBase<SystemContextRuleViewData, SystemContextRule>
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
		protected override void CopyFromEntity(RiaSession session, SystemContextRuleViewData resultViewData, object parentEntity, SystemContextRule sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The stereotype hierarchy is filled only when a stereotype is set; otherwise it stays
			// unset.
			if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				// Parent wins over ParentAsPattern; with neither, the owner stays unset.
				if (sourceEntity.Parent != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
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
		/// Copies the values of the given sourceViewData to the targetEntity.
		/// </summary>
		/// <param name="session">Session.</param>
		/// <param name="targetEntity">The target entity, is filled with the values of the given view data.</param>
		/// <param name="sourceViewData">The source view data, contains the updated values.</param>
		protected override void CopyToEntity(RiaSession session, SystemContextRule targetEntity, SystemContextRuleViewData sourceViewData)
		{
			targetEntity.Instance.Name = sourceViewData.Name;
			// The stereotype is always overwritten, so a view data without a StereoTypeId sets
			// whatever the query returns for that id.
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Same parent rules as the dialog service: package, then pattern, then element, then a
		/// wrapper is unwrapped; other parents give null.
		/// </summary>
		protected override SystemContextRule CreateEntity(RiaSession session, object parentEntity)
		{
			SystemContextRule newEntity = null;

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
				// Recursion ends once the unwrapped instance is a package, pattern or element, or
				// matches nothing.
				newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return newEntity;
		}

		/// <summary>
		/// Loads view data objects for entities related over OpenGenerics extension points. 
		/// The extensions are returned as a collection of key-value pairs of the form (Entity, Type), 
		/// where Type represents the ViewData type. The actual delegation of the GetItems call to other 
		/// ViewDataServices is done in ServiceProxies.
		/// </summary>
		/// <param name="session">Session.</param>
		/// <param name="parentViewDataType">The view data type of the parent view data.</param>
		/// <param name="extensionPointName">The name of the extension point which is requested.</param>
		/// <param name="parentEntity">The parent entity.</param>
		/// <param name="filter">Filter.</param>
		/// <returns>Please see method summary.</returns>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// SystemCTXRule extension points
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
			{
				// Rules under a system package are offered as extra tree children, each shown with
				// SystemContextRuleViewData.
				foreach (var item in GetItems(session, ((IPackage)parentEntity).GetSystemContextRules(session), "SystemContextRules", filter))
				{
					yield return new KeyValuePair<object, Type>(item, typeof(SystemContextRuleViewData));
				}
			}

			// PatternSystemContextRule Extension point
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
			{
				// The same applies to rules owned by a pattern, which use a separate collection
				// name.
				foreach (var item in GetItems(session, ((Pattern)parentEntity).GetPatternSystemContextRules(session), "PatternSystemContextRules", filter))
				{
					yield return new KeyValuePair<object, Type>(item, typeof(SystemContextRuleViewData));
				}
			}
		}
	}
}
