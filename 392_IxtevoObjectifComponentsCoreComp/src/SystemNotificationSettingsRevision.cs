/*
 * Exposes one stored revision of a notification-settings element as read-only typed properties,
 * backed by the session and revision object handed to the constructor. Each setting getter
 * searches the revision's DomainElementProperties by exact name and returns the first match's
 * typed value, or a default when the entry or its value is missing. The DatabaseUser and
 * ProjectGroup getters both start from the revision's Parent. Each returns that parent directly
 * when it already has the requested revision type, otherwise it queries the entity service with
 * the parent's Id and ContextRevisionPointId.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions
{
	/// <summary>
	/// Wrapper providing access to specific revision of the <see cref="SystemNotificationSettings"/>.
	/// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(SystemNotificationSettings))]
	public class SystemNotificationSettingsRevision : AbstractDomainEntityWrapperRevision
    {
        #region Properties

        /// <summary>
        /// RiaSession.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets the instance that this wrapper represents at some point in time.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

		/// <summary>
		/// Gets the Id of this instance in persistent storage.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id
		{
			// Falls back to 0 when Instance is null, although the constructor already rejects a
			// null instance.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		/// <summary>
		/// Gets the Version of this instance in persistent storage. The
		/// version is a numeric value that is increased by one each time
		/// the instance hosted by this wrapper changes.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version
		{
			// Same null fallback as Id, so a wrapper without an instance reports version 0.
			get { return Instance == null ? 0 : Instance.Version; }
		}

        /// <summary>
        /// Gets RiaEntity instance.
        /// </summary>
        public override object GetInstance()
        {
            // Hands out the wrapped revision object itself, untyped, for callers working through
            // the abstract base.
            return Instance;
        }

		/// <summary>
		/// Gets the name of the instance that this wrapper represents.
		/// </summary>
		[DomainElementInstanceProperty]
		public String Name
		{
			get
			{
				// Unlike Id and Version, there is no null check here; this relies on the
				// constructor having rejected a null instance.
				return Instance.Name;
			}
		}

		/// <summary>
		/// Gets the stereo type of this instance.
		/// </summary>
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get
			{
				return Instance.StereoType;
			}
		}

		/// <summary>
		/// Gets all properties of the instance this wrapper represents.
		/// </summary>
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}

        #endregion Properties

        #region Constructors

        /// <summary>
		/// Creates a new instance of <see cref="SystemNotificationSettingsRevision"/>.
		/// </summary>
		public SystemNotificationSettingsRevision(RiaSession session, IDomainElementRevision instance)
		{
			// Both arguments are required; every property getter below dereferences Instance, and
			// the association getters pass RiaSession to the entity service.
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			// The setters are private, so session and instance stay fixed for the wrapper's
			// lifetime.
			RiaSession = session;
			Instance = instance;
		}
		#endregion Constructors

		#region DomainElement Properties
		[DomainElementProperty]
		public long GenerateSummaryInterval
		{
			get
			{
				// Starts from 0, so a missing entry and an entry whose long value is null both
				// read as 0.
				var value = default(long);

				// Lookup uses ordinal, case-sensitive string equality; if several entries share
				// this name, the first in enumeration order wins.
				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GenerateSummaryInterval");

				if (element != null)
				{
					// Example: an entry with ValueAsLong 30 yields 30; an entry with a null
					// ValueAsLong leaves the result at 0.
					if (element.ValueAsLong != null)
					{
						value = element.ValueAsLong.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public DateTime? LastGeneratedSummary
		{
			get
			{
				// The nullable default keeps "never generated" distinguishable: with no entry or a
				// null date, the getter returns null, not DateTime.MinValue.
				var value = default(DateTime?);

				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LastGeneratedSummary");

				if (element != null)
				{
					if (element.ValueAsDateTime != null)
					{
						value = element.ValueAsDateTime.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public bool GenerateLinkAttachmentsForSharedElements
		{
			get
			{
				// A missing entry and a null ValueAsBool both give false, so false cannot tell
				// "explicitly off" apart from "not stored".
				var value = default(bool);

				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GenerateLinkAttachmentsForSharedElements");

				if (element != null)
				{
					if (element.ValueAsBool != null)
					{
						value = element.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public bool GenerateHyperlinksForSharedElements
		{
			get
			{
				var value = default(bool);

				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GenerateHyperlinksForSharedElements");

				if (element != null)
				{
					if (element.ValueAsBool != null)
					{
						value = element.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public bool GenerateReplyLinksToEditors
		{
			get
			{
				var value = default(bool);

				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GenerateReplyLinksToEditors");

				if (element != null)
				{
					if (element.ValueAsBool != null)
					{
						value = element.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public bool SendNotificationsImmediatelyByMail
		{
			get
			{
				var value = default(bool);

				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendNotificationsImmediatelyByMail");

				if (element != null)
				{
					if (element.ValueAsBool != null)
					{
						value = element.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public bool GenerateOnlyUnreadNotificationsIntoSummary
		{
			get
			{
				var value = default(bool);

				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GenerateOnlyUnreadNotificationsIntoSummary");

				if (element != null)
				{
					if (element.ValueAsBool != null)
					{
						value = element.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public string DashBoardItemUuids
		{
			get
			{
				// Starts from an empty string rather than null, so callers get "" when the entry
				// or its string value is absent.
				var value = "";

				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DashBoardItemUuids");

				// Both conditions are checked in one expression; the short-circuit keeps
				// ValueAsString from being read on a null element.
				if (element != null && element.ValueAsString != null)
				{
					value = element.ValueAsString;
				}
				return value;
			}
		}

		/// <summary>
		/// Databaseuser association for the revision. Returns the parent when it already is a revision, otherwise queries the associated entity revision.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual DatabaseUserRevision DatabaseUser
		{
			get
			{
				// The null-conditional guards against a missing instance, and a revision without a
				// parent yields null.
				IElementRevision assocRevision = Instance?.Parent;
				if (assocRevision == null)
				{
					return null;
				}

				// When the parent is already this revision type, it is returned as is and no
				// service query is made.
				DatabaseUserRevision revisionToRemote = assocRevision as DatabaseUserRevision;
				if (revisionToRemote != null)
				{
					return revisionToRemote;
				}

				// Otherwise the user revision is fetched by the parent's Id at the parent's
				// revision point, so the result matches the same point in time as the parent.
				return EntityService.QueryEntity<DatabaseUserRevision>(RiaSession, assocRevision.Id, assocRevision.ContextRevisionPointId);
			}
		}

		[DomainElementProperty]
		public bool SendSummaryOnlyWithExistingSystemNotification
		{
			get
			{
				var value = default(bool);

				// Same lookup pattern as the other flags: the first entry with this exact name
				// decides, and missing or null gives false.
				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendSummaryOnlyWithExistingSystemNotification");

				if (element != null)
				{
					if (element.ValueAsBool != null)
					{
						value = element.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public bool SendOnMondays
		{
			get
			{
				var value = default(bool);

				// The seven weekday flags are read independently, so any combination of days,
				// including none, can come back true.
				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnMondays");

				if (element != null)
				{
					if (element.ValueAsBool != null)
					{
						value = element.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public bool SendOnTuesdays
		{
			get
			{
				var value = default(bool);

				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnTuesdays");

				if (element != null)
				{
					if (element.ValueAsBool != null)
					{
						value = element.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public bool SendOnWednesdays
		{
			get
			{
				var value = default(bool);

				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnWednesdays");

				if (element != null)
				{
					if (element.ValueAsBool != null)
					{
						value = element.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public bool SendOnThursdays
		{
			get
			{
				var value = default(bool);

				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnThursdays");

				if (element != null)
				{
					if (element.ValueAsBool != null)
					{
						value = element.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public bool SendOnFridays
		{
			get
			{
				var value = default(bool);

				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnFridays");

				if (element != null)
				{
					if (element.ValueAsBool != null)
					{
						value = element.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public bool SendOnSaturdays
		{
			get
			{
				var value = default(bool);

				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnSaturdays");

				if (element != null)
				{
					if (element.ValueAsBool != null)
					{
						value = element.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public bool SendOnSundays
		{
			get
			{
				var value = default(bool);

				// An absent Sunday entry reads as false, just like the other weekdays.
				IDomainElementPropertyRevision element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnSundays");

				if (element != null)
				{
					if (element.ValueAsBool != null)
					{
						value = element.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		/// <summary>
		/// Projectgroup association for the revision. Returns the parent when it already is a revision, otherwise queries the associated entity revision.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual ProjectGroupRevision ProjectGroup
		{
			get
			{
				// Reads the same Parent as DatabaseUser. The cast below succeeds only when that
				// parent is a ProjectGroupRevision; otherwise the service is queried.
				IElementRevision assocRevision = Instance?.Parent;
				if (assocRevision == null)
				{
					return null;
				}

				ProjectGroupRevision revisionToRemote = assocRevision as ProjectGroupRevision;
				if (revisionToRemote != null)
				{
					return revisionToRemote;
				}

				// Queries by the parent's Id and ContextRevisionPointId; the result for an Id that
				// belongs to another element type depends on EntityService.QueryEntity.
				return EntityService.QueryEntity<ProjectGroupRevision>(RiaSession, assocRevision.Id, assocRevision.ContextRevisionPointId);
			}
		}

		#endregion DomainElement Properties

	}
}
