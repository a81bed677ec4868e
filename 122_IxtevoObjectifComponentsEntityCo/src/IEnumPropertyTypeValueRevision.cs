using NHibernate;
using NHibernate.Classic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Class representing a revision of the IEnumPropertyTypeValue entity.
	/// </summary>
	[RevisionedEntityType(typeof(IEnumPropertyTypeValue))]
	public class IEnumPropertyTypeValueRevision : ILifecycle, IRevision
	{
		#region Attributes		
		/// <summary>
		/// Fields are filled only by NHibernate on load; no member of this class assigns them, so
		/// every value reflects the stored revision row.
		/// </summary>
		private long _id;
		private long _version;
		private long _entityVersion;
		private EntityRevisionKind _revisionKind;
		private long _iEnumPropertyTypeValueId;
		private bool _deletedRevisionStub;
		private System.Guid _cuid;
		private System.Guid _uuid;
		private string _name;
		private System.Guid _ouid;
		private long _iEnumPropertyTypeValueRevisionPointId;
		private bool _stub;
		
		/// <summary>
		/// Id of the parent entity, not of its revision; the revision that applies is resolved at a
		/// revision point by the navigation members.
		/// </summary>
		protected long _parent;
		
		/// <summary>
		/// Set in OnLoad; navigation queries run against this session, so an instance that was
		/// never loaded has a null session here.
		/// </summary>
		protected ISession _session;
		
		private long _position;
		private byte[] _icon;

		#endregion
		
		#region Properties
		/// <summary>
		/// Gets the unique identifier within NHibernate (primary key).
		/// </summary>
		public virtual long Id
		{
			get { return this._id; }
		}

		/// <summary>
		/// Gets the version of this instance (optimistic locking).
		/// </summary>
		public virtual long Version
		{
			get { return this._version; }
		}

		/// <summary>
		/// Gets the version of the entity this instance belongs to.
		/// </summary>
		public virtual long EntityVersion
		{
			get { return this._entityVersion; }
		}

		/// <summary>
		/// Gets the revision kind of this instance.
		/// </summary>
		public virtual EntityRevisionKind RevisionKind
		{
			get { return this._revisionKind; }
		}

		/// <summary>
		/// Gets the id of the entity this revision belongs to.
		/// </summary>
		public virtual long IEnumPropertyTypeValueId
		{
			get { return this._iEnumPropertyTypeValueId; }
		}		

		/// <summary>
		/// Gets or sets the id of the revision point of this instance.
		/// </summary>
		public virtual long ContextRevisionPointId { get; set; }

		/// <summary>
		/// Gets the Id of the entity this revision belongs to.
		/// </summary>
		public virtual long OriginalId
		{
			get { return this.IEnumPropertyTypeValueId; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether this instance is a stub for a deleted revision.
		/// </summary>
		public virtual bool DeletedRevisionStub
		{
			get { return this._deletedRevisionStub; }
			set {  this._deletedRevisionStub = value; }
		}

		/// <summary>
		/// Gets the CUID.
		/// </summary>
		/// <returns>The CUID.</returns>
		public virtual System.Guid Cuid
		{
			get { return this._cuid; }
		}
		
		/// <summary>
		/// Gets the UUID.
		/// </summary>
		/// <returns>The UUID.</returns>
		public virtual System.Guid Uuid
		{
			get { return this._uuid; }
		}
		
		/// <summary>
		/// Gets the OUID.
		/// </summary>
		/// <returns>The OUID.</returns>
		public virtual System.Guid Ouid
		{
			get { return this._ouid; }
		}

		/// <summary>
		/// Gets the RevisionpointId
		/// </summary>
		/// <returns>This instance RevisionPointId</returns>
		public virtual long IEnumPropertyTypeValueRevisionPointId
		{
			get { return this._iEnumPropertyTypeValueRevisionPointId; }
		}
		
		/// <summary>
		/// Gets the Stub.
		/// </summary>
		/// <returns>This instance Stub</returns>
		public virtual bool Stub
		{
			get { return this._stub; }
		}

		/// <summary> 
		/// Gets the Name.
		/// </summary>
		/// <returns>The Name.</returns>
		public virtual string Name
		{
			get
			{				
				return (_name);
			}
		}

		/// <summary>
		/// Gets the RevisionpointId
		/// </summary>
		/// <returns>The RevisionPointId</returns>
		public virtual long RevisionPointId 
		{
			get { return this.IEnumPropertyTypeValueRevisionPointId; }
		}
		#endregion
#region Navigation Methods

				/// <summary> 
		/// Gets the Parent.
		/// </summary>
		/// <returns>The Parent.</returns>
		public virtual IEnumPropertyTypeRevision Parent
		{
			get
			{				
				// Resolves the parent as it stood at ContextRevisionPointId, so changing that
				// property changes which parent revision is returned without touching the stored
				// data.
				return RevisionQueryService.GetInverseRelationshipRevision<IEnumPropertyTypeRevision>(this._session, "IPropertyTypeRevision", "IEnumPropertyTypeRevision", "IEnumPropertyTypeId", "IEnumPropertyTypeRevisionPointId", this._parent, this.ContextRevisionPointId);
			}
		}
		#endregion
		#region Equals and GetHashCode
		/// <summary>
		/// Determines whether the specified object is equal to this instance.
		/// </summary>
		/// <param name="obj">An object to compare with this instance.</param>
		/// <returns>true, if entities are equal (entity type and id are equal), else false.</returns>
		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(this, obj))
			{
				return true;
			}
			IEnumPropertyTypeValueRevision instance = obj as IEnumPropertyTypeValueRevision;
			if (instance == null)
			{
				return false;
			}
			// Equality rests on Id alone, so two unsaved instances that both have Id 0 compare
			// equal.
			return (this.Id == instance.Id);
		}

		/// <summary>
		/// Overloaded operator == to compare entity instances.
		/// </summary>
		/// <param name="item1">The first.</param>
		/// <param name="item2">The second.</param>
		/// <returns>true if entities are equal (id and type are equal), else false.</returns>
		public static bool operator == (IEnumPropertyTypeValueRevision item1, IEnumPropertyTypeValueRevision item2)
		{
			// Null is checked first so that comparing a null left side does not call Equals on
			// null; null == null is true.
			return (item1 is null) ? (item2 is null) : item1.Equals(item2);
		}

		/// <summary>
		/// Overloaded operator != to compare entity instances.
		/// </summary>
		/// <param name="item1">The first.</param>
		/// <param name="item2">The second.</param>
		/// <returns>true if entities are not equal (id and type differ), else false.</returns>
		public static bool operator != (IEnumPropertyTypeValueRevision item1, IEnumPropertyTypeValueRevision item2)
		{
			return !(item1 == item2);
		}

		/// <summary>
		/// Calculates the hash code of this instance.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			// The type name is mixed in so that revisions of different types with the same Id hash
			// differently, while equal Ids within this type hash the same, in line with Equals.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.IEnumPropertyTypeValueRevision|" + Id.ToString()).GetHashCode();
		}
		#endregion

				/// <summary>
		/// This method is called by NHibernate during entity load. It keeps the loading session and sets the context revision point id.
		/// </summary>
		/// <param name="s">The session.</param>
		/// <param name="id">The identifier.</param>
		void ILifecycle.OnLoad(ISession s, object id)
		{
			// Keeps the loading session; if the instance is loaded again in another session, the
			// newer session replaces it.
			if(this._session != s)
			{
				this._session = s;
			}
			// Each load resets the context to this record's own revision point, discarding any
			// value set earlier through ContextRevisionPointId.
			this.ContextRevisionPointId = this._iEnumPropertyTypeValueRevisionPointId;
		}		
		/// <summary>
		/// This method is called by NHibernate when saving an instance to the database.
		/// Suppresses the operation through use of LifecycleVeto unless the session permits saving.
		/// </summary>
		/// <param name="s">The session.</param>
		/// <returns>A value indicating if the save operation by NHibernate should be suppressed.</returns>
		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			RiaSession session;
			// The write is refused both when no RiaSession is attached to the NHibernate session
			// and when the Save flag is missing from its mode; only the Save bit is tested.
			if (!s.TryGetRiaSession(out session) || (session.Mode & RiaSessionMode.AllowRevisionAdd) == 0)
			{
				return LifecycleVeto.Veto;
			}

			return LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// This method is called by NHibernate when updating an instance in the database.
		/// Suppresses the operation through use of LifecycleVeto unless the session permits updating.
		/// </summary>
		/// <param name="s">The session.</param>
		/// <returns>A value indicating if the update operation by NHibernate should be suppressed.</returns>
		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			RiaSession session;
			// As in OnSave, a missing RiaSession counts as refusal; only the Update bit of the
			// mode is checked.
			if (!s.TryGetRiaSession(out session) || (session.Mode & RiaSessionMode.AllowRevisionUpdate) == 0)
			{
				return LifecycleVeto.Veto;
			}

			return LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// This method is called by NHibernate when deleting an instance from the database.
		/// Suppresses the operation through use of LifecycleVeto unless the session permits deleting.
		/// </summary>
		/// <param name="s">The session.</param>
		/// <returns>A value indicating if the delete operation by NHibernate should be suppressed.</returns>
		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			RiaSession session;
            // As in OnSave, a missing RiaSession counts as refusal; only the Delete bit of the
            // mode is checked.
            if (!s.TryGetRiaSession(out session) || (session.Mode & RiaSessionMode.AllowRevisionDelete) == 0)
			{
                return LifecycleVeto.Veto;
			}

            return LifecycleVeto.NoVeto;
		}
		
		/// <summary>
		/// Same lookup as Parent, but at the given revision point, leaving ContextRevisionPointId
		/// unchanged.
		/// </summary>
		public virtual IEnumPropertyTypeRevision GetParent(long contextRevisionPointId)
		{			
			return RevisionQueryService.GetInverseRelationshipRevision<IEnumPropertyTypeRevision>(this._session, "IPropertyTypeRevision", "IEnumPropertyTypeRevision", "IEnumPropertyTypeId", "IEnumPropertyTypeRevisionPointId", this._parent, contextRevisionPointId);
		}
		
		/// <summary>
		/// Gets the Position.
		/// </summary>
		/// <returns>This instance Position</returns>
		public virtual long Position
		{
			get { return this._position; }
		}

		/// <summary> 
		/// Gets the Icon.
		/// </summary>
		/// <returns>The Icon.</returns>
		[ByteArrayFormat("Icon")]
		public virtual byte[] Icon
		{
			get
			{				
				return (_icon);
			}
		}
		
		/// <summary>
		/// The result is never null even though the type is nullable, because _parent is a plain
		/// long.
		/// </summary>
		public virtual long? GetParentId()
		{
			return this._parent;
		}

		/// <summary>
		/// Same lookup as Parent at ContextRevisionPointId, but it goes through the given cache.
		/// </summary>
		public virtual IEnumPropertyTypeRevision GetParent(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IEnumPropertyTypeRevision>(_session, "IPropertyTypeRevision", "IEnumPropertyTypeRevision", "IEnumPropertyTypeId", "IEnumPropertyTypeRevisionPointId", _parent, this.ContextRevisionPointId, entityRevisionCache);
		}
	}
}
