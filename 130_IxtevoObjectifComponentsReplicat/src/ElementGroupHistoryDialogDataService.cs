using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	/// <summary>
	/// Provides a domain services class for <see cref="ElementGroupHistoryDialogData"/>
	/// </summary>
	public class ElementGroupHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<ElementGroupHistoryDialogData, ElementGroup, ElementGroupRevision>
	{
		/// <summary>
		/// Initializes a view data from an entity in read mode. The members of the given <paramref name="resultViewData"/> 
		/// will be set to the same values as the corresponding members of the given <paramref name="sourceEntity"/>.
		/// </summary>
		/// <param name="session">The session used to load related entities and check user permissions.</param>
		/// <param name="resultViewData">The view data to be initialized with data of the given <paramref name="sourceEntity"/>.</param>
		/// <param name="parentEntity">The entity that holds the <paramref name="sourceEntity"/> 
		/// or null if the <paramref name="sourceEntity"/> is a top level element.</param>
		/// <param name="sourceEntity">The entity that holds information that should be copied into the given <paramref name="resultViewData"/>.</param>
		/// <param name="entityType">The type of the entity at the top of the processing tree part.</param>
		/// <param name="depth">Up to which level of nested view data objects should be initialized.</param>
		/// <param name="filter">Filter of search when filling resultViewData.</param>
		protected override void CopyFromEntity(RiaSession session, ElementGroupHistoryDialogData resultViewData, object parentEntity, ElementGroup sourceEntity,
											   System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Clamped so a depth of zero or less never yields a negative value.
			var remainingDepth = Math.Max(0, depth - 1);

			// Revisions are taken across a fixed wide time range, and an empty list is used when
			// there is no source entity.
			IEnumerable<ElementGroupRevision> lHistoryEntries =
				sourceEntity != null ? sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1)) : new List<ElementGroupRevision>();

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grand child counts are fetched only at depth 1, but they are not passed to the
				// history query.
				if (depth == 1)
				{
					var id = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, id);
				}

				resultViewData.Name = sourceEntity.Name;

				// A group without an owner leaves OwnerEntityId unset.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				// For a new group the owner id comes from the parent entity.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}

			// History entries are always set, and the list is empty when there is no source
			// entity.
			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ElementGroupHistoryEntryViewData>(session, lHistoryEntries, depth, filter);
		}

		/// <summary>
		/// Initializes a view data from an entity revision. The members of the given <paramref name="resultViewData"/> 
		/// will be set to the same values as the corresponding members of the given <paramref name="sourceEntity"/>.
		/// </summary>
		/// <param name="session">The session used to load related entities and check user permissions.</param>
		/// <param name="resultViewData">The view data to be initialized with data of the given <paramref name="sourceEntity"/>.</param>
		/// <param name="parentEntity">The entity that holds the <paramref name="sourceEntity"/>.</param>
		/// <param name="sourceEntity">The entity that holds information that should be copied into the given <paramref name="resultViewData"/>.</param>
		/// <param name="depth">Up to which level of nested view data objects should be initialized.</param>
		/// <param name="filter">Filter of search when filling resultViewData.</param>
		protected override void CopyFromEntityRevision(RiaSession session, ElementGroupHistoryDialogData resultViewData, object parentEntity, ElementGroupRevision sourceEntity,
													   int depth, IEnumerable<Filter> filter)
		{
			var remainingDepth = Math.Max(0, depth - 1);

			// Revisions are listed with the same time range as on the entity path.
			IEnumerable<ElementGroupRevision> lHistoryEntries =
				sourceEntity != null ? sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1)) : new List<ElementGroupRevision>();

			// With no revision, only the history entries are set, and they are empty.
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					var id = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, id);
				}

				resultViewData.Name = sourceEntity.Name;
			}

			// History entries are always set, even when the revision is null.
			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ElementGroupHistoryEntryViewData>(session, lHistoryEntries, depth, filter);
		}
	}
}
