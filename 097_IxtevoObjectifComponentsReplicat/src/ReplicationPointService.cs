/*
 * Creates a replication point for an element by running a database stored procedure, reached
 * through ExecuteCommand with the operation id "CreateReplicationPoint". CreateReplicationPoint
 * first requires that the session carries create-revision extended data, then reduces the context
 * entity to a persisted IElement, either directly or by unwrapping an IDomainEntityWrapper. It
 * chooses SQL Server or Oracle call syntax from the NHibernate session factory's dialect and binds
 * values from the ReplicationPointViewData together with the element's id and type names. The
 * procedure runs as an update, and the method returns null whenever it does not throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Dialect;
using NHibernate.SqlCommand;

using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices
{
    public class ReplicationPointService : IModelService
    {
        /// <summary>
        /// Creates the replication point.
        /// </summary>
        /// <returns>not used yet</returns>
        public ViewData CreateReplicationPoint(RiaSession session, object contextEntity, ReplicationPointViewData inputViewData, IEnumerable<Filter> filter)
        {
            // Nothing assigns this variable afterwards, so the method returns null on success as
            // well.
            ViewData viewData = null;

            // check if revision can be created
            CreateRevisionExtendedSessionData extendedSessionData;
            // This check comes before the null check on contextEntity, so a session without
            // create-revision data throws even when there is no entity.
            if (!session.TryGetExtendedSessionData(
                    CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION,
                    out extendedSessionData))
            {
                throw new NotSupportedException("Creation of revision is not supported.");
            }

            if (contextEntity == null)
            {
                return null;
            }

            // get element
            IElement element = null;
            // A wrapper is unwrapped to its instance. An instance that is not an IElement, or a
            // context entity of any other type, leaves element null and ends in the early return
            // below.
            if (contextEntity is IDomainEntityWrapper)
            {
                element = (contextEntity as IDomainEntityWrapper).GetInstance() as IElement;
            }
            else if (contextEntity is IElement)
            {
                element = contextEntity as IElement;
            }

            if (element == null)
            {
                return null;
            }

            // The element's database Id is passed to the procedure, so an element that has not
            // been persisted is rejected.
            if (!element.IsEntityPersistent)
            {
                throw new Exception("Entity is not persistent.");
            }

            ISession nHibernateSession = session.GetNHibernateSession();
            Dialect dialect = nHibernateSession.GetSessionImplementation().Factory.Dialect;

            string commandText;
            // The `is` test also matches any dialect class that derives from MsSql2008Dialect, and
            // the same holds for Oracle10gDialect below.
            if (dialect is MsSql2008Dialect)
            {
                commandText =
                    "EXECUTE CreateReplicationPoint @RevisionPointID = :RevisionPointID, @RevisionPointTime = :RevisionPointTime, @RevisionPointDescription = :RevisionPointDescription, @RevisionPointUserName = :RevisionPointUserName, "
                    + "@Uuid = :Uuid, @SystemUuid = :SystemUuid, @SourceUuid = :SourceUuid, @ReplicationPointKind = :Kind, @EntityId = :EntityId, @EntityTypeName = :EntityTypeName, "
                    + "@BaseTypeName = :BaseTypeName";
            }
            else if (dialect is Oracle10gDialect)
            {
                // Oracle calls the procedure in an anonymous PL/SQL block with positional
                // arguments, so they must keep the order of the named SQL Server parameters. The
                // quoted name makes the procedure lookup case-sensitive.
                commandText =
                    "BEGIN \"CreateReplicationPoint\"(:RevisionPointID, :RevisionPointTime, :RevisionPointDescription, :RevisionPointUserName, "
                    + ":Uuid, :SystemUuid, :SourceUuid, :Kind, :EntityId, :EntityTypeName, "
                    + ":BaseTypeName); END;";
            }
            else
            {
                throw new Exception(string.Format("Dialect '{0}' not supported for loading revision identifier.", dialect.ToString()));
            }

            long entityId = element.Id;
            string entityTypeName = element.EntityTypeName;
            // This is always the literal "IElement", whatever the element's concrete type is.
            string baseTypeName = typeof(IElement).Name;
            // Without an identity on the session, the procedure receives an empty user name rather
            // than null.
            string revisionPointUserId = session.Identity != null ? session.Identity.UserName : string.Empty;

            ISQLQuery query = nHibernateSession.CreateSQLQuery(commandText);
            query.SetParameter("RevisionPointID", inputViewData.ReplicationPointId);
            query.SetParameter("RevisionPointTime", inputViewData.Time);
            query.SetParameter("RevisionPointDescription", inputViewData.Description);
            query.SetParameter("RevisionPointUserName", revisionPointUserId);
            query.SetParameter("Uuid", inputViewData.Uuid);
            query.SetParameter("SystemUuid", inputViewData.SystemUuid);
            query.SetParameter("SourceUuid", inputViewData.SourceUuid);
            query.SetParameter("Kind", inputViewData.Kind);
            query.SetParameter("EntityId", entityId);
            query.SetParameter("EntityTypeName", entityTypeName);
            query.SetParameter("BaseTypeName", baseTypeName);
            // The timeout is 1800 seconds, which is 30 minutes.
            query.SetTimeout(1800);
            // The affected-row count is discarded, so only an exception signals failure.
            query.ExecuteUpdate();

            return viewData;
        }
        #region Service Methodes

        /// <summary>
        /// Perform the operation with the given id
        /// </summary>
        /// <param name="operationId">id of the operation</param>
        /// <param name="session">current session</param>
        /// <param name="contextEntity">context entity</param>
        /// <param name="inputViewDatas">input view datas</param>
        /// <returns>result view data</returns>
        public ViewData ExecuteCommand(String operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            switch (operationId)
            {
                case "CreateReplicationPoint":
                    // Only the first input view data is used. A first item of another ViewData
                    // type makes the cast throw InvalidCastException, and an empty sequence passes
                    // null.
                    result = this.CreateReplicationPoint(session, contextEntity, (ReplicationPointViewData)inputViewDatas.FirstOrDefault(), filter);
                    break;
                // Any other operation id, including a null one, ends in this exception.
                default:
                    throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        
        #endregion
    }
}
