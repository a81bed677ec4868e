/*
 * Maps stereotype entities to AvailableStereoTypeViewData and creates new ones under a parent.
 * CopyFromEntity copies the name and an owner id, taken from the source's organization or project,
 * or from the supplied parent when there is no source. It then fills the SubStereoTypes and
 * PropertyTypes collections through ViewDataServiceFactory. CopyToEntity persists the target
 * through the session. CreateEntity chooses the parent link by the parent's runtime type,
 * unwrapping domain-entity wrappers first.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography.X509Certificates;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.ComponentModel.DataAnnotations;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
	public class AvailableStereoTypeViewDataService : EntityViewDataServiceBase<AvailableStereoTypeViewData, IStereoType>
	{

		protected override void CopyFromEntity(RiaSession session, AvailableStereoTypeViewData resultViewData, object parentEntity, IStereoType sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			var childrenDepth = Math.Max(0, depth - 1);
			var subStereoTypes = new List<IStereoType>();
			var propertyTypes = new List<object>();
			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					var id = EntityService.GetEntityId(session, sourceEntity);
					var childrenCounts = GetGrandChildCounts(session, id);
				}
				resultViewData.Name = sourceEntity.Name;
				// The organization parent is checked first, so a stereotype with both parents set
				// reports the organization's id. With neither parent set, OwnerEntityId is left as
				// it was.
				if (sourceEntity.ParentAsOrganization != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
				}
				else if (sourceEntity.ParentAsProject != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
				}
			}
			else if (parentEntity != null)
			{
				// With no source entity, the owner id comes from the parent argument; if both are
				// null, no owner id is set.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			// These two collections are filled whether or not a source entity was given, using the
			// same depth and filter the method received.
			resultViewData.SubStereoTypes = ViewDataServiceFactory.QueryViewDataCollection<AvailableStereoTypeViewData>(session, subStereoTypes, depth, filter);
			resultViewData.PropertyTypes = ViewDataServiceFactory.QueryViewDataCollection<AvailablePropertyTypeViewData>(session, propertyTypes, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, IStereoType targetEntity, AvailableStereoTypeViewData sourceViewData)
		{
			// Only saves or updates the target; sourceViewData is not read here.
			session.SaveOrUpdate(targetEntity);
		}

		protected override IStereoType CreateEntity(RiaSession session, object parentEntity)
		{
			IStereoType entity = null;

			// The parent's type is tested in order: Organization, then Project, then a
			// domain-entity wrapper.
			if (parentEntity is Organization)
			{
				var parent = (Organization)parentEntity;
				entity = new IStereoType();
				entity.ParentAsOrganization = parent;
			}
			else if (parentEntity is Project)
			{
				var parent = (Project)parentEntity;
				entity = new IStereoType();
				entity.ParentAsProject = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Unwraps the wrapper and repeats the type checks on the wrapped instance, so
				// nested wrappers are peeled one per call. A parent matching no branch leaves
				// entity null.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
