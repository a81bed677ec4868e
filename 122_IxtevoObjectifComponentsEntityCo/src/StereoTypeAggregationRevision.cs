/*
 * Maps a read-only revision of a stereotype aggregation for NHibernate. It holds the aggregation's
 * id, version numbers, revision kind, identity guids and the keys of its parent and child
 * stereotypes. When NHibernate loads an instance, OnLoad keeps the session and sets
 * ContextRevisionPointId to the row's own revision point. The parent and child getters then
 * resolve the stored keys as IStereoTypeRevision through RevisionQueryService at that point.
 * Overloads let the caller choose another revision point or pass an IEntityRevisionCache. Equality
 * and hashing depend on Id alone.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
   [RevisionedEntityType(typeof(StereoTypeAggregation))]
   public class StereoTypeAggregationRevision : NHibernate.Classic.ILifecycle, IRevision
   {
      #region Public properties

      /// <summary>
      /// Database id of this revision row; Equals, == and GetHashCode use it and nothing else.
      /// </summary>
      private long _id;
      private long _stereoTypeAggregationId;
      private long _version;
      private long _entityVersion;
      private EntityRevisionKind _revisionKind;
      private bool _deletedRevisionStub;
      private Guid _uuid;
      private Guid _cuid;
      private bool _stub;
      private long _stereoTypeAggregationRevisionPointId;
      private Guid _ouid;

      public virtual long Id
      {
         get
         {
            return _id;
         }
      }

      public virtual long StereoTypeAggregationId
      {
         get
         {
            return _stereoTypeAggregationId;
         }
      }

      public virtual long Version
      {
         get
         {
            return _version;
         }
      }

      public StereoTypeAggregationRevision()
      {
      }

      public virtual long EntityVersion
      {
         get { return _entityVersion; }
      }

      public virtual EntityRevisionKind RevisionKind
      {
         get { return _revisionKind; }
      }

      /// <summary>
      /// Revision point at which the parent and child links are resolved. OnLoad sets it to this
      /// row's own revision point, and a caller can change it to read the links as of another
      /// point.
      /// </summary>
      public virtual long ContextRevisionPointId
      {
         get;
         set;
      }

      /// <summary>
      /// Id of the aggregation this revision records, the same value as StereoTypeAggregationId.
      /// </summary>
      public virtual long OriginalId
      {
         get { return StereoTypeAggregationId; }
      }

      public virtual Guid Cuid
      {
         get { return _cuid; }
      }

      public virtual bool DeletedRevisionStub
      {
         get { return this._deletedRevisionStub; }
         set { this._deletedRevisionStub = value; }
      }

      public virtual Guid Uuid
      {
         get { return _uuid; }
      }

      public virtual bool Stub
      {
         get { return this._stub; }
      }

      public virtual long StereoTypeAggregationRevisionPointId
      {
         get { return _stereoTypeAggregationRevisionPointId; }
      }

      public virtual Guid Ouid
      {
         get { return _ouid; }
      }

      /// <summary>
      /// Same value as StereoTypeAggregationRevisionPointId; unlike ContextRevisionPointId, callers
      /// cannot change it.
      /// </summary>
      public virtual long RevisionPointId
      {
         get
         {
            return StereoTypeAggregationRevisionPointId;
         }
      }

      /// <summary>
      /// Two revisions are equal when their Id values match, so instances that both still hold Id 0
      /// compare equal. The as cast also accepts instances of derived types.
      /// </summary>
      public override bool Equals(object obj)
      {
         StereoTypeAggregationRevision other = obj as StereoTypeAggregationRevision;
         if ((object)other == null)
         {
            return false;
         }
         return Id == other.Id;
      }

      /// <summary>
      /// Casting to object keeps this operator from calling itself. Two nulls are equal, and a
      /// non-null left side defers to Equals, which returns false for a null right side.
      /// </summary>
      public static bool operator ==(StereoTypeAggregationRevision item1, StereoTypeAggregationRevision item2)
      {
         if ((object)item1 == null)
         {
            return (object)item2 == null;
         }
         return item1.Equals(item2);
      }

      public static bool operator !=(StereoTypeAggregationRevision item1, StereoTypeAggregationRevision item2)
      {
         return !(item1 == item2);
      }

      /// <summary>
      /// Hashes the type's name joined with Id; for Id 42 the text ends in "|42". Equal Ids
      /// therefore give equal hashes, matching Equals.
      /// </summary>
      public override int GetHashCode()
      {
         return (typeof(StereoTypeAggregationRevision) + "|" + Id).GetHashCode();
      }

      /// <summary>
      /// Resolves _parentElementStereoType at ContextRevisionPointId; each read runs a new lookup.
      /// </summary>
      public virtual IStereoTypeRevision ParentElementStereoType
      {
         get
         {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session,
                     "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId",
                     _parentElementStereoType, ContextRevisionPointId);
         }
      }
      #endregion

      #region ILifecycle Members

      /// <summary>
      /// Runs after NHibernate loads the row. The session is stored only when it differs from the
      /// one already held. The context point is then set to this row's revision point, so the
      /// parent and child getters resolve at that point.
      /// </summary>
      void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
      {
         if (!ReferenceEquals(_session, s))
         {
#pragma warning disable 420
            _session = s;
#pragma warning restore 420
         }
         ContextRevisionPointId = _stereoTypeAggregationRevisionPointId;
      }

      /// <summary>
      /// Same lookup as ParentElementStereoType at a revision point given by the caller, leaving
      /// ContextRevisionPointId unchanged.
      /// </summary>
      public virtual IStereoTypeRevision GetParentElementStereoType(long contextRevisionPointId)
      {
         return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session,
                     "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId",
                     _parentElementStereoType, contextRevisionPointId);
      }

      NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
      {
         RiaSession session;
         return (!s.TryGetRiaSession(out session) || !session.Mode.HasFlag(RiaSessionMode.AllowRevisionAdd))
            ? NHibernate.Classic.LifecycleVeto.NoVeto
            : NHibernate.Classic.LifecycleVeto.Veto;
      }

      NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
      {
         RiaSession session;
         return (!s.TryGetRiaSession(out session) || !session.Mode.HasFlag(RiaSessionMode.AllowRevisionUpdate))
            ? NHibernate.Classic.LifecycleVeto.NoVeto
            : NHibernate.Classic.LifecycleVeto.Veto;
      }

      /// <summary>
      /// Resolves the child stereotype key the way ParentElementStereoType resolves the parent key.
      /// </summary>
      public virtual IStereoTypeRevision ChildElementStereoType
      {
         get
         {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session,
                     "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId",
                     _childElementStereoType, ContextRevisionPointId);
         }
      }

      NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
      {
         RiaSession session;
         return (!s.TryGetRiaSession(out session) || !session.Mode.HasFlag(RiaSessionMode.AllowRevisionDelete))
            ? NHibernate.Classic.LifecycleVeto.NoVeto
            : NHibernate.Classic.LifecycleVeto.Veto;
      }

      public virtual IStereoTypeRevision GetChildElementStereoType(long contextRevisionPointId)
      {
         return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session,
                     "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId",
                     _childElementStereoType, contextRevisionPointId);
      }

      #endregion

      #region Revision Version fields

      /// <summary>
      /// Session used by every relationship lookup in this class; only OnLoad assigns it, so it
      /// stays null on an instance NHibernate has not loaded.
      /// </summary>
      protected NHibernate.ISession _session;
      /// <summary>
      /// Raw keys of the parent and child stereotypes, handed to RevisionQueryService as the ids to
      /// resolve.
      /// </summary>
      protected long _parentElementStereoType;
      protected long _childElementStereoType;
      #endregion
      #region StereoTypeAggregation fields

      private bool _buildIn;
      public virtual bool BuildIn
      {
         get { return _buildIn;  }  
      }
      #endregion

      #region Convenience FK accessors

      /// <summary>
      /// Returns the parent key as a nullable value. Because the field is a plain long, the result
      /// always has a value, 0 when unset.
      /// </summary>
      public virtual long? GetParentElementStereoTypeId()
      {
         return _parentElementStereoType;
      }

      public virtual long? GetChildElementStereoTypeId()
      {
         return _childElementStereoType;
      }
      #endregion

      #region Non-lazy getters / invokes

      /// <summary>
      /// Resolves the parent at ContextRevisionPointId and passes the given cache along to
      /// RevisionQueryService.
      /// </summary>
      public virtual IStereoTypeRevision GetParentElementStereoType(Contracts.IEntityRevisionCache entityRevisionCache)
      {
         return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session,
                     "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId",
                     _parentElementStereoType, ContextRevisionPointId, entityRevisionCache);
      }

      /// <summary>
      /// Resolves the child at ContextRevisionPointId and passes the given cache along to
      /// RevisionQueryService.
      /// </summary>
      public virtual IStereoTypeRevision GetChildElementStereoType(Contracts.IEntityRevisionCache entityRevisionCache)
      {
         return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session,
                     "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId",
                     _childElementStereoType, ContextRevisionPointId, entityRevisionCache);
      }

      #endregion

   }
}
