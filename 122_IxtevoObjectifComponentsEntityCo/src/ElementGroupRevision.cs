using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Marks this class as the revision record for ElementGroup. Every relationship getter below
	/// resolves related revisions at a revision point, either the instance's ContextRevisionPointId
	/// or one the caller passes in.
	/// </summary>
	[RevisionedEntityTypeAttribute(typeof(ElementGroup))]
	public class ElementGroupRevision : IElementRevision
	{
		
		private long _elementGroupRevisionPointId;
		
		private string _content;
		
		private long _elementGroupId;
		
		private string _constraint;
		
		public virtual long ElementGroupRevisionPointId
		{
			get
			{
				return _elementGroupRevisionPointId;
			}
		}
		
		[LargeTextFormatAttribute("RTF")]
		public virtual string Content
		{
			get
			{
				return _content;
			}
		}
		
		public virtual ReadOnlyCollection<ElementGroupItemRevision> GroupItems
		{
			get
			{
				// Resolves the items whose "Group" column equals _elementGroupId, as of
				// ContextRevisionPointId. GetGroupItems(long) runs the same query with an explicit
				// point, so keep the string arguments of the two in step.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ElementGroupItemRevision>(_session, "ElementGroupItemRevision", "ElementGroupItemRevision", "ElementGroupItemId", "Group", "ElementGroupItemRevisionPointId", _elementGroupId, ContextRevisionPointId);
			}
		}
		
		/// <summary>
		/// Package and ParentAsPattern both subset "Owner". They resolve the same _owner id against
		/// the package and pattern revision tables, so a caller checks both to find the owner's
		/// kind.
		/// </summary>
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
		public virtual IPackageRevision Package
		{
			get
			{
				// Looks up the package revision whose IPackageId is _owner, as of
				// ContextRevisionPointId.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, ContextRevisionPointId);
			}
		}
		
		/// <summary>
		/// Same lookup as Package, but at the given revision point instead of
		/// ContextRevisionPointId.
		/// </summary>
		public virtual IPackageRevision GetPackage(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, contextRevisionPointId);
		}
		
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
		public virtual PatternRevision ParentAsPattern
		{
			get
			{
				// Looks up the pattern revision whose PatternId is _owner, as of
				// ContextRevisionPointId.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, ContextRevisionPointId);
			}
		}
		
		/// <summary>
		/// Same lookup as ParentAsPattern, but at the given revision point.
		/// </summary>
		public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, contextRevisionPointId);
		}
		
		public virtual long ElementGroupId
		{
			get
			{
				return _elementGroupId;
			}
		}
		
		public virtual string Constraint
		{
			get
			{
				return _constraint;
			}
		}
		
		/// <summary>
		/// Same query as GroupItems, but at the given revision point instead of
		/// ContextRevisionPointId.
		/// </summary>
		public virtual ReadOnlyCollection<ElementGroupItemRevision> GetGroupItems(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ElementGroupItemRevision>(_session, "ElementGroupItemRevision", "ElementGroupItemRevision", "ElementGroupItemId", "Group", "ElementGroupItemRevisionPointId", _elementGroupId, contextRevisionPointId);
		}
		
		public virtual ReadOnlyCollection<ElementGroupCriterionRevision> ElementGroupCriteria
		{
			get
			{
				// Criteria are tied to the group through the "ElementGroup" column, not "Group" as
				// items are. Keep that column name when copying this call.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ElementGroupCriterionRevision>(_session, "ElementGroupCriterionRevision", "ElementGroupCriterionRevision", "ElementGroupCriterionId", "ElementGroup", "ElementGroupCriterionRevisionPointId", _elementGroupId, ContextRevisionPointId);
			}
		}
		
		/// <summary>
		/// Same query as ElementGroupCriteria, but at the given revision point.
		/// </summary>
		public virtual ReadOnlyCollection<ElementGroupCriterionRevision> GetElementGroupCriteria(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ElementGroupCriterionRevision>(_session, "ElementGroupCriterionRevision", "ElementGroupCriterionRevision", "ElementGroupCriterionId", "ElementGroup", "ElementGroupCriterionRevisionPointId", _elementGroupId, contextRevisionPointId);
		}
		
		/// <summary>
		/// Still uses ContextRevisionPointId. The cache is passed so that repeated lookups can
		/// share resolved revisions.
		/// </summary>
		public virtual ReadOnlyCollection<ElementGroupItemRevision> GetGroupItems(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ElementGroupItemRevision>(_session, "ElementGroupItemRevision", "ElementGroupItemRevision", "ElementGroupItemId", "Group", "ElementGroupItemRevisionPointId", _elementGroupId, ContextRevisionPointId, entityRevisionCache);
		}
		
		/// <summary>
		/// Still uses ContextRevisionPointId and passes the cache, like
		/// GetGroupItems(IEntityRevisionCache).
		/// </summary>
		public virtual ReadOnlyCollection<ElementGroupCriterionRevision> GetElementGroupCriteria(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ElementGroupCriterionRevision>(_session, "ElementGroupCriterionRevision", "ElementGroupCriterionRevision", "ElementGroupCriterionId", "ElementGroup", "ElementGroupCriterionRevisionPointId", _elementGroupId, ContextRevisionPointId, entityRevisionCache);
		}
	}

	#region // Extension Methodss of the DirectoryProduct
	/// <summary>
	/// Revision lookups for DirectoryProduct. The RiaSession overloads unwrap the NHibernate
	/// session and delegate to the ISession overloads.
	/// </summary>
	public static class DirectoryProductRevisionExtension
	{
		/// <summary>
		/// Get a directory product revision of a directory product identified by a given revision point.
		/// </summary>
		/// <param name="entity">The directory product entity.</param>
		/// <param name="session">The session to use.</param>
		/// <param name="revisionPointId">The given revision point id.</param>
		/// <returns>A revision entity of directory product.</returns>
		public static DirectoryProductRevision GetRevisionByRevisionPointId(this DirectoryProduct entity, RiaSession session, long revisionPointId)
		{
			NHibernate.ISession nHibernateSession = session.GetNHibernateSession();
			// The null check on entity happens in the overload called here, so it runs after the
			// session has been unwrapped.
			return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
		}
		
		public static DirectoryProductRevision GetRevisionByRevisionPointId(this DirectoryProduct entity, NHibernate.ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}
			// Matches on entity.Id, while the time-range lookups match on entity.Uuid.
			return RevisionQueryService.GetRevisionByRevisionPointId<DirectoryProductRevision>(session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", entity.Id, revisionPointId);
		}
		
		/// <summary>
		/// Get all revision of a DirectoryProduct identified by a given time range.
		/// 
		/// The revision entities with global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete not returned, but those which revision point id smaller than 0 still returned.
		/// </summary>
		/// <param name="entity">The directory product entity.</param>
		/// <param name="session">The session to use.</param>
		/// <param name="startRevisionTime">The start time point.</param>
		/// <param name="endRevisionTime">The end time point.</param>
		/// <returns>All directory product revisions between the given time range.</returns>
		public static System.Collections.ObjectModel.ReadOnlyCollection<DirectoryProductRevision> GetRevisionsByRevisionTime(this DirectoryProduct entity, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}
			// Matches on Uuid, not Id, so all revisions that share this Uuid are considered.
			return RevisionQueryService.GetRevisionsByRevisionTime<DirectoryProductRevision>(session.GetNHibernateSession(), "DirectoryProductRevision", "DirectoryProductRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Get latest revision of a directory product identified by the given session..
		/// </summary>
		/// <param name="entity">The directory product entity.</param>
		/// <param name="session">The given session.</param>
		/// <returns>Latest revision of a directory product.</returns>
		public static DirectoryProductRevision GetLastRevision(this DirectoryProduct entity, RiaSession session)
		{
			NHibernate.ISession nHibernateSession = session.GetNHibernateSession();
			return GetLastRevision(entity, nHibernateSession);
		}
		
		public static DirectoryProductRevision GetLastRevision(this DirectoryProduct entity, NHibernate.ISession session)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}
			// Matches on entity.Id in the DirectoryProductId column.
			return RevisionQueryService.GetLastRevision<DirectoryProductRevision>(session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", entity.Id);
		}

		/// <summary>
		/// Get all delete directory product revision for a given directory product entity. Remarks: the directory product revision with Id = 0 will not be returned.
		/// </summary>
		/// <param name="entity">The directory product entity.</param>
		/// <param name="session">The given session.</param>
		/// <param name="systemUuid">The UUID of System used to delete the directory product.</param>
		/// <returns>All delete directory product revisions.</returns>
		public static IEnumerable<DirectoryProductRevision> GetDeletedEntities(this DirectoryProduct entity, RiaSession session, System.Guid systemUuid)
		{
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}
			// A start point of 0 asks for deletions from the beginning of the revision history.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}
		
		/// <summary>
		/// No null check on session here, unlike the RiaSession overload.
		/// </summary>
		public static IEnumerable<DirectoryProductRevision> GetDeletedEntities(this DirectoryProduct entity, NHibernate.ISession session, System.Guid systemUuid)
		{
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// Get all delete directory product revision for a given directory product entity. 
		/// Remarks: the directory product revision with Id = 0 will not be returned.
		/// </summary>
		/// <param name="entity">The directory product entity.</param>
		/// <param name="session">The given session.</param>
		/// <param name="startRevisionPointId">The start revision point id.</param>
		/// <param name="systemUuid">The UUID of System used to delete the directory product.</param>
		/// <returns>All delete directory product revisions.</returns>
		public static IEnumerable<DirectoryProductRevision> GetDeletedEntities(this DirectoryProduct entity, RiaSession session, long startRevisionPointId, System.Guid systemUuid)
		{
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}
		
		public static IEnumerable<DirectoryProductRevision> GetDeletedEntities(this DirectoryProduct entity, NHibernate.ISession session, long startRevisionPointId, System.Guid systemUuid)
		{
			// The query takes only the start point and the system UUID, not the entity's Id or
			// Uuid.
			return RevisionQueryService.GetDeletedEntities<DirectoryProductRevision>(session, "DirectoryProductRevision", "DirectoryProductRevisionPointId", startRevisionPointId, systemUuid);
		}
		
		/// <summary>
		/// Get a revision of DirectoryProduct identified by a given time range.
		/// 
		/// The revision entities with global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete not returned, but those which revision point id smaller than 0 still returned.
		/// </summary>
		/// <param name="entity">This DirectoryProduct revision.</param>
		/// <param name="session">The session to use.</param>
		/// <param name="startRevisionTime">The start time point.</param>
		/// <param name="endRevisionTime">The end time point.</param>
		/// <returns>All DirectoryProduct revisions between the given time range.</returns>
		public static System.Collections.ObjectModel.ReadOnlyCollection<DirectoryProductRevision> GetRevisionsByRevisionTime(this DirectoryProductRevision entity, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}
			// Equal start and end times are allowed. Both bounds are inclusive, so that returns
			// the revisions made at exactly that instant.
			if (startRevisionTime > endRevisionTime)
			{
				throw new System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}
			// DateTime values earlier than SqlDateTime.MinValue cannot be sent as SQL datetime
			// parameters, so they are rejected here. The end time gets no such check: once start
			// passes this check, the earlier check guarantees end is not below it either.
			if (startRevisionTime < System.Data.SqlTypes.SqlDateTime.MinValue)
			{
				throw new System.ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");
			}
			// HQL over mapped entity names. A revision belongs to the range when its revision
			// point's Time lies within [start, end].
			string sQLString = "from DirectoryProductRevision as rev " + System.Environment.NewLine;
			sQLString = sQLString + "where rev.Uuid = :entityUuid and " + System.Environment.NewLine;
			sQLString = sQLString + "      rev.DirectoryProductRevisionPointId in (" + System.Environment.NewLine;
			sQLString = sQLString + "          select rp.Id" + System.Environment.NewLine;
			sQLString = sQLString + "          from RevisionPoint as rp" + System.Environment.NewLine;
			sQLString = sQLString + "          where (rp.Time >= :startTime and" + System.Environment.NewLine;
			sQLString = sQLString + "                 rp.Time <= :endTime))" + System.Environment.NewLine;
			// Results come back in revision point order, so earlier revisions come first.
			sQLString = sQLString + "order by rev.DirectoryProductRevisionPointId";
			// The values are bound as typed parameters rather than pasted into the query text.
			System.Collections.Generic.IList<DirectoryProductRevision> queryResult = session.GetNHibernateSession().CreateQuery(sQLString).SetParameter<System.Guid>("entityUuid", entity.Uuid).SetParameter<System.DateTime>("startTime", startRevisionTime).SetParameter<System.DateTime>("endTime", endRevisionTime).List<DirectoryProductRevision>();
			// Removed revisions are dropped in memory after the query has run, so they still count
			// toward the rows fetched. The result is a read-only copy, possibly empty.
			return new System.Collections.ObjectModel.ReadOnlyCollection<DirectoryProductRevision>(queryResult.Where((rev) => !(rev.RevisionKind == global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)).ToList());
		}
	}
	#endregion
    #region // Extension Methods of the FileProduct
    /// <summary>
    /// Revision lookups for FileProduct. They follow the same pattern as
    /// DirectoryProductRevisionExtension, with the FileProduct table and column names.
    /// </summary>
    public static class FileProductRevisionExtension
    {
        /// <summary>
        /// Get a file product revision of a file product identified by a given revision point.
        /// </summary>
        /// <param name="entity">The file product entity.</param>
        /// <param name="session">The session to use.</param>
        /// <param name="revisionPointId">The given revision point id.</param>
        /// <returns>A revision entity of file product.</returns>
        public static FileProductRevision GetRevisionByRevisionPointId(this FileProduct entity, RiaSession session, long revisionPointId)
        {
            NHibernate.ISession nHibernateSession = session.GetNHibernateSession();
            // The null check on entity happens in the overload called here.
            return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
        }

        public static FileProductRevision GetRevisionByRevisionPointId(this FileProduct entity, NHibernate.ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }
            // Matches on entity.Id, while the time-range lookups match on entity.Uuid.
            return RevisionQueryService.GetRevisionByRevisionPointId<FileProductRevision>(session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Get all revision of a FileProduct identified by a given time range.
        /// 
        /// The revision entities with global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete not returned, but those which revision point id smaller than 0 still returned.
        /// </summary>
        /// <param name="entity">The file product entity.</param>
        /// <param name="session">The session to use.</param>
        /// <param name="startRevisionTime">The start time point.</param>
        /// <param name="endRevisionTime">The end time point.</param>
        /// <returns>All file product revisions between the given time range.</returns>
        public static System.Collections.ObjectModel.ReadOnlyCollection<FileProductRevision> GetRevisionsByRevisionTime(this FileProduct entity, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Matches on Uuid, so all revisions that share this Uuid are considered.
            return RevisionQueryService.GetRevisionsByRevisionTime<FileProductRevision>(session.GetNHibernateSession(), "FileProductRevision", "FileProductRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Get latest revision of a file product identified by the given session..
        /// </summary>
        /// <param name="entity">The file product entity.</param>
        /// <param name="session">The given session.</param>
        /// <returns>Latest revision of a file product.</returns>
        public static FileProductRevision GetLastRevision(this FileProduct entity, RiaSession session)
        {
            NHibernate.ISession nHibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nHibernateSession);
        }

        public static FileProductRevision GetLastRevision(this FileProduct entity, NHibernate.ISession session)
        {
            if (entity == null)
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }
            // Matches on entity.Id in the FileProductId column.
            return RevisionQueryService.GetLastRevision<FileProductRevision>(session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Get all delete file product revision for a given file product entity. Remarks: the file product revision with Id = 0 will not be returned.
        /// </summary>
        /// <param name="entity">This file product.</param>
        /// <param name="session">The given session.</param>
        /// <param name="systemUuid">The UUID of System used to delete the file product.</param>
        /// <returns>All delete file product revisions.</returns>
        public static IEnumerable<FileProductRevision> GetDeletedEntities(this FileProduct entity, RiaSession session, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // A start point of 0 asks for deletions from the beginning of the revision history.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static IEnumerable<FileProductRevision> GetDeletedEntities(this FileProduct entity, NHibernate.ISession session, System.Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Get all delete file product revision for a given file product entity. 
        /// Remarks: the file product revision with Id = 0 will not be returned.
        /// </summary>
        /// <param name="entity">This file product.</param>
        /// <param name="session">The given session.</param>
        /// <param name="startRevisionPointId">The start revision point id.</param>
        /// <param name="systemUuid">The UUID of System used to delete the file product.</param>
        /// <returns>All delete file product revisions.</returns>
        public static IEnumerable<FileProductRevision> GetDeletedEntities(this FileProduct entity, RiaSession session, long startRevisionPointId, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<FileProductRevision> GetDeletedEntities(this FileProduct entity, NHibernate.ISession session, long startRevisionPointId, System.Guid systemUuid)
        {
            // The query takes only the start point and the system UUID, not the entity's Id or
            // Uuid.
            return RevisionQueryService.GetDeletedEntities<FileProductRevision>(session, "FileProductRevision", "FileProductRevisionPointId", startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Get a revision of FileProduct identified by a given time range.
        /// 
        /// The revision entities with global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete not returned, but those which revision point id smaller than 0 still returned.
        /// </summary>
        /// <param name="entity">This FileProduct revision.</param>
        /// <param name="session">The session to use.</param>
        /// <param name="startRevisionTime">The start time point.</param>
        /// <param name="endRevisionTime">The end time point.</param>
        /// <returns>All FileProduct revisions between the given time range.</returns>
        public static System.Collections.ObjectModel.ReadOnlyCollection<FileProductRevision> GetRevisionsByRevisionTime(this FileProductRevision entity, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal times are allowed. Both bounds are inclusive in the query below.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            // Earlier times cannot be sent as SQL datetime parameters. The end time is covered by
            // the ordering check above.
            if (startRevisionTime < System.Data.SqlTypes.SqlDateTime.MinValue)
            {
                throw new System.ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");
            }
            // Selects the revisions of this Uuid whose revision point Time lies within [start,
            // end], ordered by revision point id.
            string sQLString = "from FileProductRevision as rev " + System.Environment.NewLine;
            sQLString = sQLString + "where rev.Uuid = :entityUuid and " + System.Environment.NewLine;
            sQLString = sQLString + "      rev.FileProductRevisionPointId in (" + System.Environment.NewLine;
            sQLString = sQLString + "          select rp.Id" + System.Environment.NewLine;
            sQLString = sQLString + "          from RevisionPoint as rp" + System.Environment.NewLine;
            sQLString = sQLString + "          where (rp.Time >= :startTime and" + System.Environment.NewLine;
            sQLString = sQLString + "                 rp.Time <= :endTime))" + System.Environment.NewLine;
            sQLString = sQLString + "order by rev.FileProductRevisionPointId";
            System.Collections.Generic.IList<FileProductRevision> queryResult = session.GetNHibernateSession().CreateQuery(sQLString).SetParameter<System.Guid>("entityUuid", entity.Uuid).SetParameter<System.DateTime>("startTime", startRevisionTime).SetParameter<System.DateTime>("endTime", endRevisionTime).List<FileProductRevision>();
            // Removed revisions are filtered in memory after the query, and the list is returned
            // read-only.
            return new System.Collections.ObjectModel.ReadOnlyCollection<FileProductRevision>(queryResult.Where((rev) => !(rev.RevisionKind == global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)).ToList());
        }
    }
    #endregion
	#region // Extension Methods of the WorkingFolder
	/// <summary>
	/// Revision lookups for WorkingFolder, with the same shape as the product extensions. This
	/// class has no time-range overload on WorkingFolderRevision.
	/// </summary>
	public static class WorkingFolderRevisionExtension
	{
		/// <summary>
		/// Get a working folder revision of a working folder identified by a given revision point.
		/// </summary>
		/// <param name="entity">The working folder entity.</param>
		/// <param name="session">The session to use.</param>
		/// <param name="revisionPointId">The given revision point id.</param>
		/// <returns>A revision entity of working folder.</returns>
		public static WorkingFolderRevision GetRevisionByRevisionPointId(this WorkingFolder entity, RiaSession session, long revisionPointId)
		{
			NHibernate.ISession nHibernateSession = session.GetNHibernateSession();
			// The null check on entity happens in the overload called here.
			return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
		}
		
		public static WorkingFolderRevision GetRevisionByRevisionPointId(this WorkingFolder entity, NHibernate.ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}
			// Matches on entity.Id in the WorkingFolderId column.
			return RevisionQueryService.GetRevisionByRevisionPointId<WorkingFolderRevision>(session, "WorkingFolderRevision", "WorkingFolderId", "WorkingFolderRevisionPointId", entity.Id, revisionPointId);
		}
		
		/// <summary>
		/// Get all revision of a WorkingFolder identified by a given time range.
		/// 
		/// The revision entities with global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete not returned, but those which revision point id smaller than 0 still returned.
		/// </summary>
		/// <param name="entity">The working folder entity.</param>
		/// <param name="session">The session to use.</param>
		/// <param name="startRevisionTime">The start time point.</param>
		/// <param name="endRevisionTime">The end time point.</param>
		/// <returns>All working folder revisions between the given time range.</returns>
		public static System.Collections.ObjectModel.ReadOnlyCollection<WorkingFolderRevision> GetRevisionsByRevisionTime(this WorkingFolder entity, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}
			// Matches on Uuid, while the other lookups match on Id.
			return RevisionQueryService.GetRevisionsByRevisionTime<WorkingFolderRevision>(session.GetNHibernateSession(), "WorkingFolderRevision", "WorkingFolderRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Get latest revision of a working folder identified by the given session..
		/// </summary>
		/// <param name="entity">The working folder entity.</param>
		/// <param name="session">The given session.</param>
		/// <returns>Latest revision of a working folder.</returns>
		public static WorkingFolderRevision GetLastRevision(this WorkingFolder entity, RiaSession session)
		{
			NHibernate.ISession nHibernateSession = session.GetNHibernateSession();
			return GetLastRevision(entity, nHibernateSession);
		}
		
		public static WorkingFolderRevision GetLastRevision(this WorkingFolder entity, NHibernate.ISession session)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}
			// Matches on entity.Id in the WorkingFolderId column.
			return RevisionQueryService.GetLastRevision<WorkingFolderRevision>(session, "WorkingFolderRevision", "WorkingFolderId", "WorkingFolderRevisionPointId", entity.Id);
		}

		/// <summary>
		/// Get all delete working folder revision for a given working folder entity. Remarks: the working folder revision with Id = 0 will not be returned.
		/// </summary>
		/// <param name="entity">The working folder entity.</param>
		/// <param name="session">The given session.</param>
		/// <param name="systemUuid">The UUID of System used to delete the working folder.</param>
		/// <returns>All delete working folder revisions.</returns>
		public static IEnumerable<WorkingFolderRevision> GetDeletedEntities(this WorkingFolder entity, RiaSession session, System.Guid systemUuid)
		{
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}
			// A start point of 0 asks for deletions from the beginning of the revision history.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}
		
		public static IEnumerable<WorkingFolderRevision> GetDeletedEntities(this WorkingFolder entity, NHibernate.ISession session, System.Guid systemUuid)
		{
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// Get all delete working folder revision for a given working folder entity. 
		/// Remarks: the working folder revision with Id = 0 will not be returned.
		/// </summary>
		/// <param name="entity">The working folder entity.</param>
		/// <param name="session">The given session.</param>
		/// <param name="startRevisionPointId">The start revision point id.</param>
		/// <param name="systemUuid">The UUID of System used to delete the working folder.</param>
		/// <returns>All delete working folder revisions.</returns>
		public static IEnumerable<WorkingFolderRevision> GetDeletedEntities(this WorkingFolder entity, RiaSession session, long startRevisionPointId, System.Guid systemUuid)
		{
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}
		
		public static IEnumerable<WorkingFolderRevision> GetDeletedEntities(this WorkingFolder entity, NHibernate.ISession session, long startRevisionPointId, System.Guid systemUuid)
		{
			// The query takes only the start point and the system UUID, not the entity's Id or
			// Uuid.
			return RevisionQueryService.GetDeletedEntities<WorkingFolderRevision>(session, "WorkingFolderRevision", "WorkingFolderRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
	#endregion
}
