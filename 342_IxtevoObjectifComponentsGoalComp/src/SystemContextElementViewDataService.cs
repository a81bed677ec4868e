/*
 * Maps a system context element into tree view data holding the name, the stereotype and its
 * hierarchy, and the owner id, and writes the name and stereotype back. CreateEntity attaches new
 * elements under a package, pattern or element parent. The static LoadExtendingEntities hook
 * supplies system context elements as extra children when system package or pattern view data ask
 * for the "AdditionalChildren" extension point.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class SystemContextElementViewDataService : EntityViewDataServiceBase<SystemContextElementViewData, SystemContextElement>
	{
		protected override void CopyFromEntity(RiaSession session, SystemContextElementViewData resultViewData, object parentEntity, SystemContextElement sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The stereotype hierarchy is computed only when both the element and its stereotype
			// exist.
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
				// The early returns make a package owner take precedence over a pattern owner.
				if (sourceEntity.Parent != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
					return;
				}
				if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
					return;
				}
			}
			else if (parentEntity != null)
			{
				// For a new element the owner is taken from parentEntity.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Only the name and the stereotype are written back; each save re-resolves the stereotype
		/// from its id.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, SystemContextElement targetEntity, SystemContextElementViewData sourceViewData)
		{
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// The dispatch order is package, pattern, element, then wrapper recursion; an unmatched
		/// parent yields null.
		/// </summary>
		protected override SystemContextElement CreateEntity(RiaSession session, object parentEntity)
		{
			SystemContextElement result = null;

			if (parentEntity is IPackage)
			{
				var parentPackage = (IPackage)parentEntity;
				result = new SystemContextElement(session);
				result.Parent = parentPackage;
			}
			else if (parentEntity is Pattern)
			{
				var parentPattern = (Pattern)parentEntity;
				result = new SystemContextElement(session);
				result.ParentAsPattern = parentPattern;
			}
			else if (parentEntity is IElement)
			{
				var parentElement = (IElement)parentEntity;
				result = new SystemContextElement(session);
				result.Instance.Parent = parentElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}

		/// <summary>
		/// This is an iterator, so nothing runs until the result is enumerated. Parent view data
		/// types are matched by their full name strings. For example, a package parent with
		/// SystemPackageViewData and "AdditionalChildren" yields each element returned by GetItems,
		/// paired with SystemContextElementViewData. Any other combination yields nothing.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
			{
				// GetItems is given the package's elements, a collection name and the caller's
				// filter.
				foreach (var objectToReturn in GetItems(session, ((IPackage)parentEntity).GetSystemContextElements(session), "SystemContextElements", filter))
				{
					yield return new KeyValuePair<object, System.Type>(objectToReturn, typeof(SystemContextElementViewData));
				}
			}
			// This check is a separate if rather than an else, so it is evaluated independently of
			// the package branch.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
			{
				foreach (var objectToReturn in GetItems(session, ((Pattern)parentEntity).GetPatternSystemContextElements(session), "PatternSystemContextElements", filter))
				{
					yield return new KeyValuePair<object, System.Type>(objectToReturn, typeof(SystemContextElementViewData));
				}
			}
		}
	}
}
