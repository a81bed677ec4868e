/*
 * Converts class diagrams and their revisions to and from PackageNodeClassDiagramViewData. The
 * read methods take the name and stereotype through the diagram's Instance, and the live path also
 * sets the owner from the package or pattern. CopyToEntity checks the version, then writes the
 * name and stereotype back. CreateEntity attaches a new diagram to a package, a pattern, an
 * element, or a wrapper's instance. LoadExtendingEntities supplies the diagrams of a package, or
 * of a package revision, for the AdditionalDiagrams extension point of package node view data.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using RiaServices = Ixtevo.RiaFramework.RiaServices;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
	#region Class PackageNodeClassDiagramViewDataService

	/// <summary>
	/// ViewData class service for PackageNodeClassDiagramViewData.
	/// </summary>
	public class PackageNodeClassDiagramViewDataService : EntityAndRevisionViewDataServiceBase<PackageNodeClassDiagramViewData, ClassDiagram, ClassDiagramRevision>
	{
		/// <summary>
		/// The stereotype hierarchy is read from sourceEntity.StereoType, while the stereotype id
		/// and name come from sourceEntity.Instance.StereoType.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, PackageNodeClassDiagramViewData resultViewData, object parentEntity, ClassDiagram sourceEntity, Type entityType, int depth, IEnumerable<RiaFilter.Filter> filter)
		{
			if ((sourceEntity != null) && (sourceEntity.StereoType != null))
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// The owner is the package when one is set, otherwise the pattern. With neither
				// set, OwnerEntityId is left unchanged.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, sourceEntity.Package);
				}
				else
				{
					if (sourceEntity.ParentAsPattern != null)
					{
						resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
					}
				}
			}
			else
			{
				// A null sourceEntity means there is no diagram to read, so only the owner id from
				// parentEntity is filled.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, parentEntity);
				}
			}


		}


		protected override void CopyToEntity(RiaSession session, ClassDiagram targetEntity, PackageNodeClassDiagramViewData sourceViewData)
		{
			// A version mismatch throws before Instance is touched.
			if (RiaServices.EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			targetEntity.Instance.Name = sourceViewData.Name;
			// The stereotype is always replaced by the lookup of StereoTypeId.
			targetEntity.Instance.StereoType = RiaServices.EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			// Only the diagram is passed to SaveOrUpdate; Instance is not saved separately here.
			session.SaveOrUpdate(targetEntity);
		}


		/// <summary>
		/// IPackage and Pattern are tested before IElement, so a parent matching several of these
		/// takes the first matching branch. An element parent is set on Instance.Parent rather than
		/// on the diagram. parentEntity must not be null, because the fallback calls GetType on it;
		/// an unmatched non-wrapper parent returns null.
		/// </summary>
		protected override ClassDiagram CreateEntity(RiaSession session, object parentEntity)
		{
			ClassDiagram result = null;
			if (parentEntity is IPackage)
			{
				IPackage parentPackage = (IPackage)(parentEntity);
				result = new ClassDiagram(session);
				result.Package = parentPackage;
			}
			else if (parentEntity is Pattern)
			{
				Pattern parentPattern = (Pattern)(parentEntity);
				result = new ClassDiagram(session);
				result.ParentAsPattern = parentPattern;
			}
			else if (parentEntity is IElement)
			{
				IElement parentElement = (IElement)(parentEntity);

				result = new ClassDiagram(session);
				result.Instance.Parent = parentElement;
			}
			else
			{
				if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
				{
					// A wrapper is unwrapped and the same rules are applied to its instance.
					result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
				}
			}
		
			return result;
		}
		/// <summary>
		/// The static new hides the base member of the same name. The method matches the parent
		/// view data type by its full name string, the extension point by name, and then the
		/// parent's runtime type; any other combination yields nothing. Results pair each entity
		/// with PackageNodeClassDiagramViewData. Because the method uses yield, no diagrams are
		/// fetched until the caller enumerates.
		/// </summary>
		public static new System.Collections.Generic.IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter)
		{
			// Case: Extends PackageNodePackageViewData - Parent is Package -> AdditionalDiagrams
			if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageNodePackageViewData") && (extensionPointName == "AdditionalDiagrams") && (parentEntity is IPackage))
			{
				foreach (object entity in GetItems(session, ((IPackage)(parentEntity)).GetClassDiagrams(session), "ClassDiagrams", filter))
				{
					yield return new KeyValuePair<object, Type>(entity, typeof(PackageNodeClassDiagramViewData));
				}
			}
			
			// Case: Extends PackageNodePackageViewData - case Parent is PackageRevision -> AdditionalDiagrams(Revision)
			if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageNodePackageViewData") && (extensionPointName == "AdditionalDiagrams") && (parentEntity is IPackageRevision))
			{
				// This is the same lookup for a package revision, used when a past state of the
				// package is shown.
				foreach (object entity in GetItems(session, ((IPackageRevision)(parentEntity)).GetClassDiagrams(session), "ClassDiagrams", filter))
				{
					yield return new KeyValuePair<object, Type>(entity, typeof(PackageNodeClassDiagramViewData));
				}
			}
			
		}


		/// <summary>
		/// This mirrors CopyFromEntity for revisions without setting any owner id; a null
		/// sourceEntity leaves the view data untouched.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, PackageNodeClassDiagramViewData resultViewData, object parentEntity, ClassDiagramRevision sourceEntity, int depth, IEnumerable<RiaFilter.Filter> filter)
		{
			if ((sourceEntity != null) && (sourceEntity.StereoType != null))
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				
				
				
			}
		}




		
		

	}
	#endregion
}
