/*
 * Gives a read-only revision snapshot of a form reference, plus extension methods that query the
 * revision history of Form, FormRevision and FormReference. FormReferenceRevision resolves its
 * parent form, client form and two server-side targets from stored keys through
 * RevisionQueryService, either at its ContextRevisionPointId or at a revision point the caller
 * gives. The extension classes mostly pair overloads. A RiaSession overload obtains the NHibernate
 * ISession with GetNHibernateSession and delegates to an ISession overload. That overload checks
 * the entity and calls RevisionQueryService with the revision table name and its id and revision
 * point column names. The time-range query on FormRevision builds its own HQL instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{

    [RevisionedEntityType(typeof(FormReference))]
    public partial class FormReferenceRevision : IDependsRelationshipRevision
    {
        #region Fields
        private long _formReferenceRevisionPointId;
        private long _formReferenceId;
        private string _controlName;
        private FormReferenceKind _referenceKind;
        #endregion

        public virtual long FormReferenceRevisionPointId
        {
            get { return _formReferenceRevisionPointId; }
        }
        public virtual long FormReferenceId
        {
            get { return _formReferenceId; }
        }
        public virtual string ControlName
        {
            get { return _controlName; }
        }

        /// <summary>
        /// Resolves the stored owner key as a FormRevision at ContextRevisionPointId, using the
        /// FormId and FormRevisionPointId columns of the FormRevision table.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual FormRevision ParentForm
        {
            get
            {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<FormRevision>(_session, "FormRevision",
                    "FormId", "FormRevisionPointId", _owner, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Same lookup as ParentForm at a revision point chosen by the caller, without changing
        /// ContextRevisionPointId.
        /// </summary>
        public virtual FormRevision GetParentForm(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<FormRevision>(_session, "FormRevision",
                    "FormId", "FormRevisionPointId", _owner, contextRevisionPointId);
        }

        /// <summary>
        /// ParentForm and Form query the same table and columns and differ only in passing _owner
        /// or _clientElement as the key to resolve.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual FormRevision Form
        {
            get
            {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<FormRevision>(_session, "FormRevision",
                    "FormId", "FormRevisionPointId", _clientElement, ContextRevisionPointId);
            }
        }

        public virtual FormRevision GetForm(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<FormRevision>(_session, "FormRevision",
                    "FormId", "FormRevisionPointId", _clientElement, contextRevisionPointId);
        }

        /// <summary>
        /// Reads _serverElement as a QueryInstanceRevision. HierarchicalQuery below reads the same
        /// _serverElement key against HierarchicalQueryRevision, so both properties subset
        /// ServerElement and each looks the one stored key up in its own revision table.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual QueryInstanceRevision QueryInstance
        {
            get
            {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<QueryInstanceRevision>(_session, "QueryInstanceRevision",
                    "QueryInstanceId", "QueryInstanceRevisionPointId", _serverElement, ContextRevisionPointId);
            }
        }

        public virtual QueryInstanceRevision GetQueryInstance(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<QueryInstanceRevision>(_session, "QueryInstanceRevision",
                    "QueryInstanceId", "QueryInstanceRevisionPointId", _serverElement, contextRevisionPointId);
        }

        /// <summary>
        /// Kind of the reference as stored in this revision; neither server lookup here consults
        /// it.
        /// </summary>
        public virtual FormReferenceKind ReferenceKind
        {
            get { return _referenceKind; }
        }

        /// <summary>
        /// Same stored key as QueryInstance, looked up in the HierarchicalQueryRevision table by
        /// its HierarchicalQueryId and HierarchicalQueryRevisionPointId columns.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual HierarchicalQueryRevision HierarchicalQuery
        {
            get
            {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<HierarchicalQueryRevision>(_session, "HierarchicalQueryRevision",
                    "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", _serverElement, ContextRevisionPointId);
            }
        }

        public virtual HierarchicalQueryRevision GetHierarchicalQuery(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<HierarchicalQueryRevision>(_session, "HierarchicalQueryRevision",
                    "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", _serverElement, contextRevisionPointId);
        }
    }

   

    /// <summary>
    /// Revision-history queries for forms. Single revisions and the latest revision are addressed
    /// by the form's Id, and time ranges by its Uuid.
    /// </summary>
    public static class FormRevisionExtension
    {
        /// <summary>
        /// Converts the RiaSession to its NHibernate ISession first and then delegates, so the
        /// null-entity check happens in the ISession overload.
        /// </summary>
        public static FormRevision GetRevisionByRevisionPointId(this Form entity, RiaFramework.RiaServices.RiaSession session, long revisionPointId)
        {
            ISession iSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(iSession, revisionPointId);
        }

        /// <summary>
        /// Asks for the FormRevision whose FormId equals entity.Id at the given revision point; a
        /// null entity throws ArgumentException before any query runs.
        /// </summary>
        public static FormRevision GetRevisionByRevisionPointId(this Form entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetRevisionByRevisionPointId<FormRevision>(session, "FormRevision",
                        "FormId", "FormRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Validates entity and session, then hands RevisionQueryService the entity's Uuid rather
        /// than its Id, together with the time range, the table name and the revision point column.
        /// </summary>
        public static ReadOnlyCollection<FormRevision> GetRevisionsByRevisionTime(this Form entity, RiaFramework.RiaServices.RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return RevisionQueryService.GetRevisionsByRevisionTime<FormRevision>(session.GetNHibernateSession(),
                                    "FormRevision", "FormRevisionPointId", entity.Uuid,
                                        startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Takes the NHibernate session from the RiaSession and delegates to the ISession overload,
        /// which does the null-entity check.
        /// </summary>
        public static FormRevision GetLastRevision(this Form entity, RiaFramework.RiaServices.RiaSession session)
        {
            ISession iSession = session.GetNHibernateSession();
            return entity.GetLastRevision(iSession);
        }

        /// <summary>
        /// Returns the FormRevision that RevisionQueryService picks as latest for entity.Id, after
        /// rejecting a null entity.
        /// </summary>
        public static FormRevision GetLastRevision(this Form entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetLastRevision<FormRevision>(session, "FormRevision",
                                        "FormId", "FormRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Checks the session, then calls the RiaSession overload with a start revision point of 0.
        /// That overload checks the session again and converts it before the ISession overload
        /// runs.
        /// </summary>
        public static IEnumerable<FormRevision> GetDeletedEntities(this Form entity, RiaFramework.RiaServices.RiaSession session,
            Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// For callers that already hold an ISession; passes 0 as the start revision point.
        /// </summary>
        public static IEnumerable<FormRevision> GetDeletedEntities(this Form entity, ISession session,
            Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        public static IEnumerable<FormRevision> GetDeletedEntities(this Form entity, RiaFramework.RiaServices.RiaSession session,
            long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Asks RevisionQueryService for deleted FormRevision rows, passing the table name, the
        /// revision point column, startRevisionPointId and systemUuid.
        /// </summary>
        public static IEnumerable<FormRevision> GetDeletedEntities(this Form entity, ISession session,
            long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<FormRevision>(session, "FormRevision",
                                        "FormRevisionPointId", startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Lists the non-deleted revisions of the same form, matched by Uuid, whose revision point
        /// time lies within the inclusive range, ordered by revision point id. The given revision
        /// only supplies the Uuid, so revisions before and after it are included when their time
        /// falls in range.
        /// </summary>
        public static ReadOnlyCollection<FormRevision> GetRevisionsByRevisionTime(this FormRevision entity, RiaFramework.RiaServices.RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Rejects an inverted range; equal start and end are allowed and select revision
            // points at exactly that time.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            // A start earlier than SqlDateTime.MinValue is rejected because SQL Server's datetime
            // type cannot hold such a value.
            if (startRevisionTime < SqlDateTime.MinValue)
            {
                throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");
            }

            // The subquery picks RevisionPoint ids whose Time lies between :startTime and :endTime
            // inclusive, and the outer query keeps revisions with the entity's Uuid recorded at
            // those points. The values travel as named parameters and are never concatenated into
            // the HQL text.
            string query = "from FormRevision as rev " + Environment.NewLine;
            query += "where rev.Uuid = :entityUuid and " + Environment.NewLine;
            query += "      rev.FormRevisionPointId in (" + Environment.NewLine;
            query += "          select rp.Id" + Environment.NewLine;
            query += "          from RevisionPoint as rp" + Environment.NewLine;
            query += "          where (rp.Time >= :startTime and" + Environment.NewLine;
            query += "                 rp.Time <= :endTime))" + Environment.NewLine;
            query += "order by rev.FormRevisionPointId";

            var list = session.GetNHibernateSession().CreateQuery(query)
                        .SetParameter("entityUuid", entity.Uuid)
                        .SetParameter("startTime", startRevisionTime)
                        .SetParameter("endTime", endRevisionTime)
                        .List<FormRevision>();

            // Delete revisions are dropped in memory after the query. Example: if revisions at
            // points 5 (insert), 8 (update) and 12 (delete) are all in range, the query returns 5,
            // 8 and 12, and the result is 5 and 8, wrapped read-only.
            return new ReadOnlyCollection<FormRevision>(list.Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList());
        }
    }

    /// <summary>
    /// Revision queries for form references, with the same overload pairs as FormRevisionExtension
    /// but no time-range method on the revision type.
    /// </summary>
    public static class FormReferenceRevisionExtension
    {
        public static FormReferenceRevision GetRevisionByRevisionPointId(this FormReference entity, RiaFramework.RiaServices.RiaSession session, long revisionPointId)
        {
            ISession iSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(iSession, revisionPointId);
        }

        /// <summary>
        /// Asks for the FormReferenceRevision for entity.Id at the given revision point, using the
        /// FormReferenceId and FormReferenceRevisionPointId columns; a null entity throws first.
        /// </summary>
        public static FormReferenceRevision GetRevisionByRevisionPointId(this FormReference entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetRevisionByRevisionPointId<FormReferenceRevision>(session, "FormReferenceRevision",
                        "FormReferenceId", "FormReferenceRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Checks entity and session, then passes entity.Uuid and the time range straight to
        /// RevisionQueryService; the range itself is not validated here.
        /// </summary>
        public static ReadOnlyCollection<FormReferenceRevision> GetRevisionsByRevisionTime(this FormReference entity, RiaFramework.RiaServices.RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return RevisionQueryService.GetRevisionsByRevisionTime<FormReferenceRevision>(session.GetNHibernateSession(),
                                    "FormReferenceRevision", "FormReferenceRevisionPointId", entity.Uuid,
                                        startRevisionTime, endRevisionTime);
        }

        public static FormReferenceRevision GetLastRevision(this FormReference entity, RiaFramework.RiaServices.RiaSession session)
        {
            ISession iSession = session.GetNHibernateSession();
            return entity.GetLastRevision(iSession);
        }

        /// <summary>
        /// Returns the FormReferenceRevision that RevisionQueryService picks as latest for
        /// entity.Id; a null entity throws ArgumentException.
        /// </summary>
        public static FormReferenceRevision GetLastRevision(this FormReference entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetLastRevision<FormReferenceRevision>(session, "FormReferenceRevision",
                                        "FormReferenceId", "FormReferenceRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Defaults the start revision point to 0 and routes through the RiaSession overload that
        /// takes a start point, which converts the session.
        /// </summary>
        public static IEnumerable<FormReferenceRevision> GetDeletedEntities(this FormReference entity, RiaFramework.RiaServices.RiaSession session,
            Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        public static IEnumerable<FormReferenceRevision> GetDeletedEntities(this FormReference entity, ISession session,
            Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        public static IEnumerable<FormReferenceRevision> GetDeletedEntities(this FormReference entity, RiaFramework.RiaServices.RiaSession session,
            long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Forwards the FormReferenceRevision table and revision point column, the start point and
        /// systemUuid to RevisionQueryService.
        /// </summary>
        public static IEnumerable<FormReferenceRevision> GetDeletedEntities(this FormReference entity, ISession session,
            long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<FormReferenceRevision>(session, "FormReferenceRevision",
                                        "FormReferenceRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
