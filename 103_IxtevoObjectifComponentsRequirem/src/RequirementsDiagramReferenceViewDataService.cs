/*
 * Maps RequirementsDiagramReference entities to and from RequirementsDiagramReferenceViewData and
 * lists them as extra children of a package view. CreateEntity attaches a new reference to an
 * IPackage, an IElement or a wrapped instance. CopyToEntity resolves the owner package, diagram
 * and stereotype from the view data ids and saves; CopyFromEntity turns them back into ids and
 * names. LoadExtendingEntities yields a package's diagram references, each paired with the view
 * data type used to show them.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

	public class RequirementsDiagramReferenceViewDataService
		:
		EntityViewDataServiceBase<RequirementsDiagramReferenceViewData, RequirementsDiagramReference>
	{
		/// <summary>
		/// Copy Entity to ViewData
		/// </summary>
		/// <param name="session">Session</param>
		/// <param name="resultViewData">Target View Data</param>
		/// <param name="parentEntity">Parent Domain Entity, Not Null for New Entity</param>
		/// <param name="sourceEntity">Source Domain Entity, Null for New Entity</param>
		/// <param name="entityType">Source Entity Type to be Used if <paramref name="sourceEntity"/> is Null</param>
		/// <param name="depth">Collecting Sub Entity Depth</param>
		/// <param name="filter">Filter Used for Query</param>
		protected override void CopyFromEntity(
			RiaSession session,
			RequirementsDiagramReferenceViewData resultViewData,
			object parentEntity,
			RequirementsDiagramReference sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				// Stereotype id and name are left unset when the reference has no stereotype, like
				// the hierarchy above.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.RequirementsDiagram != null)
				{
					resultViewData.RequirementsDiagramId = session.GetEntityId(sourceEntity.RequirementsDiagram);
					// The name shown is the referenced diagram's name, not the reference's own,
					// and it stays unset when no diagram is linked.
					resultViewData.Name = sourceEntity.RequirementsDiagram.Instance.Name;
				}
				if (sourceEntity.ParentPackage != null)
				{
					// An existing reference is owned by its parent package; a new one
					// (sourceEntity null) takes its owner from parentEntity.
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentPackage);
				}	
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}			
		}
	
		/// <summary>
		/// Copy ViewData to Entity
		/// </summary>
		/// <param name="session">Session</param>
		/// <param name="targetEntity">Target Domain Entity</param>
		/// <param name="sourceViewData">Source View Data</param>
		protected override void CopyToEntity(
			RiaSession session,
			RequirementsDiagramReference targetEntity,
			RequirementsDiagramReferenceViewData sourceViewData)
		{
			// The owner id is resolved as a package. ClientPackage is only filled while still
			// empty, so an existing client package is not replaced.
			var parentPackage = session.QueryEntity<IPackage>(sourceViewData.OwnerEntityId);
			if ((targetEntity.ClientPackage == null) && (parentPackage != null))
			{
				targetEntity.ClientPackage = parentPackage;
			}

			if (sourceViewData.StereoTypeId == null)
			{
				// A missing stereotype id falls back to the global stereotype named
				// RequirementsDiagramReference. It is written back into the view data so that the
				// QueryEntity call below uses it.
				sourceViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("RequirementsDiagramReference"));
			}
			if (targetEntity.Name == null)
			{
				targetEntity.Name = string.Empty;
			}
			
			// Diagram and stereotype are reassigned from the view data ids on every save.
			targetEntity.RequirementsDiagram =
				session.QueryEntity<RequirementsDiagram>(sourceViewData.RequirementsDiagramId);
			targetEntity.Instance.StereoType =
				session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Create New Entity
		/// </summary>
		/// <param name="session">Session</param>
		/// <param name="parentEntity">Parent Domain Entity</param>
		/// <returns>New Entity</returns>
		protected override RequirementsDiagramReference CreateEntity(
			RiaSession session,
			object parentEntity)
		{
			RequirementsDiagramReference result = null;

			// IPackage is tested before IElement, so a package parent sets ParentPackage. A
			// wrapper is unwrapped and passed back through this method, and any other parent
			// yields null.
			if (parentEntity is IPackage)
			{
				var parent = (IPackage)parentEntity;

				result = new RequirementsDiagramReference(session);
				result.ParentPackage = parent;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;

				result = new RequirementsDiagramReference(session);
				result.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}

		/// <summary>
		/// Hides the base method. As an iterator, its tests run only when the result is enumerated.
		/// The sequence is empty unless three things all match: the parent view data type's full
		/// name, the extension point AdditionalChildren, and an IPackage parent.
		/// </summary>
		public static new IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(
			RiaSession session,
			Type parentViewDataType,
			string extensionPointName,
			object parentEntity,
			IEnumerable<Filter> filter)
		{
			if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData") && (extensionPointName == "AdditionalChildren") && parentEntity is IPackage)
			{
				// The package's child diagram references are passed to GetItems with the property
				// name and the filter. Each item returned is paired with
				// RequirementsDiagramReferenceViewData.
				foreach (var item in GetItems<RequirementsDiagramReference>(
						session,
						((IPackage)parentEntity).GetChildRequirementsDiagramReferences(session),
						 "ChildRequirementsDiagramReferences", filter))
				{
					yield return new KeyValuePair<object, Type>(item, typeof(RequirementsDiagramReferenceViewData));
				}
			}
		}
	}
}
