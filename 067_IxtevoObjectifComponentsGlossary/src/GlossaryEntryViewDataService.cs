using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryServices
{
	/// <summary>
	/// Service for viewData GlossaryEntryViewData: a row of the glossary list, the entry's name and
	/// its description as plain text.
	/// </summary>
	[Service(typeof(IViewDataService<GlossaryEntryViewData>))]
	[Service(typeof(IViewDataService))]
	public class GlossaryEntryViewDataService : EntityViewDataServiceBase<GlossaryEntryViewData, GlossaryEntry>
	{
		/// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyFromEntity"/>
		protected override void CopyFromEntity(RiaSession session, GlossaryEntryViewData resultViewData, object parentEntity, GlossaryEntry sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				resultViewData.GlossaryEntryDescriptionAsPlainText = sourceEntity.GlossaryEntryDescriptionAsPlainText;
				// Handle OwnerPropertyName:
				if (sourceEntity.Glossary != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Glossary);
				}
			}
		}
	}
}
