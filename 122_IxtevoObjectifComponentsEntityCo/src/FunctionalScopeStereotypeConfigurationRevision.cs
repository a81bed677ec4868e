/*
 * A read-only snapshot of one functional-scope stereotype configuration at a given revision point,
 * which can resolve the stereotype and functional scope it referenced at that time. Its state
 * lives in private fields that have no setters, apart from ContextRevisionPointId and
 * DeletedRevisionStub. OnLoad stores the loading session and sets ContextRevisionPointId to the
 * row's own revision point. The relation getters then pass that session, a stored foreign key and
 * the context point to RevisionQueryService to fetch the related revision. The lifecycle hooks
 * veto save, update and delete unless the attached RiaSession's mode carries the matching flag.
 */
#region Using Directives

using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;

#endregion // Using Directives


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	#region References

		using System;
		using Ixtevo.RiaFramework.RiaEntityAttributes;
		using Ixtevo.RiaFramework.RiaServices;
		using Ixtevo.RiaFramework.RiaServicesNHibernate;
		using NHibernate.Classic;
		using NHibernate.Criterion;
		using Ixtevo.Objectif.Components.EntityComponent.Entities;
		using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
		using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

			using Ixtevo.RiaFramework.RiaAccessScopes;

	#endregion // References

	/// <summary>
	/// The attribute ties this revision type to the FunctionalScopeStereotypeConfiguration entity
	/// type.
	/// </summary>
	[RevisionedEntityType(typeof(FunctionalScopeStereotypeConfiguration))]
	public class FunctionalScopeStereotypeConfigurationRevision : ILifecycle, IRevision
	{
			#region  FunctionalScopeStereotypeConfigurationRevision() 

		/// <summary>
		/// Leaves every field at its default value; most fields have no setter, so their values
		/// must be written straight into the private fields.
		/// </summary>
		public FunctionalScopeStereotypeConfigurationRevision()
		{
		}

		#endregion //  FunctionalScopeStereotypeConfigurationRevision()

		#region Id

		/// <summary>
		/// Equals, the == operator and GetHashCode compare and hash this value and nothing else.
		/// </summary>
		private long _id;

		public virtual long Id
		{
			get
			{
				return _id;
			}
		}

		#endregion Id

		#region FunctionalScopeStereotypeConfigurationId

		/// <summary>
		/// The id of the entity this revision records; OriginalId returns the same value.
		/// </summary>
		private long _functionalScopeStereotypeConfigurationId;

		public virtual long FunctionalScopeStereotypeConfigurationId
		{
			get
			{
				return _functionalScopeStereotypeConfigurationId;
			}
		}

		#endregion FunctionalScopeStereotypeConfigurationId

		#region Version

		private long _version;

		public virtual long Version
		{
			get
			{
				return _version;
			}
		}

		#endregion Version

		#region EntityVersion

		private long _entityVersion;

		public virtual long EntityVersion
		{
			get
			{
				return _entityVersion;
			}
		}

		#endregion EntityVersion

		#region RevisionKind

		private EntityRevisionKind _revisionKind;

		public virtual EntityRevisionKind RevisionKind
		{
			get
			{
				return _revisionKind;
			}
		}

		#endregion RevisionKind

		#region ContextRevisionPointId :

		/// <summary>
		/// The revision point that StereoType and FunctionalScope resolve against. OnLoad sets it
		/// to this row's own point, and a caller may change it to read the relations as of another
		/// point.
		/// </summary>
		public virtual long ContextRevisionPointId { get; set; }

		#endregion ContextRevisionPointId :

		#region OriginalId :

		public virtual long OriginalId => FunctionalScopeStereotypeConfigurationId;

		#endregion OriginalId :

		#region Uuid

		private Guid _uuid;

		public virtual Guid Uuid
		{
			get
			{
				return _uuid;
			}
		}

		#endregion Uuid

		#region DeletedRevisionStub

		private bool _deletedRevisionStub;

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

		#endregion DeletedRevisionStub

		#region Cuid

		private Guid _cuid;

		public virtual Guid Cuid
		{
			get
			{
				return _cuid;
			}
		}

		#endregion Cuid

		#region Stub

		private bool _stub;

		public virtual bool Stub
		{
			get
			{
				return _stub;
			}
		}

		#endregion Stub

		#region FunctionalScopeStereotypeConfigurationRevisionPointId

		private long _functionalScopeStereotypeConfigurationRevisionPointId;

		public virtual long FunctionalScopeStereotypeConfigurationRevisionPointId
		{
			get
			{
				return _functionalScopeStereotypeConfigurationRevisionPointId;
			}
		}

		#endregion FunctionalScopeStereotypeConfigurationRevisionPointId

		#region Ouid

		private Guid _ouid;

		public virtual Guid Ouid
		{
			get
			{
				return _ouid;
			}
		}

		#endregion Ouid

		#region RevisionPointId :

		/// <summary>
		/// Returns the same value that OnLoad copies into ContextRevisionPointId.
		/// </summary>
		public virtual long RevisionPointId => FunctionalScopeStereotypeConfigurationRevisionPointId;

		#endregion RevisionPointId :

		#region HiddenCommands

		private string _hiddenCommands;

		[LargeTextFormat("XML")]
		public virtual string HiddenCommands
		{
			get
			{
				return _hiddenCommands;
			}
		}

		#endregion HiddenCommands

		#region FunctionalScopeAccessKind

		private AccessKind _functionalScopeAccessKind;

		public virtual AccessKind FunctionalScopeAccessKind
		{
			get
			{
				return _functionalScopeAccessKind;
			}
		}

		#endregion FunctionalScopeAccessKind

		#region IsParentAccessKindOverridden

		private bool _isParentAccessKindOverridden;

		public virtual bool IsParentAccessKindOverridden
		{
			get
			{
				return _isParentAccessKindOverridden;
			}
		}

		#endregion IsParentAccessKindOverridden

		#region stereoType type: IStereoType

		/// <summary>
		/// The raw foreign key of the referenced stereotype, passed to the query service by every
		/// stereotype lookup and returned by GetStereoTypeId.
		/// </summary>
		protected long _stereoType;

		public virtual IStereoTypeRevision StereoType
		{
			// Runs a query through the query service on every access and keeps no result. It uses
			// the session stored by OnLoad, so on an instance that was never loaded, _session is
			// null.
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(
							_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId",
							"IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Does the same lookup at the caller's point and leaves ContextRevisionPointId unchanged.
		/// For example, on a revision loaded at point 40, StereoType resolves at 40 while
		/// GetStereoType(55) resolves at 55.
		/// </summary>
		public virtual IStereoTypeRevision GetStereoType(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(
							_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId",
							"IStereoTypeRevisionPointId", _stereoType, contextRevisionPointId);
		}

		#endregion StereoType type: IStereoType

		#region functionalScope type: FunctionalScope

		protected long _functionalScope;

		public virtual FunctionalScopeRevision FunctionalScope
		{
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<FunctionalScopeRevision>(
							_session, "IElementRevision", "FunctionalScopeRevision", "FunctionalScopeId",
							"FunctionalScopeRevisionPointId", _functionalScope, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Does the same lookup as FunctionalScope, but at the given point instead of
		/// ContextRevisionPointId.
		/// </summary>
		public virtual FunctionalScopeRevision GetFunctionalScope(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<FunctionalScopeRevision>(
							_session, "IElementRevision", "FunctionalScopeRevision", "FunctionalScopeId",
							"FunctionalScopeRevisionPointId", _functionalScope, contextRevisionPointId);
		}

		#endregion FunctionalScope type: FunctionalScope

		#region operators and methods

		public override bool Equals(object obj)
		{
			// The as cast yields null both for a null argument and for any other type, so both
			// cases return false.
			var other = obj as FunctionalScopeStereotypeConfigurationRevision;
			if (other == null)
			{
				return false;
			}
			// Only the Id counts: two instances whose other fields differ are still equal, and two
			// instances that both have the default Id 0 compare equal.
			return this.Id == other.Id;
		}

		public static bool operator == (FunctionalScopeStereotypeConfigurationRevision item1,
				FunctionalScopeStereotypeConfigurationRevision item2)
		{
			// The cast to object keeps this null test from calling this same operator again.
			if ((object)item1 != null)
			{
				return item1.Equals(item2);
			}
			// Reached only when item1 is null, so the result is true only if both operands are
			// null.
			return (object)item2 == null;
		}

		public static bool operator != (FunctionalScopeStereotypeConfigurationRevision item1,
				FunctionalScopeStereotypeConfigurationRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Hashes the type name joined to the Id, so the hash agrees with Equals. For example,
			// Id 7 hashes the string ending in "|7".
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FunctionalScopeStereotypeConfigurationRevision" + "|" + this.Id.ToString()).GetHashCode();
		}

		/// <summary>
		/// Written by OnLoad and read by every relation lookup in this class.
		/// </summary>
		protected NHibernate.ISession _session;
        void ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            // Assigning unconditionally would give the same result; the check only skips storing
            // the same session twice.
            if (_session != s)
            {
				_session = s;
            }
			// Relations start out resolved as of the revision point this row belongs to.
			ContextRevisionPointId = _functionalScopeStereotypeConfigurationRevisionPointId;
        }

        /// <summary>
        /// Returning Veto makes NHibernate skip the save.
        /// </summary>
        NHibernate.Classic.LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // Writes are refused unless a RiaSession is attached and its mode carries
            // AllowRevisionSave. A plain NHibernate session with no RiaSession is always vetoed.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // Each mode flag is tested on its own, so a mode with AllowRevisionAdd but without
            // AllowRevisionUpdate can insert rows but cannot update them.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto ILifecycle.OnDelete(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // Deleting follows the same rule and needs AllowRevisionDelete.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        #endregion operators and methods

        #region StereotypeIsAvailableForCreatingElements

        private bool _stereotypeIsAvailableForCreatingElements;

		public virtual bool StereotypeIsAvailableForCreatingElements
        {
            get
            {
                return _stereotypeIsAvailableForCreatingElements;
            }
        }

        #endregion StereotypeIsAvailableForCreatingElements

        #region GetStereoTypeId

        /// <summary>
        /// The field is a non-nullable long, so the result is never null; a key that was never set
        /// comes back as 0.
        /// </summary>
        public virtual long? GetStereoTypeId()
        {
            return this._stereoType;
        }

		#endregion GetStereoTypeId

		#region GetFunctionalScopeId

		/// <summary>
		/// As with GetStereoTypeId, this returns 0 rather than null when the key was never set.
		/// </summary>
		public virtual long? GetFunctionalScopeId()
		{
			return this._functionalScope;
		}

		#endregion GetFunctionalScopeId

		#region GetStereoType

		/// <summary>
		/// Resolves at ContextRevisionPointId like StereoType, but also passes the caller's cache
		/// to the query service.
		/// </summary>
		public virtual IStereoTypeRevision GetStereoType(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(
							_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId",
							"IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId, entityRevisionCache);
		}

		#endregion GetStereoType

		#region GetFunctionalScope

		/// <summary>
		/// Resolves at ContextRevisionPointId and hands the caller's cache to the query service, as
		/// GetStereoType does.
		/// </summary>
		public virtual FunctionalScopeRevision GetFunctionalScope(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<FunctionalScopeRevision>(
							_session, "IElementRevision", "FunctionalScopeRevision", "FunctionalScopeId",
							"FunctionalScopeRevisionPointId", _functionalScope, ContextRevisionPointId, entityRevisionCache);
		}

		#endregion GetFunctionalScope
	}
}
