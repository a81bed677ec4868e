/*
 * Maps extension commands between their entity and the cached view data in both directions, and
 * creates new ones under a project. Reading copies the display settings, the id and name of the
 * linked extension and stereotype, and the id of the owning project. Writing copies the settings
 * back and reloads the stereotype by its id. It then reconciles the extension link by comparing
 * ids, and raises a multi-user conflict when the ids match only with the version ignored. New
 * commands are created only for a project parent, either directly or behind a domain entity
 * wrapper.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
	public class CachedExtensionCommandViewDataService : EntityViewDataServiceBase<CachedExtensionCommandViewData, ExtensionCommand>
	{	

		/// <inheritdoc/>
		/// <remarks>
		/// This method is not generated anymore starting from OBJECTIF version 2.17.2.
		/// This service class shall be derived to add custom behavior.
		/// </remarks>
		protected override void CopyFromEntity(RiaSession session, CachedExtensionCommandViewData resultViewData, Object parentEntity, ExtensionCommand sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{

            if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				resultViewData.IsTopLevelCommandInContextMenu = sourceEntity.IsTopLevelCommandInContextMenu;
				resultViewData.ContextMenuGroupName = sourceEntity.ContextMenuGroupName;
				resultViewData.Icon = sourceEntity.Icon;
				resultViewData.Localizations = sourceEntity.Localizations;
				resultViewData.Weight = sourceEntity.Weight;

			    // Each reference is optional. When it is null, the matching id and name fields of
			    // the view data are left untouched.
			    if (sourceEntity.Extension != null)
				{
				    resultViewData.ExtensionEntityOrWrapperType = sourceEntity.Extension.EntityOrWrapperType;
				    resultViewData.ExtensionId = EntityService.GetEntityId(session, sourceEntity.Extension);
								resultViewData.ExtensionName = sourceEntity.Extension.Name;
						}
                if(sourceEntity.StereoType != null)
                { 
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.Project != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
				}
				
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <inheritdoc/>
		/// <remarks>
		/// This method is not generated anymore starting from OBJECTIF version 2.17.2.
		/// This service class shall be derived to add custom behavior.
		/// </remarks>
		protected override void CopyToEntity(RiaSession session, ExtensionCommand targetEntity, CachedExtensionCommandViewData sourceViewData)
		{
			
			targetEntity.Name = sourceViewData.Name;
			targetEntity.IsTopLevelCommandInContextMenu = sourceViewData.IsTopLevelCommandInContextMenu;
			targetEntity.ContextMenuGroupName = sourceViewData.ContextMenuGroupName;
			targetEntity.Icon = sourceViewData.Icon;
			targetEntity.Localizations = sourceViewData.Localizations;
			targetEntity.Weight = sourceViewData.Weight;
			targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			
			// This is the id of the extension currently linked, or null when there is none; it
			// decides how the incoming ExtensionId is applied below.
			EntityId currentValueExtensionId = targetEntity.Extension != null ? EntityService.GetEntityId(session, targetEntity.Extension) : null;
				
			if (sourceViewData.ExtensionId == null)
			{
				// no value set
				targetEntity.Extension = null;
			}
			else if (!sourceViewData.ExtensionId.EqualsIgnoreVersion(currentValueExtensionId))
			{
				// new value set
				targetEntity.Extension = EntityService.QueryEntity<Extension>(session, sourceViewData.ExtensionId);
			}
			else if (currentValueExtensionId == sourceViewData.ExtensionId)
			{
				// value did not change, just update its properties
				targetEntity.Extension.EntityOrWrapperType = sourceViewData.ExtensionEntityOrWrapperType;
				
				// The linked extension is a separate entity, so its changed EntityOrWrapperType is
				// saved on its own before the command is saved.
				session.SaveOrUpdate(targetEntity.Extension);
			}
			else
			{
				// This branch is reached when the two ids are equal with the version ignored but
				// unequal by ==, and it is reported as an entity version conflict.
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
	
			// The command is saved last, so it is persisted with all copied fields and the
			// resolved extension link.
			session.SaveOrUpdate(targetEntity);
		}

        /// <summary>
        /// Templated method for instantiating an Entity of type ExtensionCommand with given parent.
        /// </summary>
        /// <param name="session">The current session</param>
        /// <param name="parentEntity">The parent entity</param>
        /// <returns>the created entity</returns>
		protected override ExtensionCommand CreateEntity(RiaSession session, Object parentEntity)
		{
			ExtensionCommand res = null;
			
			// A project parent gets a new command, which is added through
			// AddItemToExtensionCommands; any other unwrapped parent type returns null.
			if (parentEntity is Project)
			{		
				var typedParentEntity = (Project)parentEntity;				
										
				res = new ExtensionCommand();					
				typedParentEntity.AddItemToExtensionCommands(res);		

							
			}
			
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the call is retried, so a wrapped project ends up in
				// the project branch.
				res = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}		
				
			return res;
		}
	}
}
