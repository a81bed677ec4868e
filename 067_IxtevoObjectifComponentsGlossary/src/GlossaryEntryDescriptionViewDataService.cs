using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryServices
{
	/// <summary>
	/// Service for viewData GlossaryEntryDescriptionViewData: the entry the glossary window shows
	/// and edits, its name and its (rich text) description. A new one is inserted as an entry of
	/// the glossary it was initialized under.
	/// </summary>
	[Service(typeof(IViewDataService<GlossaryEntryDescriptionViewData>))]
	[Service(typeof(IViewDataService))]
	public class GlossaryEntryDescriptionViewDataService : EntityViewDataServiceBase<GlossaryEntryDescriptionViewData, GlossaryEntry>
	{
		/// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyFromEntity"/>
		protected override void CopyFromEntity(RiaSession session, GlossaryEntryDescriptionViewData resultViewData, object parentEntity, GlossaryEntry sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				resultViewData.GlossaryEntryDescription = sourceEntity.GlossaryEntryDescription;
				// Handle OwnerPropertyName:
				if (sourceEntity.Glossary != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Glossary);
				}
			}
			else
			{
				// Handle new instances of nonexistent entities:
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		/// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyToEntity"/>
		protected override void CopyToEntity(RiaSession session, GlossaryEntry targetEntity, GlossaryEntryDescriptionViewData sourceViewData)
		{
			targetEntity.Name = sourceViewData.Name;
			// The description's setter keeps the plain-text copy the glossary list shows in step.
			targetEntity.GlossaryEntryDescription = sourceViewData.GlossaryEntryDescription;
			session.SaveOrUpdate(targetEntity);
		}

		/// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CreateEntity"/>
		protected override GlossaryEntry CreateEntity(RiaSession session, object parentEntity)
		{
			GlossaryEntry entity = new GlossaryEntry();
			entity.Glossary = (Glossary)parentEntity;
			entity.StereoType = session.GetGlobalStereoTypeByType(typeof(GlossaryEntry));
			return entity;
		}
	}
}
