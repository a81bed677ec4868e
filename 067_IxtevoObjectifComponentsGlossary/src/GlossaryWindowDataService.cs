using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryServices
{
	/// <summary>
	/// Service for viewData GlossaryWindowData: a glossary with its entries, as the glossary
	/// commands open it for a project or an organization.
	/// </summary>
	[Service(typeof(IViewDataService<GlossaryWindowData>))]
	[Service(typeof(IViewDataService))]
	public class GlossaryWindowDataService : EntityViewDataServiceBase<GlossaryWindowData, Glossary>
	{
		/// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyFromEntity"/>
		protected override void CopyFromEntity(RiaSession session, GlossaryWindowData resultViewData, object parentEntity, Glossary sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// GlossaryEntries:
			IEnumerable<GlossaryEntry> glossaryEntries = new List<GlossaryEntry>();
			if (sourceEntity != null)
			{
				glossaryEntries = GetItems(session, sourceEntity.GlossaryEntries, nameof(resultViewData.GlossaryEntries), filter);
			}
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				resultViewData.GlossaryEntries = ViewDataServiceFactory.QueryViewDataCollection<GlossaryEntryViewData>(session, glossaryEntries, depth, filter);
				// Handle OwnerPropertyName: the project or organization the glossary belongs to,
				// by which the client finds the glossary window already open for it.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
		}
	}
}
