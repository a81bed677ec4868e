/*
 * Builds the history dialog for a document template and one row per entry in that history. The
 * dialog service can start either from the live DocumentTemplate or from one of its revisions.
 * Both paths fetch the revisions recorded within a fixed time window and copy the data format and
 * name. Both then hand the revisions to ViewDataServiceFactory, which builds the
 * DocumentTemplateHistoryEntryViewData rows through DocumentTemplateHistoryEntryViewDataService.
 * That row service copies the data format and delegates the generic element-history fields to
 * ElementHistoryEntryViewData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices {
	public class DocumentTemplateHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<DocumentTemplateHistoryDialogData, DocumentTemplate, DocumentTemplateRevision> {
		/// <summary>
		/// Starting from the live template, this also sets the owner id, which the revision path
		/// does not do.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, DocumentTemplateHistoryDialogData resultViewData, object parentEntity, DocumentTemplate sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
			int childDepth = Math.Max(0, depth - 1);
			IEnumerable<DocumentTemplateRevision> sortedRevisionsForOwner = new List<DocumentTemplateRevision>();
			if (sourceEntity != null) {
				// The window bounds are fixed constants far apart, so the history covers every
				// revision whose time lies between them.
				sortedRevisionsForOwner = DocumentTemplateRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
			}
			if (sourceEntity != null) {
				// Grand-child counts are fetched only at the top level of a query, which is depth
				// 1.
				if (depth == 1) {
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				resultViewData.DataFormat = sourceEntity.DataFormat;
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.Owner != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			} else {
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<DocumentTemplateHistoryEntryViewData>(session, sortedRevisionsForOwner, depth, filter);
		}

		/// <summary>
		/// Mirrors CopyFromEntity but starts from a revision: the revisions are looked up from that
		/// revision. No owner id is set in either branch.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, DocumentTemplateHistoryDialogData resultViewData, object parentEntity, DocumentTemplateRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
			int childDepth = Math.Max(0, depth - 1);
			IEnumerable<DocumentTemplateRevision> sortedRevisionsForOwner = new List<DocumentTemplateRevision>();
			if (sourceEntity != null) {
				sortedRevisionsForOwner = DocumentTemplateRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
			}
			if (sourceEntity != null) {
				if (depth == 1) {
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				resultViewData.DataFormat = sourceEntity.DataFormat;
				resultViewData.Name = sourceEntity.Name;
			}
			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<DocumentTemplateHistoryEntryViewData>(session, sortedRevisionsForOwner, depth, filter);
		}
	}

	/// <summary>
	/// Turns one template revision into a single history row.
	/// </summary>
	public class DocumentTemplateHistoryEntryViewDataService : RevisionViewDataServiceBase<DocumentTemplateHistoryEntryViewData, DocumentTemplateRevision> {

		protected override void CopyFromEntityRevision(RiaSession session, DocumentTemplateHistoryEntryViewData resultViewData, object parentEntity, DocumentTemplateRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
			int childDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null) {
				if (depth == 1) {
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				resultViewData.DataFormat = sourceEntity.DataFormat;
				// The generic element-history fields are built from the same revision through
				// ViewDataServiceFactory; only DataFormat is copied directly here.
				resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
			}
		}
	}
}
