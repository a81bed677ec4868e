/*
 * Converts a user's recently imported XMI file setting to view data and back. CopyFromEntity
 * copies the path and the owning user's entity id, falling back to the parent's id when there is
 * no setting. CopyToEntity writes only the path back and saves. CreateEntity builds a new setting
 * bound to the session and attaches it to a User, or through its Instance to an element parent. It
 * unwraps domain entity wrappers by recursion.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	public class RecentlyImportedXmiFileSettingViewDataService : EntityViewDataServiceBase<RecentlyImportedXmiFileSettingViewData, RecentlyImportedXmiFileSetting>
	{
		protected override void CopyFromEntity(RiaSession session, RecentlyImportedXmiFileSettingViewData resultViewData, object parentEntity, RecentlyImportedXmiFileSetting sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if(sourceEntity != null)
			{
				resultViewData.Path = sourceEntity.Path;
				// A setting without a user leaves OwnerEntityId unset.
				if(sourceEntity.User != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.User);
				}
			}
			else if(parentEntity != null)
			{
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}
		}
		
		/// <summary>
		/// Only Path flows back; the OwnerEntityId in the view data is ignored, so ownership stays
		/// as set at creation.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, RecentlyImportedXmiFileSetting targetEntity, RecentlyImportedXmiFileSettingViewData sourceViewData)
		{
			targetEntity.Path = sourceViewData.Path;
			session.SaveOrUpdate(targetEntity);
		}
		/// <summary>
		/// Returns null for a parent that matches no case; a null parent throws at
		/// parentEntity.GetType().
		/// </summary>
		protected override RecentlyImportedXmiFileSetting CreateEntity(RiaSession session, object parentEntity)
		{
			RecentlyImportedXmiFileSetting resultEntity = null;

			if(parentEntity is User)
			{
				User parentUserEntity = (User)parentEntity;
				// Unlike Project, this entity's constructor takes the session.
				resultEntity = new RecentlyImportedXmiFileSetting(session);
				resultEntity.User = parentUserEntity;
			}
			else if(parentEntity is IElement)
			{
				IElement parentEntityAsElement = (IElement)parentEntity;
				resultEntity = new RecentlyImportedXmiFileSetting(session);
				// For an element parent, the link is set on the Instance's Parent rather than by
				// adding to owned elements.
				resultEntity.Instance.Parent = parentEntityAsElement;
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Recurses on the wrapped instance until it reaches a User or an IElement, or
				// returns null.
				resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return resultEntity;
		}
	}
}
