using System;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel.Design;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
	/// <summary>
	/// Handles entities and view datas of%nSystemSpecificationViewData.
  /// </summary>
  public class SystemSpecificationViewDataService : EntityViewDataServiceBase<SystemSpecificationViewData, Specification>
	{
		/// <summary>
		/// Copies the view data's properties from the source entity.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="resultViewData">The result view data.</param>
		/// <param name="parentEntity">The parent entity.</param>
		/// <param name="sourceEntity">The source entity.</param>
		/// <param name="entityType">The type of the source entity if known; otherwise equal to the type of the source entity.</param>
		/// <param name="depth">The view data graph depth that is to be prepared for the target view data.</param>
		/// <param name="filter">An optional entity filter. Null if no filter is to be applied.</param>
//custom-code-start: SystemSpecificationViewDataService, CopyFromEntityMethod
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
		protected override void CopyFromEntity(RiaSession session, SystemSpecificationViewData resultViewData, Object parentEntity, Specification sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// childDepth is computed but never used; the child queries below receive the full
			// depth.
			int childDepth = Math.Max(0, depth - 1);
			// GetStereoTypeHierarchy is called on StereoType without a null check, unlike
			// Instance.StereoType further down.
			if (sourceEntity != null)
			{
//custom-code-t-start: SpecificationViewDataService CopyFromEntity, Method-A.GetAttribute for mapping entity property to string
						resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
//custom-code-t-end: SpecificationViewDataService CopyFromEntity, Method-A.GetAttribute for mapping entity property to string
			}
			if (sourceEntity != null)
			{
				GrandChildCounts cache = null;
				// Grandchild counts are loaded only at depth 1 and handed to the SpecHierarchies
				// query. At any other depth cache stays null and is passed as null.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					cache = GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// The items are resolved through GetItems with the property name "SpecHierarchies"
				// and the filter before they are turned into view data, so the filter applies to
				// them.
				var specHierarchiesSourceEntities = GetItems(session, sourceEntity.SpecHierarchies, "SpecHierarchies", filter);
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				resultViewData.SpecHierarchies = ViewDataServiceFactory.QueryViewDataCollection<SystemSpecHierarchyViewData>(session, specHierarchiesSourceEntities, depth, filter, cache);
				// An existing specification takes its owner from its Package. The return skips the
				// parentEntity fallback, so a non-null parentEntity cannot overwrite that owner.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				return;
			}
			if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			// A new specification gets an initialised state view built from parentEntity instead
			// of a queried one, so CurrentElementStateView is set on this path as well.
			resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
		}

		/// <summary>
		/// Copies the view data's properties to the target entity.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="targetEntity">The target entity.</param>
		/// <param name="sourceViewData">The source view data.</param>
		protected override void CopyToEntity(RiaSession session, Specification targetEntity, SystemSpecificationViewData sourceViewData)
		{
			targetEntity.Instance.Name = sourceViewData.Name;
			// A StereoTypeId in the view data is resolved again on every save, so the stereotype
			// stored is whatever that id points to at the time of the save.
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			// The specification is saved before its owned hierarchies are synchronised against it
			// below.
			session.SaveOrUpdate(targetEntity);
			ViewDataServiceFactory.SaveOwnedEntityList<SpecHierarchy, SystemSpecHierarchyViewData>
				(session, targetEntity, targetEntity.SpecHierarchies, sourceViewData.SpecHierarchies);
		}

		/// <summary>
		/// Creates the result view data's underlying domain entity if it would otherwise be null.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="parentEntity">The parent entity if known; otherwise null.</param>
		/// <returns>Returns the created domain entity.</returns>
		protected override Specification CreateEntity(RiaSession session, Object parentEntity)
		{
			Specification resultEntity = null;
			// Checks run in order: IPackage, then IElement, then a wrapper that is unwrapped and
			// passed back in. Any other parent type, or a null parentEntity, returns null.
			if (parentEntity is IPackage)
			{
				IPackage owner = (IPackage)parentEntity;
				resultEntity = new Specification(session);
				resultEntity.Package = owner;
			}
			else if (parentEntity is IElement)
			{
				IElement owner = (IElement)parentEntity;
				resultEntity = new Specification(session);
				resultEntity.Instance.Parent = owner;
			}
			else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return resultEntity;
		}

		/// <summary>
		/// Called when any additional children are searched for extending view data services.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="parentViewDataType">The parent view data type.</param>
		/// <param name="extensionPointName">Name of the additional child extension point.</param>
		/// <param name="parentEntity">The parent entity.</param>
		/// <param name="filter">An optional entity filter. Null if no filter is to be applied.</param>
		public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, String extensionPointName, Object parentEntity, IEnumerable<Filter> filter)
		{
			// Specifications are added only under the "AdditionalChildren" point of a
			// SystemPackageViewData whose entity is an IPackage. The type is matched by its full
			// name string, so renaming or moving that class would stop the match without a build
			// error. For any other request nothing is returned.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData"
				&& extensionPointName == "AdditionalChildren"
				&& parentEntity is IPackage)
			{
				// The package's specifications go through GetItems with the filter, and each is
				// returned paired with SystemSpecificationViewData as the view data type to build
				// for it.
				foreach (var view in EntityViewDataServiceBase<SystemSpecificationViewData, Specification>.GetItems(session, ((IPackage)parentEntity).GetSpecifications(session), "Specifications", filter))
				{
					yield return new KeyValuePair<Object, Type>(view, typeof(SystemSpecificationViewData));
				}
			}
		}
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
//custom-code-end: SystemSpecificationViewDataService, CopyFromEntityMethod
	}
}
