/*
 * Maps a file product entity to comparison view data and creates new file products under a
 * directory, pattern or element parent. The view data carries the name, checksum, extension,
 * modification date, stereotype, state and owner, plus checkout lock details. Those details
 * include whether the file is checked out by the database user of the current session.
 * CopyToEntity copies no fields from the view data and only saves the target entity.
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

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
	using System.Collections;

	public class CompareFileViewDataService : EntityViewDataServiceBase<CompareFileViewData, FileProduct>
	{
		protected override void CopyFromEntity(RiaSession session, CompareFileViewData resultViewData, object parentEntity, FileProduct sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// This is set before any null check, so view data for a new file also carries the
			// FileProduct stereotype hierarchy.
			resultViewData.StereoTypeHierarchy = session.GetGlobalStereoTypeByType(typeof(FileProduct)).GetStereoTypeHierarchy(session);

			if (sourceEntity != null && sourceEntity.CheckOutUser != null)
			{
				// The display text falls back to the login in angle brackets when FullName is
				// null: login "abc" with no full name gives "<abc>". IsLockedByCurrentUser is
				// false when the session has no database user.
				DatabaseUser user = session.GetDatabaseUserOrDefault();
				resultViewData.LockedByUser = sourceEntity.CheckOutUser.FullName ?? $"<{sourceEntity.CheckOutUser.Login}>";
				resultViewData.IsLockedByCurrentUser = user != null && user == sourceEntity.CheckOutUser;
			}
			if (sourceEntity != null)
			{
				resultViewData.FileModificationDate = sourceEntity.FileModificationDate;
				resultViewData.Checksum = sourceEntity.Checksum;
				resultViewData.FileExtension = sourceEntity.FileExtension;
				resultViewData.Name = sourceEntity.Name;
				// The raw checkout user fields are copied separately from the display text above,
				// so FullName stays null here when it is null on the user.
				if (sourceEntity.CheckOutUser != null)
				{
					resultViewData.CheckOutUserFullName = sourceEntity.CheckOutUser.FullName;
					resultViewData.CheckOutUserId = EntityService.GetEntityId(session, sourceEntity.CheckOutUser);
					resultViewData.CheckOutUserLogin = sourceEntity.CheckOutUser.Login;
				}
				// StereoType, CurrentState and Owner are optional; when one is null, its view data
				// fields stay unset.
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
				// For a new file with no entity yet, the owner id comes from the parent it will be
				// created under.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
			
		protected override void CopyToEntity(RiaSession session, FileProduct targetEntity, CompareFileViewData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}
		
		protected override FileProduct CreateEntity(RiaSession session, object parentEntity)
		{
			FileProduct entity = null;
			// Unlike the directory service, there are no package or extension branches here. A
			// parent of no listed kind yields a null entity.
			if (parentEntity is DirectoryProduct directoryProductParent) //Parent is an directory product
			{
				entity = new FileProduct();
				entity.ParentDirectoryProduct = directoryProductParent;
			}
			else if (parentEntity is Pattern pattern) //Parent is a pattern
			{
				entity = new FileProduct();
				entity.ParentAsPattern = pattern;
			}
			else if (parentEntity is IElement element) // Parent is an element
			{
				entity = new FileProduct();
				element.AddItemToOwnedElements(entity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the method recurses on the wrapped instance, so the
				// same branch order applies to it.
				entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}

			return entity;
		}
	}
}
