/*
 * Maps a FlowProperty to and from FlowPropertyDialogData, and also fills that view data from a
 * FlowPropertyRevision. CopyFromEntity copies direction flags, name, description, type and the
 * nested ElementViewData and picks an owner id. CopyToEntity writes them back, resolves the type
 * by id and saves. CreateEntity builds a new property under a FlowSpecification, a Block or
 * another element. CopyFromEntityRevision fills the same fields from a revision but sets no owner
 * id and no dialog settings.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class FlowPropertyDialogDataService : EntityAndRevisionViewDataServiceBase<FlowPropertyDialogData, FlowProperty, FlowPropertyRevision>
	{
		protected override void CopyFromEntity(RiaSession session, FlowPropertyDialogData resultViewData, object parentEntity, FlowProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Nested depth is one level less, clamped at zero.
			int depth_m1 = Math.Max(0, depth - 1);
			object ownerEntity = null;
			// A FlowSpecificationNode parent is replaced by its FlowSpecification, so a new
			// property is owned by the specification, not by the diagram node.
			if (parentEntity is FlowSpecificationNode)
			{
				parentEntity = ((FlowSpecificationNode)parentEntity).FlowSpecification;
			}
			DatabaseUser databaseUser = session.GetDatabaseUser();
			// Dialog settings are looked up by the session's database user and the concrete view
			// data type.
			resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());
			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GrandChildCounts grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.In = sourceEntity.In;
				resultViewData.Out = sourceEntity.Out;
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Description = sourceEntity.Description;
				// TypeId and TypeName stay unset for an untyped property, which CopyToEntity
				// treats as clearing the type.
				if (sourceEntity.Type != null)
				{
					resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
					resultViewData.TypeName = sourceEntity.Type.Name;
				}
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				// FlowSpecification takes precedence over Block as owner, and a property with
				// neither gets no OwnerEntityId.
				if (sourceEntity.FlowSpecification != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.FlowSpecification);
				}
				else if (sourceEntity.Block != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
				}
			}
			else
			{
				// For a new property, the owner is the parent, possibly mapped above, and Element
				// is initialised rather than queried.
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
			if (ownerEntity != null)
			{
				resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, ownerEntity, depth_m1, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, FlowProperty targetEntity, FlowPropertyDialogData sourceViewData)
		{
			// A null name becomes an empty string before it reaches Instance.Name.
			if (sourceViewData.Name == null)
			{
				sourceViewData.Name = "";
			}
			// The stereotype is reset to the global FlowProperty stereotype on each save.
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(FlowProperty));
			
			SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
			
			targetEntity.In = sourceViewData.In;
			targetEntity.Out = sourceViewData.Out;
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Description = sourceViewData.Description;

			// A null TypeId clears the type, and an id that differs ignoring version rebinds it to
			// the queried element. An id that is == the current one renames and saves the existing
			// type. An id equal only ignoring version throws MultiUserException with
			// ElementLockByAnotherUser.
			EntityId typeId = targetEntity.Type == null ? null : EntityService.GetEntityId(session, targetEntity.Type);
			if (sourceViewData.TypeId == null)
			{
				targetEntity.Type = null;
			}
			else if (!sourceViewData.TypeId.EqualsIgnoreVersion(typeId))
			{
				targetEntity.Type = EntityService.QueryEntity<IElement>(session, sourceViewData.TypeId);
			}
			else if (typeId == sourceViewData.TypeId)
			{
				targetEntity.Type.Name = sourceViewData.TypeName;
				session.SaveOrUpdate(targetEntity.Type);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.ElementLockByAnotherUser);
			}
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}
			// The property is saved after its type and Element updates.
			session.SaveOrUpdate(targetEntity);
		}

		protected override FlowProperty CreateEntity(RiaSession session, object parentEntity)
		{
			FlowProperty entity = null;
			// FlowSpecification and Block are tested before IElement so they set their dedicated
			// links. Other elements only set Instance.Parent.
			if (parentEntity is FlowSpecification)
			{
				FlowSpecification parentEntity_m = (FlowSpecification)parentEntity;
				entity = new FlowProperty(session);
				entity.FlowSpecification = parentEntity_m;
			}
			else if (parentEntity is Block)
			{
				Block parentEntity_m = (Block)parentEntity;
				entity = new FlowProperty(session);
				entity.Block = parentEntity_m;
			}
			else if (parentEntity is IElement)
			{
				IElement parentEntity_m = (IElement)parentEntity;
				entity = new FlowProperty(session);
				entity.Instance.Parent = parentEntity_m;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper parent is unwrapped and the call recurses on its instance, and a
				// parent matching no branch returns null.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}

		/// <summary>
		/// Revision counterpart of CopyFromEntity: it does no parent mapping and sets no dialog
		/// settings and no owner id. For a null revision, the view data is left as it came in.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, FlowPropertyDialogData resultViewData, object parentEntity, FlowPropertyRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int depth_m1 = Math.Max(0, depth - 1);
			object ownerEntity = null;
			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GrandChildCounts grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.In = sourceEntity.In;
				resultViewData.Out = sourceEntity.Out;
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Description = sourceEntity.Description;
				if (sourceEntity.Type != null)
				{
					resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
					resultViewData.TypeName = sourceEntity.Type.Name;
				}
				// Unlike the entity path, ElementViewData is queried from the revision's Instance
				// without an entity type argument.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, depth, filter);
			}
			if (ownerEntity != null)
			{
				resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, ownerEntity, depth_m1, filter);
			}
		}
	}
}
