/*
 * Maps ProjectGroup entities to ViewGroupProjectGroupViewData, the child items that
 * ViewGroupDialogDataService lists for the current project. It also creates new ProjectGroups
 * under a Project, a Pattern, an element or a wrapped entity. Reading copies only the name and the
 * owner id, and writing back copies no fields.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using NHibernate.Linq;
using NHibernate.Type;
using System.Collections;
using System.Reflection;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
	/// <summary>
	/// Provides methods for converting domain Entitys to ViewDatas
	/// </summary>
	public class ViewGroupProjectGroupViewDataService : EntityViewDataServiceBase<ViewGroupProjectGroupViewData, ProjectGroup>
	{
		protected override void CopyFromEntity(RiaSession session, ViewGroupProjectGroupViewData resultViewData, object parentEntity, ProjectGroup sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// An existing group supplies its own owner; otherwise the owner id falls back to the
			// parent, and with neither, OwnerEntityId is left unset.
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, ProjectGroup targetEntity, ViewGroupProjectGroupViewData sourceViewData)
		{
			// Nothing from sourceViewData is copied; this call only persists the entity as it
			// stands.
			session.SaveOrUpdate(targetEntity);
		}

		protected override Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup CreateEntity(RiaSession session, object parentEntity)
		{
			ProjectGroup entity = null;
			// Checked in order: Project, then Pattern, then IElement, so a parent matching more
			// than one takes the first branch.
			if (parentEntity is Project)
			{
				Project project = (Project)parentEntity;
				entity = new ProjectGroup();
				entity.Project = project;
			}	
			else if (parentEntity is Pattern)
			{
				Pattern pattern = (Pattern)parentEntity;
				entity = new ProjectGroup();
				entity.ParentAsPattern = pattern;
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				entity = new ProjectGroup();
				element.AddItemToOwnedElements(entity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped via GetInstance and dispatched again; an unmatched parent
				// returns null.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
