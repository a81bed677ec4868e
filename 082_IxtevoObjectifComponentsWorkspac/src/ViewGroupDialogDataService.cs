/*
 * Maps ViewGroup entities to ViewGroupDialogData for a dialog and back, and creates new ViewGroups
 * under a parent. CopyFromEntity fills in the name, the owner id and a private flag. It also
 * attaches the project groups of the session's Project context, so that list depends on the
 * session and not on the view group. Creating an entity binds it to its parent by parent type,
 * then sets its stereotype, saves it and sets its position in the owner collection it joined.
 * CopyToEntity writes back only the name and saves.
 */
using System;
using System.Linq;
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
	public class ViewGroupDialogDataService : EntityViewDataServiceBase<ViewGroupDialogData, ViewGroup>
	{
		protected override void CopyFromEntity(RiaSession session, ViewGroupDialogData resultViewData, object parentEntity, ViewGroup sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Starts as an empty list so that, without a Project context, the project group query
			// below runs over an empty collection rather than null.
			IEnumerable<ProjectGroup> filteredProjectGroups = new List<ProjectGroup>();
			Project context = session.GetContextOrDefault() as Project;
			if (context != null)
			{
				filteredProjectGroups = context.ProjectGroups;
			}
			if (sourceEntity != null)
			{
				// A group is private when it is tied to a project user or a user; a group owned by
				// a project or an organization is not.
				resultViewData.IsPrivate = sourceEntity.ProjectUser != null || sourceEntity.User != null;
			}
			if (sourceEntity != null)
			{
				// The entity id is resolved and GetGrandChildCounts is called only at depth 1.
				if (depth == 1)
				{
					EntityId id = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, id);
				}
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			if (parentEntity != null)
			{
				// With no entity yet, the owner id comes from the parent the new group will belong
				// to.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			// Runs whether or not a source entity exists; depth and filter are passed unchanged to
			// the child view data query.
			resultViewData.ProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<ViewGroupProjectGroupViewData>(session, filteredProjectGroups, depth, filter);

		}

		protected override void CopyToEntity(RiaSession session, ViewGroup targetEntity, ViewGroupDialogData sourceViewData)
		{
			targetEntity.Name = sourceViewData.Name;
			session.SaveOrUpdate(targetEntity);
		}

		protected override Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup CreateEntity(RiaSession session, object parentEntity, ViewGroupDialogData sourceViewData)
		{
			// The overload below picks the owner property from the parent's runtime type.
			ViewGroup entity = this.CreateEntity(session, parentEntity);
			entity.StereoType = session.GetGlobalStereoTypeByType(typeof(ViewGroup));
			// The name starts empty; in this class only CopyToEntity writes the dialog's name.
			entity.Name = string.Empty;
			session.SaveOrUpdate(entity);

			// The position is the current count of the owner's ViewGroups list, e.g. a project
			// user holding 4 groups gives position 4. When several owners are set, each later
			// block overwrites the earlier one, so the Organization block has the last word.
			if (entity.ProjectUser != null)
			{
				entity.SetPosition(entity.ProjectUser.ViewGroups.Count);
			}

			if (entity.User != null)
			{
				entity.SetPosition(entity.User.ViewGroups.Count);
				Organization organization = session.GetContextOrDefault() as Organization;
				if (organization != null)
				{
					// Only a user-owned group records an organization, and only when the session
					// context is an Organization.
					entity.UserOrganization = organization;
				}
			}

			if (entity.Project != null)
			{
				entity.SetPosition(entity.Project.ViewGroups.Count);
			}

			if (entity.Organization != null)
			{
				entity.SetPosition(entity.Organization.ViewGroups.Count);
			}

			return entity;
		}

		/// <summary>
		/// The type tests run in order, so a parent matching several types takes the first branch.
		/// A wrapper is unwrapped and dispatched again, and any other parent yields null.
		/// </summary>
		protected override Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup CreateEntity(RiaSession session, object parentEntity)
		{
			ViewGroup entity = null;
			if (parentEntity is Project)
			{
				Project project = (Project)parentEntity;
				entity = new ViewGroup();
				entity.Project = project;
			}
			else if (parentEntity is ProjectUser)
			{
				ProjectUser projectUser = (ProjectUser)parentEntity;
				entity = new ViewGroup();
				entity.ProjectUser = projectUser;
			}
			else if (parentEntity is User)
			{
				User user = (User)parentEntity;
				entity = new ViewGroup();
				entity.User = user;
			}
			else if (parentEntity is Organization)
			{
				Organization organization = (Organization)parentEntity;
				entity = new ViewGroup();
				entity.Organization = organization;
			}	
			else if (parentEntity is Pattern)
			{
				Pattern pattern = (Pattern)parentEntity;
				entity = new ViewGroup();
				entity.ParentAsPattern = pattern;
			}	
			else if (parentEntity is ViewGroup)
			{
				ViewGroup viewGroup = (ViewGroup)parentEntity;
				entity = new ViewGroup();
				entity.ParentViewGroup = viewGroup;
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				entity = new ViewGroup();
				// A generic element takes ownership through its owned-elements list instead of a
				// typed parent property.
				element.AddItemToOwnedElements(entity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
