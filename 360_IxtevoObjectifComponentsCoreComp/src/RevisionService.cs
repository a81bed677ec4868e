/*
 * Handles revision operations on elements, element groups and diagrams, picked by an operation id
 * string in ExecuteCommand. To create a revision, each entity is unwrapped and checked, and then a
 * stored procedure runs once per entity. The revision point id, time and user for that call come
 * from the CreateRevisionExtendedSessionData stored in the session, which every create path needs.
 * Exports write an encrypted XMI file to a temporary path for the project or organization context
 * at a given revision point. Restores first check access rights and record the current state as a
 * revision, then export the chosen revision and import it back into the context's topmost
 * organization. Create, export and restore actions are logged as multi-line info entries naming
 * the user, the context and the affected revisions.
 */
using System;
using NHibernate.Engine;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using System.Collections;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    /// <summary>
    /// A IRiaModelService for entity revisions
    /// </summary>
    public class RevisionService : IModelService
    {
        /// <summary>
        /// Shared by the static logging helpers: WriteRevisionInfoLog writes combined info entries
        /// through it, and the rights check writes its error here before throwing.
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(RevisionService));
        /// <summary>
        /// Key into the session's extended data. ExecuteCreateRevision reads this key when it gets
        /// a null or empty description and uses the stored value as the revision point description
        /// instead.
        /// </summary>
        public const string STATE_CHANGED_REVISION_POINT_DESCRIPTION_FALLBACK = "StateChangedRevisionPointDescriptionFallBack";

        /// <summary>
        /// Create an entity revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">Context entity for which an element revision will be created.</param>
        /// <param name="inputViewDatas"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public RiaFramework.RiaViewData.ViewData CreateRevision(RiaSession session, object contextEntity, IEnumerable<RiaFramework.RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Nothing assigns this variable, so callers of this operation receive null. The
            // revision itself is written to the database by the stored procedure call further
            // down.
            RiaFramework.RiaViewData.ViewData result = null;

            // Element groups take the group path, which collects the group, its items and the
            // contents of nested groups into one revision call.
            if(contextEntity is ElementGroup)
            {
                return CreateElementGroupRevision(session, contextEntity, inputViewDatas, filter);
            }

            var contextEntities = new List<object> { contextEntity };
            // Only the first input view data is examined. An empty sequence, or a first item of
            // another type, makes the call count as one without a dialog.
            var revisionInfoDialogData = inputViewDatas.FirstOrDefault() as RevisionInfoDialogData;
            var isWithDialog = revisionInfoDialogData != null;
            // Without a dialog both flags are false. For example, a call with no view data
            // revisions only entities changed since their last revision and does not publish.
            var createRevisionForUnchangedEntities = isWithDialog && revisionInfoDialogData.CreateRevisionForUnchangedEntities;
            var publishRevision = isWithDialog && revisionInfoDialogData.PublishRevision;

            var description = isWithDialog ? revisionInfoDialogData.Description : string.Empty;
            
            // Passing false for createWithInnerSession makes the stored procedure run directly in
            // the caller's session and transaction.
            InternalCreateRevision(session, contextEntities, description, isWithDialog, false, createRevisionForUnchangedEntities, publishRevision);
               
            return result;
        }

        /// <summary>
        /// Executes the create revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntities">The entities to create the revision for.</param>
        /// <param name="revisionPointDescription">The revision point description.</param>
        /// <param name="isWithDialog">if set to <c>true</c> [is with dialog].</param>
        /// <param name="createRevisionForUnchangedEntities">if set to <c>true</c> [create revision for unchanged entities].</param>
        /// <param name="publishRevision">if set to <c>true</c> [publish revision].</param>
        /// <exception cref="System.ArgumentNullException">contextEntities</exception>
        /// <exception cref="System.NotSupportedException">Creation of revision is not supported.</exception>
        public static void ExecuteCreateRevision(RiaSession session, IEnumerable<object> contextEntities, string revisionPointDescription, bool isWithDialog, bool createRevisionForUnchangedEntities, bool publishRevision)
        {
            // A null collection is rejected here. An empty collection gets past this point and
            // runs no statement, but the session-data check below can still throw.
            if(contextEntities == null)
            {
                throw new ArgumentNullException("contextEntities");
            }
            
            // Only null or empty text counts as missing. A value of "   " is not empty, so it is
            // trimmed to "" and passed on as is, without using the fallback.
            if(!string.IsNullOrEmpty(revisionPointDescription))
            {
                revisionPointDescription = revisionPointDescription.Trim();

            }
            else
            {
                // Replaces a missing description with whatever the session holds under the
                // fallback key.
                session.TryGetExtendedSessionData(STATE_CHANGED_REVISION_POINT_DESCRIPTION_FALLBACK, out revisionPointDescription);
            }

            CreateRevisionExtendedSessionData createRevisionExtendedSessionData;
            // One revision point id, time and user id from this session data are shared by every
            // entity in the loop. This puts all entities of one call under the same revision
            // point. Without the data the call fails before any logging or SQL.
            if (!session.TryGetExtendedSessionData(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out createRevisionExtendedSessionData))
            {
                throw new NotSupportedException("Creation of revision is not supported.");
            }
            
            // Only dialog-started creations are logged. Automatic and on-demand revisions write no
            // create log entry.
            if(isWithDialog)
            {
                LogRevisionCreateAction(session, contextEntities);
            }
            
            foreach(var element in contextEntities)
            {
                // Throws for anything that is neither an IElement nor a wrapper, for a null
                // instance, or for an entity that is not persistent. A bad entry stops the loop,
                // and statements already run for earlier entries stay in the current transaction.
                var entity = GetEntityInstanceToRevision(element);

                var nHibernateSession = session.GetNHibernateSession();
                var nhibernateDialect = nHibernateSession.GetSessionImplementation().Factory.Dialect;

                string sql;
                // An is-check, so dialects derived from MsSql2008Dialect also take the SQL Server
                // syntax.
                if(nhibernateDialect is NHibernate.Dialect.MsSql2008Dialect)
                {
                    // SQL Server form with named parameters. The Oracle branch calls the quoted
                    // procedure name inside a PL/SQL block and passes the same values
                    // positionally, in the order the procedure expects.
                    sql = "EXECUTE CreateRevisionOnDemand @RevisionPointID = :RevisionPointID, @RevisionPointTime = :RevisionPointTime, @RevisionPointDescription = :RevisionPointDescription, @RevisionPointUserId = :RevisionPointUserId, @EntityId = :EntityId, @EntityTypeName = :EntityTypeName, @BaseTypeName = :BaseTypeName,@SystemUuid = :SystemUuid,@FilterUnchangedElementsSinceLastRevision = :FilterUnchangedElementsSinceLastRevision,@PublishRevision = :PublishRevision";
                }
                else if(nhibernateDialect is NHibernate.Dialect.Oracle10gDialect)
                {
                    sql = "BEGIN \"CreateRevisionOnDemand\"(:RevisionPointID, :RevisionPointTime, :RevisionPointDescription, :RevisionPointUserId, :EntityId, :EntityTypeName, :BaseTypeName, :SystemUuid, :FilterUnchangedElementsSinceLastRevision, :PublishRevision); END;";
                }
                else
                {
                    // Any other dialect throws before a statement is built, so the other database
                    // types cannot create revisions.
                    throw new Exception(string.Format("Dialect '{0}' not supported for loading revision identifier.", nhibernateDialect));
                }

                var entityId = entity.Id;
                var entityTypeName = entity.EntityTypeName;
                // The base type name sent to the procedure is always "IElement", whatever the
                // entity's concrete type.
                var baseType = "IElement";
                

              
                // The filter flag is the inverse of createRevisionForUnchangedEntities: true sends
                // "0" and false sends "1". PublishRevision is sent as true or as null, never as
                // false. SystemUuid is the project's Uuid only when the session context is a
                // Project, and Guid.Empty otherwise. The affected-row count returned by
                // ExecuteUpdate is ignored.
                session.GetNHibernateSession().CreateSQLQuery(sql)
                    .SetParameter("RevisionPointID", createRevisionExtendedSessionData.RevisionPointId)
                    .SetParameter("RevisionPointTime", createRevisionExtendedSessionData.RevisionPointTime)
                    .SetParameter("RevisionPointDescription", revisionPointDescription)
                    .SetParameter("RevisionPointUserId", createRevisionExtendedSessionData.DatabaseUserId ?? null)
                    .SetParameter("EntityId", entityId)
                    .SetParameter("EntityTypeName", entityTypeName)
                    .SetParameter("BaseTypeName", baseType)
                    .SetParameter("FilterUnchangedElementsSinceLastRevision", createRevisionForUnchangedEntities ? "0" : "1")
                    .SetParameter("PublishRevision", publishRevision ? true : (bool?)null)
                    .SetParameter("SystemUuid", session.GetContextOrDefault() is Project ? ((Project)session.GetContextOrDefault()).Uuid : Guid.Empty)
                    .SetTimeout(1800).ExecuteUpdate();//execute timeout after 30 minutes.
            }
        }

        /// <summary>
        /// Executes the RiaService operation.
        /// </summary>
        /// <param name="operationId">Operation ID, which indicates operation to be executed.</param>
        /// <param name="session">NHibernate session for the operation to be executed on.</param>
        /// <param name="contextEntity">Entity instance of the concrete entity type.</param>
        /// <param name="inputViewDatas">Input view datas for the operation.</param>
        /// <param name="filter">Filter information of Domain Service that executed the operation.</param>
        /// <returns>Result of the operation execution.</returns>
        public RiaFramework.RiaViewData.ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<RiaFramework.RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            RiaFramework.RiaViewData.ViewData resultData = null;

            // Operation ids are compared with exact, case-sensitive string equality. For example,
            // "createRevision" falls through to the exception at the end.
            if (operationId == "CreateRevision")
            {
                resultData = CreateRevision(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ExportRevision")
            {
                // The explicit cast throws InvalidCastException when the first view data is of
                // another type. An empty sequence yields null, which then reaches ExportRevision.
                resultData = ExportRevision(session, contextEntity, (ElementHistoryEntryViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "RestoreRevision")
            {
                resultData = RestoreRevision(session, contextEntity, (ElementHistoryEntryViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "DeleteTmpFile")
            {
                resultData = DeleteTmpFile(session, contextEntity, (FileInfoViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "ExportDiagramRevision")
            {
                // The diagram and group-creation operations get the whole view data sequence and
                // pick out the dialog data themselves.
                resultData = ExportDiagramRevision(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RestoreLastDiagramRevision")
            {
                resultData = RestoreLastDiagramRevision(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateElementGroupRevision")
            {
                resultData = CreateElementGroupRevision(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ExportElementGroupRevision")
            {
                resultData = ExportElementGroupRevision(session, contextEntity, (ElementHistoryEntryViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "RestoreElementGroupRevision")
            {
                resultData = RestoreElementGroupRevision(session, contextEntity, (ElementHistoryEntryViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "QueryRevisionContextId")
            {
                resultData = QueryRevisionContextId(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any id not listed above fails with a generic exception that names the id.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return resultData;
        }

        /// <summary>
        /// Exports the revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewData">The input view data.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        public RiaFramework.RiaViewData.ViewData ExportRevision(RiaSession session, object contextEntity, ElementHistoryEntryViewData inputViewData, IEnumerable<Filter> filter)
        {
            // Uses ExportType.Default, the only type for which the private overload looks up the
            // revision entity and for which the static export writes an export log entry.
            return ExportRevision(session, inputViewData, ExportType.Default);
        }

        /// <summary>
        /// Exports the revision for revision compare.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewData">The input view data.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        public RiaFramework.RiaViewData.ViewData ExportRevisionForRevisionCompare(RiaSession session, object contextEntity, ElementHistoryEntryViewData inputViewData, IEnumerable<Filter> filter)
        {
            // RevisionCompare exports skip the entity lookup, so the id list stays empty and no
            // export log entry is written.
            return ExportRevision(session, inputViewData, ExportType.RevisionCompare);
        }

        private RiaFramework.RiaViewData.ViewData ExportRevision(RiaSession session, ElementHistoryEntryViewData inputViewData, ExportType exportType)
        {
            
            // Get temporary filename.
            var tempFileName = System.IO.Path.GetTempFileName();
            // These ids are used only by the export log, not to choose what goes into the file.
            IList<long> revisionsToExport = new List<long>();
            // The revision is looked up again by its EntityId only for default exports, so that
            // the log can name it.
            if (exportType == ExportType.Default && inputViewData != null)
            {
                var entity = EntityService.QueryEntity(session, inputViewData.EntityId);

                // A wrapper is unwrapped first. If the instance is not an IElementRevision,
                // nothing is added and the export still runs.
                IElementRevision entity2 = entity is IDomainEntityWrapper ? (entity as IDomainEntityWrapper).GetInstance() as IElementRevision : entity as IElementRevision ;
                if (entity2 != null)
                {
                    revisionsToExport.Add(entity2.Id);
                }
            }
            
            // Export System in temporary file.
            ExportRevision(session, inputViewData.EntityId as RevisionEntityId, null, tempFileName, exportType, revisionsToExport);
            // The returned path points at the encrypted temporary file. DeleteTmpFile accepts this
            // path back to remove it.
            return new FileInfoViewData
            {
                FilePath = tempFileName
            };
        }

        /// <summary>
        /// Restores the revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewData">The input view data.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        public RiaFramework.RiaViewData.ViewData RestoreRevision(RiaSession session, object contextEntity, ElementHistoryEntryViewData inputViewData, IEnumerable<Filter> filter)
        {
            // Get temporary filename.
            var tempFileName = System.IO.Path.GetTempFileName();
            // Stays null when the context is neither a revision nor a wrapper around one. In that
            // case the rights check and the "state before restore" revision are both skipped.
            IElementRevision contextRevision = null;
            IList<long> revisionEntities = new List<long>();

            // first temporarily export the revision, to check if user has rights in all entities
            if (contextEntity is IElementRevision || contextEntity is IDomainEntityWrapper)
            {
                // A wrapper whose instance is not an IElementRevision also leaves contextRevision
                // null, even though the outer type test passed.
                contextRevision = contextEntity is IDomainEntityWrapper ? (contextEntity as IDomainEntityWrapper).GetInstance() as IElementRevision : (contextEntity as IElementRevision);
                
                if(contextRevision != null)
                {
                    revisionEntities.Add(contextRevision.Id);
                }
            }
            
            if (contextRevision != null)
            {
                // Runs before the temporary export and the import, so missing rights throw
                // InsufficientAccessRightsException before anything is written.
                InternalCheckRestoreRevisionRights(session, new List<IElementRevision> { contextRevision });
            }

            // Restore exports write no export log entry, because logging only happens for
            // ExportType.Default. RestoreSystem later logs the restore instead.
            ExportRevision(session, inputViewData.EntityId as RevisionEntityId, null, tempFileName, ExportType.Restore, revisionEntities);
            
            // Records the current state as a revision, resets the revision context, and then
            // imports the file that was just written.
            InternalRestoreRevision(session, tempFileName, contextRevision, revisionEntities);

            // The restore returns no view data. Its effect is the import done in RestoreSystem.
            return null;
        }

        /// <summary>
        /// Export system as xtouml revision.
        /// </summary>
        /// <param name="session">NH session.</param>
        /// <param name="revisionEntityId">Revision entity id which contains entity to export.</param>
        /// <param name="additionalEntities">additional entities to export.</param>
        /// <param name="tempFileName">Path to temporary file.</param>
        /// <param name="exportType"></param>
        /// <param name="revisionsToExport"></param>
        /// <exception cref="ArgumentException">Thrown when entity id is empty.</exception>
        public static void ExportRevision(RiaSession session, RevisionEntityId revisionEntityId, IEnumerable<Tuple<Type, Object>> additionalEntities, string tempFileName, ExportType exportType, IList<long> revisionsToExport)
        {
            // The revision entity id is the only argument checked here. It becomes the first
            // entity written to the export.
            if(revisionEntityId == null)
            {
                throw new ArgumentException("EntityRevision must not be null");
            }

            var nHibernateSession = session.GetNHibernateSession();

            var entities = new List<Tuple<String, Object>>();
            var mappableEntities = new List<Tuple<Type, Object>>();
            // Entities are carried as pairs of type name and id. The revision entity's type id is
            // used as its name.
            var currentRevisionEntity = new Tuple<string, object>(revisionEntityId.EntityTypeId, revisionEntityId.Id);
            entities.Add(currentRevisionEntity);

            if (additionalEntities != null)
            {
                // Additional entries turn their Type into a name with Type.ToString, which the
                // loop below resolves back to a type through EntityService.
                entities.AddRange(additionalEntities.Select(entity => new Tuple<String, Object>(entity.Item1.ToString(),entity.Item2)));
            }

            foreach (var entity in entities)
            {
                Type type;

                // Every entry, the additional ones included, must resolve to a known entity or
                // wrapper type. The first unknown name throws before the output file is opened.
                if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(entity.Item1, out type))
                {
                    throw new ArgumentException(String.Format("Couldn't find EntityType '{0}'.", entity.Item1));
                }
                mappableEntities.Add(new Tuple<Type, Object>(type, entity.Item2));
            }
            
            // Stays -1 when the context is neither a Project nor an Organization. In that case
            // projectIds stays empty and the export still runs with ExportContextKind.Project.
            long systemRevisionId = -1;

            IList<long> projectIds = new List<long>();

            var contextProjectOrOrganization = session.GetContextOrDefault();

            var exportContextKind = ExportContextKind.Project;
            // For a project, the system revision is the topmost organization's revision at the
            // same revision point. The id list then gets the project id taken from the project's
            // own revision at that point.
            if (contextProjectOrOrganization is Project)
            {
                var project = (Project) contextProjectOrOrganization;
                var topmostOrganization = project.GetTopmostOrganization();
                // The revision returned for the revision point is used directly, so the topmost
                // organization must have a revision at that point.
                systemRevisionId = topmostOrganization.GetRevisionByRevisionPointId(session, revisionEntityId.RevisionPointId).Id;

                var projectRevision = project.GetRevisionByRevisionPointId(session, revisionEntityId.RevisionPointId);

                projectIds.Add(projectRevision.ProjectId);

            }
            else if (contextProjectOrOrganization is Organization)
            {
                // For an organization, the export kind switches to Organization, and the
                // organization id from its revision goes into the same id list used for projects.
                exportContextKind = ExportContextKind.Organization;
                var organization = (Organization) contextProjectOrOrganization;
                var topmostOrganization = organization.GetTopmostOrganization();

                systemRevisionId = topmostOrganization.GetRevisionByRevisionPointId(session, revisionEntityId.RevisionPointId).Id;

                var organizationRevision = organization.GetRevisionByRevisionPointId(session, revisionEntityId.RevisionPointId);

                projectIds.Add(organizationRevision.OrganizationId);
            }

            // The file is written through an encrypting stream. RestoreSystem reads it back with
            // the matching Decryption transform.
            using (var fileStream = new ExportImportEncryptedStream(tempFileName, ExportImportEncryptedStream.TransformType.Encryption))
            {
                // The revision point id makes the exporter read entity states as of that point,
                // not the current data.
                new EntityComponent.EntityRevisionsExport.EntityRevisionsExport().ExportEntityAsXmi(nHibernateSession, systemRevisionId, projectIds, fileStream, mappableEntities,
                    revisionEntityId.RevisionPointId, exportType, exportContextKind);
                // Logging runs inside the using block, after the export has finished writing and
                // before the stream is disposed. A failed export therefore writes no log entry.
                if (exportType == ExportType.Default)
                {
                    LogRevisionExportAction(session, contextProjectOrOrganization, revisionsToExport);
                }
            }
        }

        private static void RestoreSystem(RiaSession session, string tempFileName, IList<long> revisions)
        {
            // Both context kinds restore into their topmost organization. Any other context
            // returns without logging or importing, and the temporary file is left in place.
            var contextEntity = session.GetContextOrDefault();
            object contextId = null;
            if (contextEntity is Project)
            {
                contextId = ((Project)contextEntity).GetTopmostOrganization().Id;
            }
            else if (contextEntity is Organization)
            {
                contextId = ((Organization)contextEntity).GetTopmostOrganization().Id;
            }
            else
            {
                return;
            }

            // The restore is logged before the import, so the log records the revisions and
            // existing entities as they were before they were overwritten.
            LogRevisionRestoreAction(session, contextEntity, revisions);

            using (var stream = new ExportImportEncryptedStream(tempFileName, ExportImportEncryptedStream.TransformType.Decryption))
            {
                var export = new EntitiesExportImport();
                // The import gets two ids: the topmost organization's id as the target system, and
                // the id of the project or organization that is the session context.
                var projectOrOrganizationId = contextEntity.Id;
                export.RestoreSystemOrOrganizationFromXmiStream(stream, contextId, projectOrOrganizationId, session);
            }
        }

        /// <summary>
        /// Deletes the tmp file.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewData">The input view data.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        public RiaFramework.RiaViewData.ViewData DeleteTmpFile(RiaSession session, object contextEntity, FileInfoViewData inputViewData, IEnumerable<Filter> filter)
        {
            if (inputViewData != null)
            {
                string tempPath = System.IO.Path.GetTempPath();
                // A quick string-prefix test runs first, then a test on normalized paths. For
                // example, "<temp>\..\other\x.tmp" passes the first test, but GetFullPath resolves
                // it outside the temp folder, so the second test fails and nothing is deleted.
                if (inputViewData.FilePath != null && inputViewData.FilePath.StartsWith(tempPath))
                {
                    var fullTempPath = System.IO.Path.GetFullPath(tempPath);
                    // The trailing separator stops a sibling folder from matching. Without it,
                    // "C:\Temp2\x" would start with "C:\Temp".
                    if (!fullTempPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    {
                        fullTempPath += System.IO.Path.DirectorySeparatorChar;
                    }
                    var fullFilePath = System.IO.Path.GetFullPath(inputViewData.FilePath);
                    // File.Delete does not throw when the file no longer exists, so repeated calls
                    // with the same path do nothing more.
                    if (fullFilePath.StartsWith(fullTempPath, StringComparison.OrdinalIgnoreCase))
                        System.IO.File.Delete(fullFilePath);
                }
            }
            // Returns null whether or not a file was removed, so callers cannot tell a rejected
            // path from a deleted file.
            return null;
        }


        /// <summary>
        /// Exports the diagram revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">contextEntity</exception>
        public RiaFramework.RiaViewData.ViewData ExportDiagramRevision(RiaSession session, object contextEntity, IEnumerable<RiaFramework.RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IAbstractDiagramRevision contextDiagramRevision = null;
            IAbstractDiagram contextDiagram;
            // A live diagram is tried first, then a diagram revision, each directly or through a
            // wrapper. When neither matches, the ArgumentException names the parameter.
            if(!  TryGetDiagramInstance(contextEntity, out contextDiagram)
               && !TryGetDiagramInstance(contextEntity, out contextDiagramRevision))
            {
                throw new ArgumentException("contextEntity");
            }

            // A live diagram is first given a new revision, using the dialog data from
            // inputViewDatas, so the export always contains the diagram's current state.
            if(contextDiagramRevision == null)
            {
                CreateRevision(session, contextDiagram, inputViewDatas, null);
                
                // The newest revision is fetched again after creation. It is expected to be the
                // one just written by CreateRevision.
                contextDiagramRevision = contextDiagram.GetLastRevision(session);
            }

            // Builds the entity id through EntityService from the revision instance, so the export
            // step can treat it like a history entry picked by a user.
            var revisionInfo = new ElementHistoryEntryViewData
                {
                    EntityId = EntityService.GetEntityId(session, contextDiagramRevision),
                    RevisionPointId = contextDiagramRevision.IElementRevisionPointId
                };

            // Only the diagram revision's id is listed, for the export log. The file's content is
            // chosen by the revision entity id.
            IList<long> revisionsToExport = new List<long> { contextDiagramRevision.Id };

            // Get temporary filename.
            var tempFileName = System.IO.Path.GetTempFileName();
            ExportRevision(session, revisionInfo.EntityId as RevisionEntityId, null, tempFileName, ExportType.Default, revisionsToExport);
            return new FileInfoViewData {
                FilePath = tempFileName
            };
        }

        /// <summary>
        /// The direct cast is tried first. Otherwise the wrapped instance is cast, and diagram
        /// stays null when that fails.
        /// </summary>
        private bool TryGetDiagramInstance<TEntityType>(object contextEntity, out TEntityType diagram) where TEntityType : class
        {
            diagram = default(TEntityType);
            var directEntity = contextEntity as TEntityType;
            if(directEntity != null)
            {
                diagram = directEntity;
                return true;
            }


            var wrappedEntity = contextEntity as IDomainEntityWrapper;

            if(wrappedEntity != null)
            {
                diagram = wrappedEntity.GetInstance() as TEntityType;
            }
            // Returns false when contextEntity is neither TEntityType nor a wrapper, or when the
            // wrapper's instance is of another type.
            return diagram != null;
        }

        
        /// <summary>
        /// Restores the type of the last diagram revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        public RiaFramework.RiaViewData.ViewData RestoreLastDiagramRevision(RiaSession session, object contextEntity, IEnumerable<RiaFramework.RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var revisionInfo = new ElementHistoryEntryViewData();
            
            // Queries the entity named by the first view data and casts it to
            // AbstractDomainEntityWrapper and then to IAbstractDiagram. Each cast throws
            // InvalidCastException if the entity is not a wrapped diagram.
            var abstractRevision=((IAbstractDiagram)((AbstractDomainEntityWrapper)EntityService.QueryEntity(session, inputViewDatas.FirstOrDefault().EntityId)).GetInstance()).GetLastRevision(session);
            
            revisionInfo.EntityId = EntityService.GetEntityId(session, abstractRevision);
            revisionInfo.RevisionPointId = abstractRevision.IElementRevisionPointId;

            // The original contextEntity is passed on. The rights check and the pre-restore
            // revision in RestoreRevision therefore run only if it is itself a revision or a
            // wrapper around one.
            RestoreRevision(session, contextEntity, revisionInfo, null);
            return null;
        }

        /// <summary>
        /// Creates the type of the element group revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        public RiaFramework.RiaViewData.ViewData CreateElementGroupRevision(RiaSession session, object contextEntity, IEnumerable<RiaFramework.RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A null sequence, an empty one, or a first item of another type all give null dialog
            // data, which means no description and both flags false.
            var revisionInfoDialogData = (inputViewDatas != null ? inputViewDatas.FirstOrDefault() : null) as RevisionInfoDialogData;
            return InternalCreateElementGroupRevision(session, contextEntity, revisionInfoDialogData);
        }

        /// <summary>
        /// Creates the revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="createWithInnerSession">true, if revision shall be created with session, wherein object changes are not committed, false otherwise.</param>
        public static void CreateRevision(RiaSession session, object contextEntity, bool createWithInnerSession = false)
        {
            // Entry point for code that creates revisions directly, without a dialog or
            // description. Element groups are split off so that their nested contents are
            // included.
            if (contextEntity is ElementGroup)
            {
                CreateElementGroupRevision(session, (ElementGroup) contextEntity, createWithInnerSession);
                return;
            }

            // With createWithInnerSession true, the revision is written in a separate snapshot
            // session and leaves out changes the caller has not committed.
            InternalCreateRevision(session, new List<object> { contextEntity }, string.Empty, false, createWithInnerSession, false, false);
        }

        /// <summary>
        /// Creates the element group revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="createWithInnerSession">if set to <c>true</c> [create with inner session].</param>
        public static void CreateElementGroupRevision(RiaSession session, ElementGroup contextEntity, bool createWithInnerSession = false)
        {
            // Same group path as the dialog operation, but with an empty description and every
            // flag false except the inner-session choice.
            CreateElementGroupRevision(session, contextEntity, string.Empty, false, createWithInnerSession, false, false);
        }

        private static void CreateElementGroupRevision(RiaSession session, object contextEntity, string description, bool isWithDialog, bool createWithInnerSession, bool createRevisionForUnchangedEntities, bool publishRevision)
        {
            // The cast throws InvalidCastException if a non-group reaches this path.
            IList<IElement> contextEntities = GetElementGroupContextEntities((ElementGroup)contextEntity);

            InternalCreateRevision(session, contextEntities, description, isWithDialog, createWithInnerSession, createRevisionForUnchangedEntities, publishRevision);
        }

        private static void InternalCreateRevision(RiaSession session, IEnumerable<object> contextEntities, string description, bool isWithDialog, bool createWithInnerSession, bool createRevisionForUnchangedEntities, bool publishRevision)
        {
            // The direct path runs the stored procedure in the caller's session, where it can see
            // the caller's pending changes.
            if (!createWithInnerSession)
            {
                ExecuteCreateRevision(session, contextEntities, description, isWithDialog, createRevisionForUnchangedEntities, publishRevision);
                return;
            }

            CreateRevisionExtendedSessionData createRevisionExtendedSessionData = null;
            // Checked in the outer session before a new session is opened, because
            // GetNextRevisionId below needs this data afterwards.
            if (!session.TryGetExtendedSessionData(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out createRevisionExtendedSessionData))
            {
                throw new NotSupportedException("Creation of revision is not supported.");
            }

            // Entities are checked and reduced to ids in the outer session. Distinct removes
            // repeats, such as one element reached through two nested groups.
            var entityIds = contextEntities.Select(GetEntityInstanceToRevision).Select(i => i.Id).Distinct().ToList();

            // The inner session reuses the outer session's info and identity. Snapshot isolation
            // means it reads only committed data, so the outer session's unsaved changes are not
            // revisioned.
            using (var createRevisionSession = new RiaSession(session.SessionInfo, session.Identity))
            {
                createRevisionSession.BeginTransaction(IsolationLevel.Snapshot);

                try
                {
                    // Each id is reloaded in the inner session. Ids that do not resolve there, for
                    // example entities created but not yet committed by the outer session, are
                    // dropped.
                    var entities = entityIds.Select(key => EntityService.QueryEntity<IElement>(createRevisionSession, key)).Where(elementToRevision => elementToRevision != null).ToList();
                    
                    // ExecuteCreateRevision reads the extended session data from this inner
                    // session, so a missing entry throws NotSupportedException here and the catch
                    // below rolls back.
                    ExecuteCreateRevision(createRevisionSession, entities, string.Empty, false, false, false);

                    createRevisionSession.Flush();
                    // Flush writes pending inner-session work before Commit ends the snapshot
                    // transaction.
                    createRevisionSession.Commit();
                }
                catch
                {
                    createRevisionSession.Rollback();
                    // The rethrow keeps the original exception. GetNextRevisionId is reached only
                    // after a successful commit.
                    throw;
                }
            }

            // Called with the outer session and its extended data once the inner revision has been
            // committed.
            CreateRevisionEventHandlers.GetNextRevisionId(session, createRevisionExtendedSessionData);
        }

        /// <summary>
        /// Depth-first walk: each group adds itself, then its items in order, and nested groups are
        /// walked recursively. The visited list stops cycles. For example, A holding B and X, with
        /// B holding A and X, gives A, B, X, X, because non-group items can repeat.
        /// </summary>
        private static IEnumerable<IElement> GetEntitiesForRevisionFromElementGroup(ElementGroup group, ref IList<ElementGroup> alreadyVisitedGroups)
        {
            if (alreadyVisitedGroups.Contains(group))
            {
                return new List<IElement>();
            }
            alreadyVisitedGroups.Add(group);

            List<IElement> entitiesToRevision = new List<IElement>();
            entitiesToRevision.Add(group);
            foreach (ElementGroupItem groupItem in group.GroupItems)
            {
                if (groupItem.GroupItemTarget is ElementGroup)
                {
                    entitiesToRevision.AddRange(GetEntitiesForRevisionFromElementGroup((ElementGroup)groupItem.GroupItemTarget, ref alreadyVisitedGroups));
                }
                else
                {
                    entitiesToRevision.Add(groupItem.GroupItemTarget);
                }
            }
            return entitiesToRevision;
        }

        /// <summary>
        /// Same walk over group revisions, with the same visited-list guard against cycles and the
        /// same possible repeats of plain items.
        /// </summary>
        private static IEnumerable<IElementRevision> GetEntitiesForRevisionFromElementGroup(ElementGroupRevision group, ref IList<ElementGroupRevision> alreadyVisitedGroups)
        {
            if (alreadyVisitedGroups.Contains(group))
            {
                return new List<IElementRevision>();
            }
            alreadyVisitedGroups.Add(group);

            List<IElementRevision> entitiesToRevision = new List<IElementRevision>();
            entitiesToRevision.Add(group);
            foreach (ElementGroupItemRevision groupItem in group.GroupItems)
            {
                if (groupItem.GroupItemTarget is ElementGroupRevision)
                {
                    entitiesToRevision.AddRange(GetEntitiesForRevisionFromElementGroup((ElementGroupRevision)groupItem.GroupItemTarget, ref alreadyVisitedGroups));
                }
                else
                {
                    entitiesToRevision.Add(groupItem.GroupItemTarget);
                }
            }
            return entitiesToRevision;
        }

        /// <summary>
        /// Exports the type of the element group revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewData">The input view data.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        public RiaFramework.RiaViewData.ViewData ExportElementGroupRevision(RiaSession session, object contextEntity, ElementHistoryEntryViewData inputViewData, IEnumerable<Filter> filter)
        {
            IList<long> revisionsToExport = new List<long>();
            // The context id is added here and again as the first entry from the walk. The export
            // log removes such repeats with Distinct.
            if (contextEntity is IElementRevision)
            {
                revisionsToExport.Add((contextEntity as IElementRevision).Id);
            }

            var tempFileName = System.IO.Path.GetTempFileName();

            // The cast throws InvalidCastException when the context is not an
            // ElementGroupRevision.
            ElementGroupRevision contextRevision = (ElementGroupRevision)contextEntity;
            List<IElementRevision> revisionsToExportToXmi = new List<IElementRevision>();
            IList<ElementGroupRevision> alreadyVisitedGroups = new List<ElementGroupRevision>();

            revisionsToExportToXmi.AddRange(GetEntitiesForRevisionFromElementGroup(contextRevision, ref alreadyVisitedGroups));

            var additionalEntities = new List<Tuple<Type, object>>();
            foreach (var revisionToExportToXmi in revisionsToExportToXmi)
            {
                // Add Id to revisionsToExport data.
                revisionsToExport.Add(revisionToExportToXmi.Id);

                // Create Tuple for additionalEntities and add it to list.
                var type = revisionToExportToXmi.GetType();
                // Each revision is passed by its runtime type, which ExportRevision turns into a
                // name and resolves back through EntityService.
                var entity = new Tuple<Type, object>(type, revisionToExportToXmi.Id);
                additionalEntities.Add(entity);
            }

            // The history entry's revision id, together with every revision from the walk,
            // determines the file content.
            ExportRevision(session, inputViewData.EntityId as RevisionEntityId, additionalEntities, tempFileName, ExportType.Default, revisionsToExport);
            return new FileInfoViewData
            {
                FilePath = tempFileName
            };
        }

        /// <summary>
        /// Restores the type of the element group revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewData">The input view data.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        public RiaFramework.RiaViewData.ViewData RestoreElementGroupRevision(RiaSession session, object contextEntity, ElementHistoryEntryViewData inputViewData, IEnumerable<Filter> filter)
        {
            IList<long> revisionEntities = new List<long>();
            IElementRevision contextRevision = null;
            // The plain context id is recorded, and contextRevision enables the pre-restore
            // revision in InternalRestoreRevision.
            if (contextEntity is IElementRevision)
            {
                contextRevision = (contextEntity as IElementRevision);
                revisionEntities.Add(contextRevision.Id);
            }

            // This temporary file is filled by the Restore export below and then read back by
            // RestoreSystem.
            var tempFileName = System.IO.Path.GetTempFileName();

            // The cast throws InvalidCastException when the context is not an
            // ElementGroupRevision.
            ElementGroupRevision contextRevision2 = (ElementGroupRevision)contextEntity;
            List<IElementRevision> revisionsToExportToXmi = new List<IElementRevision>();
            IList<ElementGroupRevision> alreadyVisitedGroups = new List<ElementGroupRevision>();

            // The walk yields the group revision and everything nested in it. The rights check and
            // the export both work from this list.
            revisionsToExportToXmi.AddRange(GetEntitiesForRevisionFromElementGroup(contextRevision2, ref alreadyVisitedGroups));

            var additionalEntities = new List<Tuple<Type, object>>();
            foreach (var revisionToExportToXmi in revisionsToExportToXmi)
            {
                // Add Id to revisionsToExport data.
                revisionEntities.Add(revisionToExportToXmi.Id);

                // Create Tuple for additionalEntities and add it to list.
                var type = revisionToExportToXmi.GetType();
                var entity = new Tuple<Type, object>(type, revisionToExportToXmi.Id);
                additionalEntities.Add(entity);
            }

            //first temporarily export the revision, to check if user has rights in all entities
            InternalCheckRestoreRevisionRights(session, revisionsToExportToXmi);

            // Writes the restore export, with the nested revisions as additional entities, to the
            // temporary file.
            ExportRevision(session, inputViewData.EntityId as RevisionEntityId, additionalEntities, tempFileName, ExportType.Restore, revisionEntities);
            // Records a pre-restore revision of the live group, resets the revision context, and
            // imports the file.
            InternalRestoreRevision(session, tempFileName, contextRevision, revisionEntities);
            return null;
        }

        /// <summary>
        /// Writes nothing when the session has no context or no database user.
        /// </summary>
        private static void LogRevisionCreateAction(RiaSession session, IEnumerable<object> entities)
        {
            var contextEntity = session.GetContextOrDefault();
            if (contextEntity == null)
            {
                return;
            }

            var user = session.GetDatabaseUserOrDefault();
            if (user == null)
            {
                return;
            }

            IList<string> logEntries = new List<string>();
            logEntries.Add(ExportImportLogHelper.GetContextActionInfo("create revision", user, contextEntity));
            // Duplicates are removed before unwrapping. Entries that are not elements, or whose
            // unwrapping throws, are skipped.
            foreach (var entity in entities.Distinct().Select(ToElement).Where(i => i != null))
            {
                var entityDescription = ExportImportLogHelper.GetEntityInfo(entity, contextEntity);
                if (entityDescription != null)
                {
                    logEntries.Add(string.Format("Entity: {0}", entityDescription));
                }
            }

            WriteRevisionInfoLog(logEntries);
        }

        /// <summary>
        /// Writes nothing when there is no context or no database user.
        /// </summary>
        private static void LogRevisionRestoreAction(RiaSession session, IElement contextProjectOrOrganization, IList<long> revisionsToExport)
        {
            if (contextProjectOrOrganization == null)
            {
                return;
            }

            var user = session.GetDatabaseUserOrDefault();
            if (user == null)
            {
                return;
            }

            IList<string> logEntries = new List<string>();
            logEntries.Add(ExportImportLogHelper.GetContextActionInfo("revision restore", user, contextProjectOrOrganization));

            // Maps each revision to its live element. The element is null when it no longer
            // exists.
            IDictionary<IElementRevision, IElement> entitiesToRestore = new Dictionary<IElementRevision, IElement>();
            // Ids whose revision cannot be loaded are dropped, because ToElementRevision turns
            // lookup errors into null.
            foreach (var revision in revisionsToExport.Select(i => ToElementRevision(session, i)).Where(i => i != null).Distinct<IElementRevision>())
            {
                if (!entitiesToRestore.ContainsKey(revision))
                {
                    var possiblyExistingEntity = revision.GetElement(session);
                    entitiesToRestore.Add(revision, possiblyExistingEntity);
                }
            }

            foreach (var entity in entitiesToRestore)
            {
                var revisionDescription = ExportImportLogHelper.GetRevisionInfo(session, entity.Key, contextProjectOrOrganization);
                if (revisionDescription != null)
                {
                    logEntries.Add(string.Format("Revision: {0}", revisionDescription));

                    // A line for the existing entity is added only when the revision itself was
                    // described and the element still exists.
                    if (entity.Value != null)
                    {
                        revisionDescription = ExportImportLogHelper.GetEntityInfo(entity.Value, contextProjectOrOrganization);
                        if (revisionDescription != null)
                        {
                            logEntries.Add(string.Format("    existing entity: {0}", revisionDescription));
                        }
                    }
                }
            }

            WriteRevisionInfoLog(logEntries);
        }

        /// <summary>
        /// Writes nothing when there is no context or no database user.
        /// </summary>
        private static void LogRevisionExportAction(RiaSession session, IElement contextProjectOrOrganization, IList<long> revisionsToExport)
        {
            if (contextProjectOrOrganization == null)
            {
                return;
            }

            var user = session.GetDatabaseUserOrDefault();
            if (user == null)
            {
                return;
            }

            IList<string> logEntries = new List<string>();
            logEntries.Add(ExportImportLogHelper.GetContextActionInfo("revision export", user, contextProjectOrOrganization));

            // Duplicate ids are removed first, so a group revision listed twice is logged once.
            // Ids that fail to load are dropped.
            foreach (var revision in revisionsToExport.Distinct().Select(i => ToElementRevision(session, i)).Where(i => i != null))
            {
                var revisionDescription = ExportImportLogHelper.GetRevisionInfo(session, revision, contextProjectOrOrganization);
                if (revisionDescription != null)
                {
                    logEntries.Add(string.Format("Revision: {0}", revisionDescription));
                }
            }

            WriteRevisionInfoLog(logEntries);
        }

        private static void WriteRevisionInfoLog(IList<string> logEntries)
        {
            if(logEntries == null || !logEntries.Any())
            {
                return;
            }

            // Joins all entries into one info message. The accumulator being empty decides whether
            // a newline is added, so ["a","b"] gives "a" + NewLine + "b".
            _logger.Info(logEntries.Aggregate(string.Empty, (acc, st) => acc == string.Empty ? acc += st : acc += Environment.NewLine + st));
        }

        /// <summary>
        /// Unwraps a wrapper if present. Non-elements and exceptions from GetInstance both give
        /// null.
        /// </summary>
        private static IElement ToElement(object contextElementOrWrapper)
        {
            try
            {
                var wrapper = contextElementOrWrapper as IDomainEntityWrapper;
                return (wrapper != null ? wrapper.GetInstance() : contextElementOrWrapper) as IElement;
            }
            catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same unwrapping as ToElement, but for revisions. Failures give null.
        /// </summary>
        private static IElementRevision ToElementRevision(object contextElementOrWrapper)
        {
            try
            {
                var wrapper = contextElementOrWrapper as IDomainEntityWrapper;
                return (wrapper != null ? wrapper.GetInstance() : contextElementOrWrapper) as IElementRevision;
            }
            catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads a revision by id. Any exception, such as a missing entity, gives null.
        /// </summary>
        private static IElementRevision ToElementRevision(RiaSession session, long contextElementRevisionId)
        {
            try
            {
                return EntityService.QueryEntity<IElementRevision>(session, contextElementRevisionId);
            }
            catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The pre-restore revision is taken only when a context revision is known and revision
        /// creation is enabled for the session. Its bool result is ignored, and the restore goes
        /// ahead even if it failed.
        /// </summary>
        private void InternalRestoreRevision(RiaSession session, string tempFileName, IElementRevision contextRevision, IList<long> revisionEntities)
        {
            if (contextRevision != null)
            {
                CreateRevisionExtendedSessionData createRevisionExtendedSessionData = null;
                if (session.TryGetExtendedSessionData(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out createRevisionExtendedSessionData))
                {
                    CreateRevisionOnDemand(session, contextRevision, "RevisionCreateMessage_StateBeforeRestore");
                    // Called after the pre-restore revision is written and before the import
                    // starts.
                    CreateRevisionEventHandlers.ResetRevisionContext(session, createRevisionExtendedSessionData);
                }
            }

            RestoreSystem(session, tempFileName, revisionEntities);
        }

        /// <summary>
        /// Creates the revision on demand.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="localizationString">The localization string.</param>
        /// <returns></returns>
        public static bool CreateRevisionOnDemand(RiaSession session, object contextEntity, string localizationString)
        {
            // Accepts a revision, which is mapped to its current element, or an element or
            // wrapper. A revision whose element no longer exists returns false.
            var entityRevision = ToElementRevision(contextEntity);
            IElement entity = entityRevision != null ? entityRevision.GetElement(session) : ToElement(contextEntity);
            if(entity == null)
            {
                return false;
            }

            ElementGroup elementGroup = entity as ElementGroup;
            // A group is expanded to itself and all nested items. Any other element is revisioned
            // alone.
            IList<IElement> contextEntities = elementGroup != null ? GetElementGroupContextEntities(elementGroup) : new List<IElement> { entity };

            try
            {
                // The localization key is resolved through LocalizationManager. A result starting
                // with "@" is replaced by a fixed English description.
                var description = (string)LocalizationManager.Instance.Localize(localizationString, true, false, false);
                if(description.StartsWith("@"))
                {
                    description = "State before restore of revision, merge from or to variant.";
                }

                // Any exception, including missing session data or an unsupported dialect, gives
                // false instead of propagating. Statements already run for earlier entities
                // remain.
                ExecuteCreateRevision(session, contextEntities, description, false, false, false);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Starts the walk with a fresh visited list, so each call collects from scratch.
        /// </summary>
        private static IList<IElement> GetElementGroupContextEntities(ElementGroup elementGroup)
        {
            List<IElement> entitiesToBeVersioned = new List<IElement>();
            IList<ElementGroup> alreadyVisitedGroups = new List<ElementGroup>();
            entitiesToBeVersioned.AddRange(GetEntitiesForRevisionFromElementGroup(elementGroup, ref alreadyVisitedGroups));
            return entitiesToBeVersioned;
        }

        /// <summary>
        /// Accepts a wrapper or an IElement and rejects everything else. The instance must be
        /// non-null and persistent, because the stored procedure works on saved rows by id.
        /// </summary>
        private static IElement GetEntityInstanceToRevision(object contextEntity)
        {
            IElement entity;
            if (contextEntity is IDomainEntityWrapper)
            {
                entity = (contextEntity as IDomainEntityWrapper).GetInstance() as IElement;
            }
            else if (contextEntity is IElement)
            {
                entity = contextEntity as IElement;
            }
            else
            {
                throw new Exception(string.Format("contextEntity must be of type '{0}' or '{1}'.", typeof(IDomainEntityWrapper).Name, typeof(IElement).Name));
            }

            if (entity == null)
            {
                throw new Exception("Instance is null.");
            }

            if (!entity.IsEntityPersistent)
            {
                throw new Exception("Could not create Revision. Entity is not persistent.");
            }

            return entity;
        }

        /// <summary>
        /// Checks every revision, stops at the first failure, and throws after logging. Entries
        /// whose element or parents no longer exist, or whose access kind is NotDefined, are
        /// skipped.
        /// </summary>
        private void InternalCheckRestoreRevisionRights(RiaSession session, List<IElementRevision> contextEntityRevisions)
        {
            foreach (var entityRevision in contextEntityRevisions)
            {
                var element = GetContextOrExistingParentEntityForRevision(session, entityRevision);
                if (element == null)
                {
                    continue;
                }

                // Matching Uuids mean the revision's own element still exists and is overwritten,
                // which needs Write. Otherwise an ancestor was found and the restore adds beneath
                // it, which needs Create.
                var isContextEntity = element.Uuid == entityRevision.Uuid;

                var entityId = EntityService.GetEntityId(session, element);

                if(entityId.ElementAccessKind == AccessKind.NotDefined)
                {
                    continue;
                }

                var requiredAccess = isContextEntity ? AccessKind.Write : AccessKind.Create;
                if(!entityId.HasAccessKind(requiredAccess, true))
                {
                    var user = session.GetDatabaseUserOrDefault();
                    _logger.ErrorFormat("Revision '{0}' cannot be restored because {1} does not have suffiecient rights on {2} entity '{3}'",
                                        entityRevision.Name, user == null ? "user" : string.Format("'{0}' user", user.Login), isContextEntity ? "context" : "parent", element.Name);
                    throw new InsufficientAccessRightsException(requiredAccess, entityId.ElementAccessKind);
                }
            }
        }

        /// <summary>
        /// Walks up the Owner chain until a revision whose live element still exists is found.
        /// Returns null when the chain ends without one.
        /// </summary>
        private IElement GetContextOrExistingParentEntityForRevision(RiaSession session, IElementRevision elementRevision)
        {
            IElementRevision revision = elementRevision;
            IElement entity = null;
            while (revision != null)
            {
                entity = revision.GetElement(session);
                if (entity != null)
                {
                    return entity;
                }
                revision = revision.Owner;
            }
            return null;
        }

        private static RiaFramework.RiaViewData.ViewData InternalCreateElementGroupRevision(RiaSession session, object contextEntity, RevisionInfoDialogData revisionInfoDialogData)
        {
            // Only the dialog data decides the description and both flags. Without it the
            // description is empty and both flags are false.
            var isWithDialog = revisionInfoDialogData != null;
            var description = isWithDialog ? revisionInfoDialogData.Description : string.Empty;
            var createRevisionForUnchangedEntities = revisionInfoDialogData != null && revisionInfoDialogData.CreateRevisionForUnchangedEntities;
            var publishRevision = revisionInfoDialogData != null && revisionInfoDialogData.PublishRevision;

            // Always uses the caller's session directly, never the inner snapshot session.
            CreateElementGroupRevision(session, contextEntity, description, isWithDialog, false, createRevisionForUnchangedEntities, publishRevision);

            return null;
        }

        /// <summary>
        /// creates revision for all entities in session (if createRevisionIfElementChangedOnly == true, only changed entities are taken into account)
        /// </summary>
        public static void CreateRevisions(RiaSession session, bool createRevisionIfElementChangedOnly)
        {
            CreateRevisionExtendedSessionData createRevisionExtendedSessionData = null;
            // Returns silently when revision creation is not enabled for the session or nothing
            // was registered for revisioning.
            if (!session.TryGetExtendedSessionData(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out createRevisionExtendedSessionData) || session.EntitiesToVersionOnBeforeCommit == null)
            {
                return;
            }

            // Modified ids are fetched only when needed. Otherwise the empty list is never
            // consulted.
            List<EntityId> modifiedEntityIds = createRevisionIfElementChangedOnly ? EntityService.GetModifiedEntityIds(session) : new List<EntityId>();
            IList<ElementGroup> groupsToBeVersioned = new List<ElementGroup>();
            IList<IElement> elementsToBeVersioned = new List<IElement>();

            foreach (CreateEntityRevisionInfo entityRevisionInfo in session.EntitiesToVersionOnBeforeCommit)
            {
                // Entries registered with the other flag value are skipped and left for a call
                // made with that value.
                if (createRevisionIfElementChangedOnly != entityRevisionInfo.CreateRevisionIfElementChangedOnly)
                {
                    continue;
                }
                // Skips entries whose weak reference is missing or whose target has been
                // collected.
                if (entityRevisionInfo.ElementToCreateRevision == null || !entityRevisionInfo.ElementToCreateRevision.IsAlive)
                {
                    continue;
                }
                IElement elementToRevision = entityRevisionInfo.ElementToCreateRevision.Target as IElement;
                // Non-elements and entities not yet persisted are skipped, because
                // ExecuteCreateRevision would reject them.
                if (elementToRevision == null || !elementToRevision.IsEntityPersistent)
                {
                    continue;
                }
                // Ids are matched as strings: an element with Id 42 matches a modified entry whose
                // Id is "42".
                if (!createRevisionIfElementChangedOnly || modifiedEntityIds.Any(id => id.Id == elementToRevision.Id.ToString()))
                {
                    ElementGroup elementGroup = elementToRevision as ElementGroup;
                    if (elementGroup != null)
                    {
                        groupsToBeVersioned.Add(elementGroup);
                    }
                    else
                    {
                        elementsToBeVersioned.Add(elementToRevision);
                    }
                }
            }

            //seperate element group creation to prevent error falls in lockings for read operation
            foreach (ElementGroup elementGroup in groupsToBeVersioned)
            {
                // Each group gets its own call, which expands it to its nested items and writes
                // them under the session's revision point.
                InternalCreateElementGroupRevision(session, elementGroup, null);
            }

            //create revision for remaining elements
            if (elementsToBeVersioned.Count == 0)
            {
                    return;
            }
            // All remaining plain elements go into one direct-path call, with no description and
            // no dialog logging.
            InternalCreateRevision(session, elementsToBeVersioned, string.Empty, false, false, false, false);
                         
        }

        /// <summary>
        /// Query revision context
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public RiaFramework.RiaViewData.ViewData QueryRevisionContextId(RiaSession session, object contextEntity, IEnumerable<RiaFramework.RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Finds the live element by the revision's Uuid and returns null when it no longer
            // exists.
            var revision = ToElementRevision(contextEntity);
            var element = LocateElementsServices.GetEntityByUuid<IElement>(session, revision.Uuid.ToString());
            if(element == null)
            {
                return null;
            }
            var resultViewData = new ResultViewData();
            var entiyId = EntityService.GetEntityId(session, element);
            // LongResult carries the context id, and StringResult carries the context kind as its
            // enum name.
            resultViewData.LongResult = entiyId.ContextId;
            resultViewData.StringResult = entiyId.ContextKind.ToString();
            return resultViewData;
        }
        /// <summary>
        /// Get entities that can be added to a revision by comparing a list of requirement identifiers to existing entities.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="identifiers"></param>
        /// <param name="context"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static List<long> GetEntitiesForRevision(RiaSession session, List<string> identifiers, string context, out ErrorResultViewData error)
        {
            // The ids found so far are returned even when error is set. Any exception ends the
            // lookup and sets error.
            var contextIds = new List<long>();
            error = null;
            try
            {
                // The context argument is parsed as a long. A malformed value throws, and the
                // catch below turns it into error.
                var contextEntity = EntityService.QueryEntity<IElement>(session, long.Parse(context));
                // LIKE prefix pattern: every requirement whose hierarchical owner id starts with
                // the context's own value matches.
                var option = contextEntity.HierarchicalOwnerId + "%";
                var distinctIdentifiers = identifiers.Distinct().ToList();
                if (distinctIdentifiers.Count == 0)
                {
                    // An empty identifier list is replaced by one empty string so that the IN list
                    // in the SQL is never empty.
                    distinctIdentifiers.Add(string.Empty);
                }
                var foundIdentifiers = new List<string>();
                var sqlEndpointsForFlow = "Select DomainElementID AS Id, ValueAsString AS Identifier "
                                                    + "From IDomainElementProperty "
                                                    + "JOIN IDomainElement ON IDomainElementID = DomainElementID "
                                                    + "JOIN IElement ON IElementID = IDomainElementID "
                                                    + "Where PropertyName = 'Identifier' AND ValueAsString"
                                                    + " In (:Identifiers) AND HierarchicalOwnerId LIKE :HierarchicalOwnerId AND SubtypeName LIKE '%.Requirement' ";

                // AliasToEntityMapResultTransformer returns each row as a Hashtable keyed by the
                // column aliases Id and Identifier.
                foreach (Hashtable result in session.GetNHibernateSession().CreateSQLQuery(sqlEndpointsForFlow)
                                .SetParameterList("Identifiers", distinctIdentifiers)
                                .SetParameter("HierarchicalOwnerId", option)
                                .SetResultTransformer(new NHibernate.Transform.AliasToEntityMapResultTransformer()).List())
                {
                    var contextId = long.Parse(result["Id"].ToString());
                    var requirementIdentifier = result["Identifier"].ToString();
                    contextIds.Add(contextId);
                    foundIdentifiers.Add(requirementIdentifier);
                }
                // Compares distinct found identifiers with the total provided count, duplicates
                // included. For example, ["R1","R1"] with R1 found gives 1 against 2 and sets
                // error. An empty input yields no rows, so 0 against 0 sets no error.
                if (foundIdentifiers.Distinct().Count() != identifiers.Count)
                {
                    error = new ErrorResultViewData
                    {
                        ErrorMessage = "Mismatch between found and provided requirement identifiers. Found: " + string.Join(",", foundIdentifiers.Distinct()) + " Provided: " + (identifiers == null ? null : string.Join(",", identifiers))
                    };
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is kept. The ids collected before the failure are
                // still returned.
                error = new ErrorResultViewData { ErrorMessage = ex.Message };
            }

            return contextIds;
        }

        public static void ExecuteCreateVersionControlCommit(RiaSession session, WebhookCommitInfoData info)
        {
            CreateRevisionExtendedSessionData createRevisionExtendedSessionData;
            // Needs the same session data as revision creation, because the commit is attached to
            // the session's current revision point.
            if (!session.TryGetExtendedSessionData(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out createRevisionExtendedSessionData))
            {
                throw new NotSupportedException("Creation of revision is not supported.");
            }

            var revisionPoint = EntityService.QueryEntity<RevisionPoint>(session, createRevisionExtendedSessionData.RevisionPointId);

            // When the revision point cannot be found, nothing is saved and the method returns
            // without an error.
            if (revisionPoint != null)
            {
                // The added, modified and removed file lists are joined with "|". A null list
                // stays null instead of becoming an empty string.
                var versionControlCommit = new VersionControlCommit
                {
                    AddedFiles = info.Added == null ? null : string.Join("|", info.Added),
                    CommitMessage = info.Message,
                    CommitTimeStamp = info.Timestamp,
                    CommitUrl = info.Url,
                    CommitTreeId = info.CommitTreeId,
                    CommitId = info.CommitId,
                    ModifiedFiles = info.Modified == null ? null : string.Join("|", info.Modified),
                    RemovedFiles = info.Removed == null ? null : string.Join("|", info.Removed),
                    RepositoryId = info.RepositoryId,
                    Author = info.Author,
                    RepositoryName = info.RepositoryName,
                    RevisionPoint = revisionPoint,
                    VersionControlCommitIdentifier = info.VersionControlCommitIdentifier,
                    VersionControlCommitKind = info.VersionControlCommitKind,
                    VersionControlCommitName = info.VersionControlCommitName,                    
                };
                // SaveOrUpdate registers the commit with the session, which stores it together
                // with the revision point reference.
                session.SaveOrUpdate(versionControlCommit);
            }
        }
    }
}
