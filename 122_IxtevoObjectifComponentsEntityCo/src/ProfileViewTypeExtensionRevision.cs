namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
   using System;
   using Ixtevo.RiaFramework.RiaEntityAttributes;
   using Ixtevo.RiaFramework.RiaServices;
   using NHibernate.Classic;
   using Ixtevo.RiaFramework.RiaServicesNHibernate;
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
   using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
   using System.Linq.Expressions;
   using System.Linq;
   /// <summary>
   /// This class is the revisioned entity for <see cref="ProfileViewTypeExtension"/>. 
   /// It reflects its state at a certain revision point and has all its properties left static and read-only.
   /// This class mimics the properties of its original entity as well as its relations ("revision relations")
   /// to other revisions. Relations to other entities are navigable to. Queries can done uncontrained by a
   /// revision period and and the relations.
   /// </summary>
   [RevisionedEntityType(typeof(ProfileViewTypeExtension))]
   public class ProfileViewTypeExtensionRevision : ILifecycle, IRevision
   {
      private long _id;
      private long _version;
      private long _entityVersion;
      private EntityRevisionKind _revisionKind;
      private long _profileViewTypeExtensionId;
      private Guid _uuid;
      private Guid _cuid;
      private bool _deletedRevisionStub;
      private Guid _ouid;
      private bool _stub;
      private long _profileViewTypeExtensionRevisionPointId;
      private Guid _extensionUuid;

      /// <summary>
      /// This holds the related component Id used by the inverse relation lookups below.
      /// </summary>
      protected long _profileComponent;

      // Hibernate
      protected NHibernate.ISession _session;

      public virtual long Id
      {
         get { return _id; }
      }
      /// <summary>
      /// Use this constructor for proxying or loading purposes only.
      /// </summary>
      public ProfileViewTypeExtensionRevision() { }

      public virtual long Version
      {
         get { return _version; }
      }
      public virtual long EntityVersion
      {
         get { return _entityVersion; }
      }
      public virtual EntityRevisionKind RevisionKind
      {
         get { return _revisionKind; }
      }
      public virtual long ProfileViewTypeExtensionId
      {
         get { return _profileViewTypeExtensionId; }
      }
      /// <summary>
      /// This is the only writable revision state. It sets which revision point relation navigation
      /// reads from and starts out equal to this revision's own point after load.
      /// </summary>
      public virtual long ContextRevisionPointId { get; set; } 
      /// <summary>
      /// For IRevision this is the Id of the live entity this revision snapshots.
      /// </summary>
      public virtual long OriginalId
      {
         get { return ProfileViewTypeExtensionId; }
      }
      // This attribute is used when an deletionrevision is loaded as an exported revision from another location (database),
      // and thereby does not know the corresponding entity changedeleted date, thus a stub is inserted in its place.
      public virtual bool DeletedRevisionStub
      {
         get { return _deletedRevisionStub; }
         set { _deletedRevisionStub = value; }
      }
      public virtual Guid Cuid
      {
         get { return _cuid; }
      }
      public virtual Guid Uuid
      {
         get { return _uuid; }
      }
      public virtual long ProfileViewTypeExtensionRevisionPointId
      {
         get { return _profileViewTypeExtensionRevisionPointId; }
      }
      public virtual bool Stub
      {
         get { return _stub; }
      }
      public virtual Guid Ouid
      {
         get { return _ouid; }
      }
      public virtual Guid ExtensionUuid
      {
         get { return _extensionUuid; }
      }
      /// <summary>
      /// The revision point at which this snapshot was taken; it also serves as the IRevision
      /// revision point.
      /// </summary>
      public virtual long RevisionPointId
      {
         get { return ProfileViewTypeExtensionRevisionPointId; }
      }

      #region Implemented navigable revision relations

      /// <summary>
      /// This resolves the related component revision with the context revision point, so its
      /// result changes whenever ContextRevisionPointId is set.
      /// </summary>
      public virtual ProfileComponentRevision ProfileComponent
      {
         get { return RevisionQueryService.GetInverseRelationshipRevision<ProfileComponentRevision>(this._session, "ProfileComponentRevision", "ProfileComponentRevision", "ProfileComponentId", "ProfileComponentRevisionPointId", _profileComponent, ContextRevisionPointId); }
      }

      #endregion

      #region Overrides of Object

      /// <summary>
      /// Equality compares only Id, so two instances loaded in different sessions with the same Id
      /// are equal, and two unsaved instances with Id zero are equal as well.
      /// </summary>
      public override bool Equals(object obj)
      {
         ProfileViewTypeExtensionRevision revision = obj as ProfileViewTypeExtensionRevision;
         // We expect a Revision to be the same, if their Ids and RevisionHierarchys are the same.
         // In the current implementation we do not account for the RevisionHierarchy
         return (null != (object)revision) && (Id == revision.Id);
      }

      /// <summary>
      /// The object casts avoid calling this operator recursively; two nulls are equal, and null
      /// never equals a non-null revision.
      /// </summary>
      public static bool operator ==(ProfileViewTypeExtensionRevision item1, ProfileViewTypeExtensionRevision item2)
      {
         if ((object)item1 != null)
            return item1.Equals(item2);

         return (object)item2 == null;
      }

      public static bool operator !=(ProfileViewTypeExtensionRevision item1, ProfileViewTypeExtensionRevision item2)
      {
         return !(item1 == item2);
      }

      /// <summary>
      /// The hash depends only on the type name and Id, which keeps it consistent with Equals. For
      /// example, Id 42 hashes the type name followed by "|42".
      /// </summary>
      public override int GetHashCode()
      {
         // Using hashcoding recipe from: http://msdn.microsoft.com/en-us/library/system.object.gethashcode.aspx
         // The recipe works as long as Equal() is implemented similarly.
         string stringToBeHashed = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProfileViewTypeExtensionRevision" + "|" +
            Id.ToString();
         return stringToBeHashed.GetHashCode();
      }

      #endregion

      #region Implementation of ILifecycle

      /// <summary>
      /// NHibernate calls this after loading, so every loaded revision keeps the loading session
      /// for its relation lookups and starts with its own revision point as the navigation context.
      /// </summary>
      void ILifecycle.OnLoad(NHibernate.ISession s, object id)
      {
         if (_session != s)
            _session = s;
         // Set the context to the revision point.
         ContextRevisionPointId = _profileViewTypeExtensionRevisionPointId;
      }

      /// <summary>
      /// A save passes only when the session is a RiaSession whose mode has the SaveRevision flag;
      /// any other session, including a plain NHibernate session, is vetoed.
      /// </summary>
      LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
      {
         //Revision saving is controlled by DAEs. This handler just stop the usual SaveRevisionCommand
         RiaSession session;
         if (s.TryGetRiaSession(out session) && session.Mode.HasFlag(RiaSessionMode.AllowRevisionAdd))
            return LifecycleVeto.NoVeto;
         return LifecycleVeto.Veto; //veto save

      }

      /// <summary>
      /// Updates pass only when the RiaSession mode has the UpdateRevision flag, which keeps loaded
      /// snapshots unchanged in the database during ordinary flushes.
      /// </summary>
      LifecycleVeto ILifecycle.OnUpdate(NHibernate.ISession s)
      {
         //Revision saving is controlled by DAEs. This handler just stop the usual SaveRevisionCommand
         RiaSession session;
         if (s.TryGetRiaSession(out session) && session.Mode.HasFlag(RiaSessionMode.AllowRevisionUpdate))
            return LifecycleVeto.NoVeto;
         return LifecycleVeto.Veto; //veto update
      }

      /// <summary>
      /// Deletes pass only when the RiaSession mode has the DeleteRevision flag; otherwise the row
      /// stays.
      /// </summary>
      LifecycleVeto ILifecycle.OnDelete(NHibernate.ISession s)
      {
         //Revision saving is controlled by DAEs. This handler just stop the usual SaveRevisionCommand
         RiaSession session;
         if (s.TryGetRiaSession(out session) && session.Mode.HasFlag(RiaSessionMode.AllowRevisionDelete))
            return LifecycleVeto.NoVeto;
         return LifecycleVeto.Veto; //veto delete

      }
      #endregion ILifecycle-region

      #region Implementation of custom ID's and Revision blocks

      #region Implemented custom ID's and Revision blocks

      /// <summary>
      /// This uses the given revision point in place of ContextRevisionPointId, so the relation can
      /// be read at another point without changing this instance.
      /// </summary>
      public virtual ProfileComponentRevision GetProfileComponent(long contextRevisionPointId)
      {
         return RevisionQueryService.GetInverseRelationshipRevision<ProfileComponentRevision>(this._session, "ProfileComponentRevision", "ProfileComponentRevision", "ProfileComponentId", "ProfileComponentRevisionPointId", _profileComponent, contextRevisionPointId);
      }

      /// <summary>
      /// The stored value is never null, so this returns zero rather than null when no component
      /// was loaded.
      /// </summary>
      public virtual long? GetProfileComponentId()
      {
         return _profileComponent;
      }

      /// <summary>
      /// This is the same lookup at ContextRevisionPointId, with the cache passed on to the query
      /// service.
      /// </summary>
      public virtual ProfileComponentRevision GetProfileComponent(IEntityRevisionCache entityRevisionCache)
      {
         return RevisionQueryService.GetInverseRelationshipRevision<ProfileComponentRevision>(this._session, "ProfileComponentRevision", "ProfileComponentRevision", "ProfileComponentId", "ProfileComponentRevisionPointId", _profileComponent, ContextRevisionPointId, entityRevisionCache);
      }

      #endregion
      #endregion

   }
}
