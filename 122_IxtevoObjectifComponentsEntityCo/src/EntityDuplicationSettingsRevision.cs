using System;

using NHibernate;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
///<summary>
///A class representing a revision of a <see cref="EntityDuplicationSettings">EntityDuplicationSettings</see>.
///</summary>
[RevisionedEntityType(typeof(EntityDuplicationSettings))]
public class EntityDuplicationSettingsRevision : NHibernate.Classic.ILifecycle, Ixtevo.RiaFramework.RiaServices.IRevision
	{
		/// <summary>
		/// None of these fields has a setter in this class, apart from _deletedRevisionStub through
		/// DeletedRevisionStub. Their values come only from NHibernate loading the row.
		/// </summary>
		private long _id = default(long);
		private long _entityDuplicationSettingsId = default(long);
		private long _version = default(long);
		private long _entityVersion = default(long);
		private EntityRevisionKind _revisionKind = default(EntityRevisionKind);
		private bool _deletedRevisionStub = default(bool);
		private bool _stub = default(bool);
		private long _entityDuplicationSettingsRevisionPointId = default(long);
		private Guid _uuid = default(Guid);
		private Guid _ouid = default(Guid);
		private Guid _cuid = default(Guid);
		private string _configuration = default(string);

		/// <summary>
		/// The Foreign Key for ContextStereoType.
		/// Internal to this revision class.
		/// </summary>
		protected long? _contextStereoType = default(long?);
			
		/// <summary>
		/// The Foreign Key for ProjectUser.
		/// Internal to this revision class.
		/// </summary>
		protected long? _projectUser = default(long?);
			
		/// <summary>
		/// The Foreign Key for Project.
		/// Internal to this revision class.
		/// </summary>
		protected long _project = default(long);
			
		/// <summary>
		/// The NHibernate session associated with this instance.
		/// Internal to this revision class.
		/// </summary>
		protected ISession _session = default(ISession);

		private string _entityTypeName;

		/// <summary>
		/// The identifier of the revision instance.
		/// This value will be different from the value of the EntityDuplicationSettingsId property.
		/// In fact, the value of the Id property is an identifier for the revision instance.
		/// The EntityDuplicationSettingsId property has the identifier for the entity that the revision instance describes.
		/// The primary key for EntityDuplicationSettingsRevision is a combination of the Id and EntityDuplicationSettingsId properties.
		/// Every revision instance has a unique Id value and a common EntityDuplicationSettingsId value.
		/// The value of the EntityDuplicationSettingsId property will match the value of the Id property for the original entity instance that the
		/// revision describes.
		/// To find all revisions of an entity, query for the revision instances with the identifier for the entity.
		/// In most instances, there is no need to use the Id property.
		/// </summary>
		public virtual long Id
		{
			get{ return _id; }
		}

		/// <summary>
		/// Gets a value corresponding to the primary key EntityDuplicationSettingsId of the parent entity 'EntityDuplicationSettings' of this revision 'EntityDuplicationSettingsRevision'.
		/// </summary>
		public virtual long EntityDuplicationSettingsId
		{
			get{ return _entityDuplicationSettingsId; }
		}

		/// <summary>
		/// The version number for a particular row.
		/// </summary>
		public virtual long Version
		{
			get{ return _version; }
		}

		/// <summary>
		/// Default public constructor for the instantiation of a EntityDuplicationSettingsRevision.
		/// </summary>		
		public EntityDuplicationSettingsRevision()
		{
		}
		
		///<summary>
		/// The version number of the underlying entity.
		///</summary>
		public virtual long EntityVersion
		{
			get { return _entityVersion; }
		}

		///<summary>
		/// The kind of change that this revision describes.
		///</summary>
		public virtual EntityRevisionKind RevisionKind
		{
			get { return _revisionKind; }
		}

		///<summary>
		///Revision point of the context of the revision.
		///Has to be set when navigation of relationship target revision is required. 
		///</summary>
		public virtual long ContextRevisionPointId { get; set; }

		///<summary>
		///The unique identifier of the underlying entity.
		///</summary>
		public virtual long OriginalId
		{
			// Alias of EntityDuplicationSettingsId, used to satisfy IRevision. It is not the
			// revision's own Id.
			get { return EntityDuplicationSettingsId; }
		}

		/// <summary>
		/// A value indicating whether a revision represents the deletion of an entity (but not the global deletion of the entity) from the model.
		/// true if the EntityDuplicationSettings represented by this EntityDuplicationSettingsRevision has been deleted from the model,
		/// otherwise false.
		/// </summary>
		public virtual bool DeletedRevisionStub
		{
			get { return _deletedRevisionStub; }
			set { _deletedRevisionStub = value; }
		}

		/// <summary>
		/// A value indicating whether a revision is a stub that only includes information sufficient only to establish entity identity in the context
		/// of a reassigned id value.
		/// true if the EntityDuplicationSettings represented by this EntityDuplicationSettingsRevision is identified as a Revision Stub,
		/// otherwise false.
		/// </summary>
		public virtual bool Stub
		{
			get { return _stub; }
		}

		/// <summary>
		/// Gets a value corresponding to primary key EntityDuplicationSettingsRevisionPointId for the RevisionPoint table.
		/// </summary>
		public virtual long EntityDuplicationSettingsRevisionPointId
		{
			get { return _entityDuplicationSettingsRevisionPointId; }
		}

		/// <summary>
		/// System wide unique identifier.
		/// Backward compatible identifier.
		/// </summary>
		public virtual Guid Uuid
		{
			get { return _uuid; }
		}

		///<summary>
		/// Gets a value corresponding to the EntityDuplicationSettingsRevisionPointId for the original entity instance that the
		/// revision describes. In this way, all the revisions for a given EntityDuplicationSettings can be fetched by querying for the
		/// EntityDuplicationSettingsRevisionPointId.Equality and uniqueness is the property of the UUID and the RevisionPointId.
		/// In most use cases,the primary key - Id - should not be used to fetch revisions for a given entity, as the
		/// EntityDuplicationSettingsRevisionPointId property should be used instead.
		///</summary>
		public virtual long RevisionPointId
		{
			// Alias kept for IRevision. Any change to the underlying field changes both
			// properties.
			get { return EntityDuplicationSettingsRevisionPointId; }
		}

		/// <summary>
		/// ObjectifUID.
		/// </summary>
		public virtual Guid Ouid
		{
			get { return _ouid; }
		}

		/// <summary>
		/// ContextUID.
		/// </summary>
		public virtual Guid Cuid
		{
			get { return _cuid; }
		}
		
		/// <summary>
		/// EntityDuplicationSettings Configuration.
		/// </summary>
		[LargeTextFormat("XML")]
		public virtual string Configuration
		{
			get { return _configuration; }
		}

		/// <summary>
		///Property to fetch revision of an entity referenced by the property 'ContextStereoType' based on current
		///context revision point.
		/// </summary>
		/// <remarks>
		///Please use the method <see cref="GetContextStereoType(Int64)">GetContextStereoType</see> to fetch revision based on a given context revision point.
		/// </remarks>
		///<value>
		/// The revision of the entity referenced by the property - 'ContextStereoType', based on revision context.
		/// </value>
		public virtual IStereoTypeRevision ContextStereoType
		{
			get
			{
				// Resolves at ContextRevisionPointId, which OnLoad sets to this revision's own
				// point. Set ContextRevisionPointId first to navigate at another point. The query
				// runs on the session captured in OnLoad.
				return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, ContextRevisionPointId);
			}
		}
		
		///<summary>
		///Method to fetch the revision of the corresponding entity referenced by 'ContextStereoType' based on a given context revision point.
		///</summary>
		///<returns>
		///Returns the revision of the entity referenced by 'ContextStereoType'.
		///</returns>
		///<param name="contextRevisionPointId">Required. A given revision point.</param>
		///<remarks>
		///Please use this method to fetch revision of corresponding entity based on a given context revision point.
		///</remarks>
		public virtual IStereoTypeRevision GetContextStereoType(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, contextRevisionPointId);
		}

		///<summary>
		///Property to fetch revision of an entity referenced by the property - 'ProjectUser' based on current context revision point.
		///</summary>
		///<value>
		///The revision of the entity referenced by the property - ProjectUser, based on revision context.
		///</value>
		///<remarks>
		///Please use the method <see cref="GetProjectUser(Int64)">"GetProjectUser"</see> to fetch revision of an entity referenced by the property - 'ProjectUser'
		///based on a given context revision point.
		///</remarks>
		public virtual ProjectUserRevision ProjectUser
		{
			get
			{
				// Unlike ContextStereoType, the first name here is "IElementRevision". These
				// strings must match the mappings that RevisionQueryService queries.
				return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(_session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _projectUser, ContextRevisionPointId);
			}
		}

		///<summary>
		///Method to fetch the revision of the corresponding entity referenced by 'ProjectUser' based on a given context revision point.
		///</summary>
		///<returns>
		///Returns the revision of the entity referenced by ProjectUser.
		///</returns>
		///<param name="contextRevisionPointId">Required. A given revision point.</param>
		///<remarks>
		///Please use this method to fetch revision of corresponding entity based on a given context revision point.
		///</remarks>
		public virtual ProjectUserRevision GetProjectUser(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(_session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _projectUser, contextRevisionPointId);
		}
		
		///<summary>
		///Property to fetch revision of an entity referenced by the property - 'Project' based on current context revision point.
		///</summary>
		///<value>
		///The revision of the entity referenced by the property - Project, based on revision context.
		///</value>
		///<remarks>
		///Please use the method <see cref="GetProject(Int64)">"GetProject"</see> to fetch revision of an entity referenced by the property - 'Project'
		///based on a given context revision point.
		///</remarks>
		public virtual ProjectRevision Project
		{
			get
			{
				// _project is a non-nullable long, so a value is always passed, even on a revision
				// that was never loaded, where it is 0.
				return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, ContextRevisionPointId);
			}
		}

		///<summary>
		///Method to fetch the revision of the corresponding entity referenced by 'Project' based on a given context revision point.
		///</summary>
		///<returns>
		///Returns the revision of the entity referenced by Project.
		///</returns>
		///<param name="contextRevisionPointId">Required. A given revision point.</param>
		///<remarks>
		///Please use this method to fetch revision of corresponding entity based on a given context revision point.
		///</remarks>
		public virtual ProjectRevision GetProject(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, contextRevisionPointId);
		}
		
		/// <summary>
		/// Checks for equality between this EntityDuplicationSettingsRevision and Object.
		/// </summary>
		public override bool Equals(object obj)
		{
			// Equality rests on the revision Id alone: two revisions of the same entity at
			// different points are never equal, and EntityDuplicationSettingsId is ignored.
			EntityDuplicationSettingsRevision item = obj as EntityDuplicationSettingsRevision;

			// The object cast keeps this from recursing into the overloaded == operator.
			if ((object)item == null)
			{
				return false;
			}

			return this.Id == item.Id;
		}


		/// <summary>
		/// Tests if the two EntityDuplicationSettingsRevision items are equal.
		/// </summary>
		public static bool operator ==(EntityDuplicationSettingsRevision item1, EntityDuplicationSettingsRevision item2)
		{
			// The object casts avoid recursion into this operator. Two nulls are equal, and a null
			// never equals an instance.
			if ((object)item1 != null)
			{
				return item1.Equals(item2);
			}

			return (object)item2 == null;
		}

		/// <summary>
		/// Tests if the two EntityDuplicationSettingsRevision items are not equal.
		/// </summary>
		public static bool operator !=(EntityDuplicationSettingsRevision item1, EntityDuplicationSettingsRevision item2)
		{
			// Defined through == so the two operators can never disagree.
			return !(item1 == item2);
		}

		/// <summary>
		/// Gets the hash code using a default algorithm.
		/// </summary>
		public override int GetHashCode()
		{
			// Hashes the same Id that Equals compares, so equal revisions always hash alike. The
			// type-name prefix only spreads the hash values.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.EntityDuplicationSettingsRevision|" + Id.ToString()).GetHashCode();
		}
		
		#region ILifecycle Implementation
		
		/// <summary>
		/// NHibernate calls this after loading. The navigation properties query through _session,
		/// so it must point at the session that loaded the row.
		/// </summary>
		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			// If the session is not correctly set, correct it
			if (!ReferenceEquals(_session, s))
			{
				// Rebinds the session when this revision is loaded by a different session, so
				// later navigation does not use a stale one.
				_session = s;
			}

			// Set the entity revision point id to the default revision context value
			ContextRevisionPointId = _entityDuplicationSettingsRevisionPointId;
		}
		
		/// <summary>
		/// Saving is vetoed unless a RiaSession is attached whose mode includes AllowSaveRevisions.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
		{		
			RiaSession riaSession;

			// A plain ISession with no RiaSession attached is always vetoed.
			if (!s.TryGetRiaSession(out riaSession) || riaSession.Mode.HasFlag(RiaSessionMode.AllowRevisionAdd) == false)
			{
				return NHibernate.Classic.LifecycleVeto.Veto;
			}

			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// Updates follow the same rule, gated by AllowUpdateRevisions.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
		{
			RiaSession riaSession;

			if (!s.TryGetRiaSession(out riaSession) || riaSession.Mode.HasFlag(RiaSessionMode.AllowRevisionUpdate) == false)
			{
				return NHibernate.Classic.LifecycleVeto.Veto;
			}

			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// Deletes follow the same rule, gated by AllowDeleteRevisions.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
		{
			RiaSession riaSession;

			if (!s.TryGetRiaSession(out riaSession) || riaSession.Mode.HasFlag(RiaSessionMode.AllowRevisionDelete) == false)
			{
				return NHibernate.Classic.LifecycleVeto.Veto;
			}

			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		
		#endregion ILifecycle Implementation

		
		///<summary>
		/// Returns the identifier of the context entity <see cref="IStereoType">IStereoType</see> with which
		/// this <see cref="EntityDuplicationSettings">EntityDuplicationSettings</see> currently has a relationship.
		/// <remarks>
		/// This method does not perform a query to determine the identity of the context entity <see cref="IStereoType">IStereoType</see>, it simply returns the indentity
        /// that was stored in the revision at the time of version creation.
		/// </remarks>
		///</summary>
		///<returns>
		///Returns the identifier of the context entity <see cref="IStereoType">IStereoType</see> with which
		///this <see cref="EntityDuplicationSettings">EntityDuplicationSettings</see> currently has a relationship.
		///</returns>
		public virtual System.Nullable<long> GetContextStereoTypeId()
		{
			// Returns the stored foreign key without a query. Null means no context stereotype was
			// recorded.
			return _contextStereoType;
		}
			
		///<summary>
		/// Returns the identifier of the context entity <see cref="ProjectUser">ProjectUser</see> with which
		/// this <see cref="EntityDuplicationSettings">EntityDuplicationSettings</see> currently has a relationship.
		/// <remarks>
		/// This method does not perform a query to determine the identity of the context entity <see cref="ProjectUser">ProjectUser</see>, it simply returns the indentity
        /// that was stored in the revision at the time of version creation.
		/// </remarks>
		///</summary>
		///<returns>
		///Returns the identifier of the context entity <see cref="ProjectUser">ProjectUser</see> with which
		///this <see cref="EntityDuplicationSettings">EntityDuplicationSettings</see> currently has a relationship.
		///</returns>
		public virtual System.Nullable<long> GetProjectUserId()
		{
			// Null means no project user was recorded in this revision.
			return _projectUser;
		}
			
		///<summary>
		/// Returns the identifier of the context entity <see cref="Project">Project</see> with which
		/// this <see cref="EntityDuplicationSettings">EntityDuplicationSettings</see> currently has a relationship.
		/// <remarks>
		/// This method does not perform a query to determine the identity of the context entity <see cref="Project">Project</see>, it simply returns the indentity
        /// that was stored in the revision at the time of version creation.
		/// </remarks>
		///</summary>
		///<returns>
		///Returns the identifier of the context entity <see cref="Project">Project</see> with which
		///this <see cref="EntityDuplicationSettings">EntityDuplicationSettings</see> currently has a relationship.
		///</returns>
		public virtual System.Nullable<long> GetProjectId()
		{
			// The stored key is non-nullable, so this never returns null.
			return _project;
		}
		
		///<summary>
		///Method to fetch the revision of the corresponding entity referenced by 'ContextStereoType' using a given
		///entityRevisionCache object for optimizing the performance. 
		///</summary>
		///<returns>
		///Returns the revision of the entity referenced by 'ContextStereoType'.
		///</returns>
		///<param name="entityRevisionCache">An object to provide caching of entity revisions, must not be null.</param>
		///<remarks>
		///Please use this method to fetch revision of corresponding entity whilst traversing many relationships and improve performance.
		///</remarks>
		public virtual IStereoTypeRevision GetContextStereoType(IEntityRevisionCache entityRevisionCache)
		{
			// The cache overloads always resolve at ContextRevisionPointId. No point can be passed
			// in, so set that property first.
			return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, ContextRevisionPointId, entityRevisionCache);
		}
		///<summary>
		///Method to fetch the revision of the corresponding entity referenced by 'ProjectUser' using a given
		///entityRevisionCache object for optimizing the performance. 
		///</summary>
		///<returns>
		///Returns the revision of the entity referenced by 'ProjectUser'.
		///</returns>
		///<param name="entityRevisionCache">An object to provide caching of entity revisions, must not be null.</param>
		///<remarks>
		///Please use this method to fetch revision of corresponding entity whilst traversing many relationships and improve performance.
		///</remarks>
		public virtual ProjectUserRevision GetProjectUser(IEntityRevisionCache entityRevisionCache)
		{
			// Same revision point rule as GetContextStereoType(IEntityRevisionCache).
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(_session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _projectUser, ContextRevisionPointId, entityRevisionCache);
		}
		
		///<summary>
		///The property holds the name of the revision class type.
		///</summary>
		public virtual string EntityTypeName { get  { return _entityTypeName; } }
		
		///<summary>
		///Method to fetch the revision of the corresponding entity referenced by 'Project' using a given
		///entityRevisionCache object for optimizing the performance. 
		///</summary>
		///<returns>
		///Returns the revision of the entity referenced by 'Project'.
		///</returns>
		///<param name="entityRevisionCache">An object to provide caching of entity revisions, must not be null.</param>
		///<remarks>
		///Please use this method to fetch revision of corresponding entity whilst traversing many relationships and improve performance.
		///</remarks>
		public virtual ProjectRevision GetProject(IEntityRevisionCache entityRevisionCache)
		{
			// Same revision point rule as the other cache overloads.
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, ContextRevisionPointId, entityRevisionCache);
		}
	}
}
