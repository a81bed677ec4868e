// -------------------------------------------------
// This is generated code (version=2.20.2.0). All changes will be lost.
// -------------------------------------------------
using System;
using NHibernate;
using NHibernate.Classic;
using log4net;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Ties this revision type to the FunctionalScopeComposition entity it records. Each instance
	/// is one stored state of that composition, and its navigation members lead to the
	/// FunctionalScopeRevision at each end.
	/// </summary>
	[RevisionedEntityType(typeof(FunctionalScopeComposition))]
	public class FunctionalScopeCompositionRevision : ILifecycle, IRevision
	{
		/// <summary>
		/// Surrogate key of this revision row. Equals, the == operator and GetHashCode all depend
		/// on this value alone.
		/// </summary>
		private long _id;
		/// <summary>
		/// Id of the FunctionalScopeComposition this revision is a state of; OriginalId exposes the
		/// same value.
		/// </summary>
		private long _functionalScopeCompositionId;
		private long _version;
		private long _entityVersion;
		private EntityRevisionKind _revisionKind;
		private bool _deletedRevisionStub;
		private Guid _uuid;
		private Guid _cuid;
		private bool _stub;
		/// <summary>
		/// Revision point this revision belongs to. OnLoad copies it into ContextRevisionPointId,
		/// and RevisionPointId returns it.
		/// </summary>
		private long _functionalScopeCompositionRevisionPointId;
		private Guid _ouid;
		/// <summary>
		/// Entity ids of the included and including functional scopes, not revision ids. The
		/// navigation members resolve them to FunctionalScopeRevision objects at a chosen revision
		/// point.
		/// </summary>
		protected long _includedFunctionalScope;
		protected long _includingFunctionalScope;
		/// <summary>
		/// Session captured in OnLoad. Every navigation member queries through it, so those members
		/// depend on the instance having been loaded through a session.
		/// </summary>
		protected ISession _session;

		public virtual long Id { get { return _id; } }
		public virtual long FunctionalScopeCompositionId { get { return _functionalScopeCompositionId; } }
		public virtual long Version { get { return _version; } }

		public FunctionalScopeCompositionRevision()
		{
		}

		public virtual long EntityVersion { get { return _entityVersion; } }
		public virtual EntityRevisionKind RevisionKind { get { return _revisionKind; } }
		/// <summary>
		/// Revision point used by the parameterless navigation properties and the cache overloads.
		/// OnLoad sets it to this revision's own point, but the public setter lets callers view
		/// related revisions as of another point.
		/// </summary>
		public virtual long ContextRevisionPointId { get; set; }
		public virtual long OriginalId { get { return FunctionalScopeCompositionId; } }
		public virtual Guid Cuid { get { return _cuid; } }
		public virtual bool DeletedRevisionStub
		{
			get { return _deletedRevisionStub; }
			set { _deletedRevisionStub = value; }
		}
		public virtual Guid Uuid { get { return _uuid; } }
		public virtual bool Stub { get { return _stub; } }
		public virtual long FunctionalScopeCompositionRevisionPointId { get { return _functionalScopeCompositionRevisionPointId; } }
		public virtual Guid Ouid { get { return _ouid; } }
		public virtual long RevisionPointId { get { return FunctionalScopeCompositionRevisionPointId; } }

		public virtual FunctionalScopeRevision IncludedFunctionalScope
		{
			get
			{
				// Looks up the FunctionalScopeRevision whose FunctionalScopeId equals the stored
				// included id, as of ContextRevisionPointId. The string arguments name the
				// revision types and that type's id and revision-point properties.
				return RevisionQueryService.GetInverseRelationshipRevision<FunctionalScopeRevision>(_session,  "IElementRevision", "FunctionalScopeRevision", "FunctionalScopeId", "FunctionalScopeRevisionPointId", _includedFunctionalScope, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Performs the same lookup as IncludedFunctionalScope but at an explicit revision point.
		/// ContextRevisionPointId is left unchanged.
		/// </summary>
		public virtual FunctionalScopeRevision GetIncludedFunctionalScope(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<FunctionalScopeRevision>(_session,  "IElementRevision", "FunctionalScopeRevision", "FunctionalScopeId", "FunctionalScopeRevisionPointId", _includedFunctionalScope, contextRevisionPointId);
		}

		public virtual FunctionalScopeRevision IncludingFunctionalScope
		{
			get
			{
				// Resolves the other end of the composition, the scope doing the including, in the
				// same way but from _includingFunctionalScope.
				return RevisionQueryService.GetInverseRelationshipRevision<FunctionalScopeRevision>(_session,  "IElementRevision", "FunctionalScopeRevision", "FunctionalScopeId", "FunctionalScopeRevisionPointId", _includingFunctionalScope, ContextRevisionPointId);
			}
		}

		public virtual FunctionalScopeRevision GetIncludingFunctionalScope(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<FunctionalScopeRevision>(_session,  "IElementRevision", "FunctionalScopeRevision", "FunctionalScopeId", "FunctionalScopeRevisionPointId", _includingFunctionalScope, contextRevisionPointId);
		}

		#region Implementation of ILifecycle

		public override bool Equals(object obj)
		{
			FunctionalScopeCompositionRevision otherItem = obj as FunctionalScopeCompositionRevision;
			if (otherItem == null)
			{
				return false;
			}
			else
			{
				// Equality rests on Id only. Two instances with Id 42 are equal even if they were
				// loaded separately or carry different context points.
				return
				Id == otherItem.Id;
			}
		}
		
		public static bool operator ==(FunctionalScopeCompositionRevision item1, FunctionalScopeCompositionRevision item2)
		{
			// The casts to object keep these null checks from calling this operator again. For
			// example, null == x is true only when x is also null, while x == null goes to Equals,
			// which returns false.
			if ((object)item1 != null)
			{
				return item1.Equals(item2);
			}
			return ((object)item2 == null);
		}

		public static bool operator !=(FunctionalScopeCompositionRevision item1, FunctionalScopeCompositionRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Hashes the full type name, then "|", then the Id, giving for example
			// "...FunctionalScopeCompositionRevision|42". Equal Ids therefore give equal hashes,
			// which matches Equals.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FunctionalScopeCompositionRevision|" +
				Id.ToString()).GetHashCode();
		}

		void ILifecycle.OnLoad(ISession s, object id)
		{
			// Keeps the loading session for the lazy lookups made by the navigation members.
			if (_session != s) _session = s;
			// Defaults the navigation context to this revision's own point. A freshly loaded
			// revision therefore sees its related scopes as they stood at that point.
			ContextRevisionPointId = _functionalScopeCompositionRevisionPointId;
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			RiaSession currentSession;
			// Saving is allowed only when the session carries a RiaSession whose Mode has
			// AllowRevisionAdd; a session without a RiaSession is always vetoed. Because of the
			// short-circuit &&, Mode is read only when TryGetRiaSession succeeded.
			if ((s.TryGetRiaSession(out currentSession)) && (currentSession.Mode.HasFlag(RiaSessionMode.AllowRevisionAdd)))
			{
				return LifecycleVeto.NoVeto;
			}
			else
			{
				return LifecycleVeto.Veto;
			}
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			RiaSession currentSession;
			// Applies the same rule to updates, keyed on AllowRevisionUpdate.
			if ((s.TryGetRiaSession(out currentSession)) && (currentSession.Mode.HasFlag(RiaSessionMode.AllowRevisionUpdate)))
			{
				return LifecycleVeto.NoVeto;
			}
			else
			{
				return LifecycleVeto.Veto;
			}
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			RiaSession currentSession;
			// Applies the same rule to deletes, keyed on AllowRevisionDelete.
			if ((s.TryGetRiaSession(out currentSession)) && (currentSession.Mode.HasFlag(RiaSessionMode.AllowRevisionDelete)))
			{
				return LifecycleVeto.NoVeto;
			}
			else
			{
				return LifecycleVeto.Veto;
			}
		}
		#endregion

		/// <summary>
		/// Returns the raw stored id without running a query. The field is a non-nullable long, so
		/// the result is never null.
		/// </summary>
		public virtual long? GetIncludedFunctionalScopeId()
		{
			return _includedFunctionalScope;
		}
		
		public virtual long? GetIncludingFunctionalScopeId()
		{
			return _includingFunctionalScope;
		}

		/// <summary>
		/// Uses ContextRevisionPointId rather than a parameter and passes entityRevisionCache
		/// through to the lookup.
		/// </summary>
		public virtual FunctionalScopeRevision GetIncludedFunctionalScope(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<FunctionalScopeRevision>(_session, "IElementRevision", "FunctionalScopeRevision", "FunctionalScopeId", "FunctionalScopeRevisionPointId", _includedFunctionalScope, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual FunctionalScopeRevision GetIncludingFunctionalScope(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<FunctionalScopeRevision>(_session, "IElementRevision", "FunctionalScopeRevision", "FunctionalScopeId", "FunctionalScopeRevisionPointId", _includingFunctionalScope, ContextRevisionPointId, entityRevisionCache);
		}
	}
}
