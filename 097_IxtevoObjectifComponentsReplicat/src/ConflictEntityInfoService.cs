/*
 * Answers two command ids by returning the names, entity ids and revision points of the two sides
 * of one import conflict, for documents or for document templates. The conflict is picked by the
 * ConflictInfoUuid of the first input view data. Import state is read from the session's extended
 * data. When the XMI conflict information is set, the XMI compare path resolves revisions through
 * an HQL query that finds the latest revision at or before a revision point. Otherwise the
 * export/import compare path loads both current entities. Most lookups that fail return null; an
 * unknown operation id, or a session holding neither import entry, throws.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.XmiCompare;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RevisionPointExtension = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.RevisionPointExtension;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices
{
    public class ConflictEntityInfoService : IModelService
    {
        /// <see cref="IModelService.ExecuteCommand"/>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData response = null;

            // Operation ids are matched by exact, case-sensitive string equality.
            if (operationId == "GetDocumentConflictEntityInfo")
            {
                response = GetDocumentConflictEntityInfo(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetDocumentTemplateConflictEntityInfo")
            {
                response = GetDocumentTemplateConflictEntityInfo(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Unknown ids throw rather than return null, so callers cannot tell them apart
                // from a lookup that found nothing.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return response;
        }

        public ViewData GetDocumentConflictEntityInfo(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The context entity and the filter are not used; only the session and the inputs
            // reach the shared generic method.
            return GetConflictEntityInfo<Document, DocumentRevision>(session, inputViewDatas);
        }

        public ViewData GetDocumentTemplateConflictEntityInfo(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return GetConflictEntityInfo<DocumentTemplate, DocumentTemplateRevision>(session, inputViewDatas);
        }

        public ConflictEntityInfoViewData GetConflictEntityInfo<TEntityType, TEntityRevisionType>(RiaSession session,
            IEnumerable<ViewData> inputViewDatas)
            where TEntityType : IElement
            where TEntityRevisionType : IElementRevision
        {
            // Only the first input is read; an empty sequence or a first item of another type
            // yields null.
            ConflictEntityViewData conflictEntityViewData = inputViewDatas.FirstOrDefault() as ConflictEntityViewData;

            if (conflictEntityViewData == null)
            {
                return null;
            }

            var extendedConflictBrowserInfo = GetExtendedConflictBrowserInfo(session);

            if (extendedConflictBrowserInfo == null)
            {
                return null;
            }

            // When both the XMI information and the export/import object are present, the XMI path
            // wins.
            if (extendedConflictBrowserInfo.IsXmiCompare)
            {
                return GetConflictEntityInfoForXmiCompare<TEntityType, TEntityRevisionType>(session,
                    conflictEntityViewData, extendedConflictBrowserInfo);
            }

            return GetConflictEntityInfoForVariantCompare<TEntityType>(session,
                conflictEntityViewData, extendedConflictBrowserInfo);
        }

        private static ConflictBrowserInfo GetExtendedConflictBrowserInfo(RiaSession session)
        {
            ActiveXmiConflictInformation xmiContext;
            // The XMI entry is read first so that its result can take part in the combined check
            // below.
            var hasActiveXmiConflictInformation = session.TryGetExtendedSessionData("ActiveXmiConflictInformation", out xmiContext);

            EntitiesExportImport exportImport;
            // The export/import lookup always runs, because it is the left operand of the &&. It
            // throws only when both entries are missing; if either exists, the returned info may
            // leave the other property unset.
            if (!session.TryGetExtendedSessionData("ActiveExportImport", out exportImport)
                && !hasActiveXmiConflictInformation)
            {
                throw new ArgumentException("ActiveXmiConflictInformation is not set.");
            }

            return new ConflictBrowserInfo
            {
                EntitiesExportImport = exportImport,
                XmiCompareImportContext = xmiContext,
            };
        }

        private static ConflictEntityInfoViewData GetConflictEntityInfoForXmiCompare<TEntityType, TEntityRevisionType>(RiaSession session,
                ConflictEntityViewData conflictEntityViewData,
                ConflictBrowserInfo extendedConflictBrowserInfo)
            where TEntityType : IElement
            where TEntityRevisionType : IElementRevision
        {
            var context = extendedConflictBrowserInfo.XmiCompareImportContext;
            // The matching entry must be an XmiConflictInformation; a match of another type
            // becomes null through the as cast and ends the call.
            var conflictInfo = context.Import.ImportContext.EntitiesToMerge
                .FirstOrDefault(ci => ci.ConflictInformationUuid == conflictEntityViewData.ConflictInfoUuid)
                as XmiConflictInformation;

            if (conflictInfo is null) { return null; }

            // The conflict's revision XMI id is mapped to revision info whose Uuid must parse as a
            // Guid; that Guid identifies the revisions loaded below.
            if (!context.XmiDictionaryOfRevision.TryGetEntityByXmiId(conflictInfo.RevisionXmiId, out var targetRevisionInfo)
                || !Guid.TryParse(targetRevisionInfo.Uuid, out var targetUuid))
            {
                return null;
            }

            if (!context.RevisionRevisionPointId.HasValue) { return null;  }

            // Loads the latest revision of that Uuid whose point id is at or below
            // RevisionRevisionPointId; it is needed both for the names and for its own revision
            // point time.
            var targetRevision = GetRevision<TEntityRevisionType>(session, targetUuid, context.RevisionRevisionPointId.Value);
            if (targetRevision == null) {   return null;    }

            var targetRevisionPoint = RevisionPointExtension.GetRevisionPointInstance(session, targetRevision.IElementRevisionPointId);
            if (targetRevisionPoint == null) {  return null;    }

            TEntityType sourceEntity = default(TEntityType);
            TEntityRevisionType sourceRevision = default(TEntityRevisionType);
            RevisionPoint sourceRevisionPoint = null;

            // With a positive RevisionOrOriginalRevisionPointId, the other side is a revision of
            // the same Uuid at that point. With zero, a negative value or none, the current entity
            // with that Uuid is used instead.
            if (context.RevisionOrOriginalRevisionPointId.HasValue && context.RevisionOrOriginalRevisionPointId.Value > 0)
            {
                sourceRevision = GetRevision<TEntityRevisionType>(session, targetUuid, context.RevisionOrOriginalRevisionPointId.Value);
                if (sourceRevision == null) {   return null;    }
                sourceRevisionPoint = RevisionPointExtension.GetRevisionPointInstance(session, sourceRevision.IElementRevisionPointId);
                if (sourceRevisionPoint == null) {  return null;    }
            }
            else
            {
                sourceEntity = LocateElementsServices.GetEntityByUuid<TEntityType>(session, targetRevisionInfo.Uuid);
                if (sourceEntity == null) {  return null;    }
            }

            // The revision resolved as target fills the Source fields, and the locals named source
            // fill the Target fields. When the current entity was used, TargetRevisionPoint is -1
            // and TargetRevisionTime is the default DateTime value.
            return new ConflictEntityInfoViewData
            {
                SourceEntityId = EntityService.GetEntityId(session, targetRevision),
                SourceName = targetRevision.Name,
                SourceRevisionPoint = targetRevision.IElementRevisionPointId,
                SourceRevisionTime = targetRevisionPoint.Time,
                TargetEntityId = sourceEntity != null
                    ? EntityService.GetEntityId(session, sourceEntity)
                    : EntityService.GetEntityId(session, sourceRevision),
                TargetName = sourceEntity != null
                    ? sourceEntity.Name
                    : sourceRevision.Name,
                TargetRevisionPoint = sourceEntity != null
                    ? -1
                    : sourceRevision.IElementRevisionPointId,
                TargetRevisionTime = sourceEntity != null
                    ? default
                    : sourceRevisionPoint.Time,
            };
        }

        private static ConflictEntityInfoViewData GetConflictEntityInfoForVariantCompare<TEntityType>(RiaSession session,
                ConflictEntityViewData conflictEntityViewData,
                ConflictBrowserInfo extendedConflictBrowserInfo)
            where TEntityType : IElement
        {
            // Export/import path: both sides are current entities, so no revision lookup takes
            // place.
            var context = extendedConflictBrowserInfo.EntitiesExportImport;
            var conflictInfo = context.ImportContext.EntitiesToMerge
                .FirstOrDefault(ci => ci.ConflictInformationUuid == conflictEntityViewData.ConflictInfoUuid);

            if (conflictInfo == null)
            {
                return null;
            }

            // Only imports configured as Compare are handled; any other import type yields null.
            if (context.ImportContext.Configuration.ImportType != Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportType.Compare)
            {
                return null;
            }

            // The source id is the text after the first underscore of XmiId: "abc_42" gives 42.
            // Without an underscore, IndexOf returns -1, so the whole string is parsed.
            // Non-numeric text makes long.Parse throw a FormatException.
            var sourceEntity = EntityService.QueryEntity<TEntityType>(
                session,
                long.Parse(conflictInfo.XmiId.Substring(conflictInfo.XmiId.IndexOf('_') + 1)));

            // The target id comes from the conflict's EntityId through a cast to long.
            var targetEntity = EntityService.QueryEntity<TEntityType>(
                session,
                (long)conflictInfo.EntityId);

            if (sourceEntity == null || targetEntity == null)
            {
                return null;
            }

            // Both sides are live entities, so both revision points are -1 and both times use the
            // default value, the same markers the XMI path uses for a current entity.
            return new ConflictEntityInfoViewData
            {
                SourceEntityId = EntityService.GetEntityId(session, sourceEntity),
                SourceName = sourceEntity.Name,
                SourceRevisionPoint = -1,
                SourceRevisionTime = default,
                TargetEntityId = EntityService.GetEntityId(session, targetEntity),
                TargetName = targetEntity.Name,
                TargetRevisionPoint = -1,
                TargetRevisionTime = default
            };
        }

        private static TEntityRevisionType GetRevision<TEntityRevisionType>(
            RiaSession session,
            Guid uuid,
            long revisionPointId)
        {
            // The HQL entity name and the point id property both come from the type name. For
            // DocumentRevision, the query runs on DocumentRevision and its DocumentRevisionPointId
            // property.
            var entityName = typeof(TEntityRevisionType).Name;
            var hqlQueryStringBuilder = new StringBuilder();
            hqlQueryStringBuilder.AppendFormat("from {0} as rev ", entityName);
            // The correlated subquery finds, for the given Uuid, the highest point id that is at
            // most revisionId. The outer query returns the row of that Uuid at exactly that point.
            // With points 3, 7 and 12 and revisionId 10, point 7 is returned.
            hqlQueryStringBuilder.AppendFormat("where rev.{0}PointId in (", entityName);
            hqlQueryStringBuilder.AppendFormat("select MAX(sub.{0}PointId) ", entityName);
            hqlQueryStringBuilder.AppendFormat("from {0} as sub ", entityName);
            hqlQueryStringBuilder.AppendFormat("where sub.Uuid = :entityUuid and ");
            hqlQueryStringBuilder.AppendFormat("sub.{0}PointId <= :revisionId and ", entityName);
            hqlQueryStringBuilder.AppendFormat("sub.Uuid = rev.Uuid ");
            hqlQueryStringBuilder.AppendFormat("group by sub.Uuid)");

            var hqlString = hqlQueryStringBuilder.ToString();

            // Both values are bound as parameters rather than formatted into the string. When no
            // revision exists at or before the point, FirstOrDefault gives the default value, null
            // for reference types.
            return session.GetNHibernateSession()
                .CreateQuery(hqlString)
                .SetParameter("entityUuid", uuid)
                .SetParameter("revisionId", revisionPointId)
                .List<TEntityRevisionType>()
                .FirstOrDefault();
        }

        /// <summary>
        /// Holds the two optional session objects read for one request; which one is set decides
        /// the compare path taken.
        /// </summary>
        private class ConflictBrowserInfo
        {
            public EntitiesExportImport EntitiesExportImport { get; set; }
            public ActiveXmiConflictInformation XmiCompareImportContext { get; set; }

            /// <summary>
            /// The path is chosen only by whether the XMI object is non-null, not by the
            /// export/import object.
            /// </summary>
            public bool IsXmiCompare => XmiCompareImportContext != null;
            public bool IsExportImport => EntitiesExportImport != null;
        }
    }
}
