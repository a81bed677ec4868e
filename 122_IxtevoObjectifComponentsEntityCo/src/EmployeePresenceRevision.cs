using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Revision related to snapshot of <see cref="EmployeePresence"/>.
	/// </summary>
	[RevisionedEntityType(typeof(EmployeePresence))]
	public class EmployeePresenceRevision : ILifecycle, IRevision
	{
		private long _id;
		private long _employeePresenceId;
		private long _version;
		private long _entityVersion;
		private EntityRevisionKind _revisionKind;
		/// <summary>
		/// Only this flag has a setter; the other mapped fields are filled by NHibernate and only
		/// read afterwards.
		/// </summary>
		private bool _deletedRevisionStub; 
		private bool _stub;
		private long _employeePresenceRevisionPointId;
		private Guid _uuid;
		private Guid _ouid;
		private Guid _cuid;
		/// <summary>
		/// Protected, so derived types can see the user id that the DatabaseUser lookups use as
		/// their key.
		/// </summary>
		protected long _databaseUser;
		/// <summary>
		/// Set in OnLoad; the relation lookups below pass it on, so a revision built with the
		/// public constructor and never loaded has no session for them.
		/// </summary>
		protected ISession _session;

		/// <summary>
		/// Gets the id.
		/// </summary>
		public virtual long Id 
		{
			get
			{
				return _id;
			}
		}
		/// <summary>
		/// Gets the employee presence id.
		/// </summary>
		public virtual long EmployeePresenceId 
		{
			get
			{
				return _employeePresenceId;
			}
		}

		/// <summary>
		/// Gets the version.
		/// </summary>
		public virtual long Version 
		{
			get
			{
				return _version;
			}
		}
		
		/// <summary>
		/// Constructor for NHibernate.
		/// </summary>
		public EmployeePresenceRevision() { }

		/// <summary>
		/// Gets the EntityVersion for the referenced Revision.
		/// </summary>
		public virtual long EntityVersion 
		{
			get
			{
				return _entityVersion;
			}
		}

		/// <summary>
		/// Gets the RevisionKind for the Revision.
		/// </summary>
		public virtual EntityRevisionKind RevisionKind
		{
			get
			{
				return _revisionKind;
			}
		}

		/// <summary>
		/// Gets or sets the context revision point id for the Revision. This represents the maximum available referenced revision's revisionpointId to be paired with this revision entity
		/// </summary>
		public virtual long ContextRevisionPointId {get; set;}

		/// <summary>
		/// Gets the original Id for the Revision.
		/// </summary>
		public virtual long OriginalId
		{
			get
			{
				// Same value as EmployeePresenceId, exposed under the name IRevision uses.
				return this.EmployeePresenceId;
			}
		}

		/// <summary>
		/// Gets or sets a property to indicate weather revision stub is deleted or not.
		/// </summary>
		public virtual bool DeletedRevisionStub
		{
			get
			{
				return _deletedRevisionStub;
			}
			set
			{
				_deletedRevisionStub = value;
			}
		}

		/// <summary>
		/// Gets the RevisionPointId for the Revision.
		/// </summary>
		public virtual long EmployeePresenceRevisionPointId
		{
			get
			{
				return _employeePresenceRevisionPointId;
			}
		}

		/// <summary>
		/// Gets the Stub flag for the Revision.
		/// </summary>
		public virtual bool Stub 
		{
			get
			{
				return _stub;
			}
		}

		/// <summary>
		/// Gets the Uuid for the Revision.
		/// </summary>
		public virtual Guid Uuid
		{
			get
			{
				return _uuid;
			}
		}

		/// <summary>
		/// Gets the earliest revision point id for this revision.
		/// </summary>
		public virtual long RevisionPointId
		{
			get
			{
				// Same value as EmployeePresenceRevisionPointId, exposed under the name IRevision
				// uses.
				return this.EmployeePresenceRevisionPointId;
			}
		}

		/// <summary>
		/// The uuid of the owner of the object or <see cref="Guid.Empty"/> if there is no owner.
		/// </summary>
		public virtual Guid Ouid
		{
			get
			{
				return this._ouid;
			}
		}

		/// <summary>
		/// The uuid of the creator of the object.
		/// </summary>
		public virtual Guid Cuid
		{
			get
			{
				return this._cuid;
			}
		}
	

		/// <summary>
		/// Retrieve the list of related EmployeePresenceEntryRevision revisions for the revision. Always referers uses the revisionpoint of the container entity for the root revision, unless the root revision contains metadata to be used or a revisionpoint context is explicitly set. Default behavior is to try and keep references to a single systemsnapshot (the state of the entire database at time point R). If the root revision context is not set, it will go to the very latest revisionpoint of the main entity. Then again, if the root entity does not have a context set, this will also return the related revisions of the latest revision point available in the database.
		/// </summary>
		/// <returns>
		/// Return EmployeePresenceEntry revision.
		/// </returns>
		public virtual ReadOnlyCollection<EmployeePresenceEntryRevision> EmployeePresenceEntries
		{
			get
			{
				// A new query runs on each read and nothing is cached, so callers reading this in
				// a loop query the database each time.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<EmployeePresenceEntryRevision>(this._session, "EmployeePresenceEntryRevision", nameof(EmployeePresenceEntryRevision), "EmployeePresenceEntryId", "EmployeePresence", "EmployeePresenceEntryRevisionPointId", this._employeePresenceId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Retrieve the list of related EmployeePresenceEntryRevision revisions for the revision. Always referers uses the revisionpoint of the container entity for the root revision, unless the root revision contains metadata to be used or a revisionpoint context is explicitly set. Default behavior is to try and keep references to a single systemsnapshot (the state of the entire database at time point R). If the root revision context is not set, it will go to the very latest revisionpoint of the main entity. Then again, if the root entity does not have a context set, this will also return the related revisions of the latest revision point available in the database.
		/// </summary>
		/// <param name="contextRevisionPointId">The context revision point id.</param>
		/// <returns>
		/// Return EmployeePresenceEntry revision.
		/// </returns>
		public virtual ReadOnlyCollection<EmployeePresenceEntryRevision> GetEmployeePresenceEntries(long contextRevisionPointId)
		{
				// The given point overrides ContextRevisionPointId for this call only; the
				// property is not changed.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<EmployeePresenceEntryRevision>(this._session, "EmployeePresenceEntryRevision", nameof(EmployeePresenceEntryRevision), "EmployeePresenceEntryId", "EmployeePresence", "EmployeePresenceEntryRevisionPointId", this._employeePresenceId, contextRevisionPointId);
		}

		/// <summary>
		/// Retrieve the list of related EmployeePresenceEntryRevision revisions for the revision, using the specified <see cref="IEntityRevisionCache"/>. Always referers uses the revisionpoint of the container entity for the root revision, unless the root revision contains metadata to be used or a revisionpoint context is explicitly set.
		/// </summary>
		/// <param name="entityRevisionCache">The entity revision cache.</param>
		/// <returns>
		/// Return EmployeePresenceEntry revision.
		/// </returns>
		public virtual ReadOnlyCollection<EmployeePresenceEntryRevision> GetEmployeePresenceEntries(IEntityRevisionCache entityRevisionCache)
		{
			// Uses the stored ContextRevisionPointId and lets the given cache serve revisions
			// already loaded.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<EmployeePresenceEntryRevision>(this._session, "EmployeePresenceEntryRevision", nameof(EmployeePresenceEntryRevision), "EmployeePresenceEntryId", "EmployeePresence", "EmployeePresenceEntryRevisionPointId", this._employeePresenceId, this.ContextRevisionPointId, entityRevisionCache);
		}
	

	    /// <summary>
        /// Retrieve related DatabaseUserRevision revision for the revision. Always referers uses the revisionpoint of the container entity for the root revision, unless the root revision contains metadata to be used or a revisionpoint context is explicitly set. Default behavior is to try and keep references to a single systemsnapshot (the state of the entire database at time point R). If the root revision context is not set, it will go to the very latest revisionpoint of the main entity. Then again, if the root entity does not have a context set, this will also return the related revision of the latest revision point available in the database.
        /// </summary>
        /// <returns>
        /// Return DatabaseUser revision.
		/// </returns>
        public virtual DatabaseUserRevision DatabaseUser
		{
			get
			{
				// Looks up by the stored user id at ContextRevisionPointId, so changing that
				// property moves the user revision returned.
				return RevisionQueryService.GetInverseRelationshipRevision<DatabaseUserRevision>(this._session, "IElementRevision", "DatabaseUserRevision", "DatabaseUserId", "DatabaseUserRevisionPointId", this._databaseUser, ContextRevisionPointId);
			}
		}

        /// <summary>
        /// Retrieve related DatabaseUserRevision revision for the revision. Always referers uses the revisionpoint of the container entity for the root revision, unless the root revision contains metadata to be used or a revisionpoint context is explicitly set. Default behavior is to try and keep references to a single systemsnapshot (the state of the entire database at time point R). If the root revision context is not set, it will go to the very latest revisionpoint of the main entity. Then again, if the root entity does not have a context set, this will also return the related revision of the latest revision point available in the database.
        /// </summary>
        /// <param name="contextRevisionPointId">The context revision point id.</param>
        /// <returns>
        /// Return DatabaseUser revision.
        /// </returns>
        public virtual DatabaseUserRevision GetDatabaseUser(long contextRevisionPointId)
		{
				return RevisionQueryService.GetInverseRelationshipRevision<DatabaseUserRevision>(this._session, "IElementRevision", "DatabaseUserRevision", "DatabaseUserId", "DatabaseUserRevisionPointId", this._databaseUser, contextRevisionPointId);
		}

        /// <summary>
        /// Retrieve related DatabaseUserRevision revision for the revision, using the specified <see cref="IEntityRevisionCache"/>. Always referers uses the revisionpoint of the container entity for the root revision, unless the root revision contains metadata to be used or a revisionpoint context is explicitly set.
        /// </summary>
        /// <param name="entityRevisionCache">The entity revision cache.</param>
        /// <returns>
        /// Return DatabaseUser revision.
        /// </returns>
        public virtual DatabaseUserRevision GetDatabaseUser(IEntityRevisionCache entityRevisionCache)
		{
				return RevisionQueryService.GetInverseRelationshipRevision<DatabaseUserRevision>(this._session, "IElementRevision", "DatabaseUserRevision", "DatabaseUserId", "DatabaseUserRevisionPointId", this._databaseUser, this.ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Retrieve the id of the DatabaseUserRevision referenced by this IElementRevision.
		/// </summary>
		/// <returns>The id of the referenced DatabaseUserRevision.</returns>
		public virtual long? GetDatabaseUserId()
		{
			// The field is a plain long, so this never returns null even though the return type
			// allows it.
			return _databaseUser;
		}

		/// <summary>
		/// Run by NHibernate after the class has been loaded.
		/// </summary>
		/// <param name="session">An <see cref="ISession"/> for use in NHibernate while loading the class.</param>
		/// <param name="id">Not used.</param>
		void ILifecycle.OnLoad(ISession session, object id)
		{
			// The session is kept so lazy relation lookups can run after loading; it is only
			// replaced when a different session loads the object.
			if(this._session != session)
			{
				this._session = session;
			}
			// By default related revisions are read at this revision's own point, so the entries
			// and user match the same snapshot.
			this.ContextRevisionPointId = _employeePresenceRevisionPointId;
		}



		/// <summary>
		/// Run by NHibernate when the object is saved. Lets the object to veto the operation.
		/// </summary>
		/// <param name="session">An <see cref="ISession"/> used to load the objects child entities, in case access scope checking needs to be done.</param>
		/// <returns><see cref="NHibernate.Classic.LifecycleVeto.Veto"/> if object should not be saved.</returns>
		LifecycleVeto ILifecycle.OnSave(ISession session)
		{
			// Writes through revision objects are refused by default; only a RiaSession whose Mode
			// includes SkipRevisionSaving lets the save go ahead.
			RiaSession riaSession;
			// A session with no RiaSession behind it always vetoes.
			if (session.TryGetRiaSession(out riaSession))
			{
				if ((riaSession.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
				{
					return LifecycleVeto.NoVeto;
				}
			}
			// Veto is returned when no RiaSession is found or the flag is not set.
			return LifecycleVeto.Veto;
		}

		/// <summary>
		/// Run by NHibernate when then object is updated. Lets the object to veto the operation.
		/// </summary>
		/// <param name="session">An <see cref="ISession"/> used to load the objects child entities, in case access scope checking needs to be done.</param>
		/// <returns><see cref="NHibernate.Classic.LifecycleVeto.Veto"/> if object should not be updated.</returns>
		LifecycleVeto ILifecycle.OnUpdate(ISession session)
		{
			RiaSession riaSession;
			if (session.TryGetRiaSession(out riaSession))
			{
				// Each operation checks its own flag, so allowing saves does not allow updates or
				// deletes.
				if ((riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
				{
					return LifecycleVeto.NoVeto;
				}
			}
			return LifecycleVeto.Veto;
		}

		/// <summary>
		/// Run by NHibernate when the object is deleted. Lets the object to veto the operation.
		/// </summary>
		/// <param name="session">An <see cref="ISession"/> used to load the objects child entities, in case access scope checking needs to be done.</param>
		/// <returns><see cref="NHibernate.Classic.LifecycleVeto.Veto"/> if object should not be deleted.</returns>
		LifecycleVeto ILifecycle.OnDelete(ISession session)
		{
			RiaSession riaSession;
			if (session.TryGetRiaSession(out riaSession))
			{
				// Deleting needs SkipRevisionDeleting set; without it the revision row is kept.
				if ((riaSession.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
				{
					return LifecycleVeto.NoVeto;
				}
			}
			return LifecycleVeto.Veto;
		}

		/// <summary>
		/// Identity is the database Id alone, so two unsaved revisions with Id 0 compare equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			EmployeePresenceRevision target = obj as EmployeePresenceRevision;
			// A null or a different type is never equal.
			if ((object)target == null) return false;

			return this.Id == target.Id;
		}

		public static bool operator ==(EmployeePresenceRevision item1, EmployeePresenceRevision item2)
		{
			// Cast to object so this null test does not call the operator again.
			if ((object)item1 == null)
			{
				return (object)item2 == null;
			}
			else
			{
				return item1.Equals(item2);
			}
		}

		public static bool operator !=(EmployeePresenceRevision item1, EmployeePresenceRevision item2)
		{
			return !(item1 == item2);
		}

		/// <summary>
		/// Calculates the hash code of the object, to be used in <see cref="Dictionary{TKey,TValue}"/>-compliant hash tables like HashSets, HashMaps, etc.
		/// </summary>
		/// <returns>The calculated hashcode.</returns>
		public override int GetHashCode()
		{
			// The type name is mixed in with the Id; for example Id 5 hashes the string of the
			// full type name followed by "|5", so it stays consistent with Equals.
			return string.Concat(typeof(EmployeePresenceRevision).FullName,"|",this.Id).GetHashCode();
		}
	}
}
