/*
 * Maps SelectElementSettings to view data and back. Reading sets only the owner id, taken from the
 * settings' DatabaseUser or, when there are no settings, from the parent entity. Writing copies no
 * fields from the view data and only saves or updates the entity. Creation attaches the new
 * settings to a DatabaseUser or IElement parent, and wrapped parents are unwrapped first.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class SelectElementSettingsViewDataService : EntityViewDataServiceBase<SelectElementSettingsViewData, SelectElementSettings>
	{
		/// <summary>
		/// Opts this entity type out of version conflict handling in the base class.
		/// </summary>
		protected override bool IgnoreVersionConflicts => true;

		protected override void CopyFromEntity(RiaSession session, SelectElementSettingsViewData resultViewData, object parentEntity, SelectElementSettings sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{

			// If the settings exist but have no DatabaseUser, OwnerEntityId is not set, and the
			// parent is not used as a fallback.
			if (sourceEntity != null)
			{
				if (sourceEntity.DatabaseUser != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		/// <summary>
		/// No values are copied from sourceViewData; the target entity is persisted as it stands.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, SelectElementSettings targetEntity, SelectElementSettingsViewData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Returns null for a parent that is neither a DatabaseUser, an IElement nor a wrapper.
		/// </summary>
		protected override SelectElementSettings CreateEntity(RiaSession session, object parentEntity)
		{
			SelectElementSettings entity = null;
			if (parentEntity is DatabaseUser)
			{
				DatabaseUser parentDatabaseUser = (DatabaseUser)parentEntity;
				entity = new SelectElementSettings(session);
				entity.DatabaseUser = parentDatabaseUser;
			}
			else if (parentEntity is IElement)
			{
				IElement parentElement = (IElement)parentEntity;
				entity = new SelectElementSettings(session);
				entity.Instance.Parent = parentElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Recurses on the wrapped instance, so the same DatabaseUser or IElement rules
				// apply. Nested wrappers are unwrapped one level per call.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
