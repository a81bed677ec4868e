/*
 * Maps a StandardPortUsesRelationship to and from the dialog data that edits it, and creates new
 * relationships under a parent. Every read first loads the current database user's tab position
 * settings for this dialog type, even when no source entity is given. Every write stores the
 * dialog's settings back before copying fields. Reading copies the name, the description and a
 * nested Element view, and takes OwnerEntityId from the parent standard port. Writing copies the
 * name and description, updates the Instance from any Element view, then saves the relationship.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices {
    public class StandardPortUsesDialogDataService : EntityViewDataServiceBase<StandardPortUsesDialogData, StandardPortUsesRelationship> {
        ///<summary>
		///Sets attribute values in ViewData from entity + init other ViewData instances
		///</summary>
		protected override void CopyFromEntity(RiaSession session, StandardPortUsesDialogData resultViewData, object parentEntity, StandardPortUsesRelationship sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
			
			var childDepth = Math.Max(0, depth - 1);
            // Tab settings are per user and keyed by the dialog's runtime type. They are loaded
            // before the null check, so a dialog for a new relationship gets them too.
            Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser currentUser = session.GetDatabaseUser();
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, currentUser, resultViewData.GetType());
			// content start OnCopyFromStandardPortUsesRelationshipToStandardPortUsesDialogData.189EE9DC-512B-475A-B1C9-1CA012599420
			if (sourceEntity != null) {
				// Grand-child counts are looked up only at the top level (depth 1), keyed by the
				// relationship's id.
				if (depth == 1) {
					var mainEntityId = EntityService.GetEntityId(session, sourceEntity);
					var grandChildCounts = base.GetGrandChildCounts(session, mainEntityId);
				}
                resultViewData.Name = sourceEntity.Instance.Name;
            resultViewData.Description = sourceEntity.Description;
            // The Element view is queried from the wrapped Instance at the same depth and filter.
            resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				// The owner is the parent standard port; a relationship without one leaves
				// OwnerEntityId unset.
				if(sourceEntity.ParentStandardPort != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentStandardPort);
					return;
				}
			}
			else {
				// For a new relationship, the owner id and a freshly initialised Element view come
				// from parentEntity.
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
			// content end
		}
		
		///<summary>
		///Sets attribute values of entity from ViewData + sets relation to other entities
		///</summary>
		protected override void CopyToEntity(RiaSession session, StandardPortUsesRelationship targetEntity, StandardPortUsesDialogData sourceViewData) {
		
            // Settings are saved before the entity fields, keyed by the dialog data's runtime type
            // to match how they were loaded.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
			// content start OnCopyFromStandardPortUsesDialogDataToStandardPortUsesRelationship.DAD3FF64-A8BA-413B-A033-87DD573FF988
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Description = sourceViewData.Description;
            // A missing Element view leaves the Instance's element data unchanged.
            if (sourceViewData.Element != null) {
            ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
			// The relationship is persisted only after its name, description and element data are
			// applied.
			session.SaveOrUpdate(targetEntity);
			// content end
		}
		
		protected override StandardPortUsesRelationship CreateEntity(RiaSession session, object parentEntity) {
		
			StandardPortUsesRelationship newEntity = null;
			// content start OnCreateStandardPortUsesDialogDataService.64D91F04-A000-4097-9F14-CA820C6325FF
			if(parentEntity is StandardPort) {
				// The first matching case wins. A StandardPort parent becomes ParentStandardPort,
				// any other IElement becomes the Instance's parent, and a parent matching nothing
				// leaves the result null.
				var parent = (StandardPort)parentEntity;
				newEntity = new StandardPortUsesRelationship(session);
				newEntity.ParentStandardPort = parent;
			}
			else if(parentEntity is IElement) {
				var parent = (IElement)parentEntity;
				newEntity = new StandardPortUsesRelationship(session);
				newEntity.Instance.Parent = parent;
			}
            else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                // A wrapper is unwrapped, and the same checks rerun on its inner instance.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
			// content end
			return newEntity;
		}
    }
}
