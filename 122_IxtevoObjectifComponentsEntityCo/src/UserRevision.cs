/*
 * Exposes one user's state as recorded at a revision point: read-only scalar values, plus related
 * revisions that are fetched through RevisionQueryService each time they are asked for. Each
 * relationship comes in up to three forms. A property is evaluated at the instance's
 * ContextRevisionPointId, a Get method takes an explicit revision point, and a Get overload takes
 * an IEntityRevisionCache that is passed on together with ContextRevisionPointId. Owned lists are
 * keyed by _userId, while the parent organization, database user and geographical region are
 * looked up from the _owner, _databaseUser and _geographicalRegion keys. Results built from
 * mapping relationships drop Delete revisions and stamp the context point onto each returned item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
   /// <summary>
   /// The RevisionedEntityType attribute ties this revision class to the User entity type, and the
   /// class takes part in the revision model through IElementRevision.
   /// </summary>
   [RevisionedEntityType(typeof (User))]
   public class UserRevision : IElementRevision
   {
      /// <summary>
      /// Identifies the revision point of this snapshot itself; none of the relationship lookups
      /// below use it, since they all read at ContextRevisionPointId or at a caller-supplied point.
      /// </summary>
      private long _userRevisionPointId;

      public virtual long UserRevisionPointId
      {
         get { return _userRevisionPointId; }
      }

      /// <summary>
      /// Owner key for every owned-list query in this class: calendars, working days, hourly rates,
      /// setting groups, view groups, profile relationships and cost center entries are all looked
      /// up by this id.
      /// </summary>
      private long _userId;

      public virtual long UserId
      {
         get { return _userId; }
      }

      /// <summary>
      /// Exposed exactly as stored; this class neither transforms nor checks the value.
      /// </summary>
      private string _password;

      public virtual string Password
      {
         get { return _password; }
      }

      /// <summary>
      /// Held as a long rather than a bool; its values are passed through without interpretation
      /// here.
      /// </summary>
      private long _lockedOut;
   
      public virtual long LockedOut
      {
         get { return _lockedOut; }
      }
   
      /// <summary>
      /// Raw numeric value; nothing in this class decodes it.
      /// </summary>
      private long _userType;

      public virtual long UserType
      {
         get { return _userType; }
      }

      /// <summary>
      /// Raw numeric value; nothing in this class splits it into individual rights.
      /// </summary>
      private long _rights;

      public virtual long Rights
      {
         get { return _rights; }
      }

      /// <summary>
      /// Kept as a string; this class does no date parsing, so callers must parse it themselves if
      /// they need a time.
      /// </summary>
      private string _lastLogin;

      public virtual string LastLogin
      {
         get { return _lastLogin; }
      }

      private bool _isDisabled;

      public virtual bool IsDisabled
      {
         get { return _isDisabled; }
      }

      /// <summary>
      /// Same calendar lookup as the Calendars property, but read at the caller's revision point
      /// instead of ContextRevisionPointId. The type name is passed twice, followed by the id and
      /// revision-point names, then "User" as the member that links each calendar to its owning
      /// user, and finally the owner key and the point.
      /// </summary>
      public virtual ReadOnlyCollection<CalendarRevision> GetCalendars(long contextRevisionPointId)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CalendarRevision>(
            _session,
            "CalendarRevision",
            "CalendarRevision",
            "CalendarId",
            "User",
            "CalendarRevisionPointId",
            _userId,
            contextRevisionPointId);
      }

      /// <summary>
      /// Read-only through its property; this class has no logic that combines it with Rights or
      /// UserType.
      /// </summary>
      private bool _isAdministrator;

      public virtual bool IsAdministrator
      {
         get { return _isAdministrator; }
      }

      /// <summary>
      /// Returned unchanged; this class does no path normalisation.
      /// </summary>
      private string _defaultRootPath;

      public virtual string DefaultRootPath
      {
         get { return _defaultRootPath; }
      }

      /// <summary>
      /// Reads at the ContextRevisionPointId current at the moment of access, and the list is not
      /// stored, so a later read after that point changes can return different working days.
      /// </summary>
      public virtual ReadOnlyCollection<WorkingDayRevision> WorkingDays
      {
         get
         {
            // The argument order matches every other owned-list call in this class: type names, id
            // name, owner member, revision-point name, owner key, point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<WorkingDayRevision>(
               _session,
               "WorkingDayRevision",
               "WorkingDayRevision",
               "WorkingDayId",
               "User",
               "WorkingDayRevisionPointId",
               _userId,
               ContextRevisionPointId);
         }
      }

      /// <summary>
      /// Explicit-point variant of WorkingDays, for reading the same user's working days at another
      /// revision point without touching the instance's context.
      /// </summary>
      public virtual ReadOnlyCollection<WorkingDayRevision> GetWorkingDays(long contextRevisionPointId)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<WorkingDayRevision>(
            _session,
            "WorkingDayRevision",
            "WorkingDayRevision",
            "WorkingDayId",
            "User",
            "WorkingDayRevisionPointId",
            _userId,
            contextRevisionPointId);
      }

      /// <summary>
      /// The Subsets attribute ties this single-valued property to the "Owner" member named on
      /// IElementRevision. The lookup starts from this user's _owner key and follows it to the
      /// organization, which is the reverse of the owned-list queries that start from _userId.
      /// </summary>
      [Subsets(typeof(IElementRevision), "Owner")]
      public virtual OrganizationRevision ParentOrganization
      {
         get
         {
            // Uses the inverse mapping lookup, which takes fewer name arguments than the
            // owned-list calls: a type name, id name and revision-point name, then the key and the
            // point.
            return RevisionQueryService.GetInverseMappingRelationshipRevision<OrganizationRevision>(_session,
                                                                                               "OrganizationRevision",
                                                                                               "OrganizationId",
                                                                                               "OrganizationRevisionPointId",
                                                                                               _owner,
                                                                                               ContextRevisionPointId);
         }
      }

      /// <summary>
      /// Property form of GetCalendars, read at ContextRevisionPointId; keep its arguments in step
      /// with both Get overloads so that all three forms return the same set.
      /// </summary>
      public virtual ReadOnlyCollection<CalendarRevision> Calendars
      {
         get
         {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CalendarRevision>(
               _session,
               "CalendarRevision",
               "CalendarRevision",
               "CalendarId",
               "User",
               "CalendarRevisionPointId",
               _userId,
               ContextRevisionPointId);
         }
      }

      /// <summary>
      /// Explicit-point variant of ParentOrganization; there is no cache overload for this
      /// relationship.
      /// </summary>
      public virtual OrganizationRevision GetParentOrganization(long contextRevisionPointId)
      {
         return RevisionQueryService.GetInverseMappingRelationshipRevision<OrganizationRevision>(_session,
                                                                                               "OrganizationRevision",
                                                                                               "OrganizationId",
                                                                                               "OrganizationRevisionPointId",
                                                                                               _owner,
                                                                                               contextRevisionPointId);
      }

      /// <summary>
      /// The first name argument here is "IElementRevision" rather than the revision type name that
      /// most other owned lists pass. ProjectUsers and the DatabaseUser lookups follow the same
      /// pattern, so keep all overloads of a relationship consistent when editing.
      /// </summary>
      public virtual ReadOnlyCollection<ResourcePoolUserRevision> ResourcePoolUsers
      {
         get
         {
            // Keyed by _userId through the "User" member, like calendars and working days.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ResourcePoolUserRevision>(
               _session,
               "IElementRevision",
               "ResourcePoolUserRevision",
               "ResourcePoolUserId",
               "User",
               "ResourcePoolUserRevisionPointId",
               _userId,
               ContextRevisionPointId);
         }
      }

      /// <summary>
      /// Same shape as ResourcePoolUsers, with project-user names in place of resource-pool names;
      /// read at ContextRevisionPointId.
      /// </summary>
      public virtual ReadOnlyCollection<ProjectUserRevision> ProjectUsers
      {
         get
         {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectUserRevision>(
               _session,
               "IElementRevision",
               "ProjectUserRevision",
               "ProjectUserId",
               "User",
               "ProjectUserRevisionPointId",
               _userId,
               ContextRevisionPointId);
         }
      }

      /// <summary>
      /// Explicit-point variant of ResourcePoolUsers, passing the caller's point in place of
      /// ContextRevisionPointId.
      /// </summary>
      public virtual ReadOnlyCollection<ResourcePoolUserRevision> GetResourcePoolUsers(long contextRevisionPointId)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ResourcePoolUserRevision>(
            _session,
            "IElementRevision",
            "ResourcePoolUserRevision",
            "ResourcePoolUserId",
            "User",
            "ResourcePoolUserRevisionPointId",
            _userId,
            contextRevisionPointId);
      }

      /// <summary>
      /// Unlike the owned lists above, view groups come from a mapping lookup keyed by this user's
      /// id through the "Owner" member, and the raw result is then filtered and stamped here.
      /// </summary>
      [Subsets(typeof (IElementRevision), "OwnedElements")]
      public virtual ReadOnlyCollection<ViewGroupRevision> ViewGroups
      {
         get
         {
            // The mapping query takes a type name, id name and revision-point name, then the
            // member name and the key; its result can still contain revisions of kind Delete,
            // which the loop below drops.
            var minResult = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ViewGroupRevision>(_session,
                                                                                                       "ViewGroupRevision",
                                                                                                       "ViewGroupId",
                                                                                                       "ViewGroupRevisionPointId",
                                                                                                       "Owner",
                                                                                                       _userId,
                                                                                                       ContextRevisionPointId);

            // A fresh list is built so the read-only wrapper returned below never exposes the
            // query's own result.
            IList<ViewGroupRevision> result = new List<ViewGroupRevision>();

            // Skips deleted revisions: if the query returns three view groups and one has kind
            // Delete, only the other two reach the result.
            foreach (ViewGroupRevision t in minResult.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
               // Each kept item is changed in place to carry this user's context point, so
               // anything that reads the item afterwards sees the same revision point as this
               // user.
               t.ContextRevisionPointId = ContextRevisionPointId;

               result.Add(t);
            }

            // The wrapper stops callers from adding or removing items, but the items themselves
            // stay mutable.
            return new ReadOnlyCollection<ViewGroupRevision>(result);
         }
      }

      public virtual ReadOnlyCollection<ProjectUserRevision> GetProjectUsers(long contextRevisionPointId)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectUserRevision>(
            _session,
            "IElementRevision",
            "ProjectUserRevision",
            "ProjectUserId",
            "User",
            "ProjectUserRevisionPointId",
            _userId,
            contextRevisionPointId);
      }

      /// <summary>
      /// Key of the linked database user, used by the DatabaseUser lookups below; it is a
      /// non-nullable long, unlike _geographicalRegion.
      /// </summary>
      protected long _databaseUser;

      /// <summary>
      /// Returns the key widened to long?; because the field cannot hold null, the result is never
      /// null and a zero key comes back as 0.
      /// </summary>
      public virtual long? GetDatabaseUserId()
      {
         return _databaseUser;
      }

      /// <summary>
      /// Explicit-point variant of ViewGroups. It drops Delete revisions the same way, but stamps
      /// each kept item with the caller's point instead of ContextRevisionPointId.
      /// </summary>
      public virtual ReadOnlyCollection<ViewGroupRevision> GetViewGroups(long contextRevisionPointId)
      {
          // The query and the stamp both use contextRevisionPointId, so the items and the lookup
          // stay on the same point.
          var minResult = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ViewGroupRevision>(_session,
                                                                                                       "ViewGroupRevision",
                                                                                                       "ViewGroupId",
                                                                                                       "ViewGroupRevisionPointId",
                                                                                                       "Owner",
                                                                                                       _userId,
                                                                                                       contextRevisionPointId);

          IList<ViewGroupRevision> result = new List<ViewGroupRevision>();

          foreach (ViewGroupRevision t in minResult.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
          {
              t.ContextRevisionPointId = contextRevisionPointId;

              result.Add(t);
          }

          return new ReadOnlyCollection<ViewGroupRevision>(result);
      }

      /// <summary>
      /// Single-valued lookup that starts from the _databaseUser key, read at
      /// ContextRevisionPointId; the result is not stored, so each access calls the query service
      /// again.
      /// </summary>
      public virtual DatabaseUserRevision DatabaseUser
      {
         get
         {
            // Takes two name arguments ahead of the id and revision-point names, unlike the
            // inverse mapping lookup used for ParentOrganization.
            return RevisionQueryService.GetInverseRelationshipRevision<DatabaseUserRevision>(_session,
                                                                                         "IElementRevision",
                                                                                         "DatabaseUserRevision",
                                                                                         "DatabaseUserId",
                                                                                         "DatabaseUserRevisionPointId",
                                                                                         _databaseUser,
                                                                                         ContextRevisionPointId);
         }
      }

      /// <summary>
      /// Hourly rates owned by this user through the "User" member, read at ContextRevisionPointId.
      /// </summary>
      public virtual ReadOnlyCollection<HourlyRateRevision> HourlyRates
      {
         get
         {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<HourlyRateRevision>(
               _session,
               "HourlyRateRevision",
               "HourlyRateRevision",
               "HourlyRateId",
               "User",
               "HourlyRateRevisionPointId",
               _userId,
               ContextRevisionPointId);
         }
      }

      /// <summary>
      /// Setting groups link to their user through "ParentAsUser" rather than "User", so that
      /// member name must stay in step across all three SettingGroups forms.
      /// </summary>
      public virtual ReadOnlyCollection<SettingGroupRevision> SettingGroups
      {
         get
         {
             return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<SettingGroupRevision>(_session,
                                                                                                    "SettingGroupRevision",
                                                                                                    "SettingGroupRevision",
                                                                                                    "SettingGroupId",
                                                                                                    "ParentAsUser",
                                                                                                    "SettingGroupRevisionPointId",
                                                                                                    _userId,
                                                                                                    ContextRevisionPointId);
         }
      }

      /// <summary>
      /// Nullable key of the linked geographical region, passed as-is to the region lookups; how a
      /// null key is resolved is left to RevisionQueryService.
      /// </summary>
      protected long? _geographicalRegion;

      /// <summary>
      /// Returns the stored key unchanged, including null.
      /// </summary>
      public virtual long? GetGeographicalRegionId()
      {
         return _geographicalRegion;
      }

      /// <summary>
      /// Explicit-point variant of HourlyRates.
      /// </summary>
      public virtual ReadOnlyCollection<HourlyRateRevision> GetHourlyRates(long contextRevisionPointId)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<HourlyRateRevision>(
            _session,
            "HourlyRateRevision",
            "HourlyRateRevision",
            "HourlyRateId",
            "User",
            "HourlyRateRevisionPointId",
            _userId,
            contextRevisionPointId);
      }

      /// <summary>
      /// Explicit-point variant of SettingGroups, still linked through "ParentAsUser".
      /// </summary>
      public virtual ReadOnlyCollection<SettingGroupRevision> GetSettingGroups(long contextRevisionPointId)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<SettingGroupRevision>(_session,
                                                                                                    "SettingGroupRevision",
                                                                                                    "SettingGroupRevision",
                                                                                                    "SettingGroupId",
                                                                                                    "ParentAsUser",
                                                                                                    "SettingGroupRevisionPointId",
                                                                                                    _userId,
                                                                                                    contextRevisionPointId);
      }

      /// <summary>
      /// Explicit-point variant of DatabaseUser, still keyed by _databaseUser.
      /// </summary>
      public virtual DatabaseUserRevision GetDatabaseUser(long contextRevisionPointId)
      {
         return RevisionQueryService.GetInverseRelationshipRevision<DatabaseUserRevision>(_session,
                                                                                         "IElementRevision",
                                                                                         "DatabaseUserRevision",
                                                                                         "DatabaseUserId",
                                                                                         "DatabaseUserRevisionPointId",
                                                                                         _databaseUser,
                                                                                         contextRevisionPointId);
      }

      /// <summary>
      /// Cache variant: it reads at ContextRevisionPointId and hands the cache to the query service
      /// as an extra final argument. No overload takes both an explicit point and a cache.
      /// </summary>
      public virtual ReadOnlyCollection<ResourcePoolUserRevision> GetResourcePoolUsers(IEntityRevisionCache entityRevisionCache)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ResourcePoolUserRevision>(
            _session,
            "IElementRevision",
            "ResourcePoolUserRevision",
            "ResourcePoolUserId",
            "User",
            "ResourcePoolUserRevisionPointId",
            _userId,
            ContextRevisionPointId,
            entityRevisionCache);
      }

      /// <summary>
      /// Cache variant of ProjectUsers, with the same "IElementRevision" first argument as the
      /// property and the explicit-point form.
      /// </summary>
      public virtual ReadOnlyCollection<ProjectUserRevision> GetProjectUsers(IEntityRevisionCache entityRevisionCache)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectUserRevision>(
            _session,
            "IElementRevision",
            "ProjectUserRevision",
            "ProjectUserId",
            "User",
            "ProjectUserRevisionPointId",
            _userId,
            ContextRevisionPointId,
            entityRevisionCache);
      }

      /// <summary>
      /// Owned relationship rows between view groups and this user, linked through "User". This
      /// differs from ViewGroups, which goes through a mapping lookup on "Owner" and filters out
      /// deletions.
      /// </summary>
      public virtual ReadOnlyCollection<ViewGroupUserRelationshipRevision> ViewGroupUserRelationships
      {
         get
         {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ViewGroupUserRelationshipRevision>(
               _session,
               "ViewGroupUserRelationshipRevision",
               "ViewGroupUserRelationshipRevision",
               "ViewGroupUserRelationshipId",
               "User",
               "ViewGroupUserRelationshipRevisionPointId",
               _userId,
               ContextRevisionPointId);
         }
      }

      /// <summary>
      /// Single-valued lookup from the nullable _geographicalRegion key, read at
      /// ContextRevisionPointId.
      /// </summary>
      public virtual GeographicalRegionRevision GeographicalRegion
      {
         get
         {
            return RevisionQueryService.GetInverseRelationshipRevision<GeographicalRegionRevision>(_session,
                                                                                               "GeographicalRegionRevision",
                                                                                               "GeographicalRegionRevision",
                                                                                               "GeographicalRegionId",
                                                                                               "GeographicalRegionRevisionPointId",
                                                                                               _geographicalRegion,
                                                                                               ContextRevisionPointId);
         }
      }

      /// <summary>
      /// Explicit-point variant of ViewGroupUserRelationships.
      /// </summary>
      public virtual ReadOnlyCollection<ViewGroupUserRelationshipRevision> GetViewGroupUserRelationships(long contextRevisionPointId)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ViewGroupUserRelationshipRevision>(
            _session,
            "ViewGroupUserRelationshipRevision",
            "ViewGroupUserRelationshipRevision",
            "ViewGroupUserRelationshipId",
            "User",
            "ViewGroupUserRelationshipRevisionPointId",
            _userId,
            contextRevisionPointId);
      }

      /// <summary>
      /// Cache variant of DatabaseUser; the cache is appended after ContextRevisionPointId.
      /// </summary>
      public virtual DatabaseUserRevision GetDatabaseUser(IEntityRevisionCache entityRevisionCache)
      {
         return RevisionQueryService.GetInverseRelationshipRevision<DatabaseUserRevision>(_session,
                                                                                         "IElementRevision",
                                                                                         "DatabaseUserRevision",
                                                                                         "DatabaseUserId",
                                                                                         "DatabaseUserRevisionPointId",
                                                                                         _databaseUser,
                                                                                         ContextRevisionPointId,
                                                                                         entityRevisionCache);
      }

      /// <summary>
      /// Explicit-point variant of GeographicalRegion, keyed by the same nullable field.
      /// </summary>
      public virtual GeographicalRegionRevision GetGeographicalRegion(long contextRevisionPointId)
      {
         return RevisionQueryService.GetInverseRelationshipRevision<GeographicalRegionRevision>(_session,
                                                                                               "GeographicalRegionRevision",
                                                                                               "GeographicalRegionRevision",
                                                                                               "GeographicalRegionId",
                                                                                               "GeographicalRegionRevisionPointId",
                                                                                               _geographicalRegion,
                                                                                               contextRevisionPointId);
      }

      /// <summary>
      /// Cache variant of GeographicalRegion, read at ContextRevisionPointId.
      /// </summary>
      public virtual GeographicalRegionRevision GetGeographicalRegion(IEntityRevisionCache entityRevisionCache)
      {
         return RevisionQueryService.GetInverseRelationshipRevision<GeographicalRegionRevision>(_session,
                                                                                               "GeographicalRegionRevision",
                                                                                               "GeographicalRegionRevision",
                                                                                               "GeographicalRegionId",
                                                                                               "GeographicalRegionRevisionPointId",
                                                                                               _geographicalRegion,
                                                                                               ContextRevisionPointId,
                                                                                               entityRevisionCache);
      }

      /// <summary>
      /// Profile relationships in which this user is the "Owner"; UserProfileRshps below uses the
      /// same type but matches on "ClientElement", so the two sets can differ for the same user.
      /// </summary>
      [Subsets(typeof(IElementRevision), "OwnedElements")]
      public virtual ReadOnlyCollection<UserProfileRshpRevision> ChildUserProfileRshps {
         get
         {
            // Mapping lookup keyed by _userId through "Owner", read at ContextRevisionPointId.
            var minResult = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UserProfileRshpRevision>(_session,
                                                                                                       "UserProfileRshpRevision",
                                                                                                       "UserProfileRshpId",
                                                                                                       "UserProfileRshpRevisionPointId",
                                                                                                       "Owner",
                                                                                                       _userId,
                                                                                                       ContextRevisionPointId);

            IList<UserProfileRshpRevision> result = new List<UserProfileRshpRevision>();

            // As with view groups, revisions of kind Delete are dropped; one Delete among four
            // results leaves three.
            foreach (UserProfileRshpRevision t in minResult.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
               // Stamps each kept item with this user's context point before it is returned.
               t.ContextRevisionPointId = ContextRevisionPointId;

               result.Add(t);
            }

            return new ReadOnlyCollection<UserProfileRshpRevision>(result);
         }
      }

      /// <summary>
      /// Cache variant of Calendars, read at ContextRevisionPointId with the cache passed last.
      /// </summary>
      public virtual ReadOnlyCollection<CalendarRevision> GetCalendars(IEntityRevisionCache entityRevisionCache)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CalendarRevision>(
            _session,
            "CalendarRevision",
            "CalendarRevision",
            "CalendarId",
            "User",
            "CalendarRevisionPointId",
            _userId,
            ContextRevisionPointId,
            entityRevisionCache);
      }

      /// <summary>
      /// Explicit-point variant of ChildUserProfileRshps: it filters out Delete revisions and
      /// stamps each kept item with the caller's point.
      /// </summary>
      public virtual ReadOnlyCollection<UserProfileRshpRevision> GetChildUserProfileRshps(long contextRevisionPointId)
      {
          var minResult = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UserProfileRshpRevision>(_session,
                                                                                                       "UserProfileRshpRevision",
                                                                                                       "UserProfileRshpId",
                                                                                                       "UserProfileRshpRevisionPointId",
                                                                                                       "Owner",
                                                                                                       _userId,
                                                                                                       contextRevisionPointId);

          IList<UserProfileRshpRevision> result = new List<UserProfileRshpRevision>();

          foreach (UserProfileRshpRevision t in minResult.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
          {
              t.ContextRevisionPointId = contextRevisionPointId;

              result.Add(t);
          }

          return new ReadOnlyCollection<UserProfileRshpRevision>(result);
      }

      /// <summary>
      /// Cache variant of WorkingDays.
      /// </summary>
      public virtual ReadOnlyCollection<WorkingDayRevision> GetWorkingDays(IEntityRevisionCache entityRevisionCache)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<WorkingDayRevision>(
            _session,
            "WorkingDayRevision",
            "WorkingDayRevision",
            "WorkingDayId",
            "User",
            "WorkingDayRevisionPointId",
            _userId,
            ContextRevisionPointId,
            entityRevisionCache);
      }

      /// <summary>
      /// Cache variant of SettingGroups, still linked through "ParentAsUser".
      /// </summary>
      public virtual ReadOnlyCollection<SettingGroupRevision> GetSettingGroups(IEntityRevisionCache entityRevisionCache)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<SettingGroupRevision>(_session,
                                                                                                    "SettingGroupRevision",
                                                                                                    "SettingGroupRevision",
                                                                                                    "SettingGroupId",
                                                                                                    "ParentAsUser",
                                                                                                    "SettingGroupRevisionPointId",
                                                                                                    _userId,
                                                                                                    ContextRevisionPointId,
                                                                                                    entityRevisionCache);
      }

      /// <summary>
      /// The Subsets attribute ties this property to the "Servers" member of IElementRevision;
      /// items are matched where this user is the "ClientElement", not the "Owner".
      /// </summary>
      [Subsets(typeof(IElementRevision), "Servers")]
      public virtual ReadOnlyCollection<UserProfileRshpRevision> UserProfileRshps {
         get
         {
            // Same mapping lookup as ChildUserProfileRshps, except that the member name is
            // "ClientElement".
            var minResult = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UserProfileRshpRevision>(_session,
                                                                                                       "UserProfileRshpRevision",
                                                                                                       "UserProfileRshpId",
                                                                                                       "UserProfileRshpRevisionPointId",
                                                                                                       "ClientElement",
                                                                                                       _userId,
                                                                                                       ContextRevisionPointId);

            IList<UserProfileRshpRevision> result = new List<UserProfileRshpRevision>();

            // Drops Delete revisions, so a relationship deleted at the context point does not
            // appear.
            foreach (UserProfileRshpRevision t in minResult.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
               // Stamps the kept items with ContextRevisionPointId, as the other filtered lists
               // do.
               t.ContextRevisionPointId = ContextRevisionPointId;

               result.Add(t);
            }

            return new ReadOnlyCollection<UserProfileRshpRevision>(result);
         }
      }

      /// <summary>
      /// Cache variant of ViewGroupUserRelationships.
      /// </summary>
      public virtual ReadOnlyCollection<ViewGroupUserRelationshipRevision> GetViewGroupUserRelationships(IEntityRevisionCache entityRevisionCache)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ViewGroupUserRelationshipRevision>(
            _session,
            "ViewGroupUserRelationshipRevision",
            "ViewGroupUserRelationshipRevision",
            "ViewGroupUserRelationshipId",
            "User",
            "ViewGroupUserRelationshipRevisionPointId",
            _userId,
            ContextRevisionPointId,
            entityRevisionCache);
      }

      /// <summary>
      /// Explicit-point variant of UserProfileRshps, matched on "ClientElement", with Delete
      /// revisions dropped and each kept item stamped with the caller's point.
      /// </summary>
      public virtual ReadOnlyCollection<UserProfileRshpRevision> GetUserProfileRshps(long contextRevisionPointId)
      {
          var minResult = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UserProfileRshpRevision>(_session,
                                                                                                       "UserProfileRshpRevision",
                                                                                                       "UserProfileRshpId",
                                                                                                       "UserProfileRshpRevisionPointId",
                                                                                                       "ClientElement",
                                                                                                       _userId,
                                                                                                       contextRevisionPointId);

          IList<UserProfileRshpRevision> result = new List<UserProfileRshpRevision>();

          foreach (UserProfileRshpRevision t in minResult.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
          {
              t.ContextRevisionPointId = contextRevisionPointId;

              result.Add(t);
          }

          return new ReadOnlyCollection<UserProfileRshpRevision>(result);
      }

      /// <summary>
      /// Cache variant of HourlyRates.
      /// </summary>
      public virtual ReadOnlyCollection<HourlyRateRevision> GetHourlyRates(IEntityRevisionCache entityRevisionCache)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<HourlyRateRevision>(
            _session,
            "HourlyRateRevision",
            "HourlyRateRevision",
            "HourlyRateId",
            "User",
            "HourlyRateRevisionPointId",
            _userId,
            ContextRevisionPointId,
            entityRevisionCache);
      }

      /// <summary>
      /// Enum value exposed read-only; this class does not combine it with
      /// OverrideExportImportRights.
      /// </summary>
      private ExportImportRights _exportImportRights;

      public virtual ExportImportRights ExportImportRights
      {
         get { return _exportImportRights; }
      }

      /// <summary>
      /// Flag exposed as stored; any effect it has on ExportImportRights is decided outside this
      /// class.
      /// </summary>
      private bool _overrideExportImportRights;

      public virtual bool OverrideExportImportRights
      {
         get { return _overrideExportImportRights; }
      }

      /// <summary>
      /// Cost center resources owned by this user through "User", read at ContextRevisionPointId.
      /// </summary>
      public virtual ReadOnlyCollection<CostCenterResourceRevision> CostCenterResources
      {
         get
         {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CostCenterResourceRevision>(
               _session,
               "CostCenterResourceRevision",
               "CostCenterResourceRevision",
               "CostCenterResourceId",
               "User",
               "CostCenterResourceRevisionPointId",
               _userId,
               ContextRevisionPointId);
         }
      }

      /// <summary>
      /// Explicit-point variant of CostCenterResources.
      /// </summary>
      public virtual ReadOnlyCollection<CostCenterResourceRevision> GetCostCenterResources(long contextRevisionPointId)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CostCenterResourceRevision>(
            _session,
            "CostCenterResourceRevision",
            "CostCenterResourceRevision",
            "CostCenterResourceId",
            "User",
            "CostCenterResourceRevisionPointId",
            _userId,
            contextRevisionPointId);
      }

      /// <summary>
      /// Cache variant of CostCenterResources, read at ContextRevisionPointId.
      /// </summary>
      public virtual ReadOnlyCollection<CostCenterResourceRevision> GetCostCenterResources(IEntityRevisionCache entityRevisionCache)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CostCenterResourceRevision>(
            _session,
            "CostCenterResourceRevision",
            "CostCenterResourceRevision",
            "CostCenterResourceId",
            "User",
            "CostCenterResourceRevisionPointId",
            _userId,
            ContextRevisionPointId,
            entityRevisionCache);
      }

      /// <summary>
      /// Cost center working times owned by this user through "User", read at
      /// ContextRevisionPointId.
      /// </summary>
      public virtual ReadOnlyCollection<CostCenterWorkingTimeRevision> CostCenterWorkingTimes
      {
         get
         {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CostCenterWorkingTimeRevision>(
               _session,
               "CostCenterWorkingTimeRevision",
               "CostCenterWorkingTimeRevision",
               "CostCenterWorkingTimeId",
               "User",
               "CostCenterWorkingTimeRevisionPointId",
               _userId,
               ContextRevisionPointId);
         }
      }

      /// <summary>
      /// Explicit-point variant of CostCenterWorkingTimes.
      /// </summary>
      public virtual ReadOnlyCollection<CostCenterWorkingTimeRevision> GetCostCenterWorkingTimes(long contextRevisionPointId)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CostCenterWorkingTimeRevision>(
            _session,
            "CostCenterWorkingTimeRevision",
            "CostCenterWorkingTimeRevision",
            "CostCenterWorkingTimeId",
            "User",
            "CostCenterWorkingTimeRevisionPointId",
            _userId,
            contextRevisionPointId);
      }

      /// <summary>
      /// Cache variant of CostCenterWorkingTimes; like every cache overload here, it uses
      /// ContextRevisionPointId rather than a caller-supplied point.
      /// </summary>
      public virtual ReadOnlyCollection<CostCenterWorkingTimeRevision> GetCostCenterWorkingTimes(IEntityRevisionCache entityRevisionCache)
      {
         return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CostCenterWorkingTimeRevision>(
            _session,
            "CostCenterWorkingTimeRevision",
            "CostCenterWorkingTimeRevision",
            "CostCenterWorkingTimeId",
            "User",
            "CostCenterWorkingTimeRevisionPointId",
            _userId,
            ContextRevisionPointId,
            entityRevisionCache);
      }
   }
}
