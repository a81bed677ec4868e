/*
 * Maps a directory product entity to comparison view data and creates new directory products under
 * a parent of one of several kinds. CopyFromEntity fills the name, stereotype, current state and
 * owner id. It also fills the nested file and directory collections through the view data service
 * factory, using the same depth and filter, which routes them to the compare file service and back
 * to this one. CopyToEntity copies no view data fields and only saves the entity through the
 * session.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;
using System.Collections;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
	public class CompareDirectoryViewDataService : EntityViewDataServiceBase<CompareDirectoryViewData, DirectoryProduct>
	{
		/// <summary>
		/// When sourceEntity is null, as for a new item, only the owner id is set, taken from
		/// parentEntity. The stereotype hierarchy is set from the global DirectoryProduct
		/// stereotype in every case, whatever the entity is.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, CompareDirectoryViewData resultViewData, object parentEntity, DirectoryProduct sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			IEnumerable<FileProduct> subFiles = new List<FileProduct>();
			IEnumerable<DirectoryProduct> subDirectories = new List<DirectoryProduct>();
			resultViewData.StereoTypeHierarchy = session.GetGlobalStereoTypeByType(typeof(DirectoryProduct)).GetStereoTypeHierarchy(session);
			
			if (sourceEntity != null)
			{
				// Grandchild counts are requested only for the top-level directory of the query,
				// which is the call with depth 1.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Name;

				// StereoType, CurrentState and Owner are optional; when one is null, its view data
				// fields are left unset.
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeIcon = sourceEntity.StereoType.Icon;
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}

				if (sourceEntity.CurrentState != null)
				{
					resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
					resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
					resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
				}

				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			// depth and filter are passed on unchanged to both nested collections.
			resultViewData.SubFiles = ViewDataServiceFactory.QueryViewDataCollection<CompareFileViewData>(session, subFiles, depth, filter);
			resultViewData.SubDirectories = ViewDataServiceFactory.QueryViewDataCollection<CompareDirectoryViewData>(session, subDirectories, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, DirectoryProduct targetEntity, CompareDirectoryViewData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}

		protected override DirectoryProduct CreateEntity(RiaSession session, object parentEntity)
		{
			DirectoryProduct entity = null;
			// Branches are tried in this order, so a parent that is both an IPackage and another
			// listed type is attached as a package. A parent of no listed kind yields a null
			// entity.
			if (parentEntity is IPackage package)        //Parent is a package
			{
				entity = new DirectoryProduct();
				entity.ParentAsPackage = package;
			}
			else if (parentEntity is DirectoryProduct directoryProductParent) //Parent is an directory product
			{
				entity = new DirectoryProduct();
				entity.ParentDirectoryProduct = directoryProductParent;
			}
			else if (parentEntity is Pattern pattern) //Parent is a pattern
			{
				entity = new DirectoryProduct();
				entity.ParentAsPattern = pattern;
			}
			else if (parentEntity is Extension extension) // Parent is an Extension
			{
				entity = new DirectoryProduct();
				entity.Extension = extension;
			}
			else if (parentEntity is IElement element) // Parent is an element
			{
				entity = new DirectoryProduct();
				// For an element parent, the link is made by adding the new directory to the
				// element's owned elements rather than by setting a parent property.
				element.AddItemToOwnedElements(entity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the method recurses on the wrapped instance, so the
				// same branch order decides how the new directory is attached.
				entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}

			return entity;
		}
	}
}
