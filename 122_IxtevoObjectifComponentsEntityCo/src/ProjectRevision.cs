/*
 * Exposes one stored revision of a project as a read-only object: scalar settings come straight
 * from fields, and related revisions are fetched on demand through an NHibernate session. Each
 * relation has a property that queries at this instance's ContextRevisionPointId and a Get method
 * that takes an explicit revision point. Many relations also have a Get overload that takes an
 * IEntityRevisionCache and still uses ContextRevisionPointId. Owned ("mapping") relations drop
 * rows whose RevisionKind is Delete and stamp the revision point onto every child returned.
 * Activities and GetRootActivity build their own HQL to pick the latest revision per activity.
 * Nothing in the class writes its fields, and no getter caches a result, so every relation access
 * runs a fresh lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using ISession = NHibernate.ISession;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


	/// <summary>
	/// Ties this revision type to the Project entity it versions. Every public member is virtual
	/// and get-only. Callers can read a revision but cannot change its scalar values, and
	/// NHibernate can subclass the type for proxies. Relation getters read _session, _projectId,
	/// _owner and ContextRevisionPointId, so a usable instance needs those set before any relation
	/// is read.
	/// </summary>
	[RevisionedEntityType(typeof(Project))]
	public class ProjectRevision : IElementRevision
	{
		#region Fields Declared in EntityModel

		/// <summary>
		/// Holds this row's revision point. Activities and GetRootActivity compare revision points
		/// with &lt;= and &gt; against the context point, so a higher value means a later revision.
		/// </summary>
		private long _projectRevisionPointId;
		/// <summary>
		/// Key of the versioned project. Every relation lookup except ParentOrganization and
		/// GeographicalRegion passes this value as the owner id, so all of them resolve against the
		/// same project.
		/// </summary>
		private long _projectId;
		private string _currencyUnit;
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityCalculationMode _defaultActivityCalculationMode;
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityRestrictionKind _defaultActivityRestrictionType;
		private bool _setIgnoreChildrenForActivities;
		private string _processName;
		private bool _disableTimeManager;
		private System.DateTime _defaultWorkingDayStartTime;
		private System.DateTime _defaultWorkingDayEndTime;
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.SchedulingPrecision _schedulingPrecision;
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit _defaultWorkingTimeUnit;
		/// <summary>
		/// Stored as a plain long next to _defaultWorkingTimeUnit. The number has no meaning
		/// without that unit, and nothing in this class converts between the two.
		/// </summary>
		private long _defaultWorkingTimePerDay;
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectKind _projectKind;
		private bool _isDeleted;
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.SchedulingDirection _schedulingDirection;
		private string _shortName;
		private string _note;
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind _defaultActivitySchedulingKind;
		private string _projectWizardConfiguration;
		private string _mailboxConfiguration;
		private bool _isPublic;
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectStatusKind _projectStatus;
		private bool _showEventsInDynamicChangeStateCommands;
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.UploadFileSizeLimit _uploadFileSizeLimit;
		/// <summary>
		/// Nullable, unlike the enum-based limit beside it. A null here is passed straight through
		/// by MaxFileSize and is not replaced with a default.
		/// </summary>
		private double? _maxFileSize;
		private long? _sourceTemplateRevisionPointId;
		private Guid? _sourceTemplateUuid;
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.EarnedValueCalculationMode _earnedValueCalculationMode;
		private long? _planningRevisionPoint;
		/// <summary>
		/// Raw id of the linked geographical region. The GeographicalRegion getters resolve it into
		/// a revision object, while GetGeographicalRegionId returns the id without running a query.
		/// </summary>
		protected long? _geographicalRegion;
		private long? _customColor;
		/// <summary>
		/// Icon hands out this array reference itself, not a copy. A caller that writes into the
		/// returned array changes this in-memory revision's icon.
		/// </summary>
		private byte[] _icon;
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ParentActivityProgressCalculationKind _parentActivityProgressCalculation;
		private bool _checkInOfficeDocumentsOnDocumentClose;
		private string _defaultFontName;
		private double? _defaultFontSize;
		private bool _deleteProtectionDisabled;
		private bool? _gridPagingIsEnabled;
		private long? _gridPagingDefaultSize;
		private bool _isMigratedFromOtherSystem;
		/// <summary>
		/// Non-nullable, so an instance whose value was never assigned reports the default all-zero
		/// Guid rather than null.
		/// </summary>
		private Guid _migrationGuid;
		#endregion

		#region Properties Declared in EntityModel

		/// <summary>
		/// The scalar getters from here on only return their backing fields. They run no query and
		/// do not depend on ContextRevisionPointId.
		/// </summary>
		public virtual long ProjectRevisionPointId
		{
			get { return _projectRevisionPointId; }
		}

		public virtual long ProjectId
		{
			get { return _projectId; }
		}

		public virtual string CurrencyUnit
		{
			get { return _currencyUnit; }
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityCalculationMode DefaultActivityCalculationMode
		{
			get { return _defaultActivityCalculationMode; }
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityRestrictionKind DefaultActivityRestrictionType
		{
			get { return _defaultActivityRestrictionType; }
		}

		public virtual bool SetIgnoreChildrenForActivities
		{
			get { return _setIgnoreChildrenForActivities; }
		}

		public virtual string ProcessName
		{
			get { return _processName; }
		}

		public virtual bool DisableTimeManager
		{
			get { return _disableTimeManager; }
		}

		public virtual System.DateTime DefaultWorkingDayStartTime
		{
			get { return _defaultWorkingDayStartTime; }
		}

		public virtual System.DateTime DefaultWorkingDayEndTime
		{
			get { return _defaultWorkingDayEndTime; }
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.SchedulingPrecision SchedulingPrecision
		{
			get { return _schedulingPrecision; }
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit DefaultWorkingTimeUnit
		{
			get { return _defaultWorkingTimeUnit; }
		}

		/// <summary>
		/// Single-valued owned relation. It queries glossary revisions whose "Owner" column equals
		/// _projectId as of ContextRevisionPointId, and turns that list into one object or null.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual GlossaryRevision Glossary
		{
			get
			{
				// The string arguments name the revision entity, its id column, its revision-point
				// column and the column that points back to this project. Changing any of them
				// changes which rows are matched.
				var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<GlossaryRevision>(_session, "GlossaryRevision", "GlossaryId", "GlossaryRevisionPointId", "Owner", _projectId, ContextRevisionPointId);
				IList<GlossaryRevision> resultList = new List<GlossaryRevision>();
				// Revisions marked Delete are skipped here and not by the query. A glossary whose
				// latest revision at the context point is a deletion therefore yields null rather
				// than an older, live revision.
				foreach(GlossaryRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					// Each child gets this revision's context point, so relations read from the
					// child resolve at the same point in history as this project.
					rev.ContextRevisionPointId = ContextRevisionPointId;
					resultList.Add(rev);
				}
				// Only the first surviving revision is returned, and any further ones are ignored.
				// With no survivors, for example when every match is a Delete, the result is null.
				return resultList.Count > 0 ? resultList[0] : null;
			}
		}

		public virtual long DefaultWorkingTimePerDay
		{
			get { return _defaultWorkingTimePerDay; }
		}

		/// <summary>
		/// Same lookup as Glossary but at a caller-supplied point. The stamped children carry that
		/// point, while this instance's own ContextRevisionPointId is left unchanged.
		/// </summary>
		public virtual GlossaryRevision GetGlossary(long contextRevisionPointId)
		{
			var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<GlossaryRevision>(_session, "GlossaryRevision", "GlossaryId", "GlossaryRevisionPointId", "Owner", _projectId, contextRevisionPointId);
			IList<GlossaryRevision> resultList = new List<GlossaryRevision>();
			foreach(GlossaryRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				resultList.Add(rev);
			}
			return resultList.Count > 0 ? resultList[0] : null;
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectKind ProjectKind
		{
			get { return _projectKind; }
		}

		public virtual bool IsDeleted
		{
			get { return _isDeleted; }
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.SchedulingDirection SchedulingDirection
		{
			get { return _schedulingDirection; }
		}

		public virtual string ShortName
		{
			get { return _shortName; }
		}

		/// <summary>
		/// Tags the note text as RTF for consumers that read this attribute. The getter itself
		/// returns the stored string unchanged.
		/// </summary>
		[LargeTextFormat("RTF")]
		public virtual string Note
		{
			get { return _note; }
		}

		/// <summary>
		/// Lists every activity revision tied to this project through the "Project" column, as each
		/// activity stood at ContextRevisionPointId, leaving out activities whose latest revision
		/// there is a deletion.
		/// </summary>
		public virtual ReadOnlyCollection<ActivityRevision> Activities
		{
			get
			{
				// For each candidate row rev, the first subquery takes the highest revision point
				// of the same ActivityId that belongs to this project and is not after the context
				// point. The second subquery requires that no revision of that ActivityId exists
				// between rev and the context point. Example: activity 7 has revisions at points
				// 10, 20 and 30, and the context is 25. The maximum at or below 25 is 20, and no
				// revision of 7 lies in (20, 25], so the revision at point 20 is returned.
				string hqlQuery = "from ActivityRevision as rev " + Environment.NewLine;
				hqlQuery += "where rev.ActivityRevisionPointId in" + Environment.NewLine;
				hqlQuery += "    (" + Environment.NewLine;
				hqlQuery += "       select MAX(sub.ActivityRevisionPointId)" + Environment.NewLine;
				hqlQuery += "       from ActivityRevision as sub" + Environment.NewLine;
				// Only the first subquery filters on Project. The count subquery matches any
				// revision of the same ActivityId. If the activity's newer revision, still at or
				// below the context point, names another project, the older row here is excluded
				// as well.
				hqlQuery += "       where sub.Project = :keyAttribute and" + Environment.NewLine;
				hqlQuery += "             sub.ActivityRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
				hqlQuery += "             sub.ActivityId = rev.ActivityId" + Environment.NewLine;
				hqlQuery += "       group by sub.ActivityId" + Environment.NewLine;
				hqlQuery += "    ) and" + Environment.NewLine;
				hqlQuery += "    (" + Environment.NewLine;
				// Counting later revisions rejects a row that is the newest for this project but
				// not the newest overall for its ActivityId at the context point.
				hqlQuery += "       select count(*)" + Environment.NewLine;
				hqlQuery += "       from ActivityRevision as futureRev" + Environment.NewLine;
				hqlQuery += "       where futureRev.ActivityRevisionPointId > rev.ActivityRevisionPointId and" + Environment.NewLine;
				hqlQuery += "             futureRev.ActivityRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
				hqlQuery += "             futureRev.ActivityId = rev.ActivityId" + Environment.NewLine;
				hqlQuery += "    ) = 0";

				// Both placeholders are bound by name. :revisionAttribute appears in both
				// subqueries, so one context point governs the whole query.
				NHibernate.IQuery query = _session.CreateQuery(hqlQuery).SetParameter("keyAttribute", _projectId).SetParameter("revisionAttribute", ContextRevisionPointId);
				IList<ActivityRevision> resultList = new List<ActivityRevision>();
				// Deletion is filtered after the query runs. An activity whose newest revision is
				// a Delete is dropped rather than replaced by an earlier live revision.
				foreach(ActivityRevision rev in query.List<ActivityRevision>().Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = ContextRevisionPointId;
					resultList.Add(rev);
				}
				// The collection wraps the freshly built list, which nothing else holds, so
				// callers cannot add or remove items.
				return new ReadOnlyCollection<ActivityRevision>(resultList);
			}
		}

		/// <summary>
		/// Non-owned relation matched on the profile's "Project" column. The service's result is
		/// returned as is, with no Delete filter and no stamping of ContextRevisionPointId in this
		/// class.
		/// </summary>
		public virtual ReadOnlyCollection<ProfileRevision> Profiles
		{
			get
			{
				// The second argument, "IElementRevision", differs from the profile type named
				// next to it. Compare ContextStereoTypes, where both names are the same interface.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileRevision>(_session, "IElementRevision", "ProfileRevision", "ProfileId", "Project", "ProfileRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Explicit-point variant of Profiles with identical arguments apart from the revision
		/// point.
		/// </summary>
		public virtual ReadOnlyCollection<ProfileRevision> GetProfiles(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileRevision>(_session, "IElementRevision", "ProfileRevision", "ProfileId", "Project", "ProfileRevisionPointId", _projectId, contextRevisionPointId);
		}

		/// <summary>
		/// Matches stereotype revisions through their "ParentAsProject" column instead of
		/// "Project", using the interface type IStereoTypeRevision as both names.
		/// </summary>
		public virtual ReadOnlyCollection<IStereoTypeRevision> ContextStereoTypes
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "ParentAsProject", "IStereoTypeRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same lookup as ContextStereoTypes at a caller-chosen point.
		/// </summary>
		public virtual ReadOnlyCollection<IStereoTypeRevision> GetContextStereoTypes(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "ParentAsProject", "IStereoTypeRevisionPointId", _projectId, contextRevisionPointId);
		}

		/// <summary>
		/// Owned collection variant of the Glossary pattern. Every non-deleted project-group
		/// revision owned by this project is returned, stamped with ContextRevisionPointId, in the
		/// order the service supplies.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<ProjectGroupRevision> ProjectGroups
		{
			get
			{
				var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectGroupRevision>(_session, "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", "Owner", _projectId, ContextRevisionPointId);
				IList<ProjectGroupRevision> resultList = new List<ProjectGroupRevision>();
				foreach(ProjectGroupRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = ContextRevisionPointId;
					resultList.Add(rev);
				}
				return new ReadOnlyCollection<ProjectGroupRevision>(resultList);
			}
		}

		/// <summary>
		/// Children returned here carry the supplied point, so navigating from them stays at that
		/// point, not at this instance's context point.
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupRevision> GetProjectGroups(long contextRevisionPointId)
		{
			var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectGroupRevision>(_session, "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", "Owner", _projectId, contextRevisionPointId);
			IList<ProjectGroupRevision> resultList = new List<ProjectGroupRevision>();
			foreach(ProjectGroupRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				resultList.Add(rev);
			}
			return new ReadOnlyCollection<ProjectGroupRevision>(resultList);
		}

		/// <summary>
		/// Project users are owned through the "Owner" column, with the same Delete filter and
		/// point stamping as ProjectGroups.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<ProjectUserRevision> ProjectUsers
		{
			get
			{
				var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectUserRevision>(_session, "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", "Owner", _projectId, ContextRevisionPointId);
				IList<ProjectUserRevision> resultList = new List<ProjectUserRevision>();
				foreach(ProjectUserRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = ContextRevisionPointId;
					resultList.Add(rev);
				}
				return new ReadOnlyCollection<ProjectUserRevision>(resultList);
			}
		}

		/// <summary>
		/// Explicit-point form of ProjectUsers. An empty result is an empty read-only collection,
		/// never null.
		/// </summary>
		public virtual ReadOnlyCollection<ProjectUserRevision> GetProjectUsers(long contextRevisionPointId)
		{
			var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectUserRevision>(_session, "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", "Owner", _projectId, contextRevisionPointId);
			IList<ProjectUserRevision> resultList = new List<ProjectUserRevision>();
			foreach(ProjectUserRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				resultList.Add(rev);
			}
			return new ReadOnlyCollection<ProjectUserRevision>(resultList);
		}

		/// <summary>
		/// Persistent relation keyed on "ParentAsProject", returned without the filtering that the
		/// owned relations apply here.
		/// </summary>
		public virtual ReadOnlyCollection<UniqueIdSettingsRevision> UniqueIdSettings
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<UniqueIdSettingsRevision>(_session, "UniqueIdSettingsRevision", "UniqueIdSettingsRevision", "UniqueIdSettingsId", "ParentAsProject", "UniqueIdSettingsRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<UniqueIdSettingsRevision> GetUniqueIdSettings(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<UniqueIdSettingsRevision>(_session, "UniqueIdSettingsRevision", "UniqueIdSettingsRevision", "UniqueIdSettingsId", "ParentAsProject", "UniqueIdSettingsRevisionPointId", _projectId, contextRevisionPointId);
		}

		/// <summary>
		/// Typed by the interface IPackageRevision, so the collection can hold any implementation
		/// the service returns for the "Owner" match.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IPackageRevision> Packages
		{
			get
			{
				var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", "Owner", _projectId, ContextRevisionPointId);
				IList<IPackageRevision> resultList = new List<IPackageRevision>();
				foreach(IPackageRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = ContextRevisionPointId;
					resultList.Add(rev);
				}
				return new ReadOnlyCollection<IPackageRevision>(resultList);
			}
		}

		/// <summary>
		/// Explicit-point variant of Packages. Deleted packages are excluded in the same post-query
		/// step.
		/// </summary>
		public virtual ReadOnlyCollection<IPackageRevision> GetPackages(long contextRevisionPointId)
		{
			var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", "Owner", _projectId, contextRevisionPointId);
			IList<IPackageRevision> resultList = new List<IPackageRevision>();
			foreach(IPackageRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				resultList.Add(rev);
			}
			return new ReadOnlyCollection<IPackageRevision>(resultList);
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind DefaultActivitySchedulingKind
		{
			get { return _defaultActivitySchedulingKind; }
		}

		/// <summary>
		/// Marked as XML text for consumers of the attribute. The class neither parses nor
		/// validates it.
		/// </summary>
		[LargeTextFormat("XML")]
		public virtual string ProjectWizardConfiguration
		{
			get { return _projectWizardConfiguration; }
		}

		/// <summary>
		/// Cost categories are matched on their "Project" column at the context point and returned
		/// straight from the service.
		/// </summary>
		public virtual ReadOnlyCollection<CostCategoryRevision> CostCategories
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CostCategoryRevision>(_session, "CostCategoryRevision", "CostCategoryRevision", "CostCategoryId", "Project", "CostCategoryRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Task configurations follow the same persistent "Project" lookup as CostCategories.
		/// </summary>
		public virtual ReadOnlyCollection<ObjectifTaskConfigurationRevision> ObjectifTaskConfigurations
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ObjectifTaskConfigurationRevision>(_session, "ObjectifTaskConfigurationRevision", "ObjectifTaskConfigurationRevision", "ObjectifTaskConfigurationId", "Project", "ObjectifTaskConfigurationRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<CostCategoryRevision> GetCostCategories(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CostCategoryRevision>(_session, "CostCategoryRevision", "CostCategoryRevision", "CostCategoryId", "Project", "CostCategoryRevisionPointId", _projectId, contextRevisionPointId);
		}

		public virtual ReadOnlyCollection<ObjectifTaskConfigurationRevision> GetObjectifTaskConfigurations(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ObjectifTaskConfigurationRevision>(_session, "ObjectifTaskConfigurationRevision", "ObjectifTaskConfigurationRevision", "ObjectifTaskConfigurationId", "Project", "ObjectifTaskConfigurationRevisionPointId", _projectId, contextRevisionPointId);
		}

		/// <summary>
		/// Stored XML for the mailbox, separate from the Mailbox relation below, which is an owned
		/// revision object fetched by query.
		/// </summary>
		[LargeTextFormat("XML")]
		public virtual string MailboxConfiguration
		{
			get { return _mailboxConfiguration; }
		}

		/// <summary>
		/// Single-valued persistent relation: the directory product whose
		/// "MailAttachmentInboxProject" column names this project. Whatever the service returns for
		/// no match is passed through unchanged.
		/// </summary>
		public virtual DirectoryProductRevision MailAttachmentInbox
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevision<DirectoryProductRevision>(_session, "IElementRevision", "DirectoryProductRevision", "DirectoryProductId", "MailAttachmentInboxProject", "DirectoryProductRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same inbox lookup at an explicit revision point.
		/// </summary>
		public virtual DirectoryProductRevision GetMailAttachmentInbox(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<DirectoryProductRevision>(_session, "IElementRevision", "DirectoryProductRevision", "DirectoryProductId", "MailAttachmentInboxProject", "DirectoryProductRevisionPointId", _projectId, contextRevisionPointId);
		}

		public virtual bool IsPublic
		{
			get { return _isPublic; }
		}

		/// <summary>
		/// Single owned mailbox, picked like Glossary. Only the first non-deleted revision owned by
		/// this project counts, and the result is null when none remain.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual MailboxRevision Mailbox
		{
			get
			{
				var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MailboxRevision>(_session, "MailboxRevision", "MailboxId", "MailboxRevisionPointId", "Owner", _projectId, ContextRevisionPointId);
				IList<MailboxRevision> resultList = new List<MailboxRevision>();
				foreach(MailboxRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = ContextRevisionPointId;
					resultList.Add(rev);
				}
				// Taking index 0 means extra owned mailboxes, if the query finds several, are
				// silently ignored.
				return resultList.Count > 0 ? resultList[0] : null;
			}
		}

		public virtual MailboxRevision GetMailbox(long contextRevisionPointId)
		{
			var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MailboxRevision>(_session, "MailboxRevision", "MailboxId", "MailboxRevisionPointId", "Owner", _projectId, contextRevisionPointId);
			IList<MailboxRevision> resultList = new List<MailboxRevision>();
			foreach(MailboxRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				resultList.Add(rev);
			}
			return resultList.Count > 0 ? resultList[0] : null;
		}

		/// <summary>
		/// Remote project references are matched on their "Project" column and are not filtered
		/// here.
		/// </summary>
		public virtual ReadOnlyCollection<RemoteProjectRevision> RemoteProjectReferences
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<RemoteProjectRevision>(_session, "RemoteProjectRevision", "RemoteProjectRevision", "RemoteProjectId", "Project", "RemoteProjectRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<RemoteProjectRevision> GetRemoteProjectReferences(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<RemoteProjectRevision>(_session, "RemoteProjectRevision", "RemoteProjectRevision", "RemoteProjectId", "Project", "RemoteProjectRevisionPointId", _projectId, contextRevisionPointId);
		}

		/// <summary>
		/// Authentications use the same "Project" persistent lookup, at the context point.
		/// </summary>
		public virtual ReadOnlyCollection<RemoteServiceAuthenticationRevision> RemoteServiceAuthentications
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<RemoteServiceAuthenticationRevision>(_session, "RemoteServiceAuthenticationRevision", "RemoteServiceAuthenticationRevision", "RemoteServiceAuthenticationId", "Project", "RemoteServiceAuthenticationRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Owned resource requests, filtered for Delete and stamped with ContextRevisionPointId
		/// like the other "Owner" collections.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<ResourceRequestRevision> ResourceRequests
		{
			get
			{
				var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ResourceRequestRevision>(_session, "ResourceRequestRevision", "ResourceRequestId", "ResourceRequestRevisionPointId", "Owner", _projectId, ContextRevisionPointId);
				IList<ResourceRequestRevision> resultList = new List<ResourceRequestRevision>();
				foreach(ResourceRequestRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = ContextRevisionPointId;
					resultList.Add(rev);
				}
				return new ReadOnlyCollection<ResourceRequestRevision>(resultList);
			}
		}

		/// <summary>
		/// Explicit-point variant of RemoteServiceAuthentications.
		/// </summary>
		public virtual ReadOnlyCollection<RemoteServiceAuthenticationRevision> GetRemoteServiceAuthentications(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<RemoteServiceAuthenticationRevision>(_session, "RemoteServiceAuthenticationRevision", "RemoteServiceAuthenticationRevision", "RemoteServiceAuthenticationId", "Project", "RemoteServiceAuthenticationRevisionPointId", _projectId, contextRevisionPointId);
		}

		/// <summary>
		/// Explicit-point variant of ResourceRequests.
		/// </summary>
		public virtual ReadOnlyCollection<ResourceRequestRevision> GetResourceRequests(long contextRevisionPointId)
		{
			var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ResourceRequestRevision>(_session, "ResourceRequestRevision", "ResourceRequestId", "ResourceRequestRevisionPointId", "Owner", _projectId, contextRevisionPointId);
			IList<ResourceRequestRevision> resultList = new List<ResourceRequestRevision>();
			foreach(ResourceRequestRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				resultList.Add(rev);
			}
			return new ReadOnlyCollection<ResourceRequestRevision>(resultList);
		}

		/// <summary>
		/// The first of three relations over ProjectReferenceRevision, told apart only by the
		/// column matched against _projectId. This one uses "Owner", giving the references this
		/// project owns.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<ProjectReferenceRevision> ChildProjectReferences
		{
			get
			{
				var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectReferenceRevision>(_session, "ProjectReferenceRevision", "ProjectReferenceId", "ProjectReferenceRevisionPointId", "Owner", _projectId, ContextRevisionPointId);
				IList<ProjectReferenceRevision> resultList = new List<ProjectReferenceRevision>();
				foreach(ProjectReferenceRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = ContextRevisionPointId;
					resultList.Add(rev);
				}
				return new ReadOnlyCollection<ProjectReferenceRevision>(resultList);
			}
		}

		public virtual ReadOnlyCollection<ProjectReferenceRevision> GetChildProjectReferences(long contextRevisionPointId)
		{
			var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectReferenceRevision>(_session, "ProjectReferenceRevision", "ProjectReferenceId", "ProjectReferenceRevisionPointId", "Owner", _projectId, contextRevisionPointId);
			IList<ProjectReferenceRevision> resultList = new List<ProjectReferenceRevision>();
			foreach(ProjectReferenceRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				resultList.Add(rev);
			}
			return new ReadOnlyCollection<ProjectReferenceRevision>(resultList);
		}

		/// <summary>
		/// Matches "ClientElement": the references in which this project is the client.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Servers")]
		public virtual ReadOnlyCollection<ProjectReferenceRevision> ProjectReferences
		{
			get
			{
				var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectReferenceRevision>(_session, "ProjectReferenceRevision", "ProjectReferenceId", "ProjectReferenceRevisionPointId", "ClientElement", _projectId, ContextRevisionPointId);
				IList<ProjectReferenceRevision> resultList = new List<ProjectReferenceRevision>();
				foreach(ProjectReferenceRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = ContextRevisionPointId;
					resultList.Add(rev);
				}
				return new ReadOnlyCollection<ProjectReferenceRevision>(resultList);
			}
		}

		public virtual ReadOnlyCollection<ProjectReferenceRevision> GetProjectReferences(long contextRevisionPointId)
		{
			var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectReferenceRevision>(_session, "ProjectReferenceRevision", "ProjectReferenceId", "ProjectReferenceRevisionPointId", "ClientElement", _projectId, contextRevisionPointId);
			IList<ProjectReferenceRevision> resultList = new List<ProjectReferenceRevision>();
			foreach(ProjectReferenceRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				resultList.Add(rev);
			}
			return new ReadOnlyCollection<ProjectReferenceRevision>(resultList);
		}

		/// <summary>
		/// Matches "ServerElement": the references in which this project is the server. For a
		/// reference with owner A, client A and server B, it shows up in A's ChildProjectReferences
		/// and ProjectReferences and in B's ReferringProjects.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Clients")]
		public virtual ReadOnlyCollection<ProjectReferenceRevision> ReferringProjects
		{
			get
			{
				var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectReferenceRevision>(_session, "ProjectReferenceRevision", "ProjectReferenceId", "ProjectReferenceRevisionPointId", "ServerElement", _projectId, ContextRevisionPointId);
				IList<ProjectReferenceRevision> resultList = new List<ProjectReferenceRevision>();
				foreach(ProjectReferenceRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = ContextRevisionPointId;
					resultList.Add(rev);
				}
				return new ReadOnlyCollection<ProjectReferenceRevision>(resultList);
			}
		}

		/// <summary>
		/// Explicit-point variant of ReferringProjects. Its results carry the supplied point, not
		/// this instance's context point.
		/// </summary>
		public virtual ReadOnlyCollection<ProjectReferenceRevision> GetReferringProjects(long contextRevisionPointId)
		{
			var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectReferenceRevision>(_session, "ProjectReferenceRevision", "ProjectReferenceId", "ProjectReferenceRevisionPointId", "ServerElement", _projectId, contextRevisionPointId);
			IList<ProjectReferenceRevision> resultList = new List<ProjectReferenceRevision>();
			foreach(ProjectReferenceRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				resultList.Add(rev);
			}
			return new ReadOnlyCollection<ProjectReferenceRevision>(resultList);
		}

		/// <summary>
		/// Stereotype settings are looked up through "Project", not through "ParentAsProject" as
		/// ContextStereoTypes is.
		/// </summary>
		public virtual ReadOnlyCollection<StereotypeSettingsRevision> StereotypeSettings
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeSettingsRevision>(_session, "StereotypeSettingsRevision", "StereotypeSettingsRevision", "StereotypeSettingsId", "Project", "StereotypeSettingsRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<StereotypeSettingsRevision> GetStereotypeSettings(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeSettingsRevision>(_session, "StereotypeSettingsRevision", "StereotypeSettingsRevision", "StereotypeSettingsId", "Project", "StereotypeSettingsRevisionPointId", _projectId, contextRevisionPointId);
		}

		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<ViewGroupRevision> ViewGroups
		{
			get
			{
				var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ViewGroupRevision>(_session, "ViewGroupRevision", "ViewGroupId", "ViewGroupRevisionPointId", "Owner", _projectId, ContextRevisionPointId);
				IList<ViewGroupRevision> resultList = new List<ViewGroupRevision>();
				foreach(ViewGroupRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = ContextRevisionPointId;
					resultList.Add(rev);
				}
				return new ReadOnlyCollection<ViewGroupRevision>(resultList);
			}
		}

		public virtual ReadOnlyCollection<ViewGroupRevision> GetViewGroups(long contextRevisionPointId)
		{
			var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ViewGroupRevision>(_session, "ViewGroupRevision", "ViewGroupId", "ViewGroupRevisionPointId", "Owner", _projectId, contextRevisionPointId);
			IList<ViewGroupRevision> resultList = new List<ViewGroupRevision>();
			foreach(ViewGroupRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				resultList.Add(rev);
			}
			return new ReadOnlyCollection<ViewGroupRevision>(resultList);
		}

		/// <summary>
		/// Extension commands are a persistent "Project" relation, returned from the service
		/// without local filtering.
		/// </summary>
		public virtual ReadOnlyCollection<ExtensionCommandRevision> ExtensionCommands
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ExtensionCommandRevision>(_session, "ExtensionCommandRevision", "ExtensionCommandRevision", "ExtensionCommandId", "Project", "ExtensionCommandRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<ExtensionCommandRevision> GetExtensionCommands(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ExtensionCommandRevision>(_session, "ExtensionCommandRevision", "ExtensionCommandRevision", "ExtensionCommandId", "Project", "ExtensionCommandRevisionPointId", _projectId, contextRevisionPointId);
		}

		/// <summary>
		/// Hourly rates use the same persistent "Project" lookup at the context point.
		/// </summary>
		public virtual ReadOnlyCollection<HourlyRateRevision> HourlyRates
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<HourlyRateRevision>(_session, "HourlyRateRevision", "HourlyRateRevision", "HourlyRateId", "Project", "HourlyRateRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<HourlyRateRevision> GetHourlyRates(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<HourlyRateRevision>(_session, "HourlyRateRevision", "HourlyRateRevision", "HourlyRateId", "Project", "HourlyRateRevisionPointId", _projectId, contextRevisionPointId);
		}

		public virtual bool ShowEventsInDynamicChangeStateCommands
		{
			get { return _showEventsInDynamicChangeStateCommands; }
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectStatusKind ProjectStatus
		{
			get { return _projectStatus; }
		}

		/// <summary>
		/// Single value stream that names this project in its "ValueStreamProject" column. Compare
		/// ContainedValueStreams, which lists the value streams this project owns.
		/// </summary>
		public virtual ValueStreamRevision ContainedInValueStream
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevision<ValueStreamRevision>(_session, "IElementRevision", "ValueStreamRevision", "ValueStreamId", "ValueStreamProject", "ValueStreamRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		public virtual ValueStreamRevision GetContainedInValueStream(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<ValueStreamRevision>(_session, "IElementRevision", "ValueStreamRevision", "ValueStreamId", "ValueStreamProject", "ValueStreamRevisionPointId", _projectId, contextRevisionPointId);
		}

		/// <summary>
		/// Activities owned directly through their "Owner" column. Activities, by contrast, selects
		/// on "Project", and GetRootActivity on "ParentAsProject", so the three can return
		/// different sets.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<ActivityRevision> RootActivities
		{
			get
			{
				var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRevision>(_session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", "Owner", _projectId, ContextRevisionPointId);
				IList<ActivityRevision> resultList = new List<ActivityRevision>();
				foreach(ActivityRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = ContextRevisionPointId;
					resultList.Add(rev);
				}
				return new ReadOnlyCollection<ActivityRevision>(resultList);
			}
		}

		/// <summary>
		/// Budgets are matched on the budget's "Project" column and returned as the service
		/// supplies them.
		/// </summary>
		public virtual ReadOnlyCollection<ProjectBudgetRevision> Budgets
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectBudgetRevision>(_session, "ProjectBudgetRevision", "ProjectBudgetRevision", "ProjectBudgetId", "Project", "ProjectBudgetRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Returns one activity revision whose "ParentAsProject" column names this project, as of
		/// the given point, using the same latest-revision HQL as Activities.
		/// </summary>
		public virtual ActivityRevision GetRootActivity(long contextRevisionPointId)
		{
			string hqlQuery = "from ActivityRevision as rev " + Environment.NewLine;
			hqlQuery += "where rev.ActivityRevisionPointId in" + Environment.NewLine;
			hqlQuery += "    (" + Environment.NewLine;
			hqlQuery += "       select MAX(sub.ActivityRevisionPointId)" + Environment.NewLine;
			hqlQuery += "       from ActivityRevision as sub" + Environment.NewLine;
			// This column differs from the "Project" column used in Activities. The two subqueries
			// otherwise match those in Activities.
			hqlQuery += "       where sub.ParentAsProject = :keyAttribute and" + Environment.NewLine;
			hqlQuery += "             sub.ActivityRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
			hqlQuery += "             sub.ActivityId = rev.ActivityId" + Environment.NewLine;
			hqlQuery += "       group by sub.ActivityId" + Environment.NewLine;
			hqlQuery += "    ) and" + Environment.NewLine;
			hqlQuery += "    (" + Environment.NewLine;
			hqlQuery += "       select count(*)" + Environment.NewLine;
			hqlQuery += "       from ActivityRevision as futureRev" + Environment.NewLine;
			hqlQuery += "       where futureRev.ActivityRevisionPointId > rev.ActivityRevisionPointId and" + Environment.NewLine;
			hqlQuery += "             futureRev.ActivityRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
			hqlQuery += "             futureRev.ActivityId = rev.ActivityId" + Environment.NewLine;
			hqlQuery += "    ) = 0";

			// The query runs against the shared session with the supplied point, not with
			// ContextRevisionPointId.
			IList<ActivityRevision> revisions = _session.CreateQuery(hqlQuery).SetParameter("keyAttribute", _projectId).SetParameter("revisionAttribute", contextRevisionPointId).List<ActivityRevision>();
			// No activity revision at or before the point gives null.
			if(revisions.Count == 0) return null;
			// Only the first row is considered. When several activities match, the one chosen
			// depends on the order the query returns.
			ActivityRevision rev = revisions[0];
			// If that first row is a deletion, the result is null even when later rows are live.
			// The other rows are never examined.
			if(rev.RevisionKind == global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete) return null;
			// Stamping happens only on the revision actually returned.
			rev.ContextRevisionPointId = contextRevisionPointId;
			return rev;
		}

		public virtual ReadOnlyCollection<ProjectBudgetRevision> GetBudgets(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectBudgetRevision>(_session, "ProjectBudgetRevision", "ProjectBudgetRevision", "ProjectBudgetId", "Project", "ProjectBudgetRevisionPointId", _projectId, contextRevisionPointId);
		}

		/// <summary>
		/// Value streams owned by this project through "Owner", with deletions removed and the
		/// context point stamped on each.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<ValueStreamRevision> ContainedValueStreams
		{
			get
			{
				var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ValueStreamRevision>(_session, "ValueStreamRevision", "ValueStreamId", "ValueStreamRevisionPointId", "Owner", _projectId, ContextRevisionPointId);
				IList<ValueStreamRevision> resultList = new List<ValueStreamRevision>();
				foreach(ValueStreamRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = ContextRevisionPointId;
					resultList.Add(rev);
				}
				return new ReadOnlyCollection<ValueStreamRevision>(resultList);
			}
		}

		public virtual ReadOnlyCollection<ValueStreamRevision> GetContainedValueStreams(long contextRevisionPointId)
		{
			var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ValueStreamRevision>(_session, "ValueStreamRevision", "ValueStreamId", "ValueStreamRevisionPointId", "Owner", _projectId, contextRevisionPointId);
			IList<ValueStreamRevision> resultList = new List<ValueStreamRevision>();
			foreach(ValueStreamRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				resultList.Add(rev);
			}
			return new ReadOnlyCollection<ValueStreamRevision>(resultList);
		}

		/// <summary>
		/// Resource pools are matched on their "AssignedProject" column rather than "Project".
		/// </summary>
		public virtual ReadOnlyCollection<AssignedResourcePoolRevision> AssignedResourcePools
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AssignedResourcePoolRevision>(_session, "AssignedResourcePoolRevision", "AssignedResourcePoolRevision", "AssignedResourcePoolId", "AssignedProject", "AssignedResourcePoolRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<AssignedResourcePoolRevision> GetAssignedResourcePools(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AssignedResourcePoolRevision>(_session, "AssignedResourcePoolRevision", "AssignedResourcePoolRevision", "AssignedResourcePoolId", "AssignedProject", "AssignedResourcePoolRevisionPointId", _projectId, contextRevisionPointId);
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.UploadFileSizeLimit UploadFileSizeLimit
		{
			get { return _uploadFileSizeLimit; }
		}

		public virtual double? MaxFileSize
		{
			get { return _maxFileSize; }
		}

		public virtual long? SourceTemplateRevisionPointId
		{
			get { return _sourceTemplateRevisionPointId; }
		}

		public virtual Guid? SourceTemplateUuid
		{
			get { return _sourceTemplateUuid; }
		}

		/// <summary>
		/// Resolves the owning organization from the _owner value rather than from _projectId. The
		/// lookup goes through the inverse mapping helper at ContextRevisionPointId.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual OrganizationRevision ParentOrganization
		{
			get
			{
				return RevisionQueryService.GetInverseMappingRelationshipRevision<OrganizationRevision>(_session, "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _owner, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same owner lookup at an explicit point.
		/// </summary>
		public virtual OrganizationRevision GetParentOrganization(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<OrganizationRevision>(_session, "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _owner, contextRevisionPointId);
		}

		/// <summary>
		/// Calendars belong to the project through their "Project" column and are not filtered
		/// here.
		/// </summary>
		public virtual ReadOnlyCollection<CalendarRevision> Calendars
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CalendarRevision>(_session, "CalendarRevision", "CalendarRevision", "CalendarId", "Project", "CalendarRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<CalendarRevision> GetCalendars(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CalendarRevision>(_session, "CalendarRevision", "CalendarRevision", "CalendarId", "Project", "CalendarRevisionPointId", _projectId, contextRevisionPointId);
		}

		/// <summary>
		/// Working days use the same persistent "Project" lookup as Calendars.
		/// </summary>
		public virtual ReadOnlyCollection<WorkingDayRevision> WorkingDays
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<WorkingDayRevision>(_session, "WorkingDayRevision", "WorkingDayRevision", "WorkingDayId", "Project", "WorkingDayRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<WorkingDayRevision> GetWorkingDays(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<WorkingDayRevision>(_session, "WorkingDayRevision", "WorkingDayRevision", "WorkingDayId", "Project", "WorkingDayRevisionPointId", _projectId, contextRevisionPointId);
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.EarnedValueCalculationMode EarnedValueCalculationMode
		{
			get { return _earnedValueCalculationMode; }
		}

		/// <summary>
		/// Resolves _geographicalRegion, which may be null, into a region revision at the context
		/// point. What a null id produces is left to the service.
		/// </summary>
		public virtual GeographicalRegionRevision GeographicalRegion
		{
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<GeographicalRegionRevision>(_session, "GeographicalRegionRevision", "GeographicalRegionRevision", "GeographicalRegionId", "GeographicalRegionRevisionPointId", _geographicalRegion, ContextRevisionPointId);
			}
		}

		public virtual long? PlanningRevisionPoint
		{
			get { return _planningRevisionPoint; }
		}

		public virtual GeographicalRegionRevision GetGeographicalRegion(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<GeographicalRegionRevision>(_session, "GeographicalRegionRevision", "GeographicalRegionRevision", "GeographicalRegionId", "GeographicalRegionRevisionPointId", _geographicalRegion, contextRevisionPointId);
		}

		/// <summary>
		/// Setting groups are matched on "ParentAsProject", like ContextStereoTypes and
		/// UniqueIdSettings.
		/// </summary>
		public virtual ReadOnlyCollection<SettingGroupRevision> SettingGroups
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<SettingGroupRevision>(_session, "SettingGroupRevision", "SettingGroupRevision", "SettingGroupId", "ParentAsProject", "SettingGroupRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<SettingGroupRevision> GetSettingGroups(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<SettingGroupRevision>(_session, "SettingGroupRevision", "SettingGroupRevision", "SettingGroupId", "ParentAsProject", "SettingGroupRevisionPointId", _projectId, contextRevisionPointId);
		}

		/// <summary>
		/// Explicit-point variant of RootActivities. Results carry the supplied point and exclude
		/// deletions.
		/// </summary>
		public virtual ReadOnlyCollection<ActivityRevision> GetRootActivities(long contextRevisionPointId)
		{
			var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRevision>(_session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", "Owner", _projectId, contextRevisionPointId);
			IList<ActivityRevision> resultList = new List<ActivityRevision>();
			foreach(ActivityRevision rev in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				resultList.Add(rev);
			}
			return new ReadOnlyCollection<ActivityRevision>(resultList);
		}

		public virtual long? CustomColor
		{
			get { return _customColor; }
		}

		/// <summary>
		/// Tags the byte array as icon data for consumers of the attribute. The getter returns the
		/// field without checking it.
		/// </summary>
		[ByteArrayFormat("Icon")]
		public virtual byte[] Icon
		{
			get { return _icon; }
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ParentActivityProgressCalculationKind ParentActivityProgressCalculation
		{
			get { return _parentActivityProgressCalculation; }
		}

		public virtual bool CheckInOfficeDocumentsOnDocumentClose
		{
			get { return _checkInOfficeDocumentsOnDocumentClose; }
		}

		public virtual string DefaultFontName
		{
			get { return _defaultFontName; }
		}

		public virtual double? DefaultFontSize
		{
			get { return _defaultFontSize; }
		}

		public virtual ReadOnlyCollection<EntityDuplicationSettingsRevision> EntityDuplicationSettings
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<EntityDuplicationSettingsRevision>(_session, "EntityDuplicationSettingsRevision", "EntityDuplicationSettingsRevision", "EntityDuplicationSettingsId", "Project", "EntityDuplicationSettingsRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<EntityDuplicationSettingsRevision> GetEntityDuplicationSettings(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<EntityDuplicationSettingsRevision>(_session, "EntityDuplicationSettingsRevision", "EntityDuplicationSettingsRevision", "EntityDuplicationSettingsId", "Project", "EntityDuplicationSettingsRevisionPointId", _projectId, contextRevisionPointId);
		}

		/// <summary>
		/// Gives the raw foreign key without a session round trip. It is the cheap way to check for
		/// a region before calling GeographicalRegion.
		/// </summary>
		public virtual long? GetGeographicalRegionId()
		{
			return _geographicalRegion;
		}

		public virtual bool DeleteProtectionDisabled
		{
			get { return _deleteProtectionDisabled; }
		}

		public virtual bool? GridPagingIsEnabled
		{
			get { return _gridPagingIsEnabled; }
		}

		public virtual long? GridPagingDefaultSize
		{
			get { return _gridPagingDefaultSize; }
		}

		/// <summary>
		/// The cache overloads take no revision point and always use this instance's
		/// ContextRevisionPointId. The extra cache argument goes to the service, which can then
		/// reuse previously loaded revisions.
		/// </summary>
		public virtual ReadOnlyCollection<ProfileRevision> GetProfiles(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileRevision>(_session, "IElementRevision", "ProfileRevision", "ProfileId", "Project", "ProfileRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Cache-aware form of MailAttachmentInbox, with the same arguments plus the cache.
		/// </summary>
		public virtual DirectoryProductRevision GetMailAttachmentInbox(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<DirectoryProductRevision>(_session, "IElementRevision", "DirectoryProductRevision", "DirectoryProductId", "MailAttachmentInboxProject", "DirectoryProductRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ValueStreamRevision GetContainedInValueStream(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<ValueStreamRevision>(_session, "IElementRevision", "ValueStreamRevision", "ValueStreamId", "ValueStreamProject", "ValueStreamRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Cache-aware region lookup. It still starts from the possibly null _geographicalRegion
		/// id.
		/// </summary>
		public virtual GeographicalRegionRevision GetGeographicalRegion(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<GeographicalRegionRevision>(_session, "GeographicalRegionRevision", "GeographicalRegionRevision", "GeographicalRegionId", "GeographicalRegionRevisionPointId", _geographicalRegion, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// From here the cache overloads mirror their long-point counterparts argument for
		/// argument, apart from the fixed context point and the cache.
		/// </summary>
		public virtual ReadOnlyCollection<CostCategoryRevision> GetCostCategories(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CostCategoryRevision>(_session, "CostCategoryRevision", "CostCategoryRevision", "CostCategoryId", "Project", "CostCategoryRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<CalendarRevision> GetCalendars(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CalendarRevision>(_session, "CalendarRevision", "CalendarRevision", "CalendarId", "Project", "CalendarRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<WorkingDayRevision> GetWorkingDays(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<WorkingDayRevision>(_session, "WorkingDayRevision", "WorkingDayRevision", "WorkingDayId", "Project", "WorkingDayRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Keeps the "ParentAsProject" column of the other SettingGroups lookups.
		/// </summary>
		public virtual ReadOnlyCollection<SettingGroupRevision> GetSettingGroups(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<SettingGroupRevision>(_session, "SettingGroupRevision", "SettingGroupRevision", "SettingGroupId", "ParentAsProject", "SettingGroupRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<IStereoTypeRevision> GetContextStereoTypes(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "ParentAsProject", "IStereoTypeRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<UniqueIdSettingsRevision> GetUniqueIdSettings(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<UniqueIdSettingsRevision>(_session, "UniqueIdSettingsRevision", "UniqueIdSettingsRevision", "UniqueIdSettingsId", "ParentAsProject", "UniqueIdSettingsRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<ObjectifTaskConfigurationRevision> GetObjectifTaskConfigurations(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ObjectifTaskConfigurationRevision>(_session, "ObjectifTaskConfigurationRevision", "ObjectifTaskConfigurationRevision", "ObjectifTaskConfigurationId", "Project", "ObjectifTaskConfigurationRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<RemoteProjectRevision> GetRemoteProjectReferences(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<RemoteProjectRevision>(_session, "RemoteProjectRevision", "RemoteProjectRevision", "RemoteProjectId", "Project", "RemoteProjectRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<RemoteServiceAuthenticationRevision> GetRemoteServiceAuthentications(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<RemoteServiceAuthenticationRevision>(_session, "RemoteServiceAuthenticationRevision", "RemoteServiceAuthenticationRevision", "RemoteServiceAuthenticationId", "Project", "RemoteServiceAuthenticationRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<StereotypeSettingsRevision> GetStereotypeSettings(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeSettingsRevision>(_session, "StereotypeSettingsRevision", "StereotypeSettingsRevision", "StereotypeSettingsId", "Project", "StereotypeSettingsRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<ExtensionCommandRevision> GetExtensionCommands(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ExtensionCommandRevision>(_session, "ExtensionCommandRevision", "ExtensionCommandRevision", "ExtensionCommandId", "Project", "ExtensionCommandRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<HourlyRateRevision> GetHourlyRates(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<HourlyRateRevision>(_session, "HourlyRateRevision", "HourlyRateRevision", "HourlyRateId", "Project", "HourlyRateRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<ProjectBudgetRevision> GetBudgets(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectBudgetRevision>(_session, "ProjectBudgetRevision", "ProjectBudgetRevision", "ProjectBudgetId", "Project", "ProjectBudgetRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Single project configuration matched on its "Project" column at the context point,
		/// returned as the service supplies it.
		/// </summary>
		public virtual ContextElementConfigurationRevision ProjectConfiguration
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevision<ContextElementConfigurationRevision>(_session, "ContextElementConfigurationRevision", "ContextElementConfigurationRevision", "ContextElementConfigurationId", "Project", "ContextElementConfigurationRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<AssignedResourcePoolRevision> GetAssignedResourcePools(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AssignedResourcePoolRevision>(_session, "AssignedResourcePoolRevision", "AssignedResourcePoolRevision", "AssignedResourcePoolId", "AssignedProject", "AssignedResourcePoolRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Explicit-point variant of ProjectConfiguration.
		/// </summary>
		public virtual ContextElementConfigurationRevision GetProjectConfiguration(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<ContextElementConfigurationRevision>(_session, "ContextElementConfigurationRevision", "ContextElementConfigurationRevision", "ContextElementConfigurationId", "Project", "ContextElementConfigurationRevisionPointId", _projectId, contextRevisionPointId);
		}

		public virtual ReadOnlyCollection<EntityDuplicationSettingsRevision> GetEntityDuplicationSettings(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<EntityDuplicationSettingsRevision>(_session, "EntityDuplicationSettingsRevision", "EntityDuplicationSettingsRevision", "EntityDuplicationSettingsId", "Project", "EntityDuplicationSettingsRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Cache-aware variant of ProjectConfiguration, fixed to ContextRevisionPointId.
		/// </summary>
		public virtual ContextElementConfigurationRevision GetProjectConfiguration(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<ContextElementConfigurationRevision>(_session, "ContextElementConfigurationRevision", "ContextElementConfigurationRevision", "ContextElementConfigurationId", "Project", "ContextElementConfigurationRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Persistent "Project" relation offered, like the others, as a property, an explicit-point
		/// method and a cache overload.
		/// </summary>
		public virtual ReadOnlyCollection<ConfigurableAiAssistantCommandRevision> ConfigurableAiAssistantCommands
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ConfigurableAiAssistantCommandRevision>(_session, "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandId", "Project", "ConfigurableAiAssistantCommandRevisionPointId", _projectId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<ConfigurableAiAssistantCommandRevision> GetConfigurableAiAssistantCommands(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ConfigurableAiAssistantCommandRevision>(_session, "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandId", "Project", "ConfigurableAiAssistantCommandRevisionPointId", _projectId, contextRevisionPointId);
		}

		public virtual ReadOnlyCollection<ConfigurableAiAssistantCommandRevision> GetConfigurableAiAssistantCommands(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ConfigurableAiAssistantCommandRevision>(_session, "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandId", "Project", "ConfigurableAiAssistantCommandRevisionPointId", _projectId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual bool IsMigratedFromOtherSystem
		{
			get { return _isMigratedFromOtherSystem; }
		}

		public virtual Guid MigrationGuid
		{
			get { return _migrationGuid; }
		}
		#endregion

		#region Parameterless constructor for the benefit of the NHibernate framework
		/// <summary>
		/// Public parameterless constructor for NHibernate to instantiate the type when it
		/// materializes query results. It sets nothing, so fields keep their default values until
		/// the persistence layer fills them.
		/// </summary>
		public ProjectRevision()
		{
		}
		#endregion
	}
}
