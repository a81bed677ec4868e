/*
 * Exposes one saved state of an activity as a read-only object. Scalar values come straight from
 * private backing fields. Every related element is looked up on demand through
 * RevisionQueryService, using _session, this activity's _activityId or a stored foreign id, and a
 * revision point. Most relationships have up to three forms: a property that uses the object's own
 * ContextRevisionPointId, a Get method that takes an explicit revision point, and a Get method
 * that takes an IEntityRevisionCache. Nothing is cached in this class, so each property read runs
 * its query again. Owned and mapped collections drop deleted revisions and stamp each result with
 * the revision point used.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
	/// Revision of Activity entity.
	/// </summary>
	[RevisionedEntityType(typeof(Activity))]
	public class ActivityRevision : IElementRevision
	{
		
		/// <summary>
		/// Revision point stored with this snapshot. Like every scalar member here, it has only a
		/// getter that returns its backing field. The relationship lookups do not pass it; they
		/// pass ContextRevisionPointId or a caller-supplied point, so related elements can be read
		/// at a point other than this one.
		/// </summary>
		public virtual long ActivityRevisionPointId
		{
		    get { return _activityRevisionPointId; }
		}
		private long _activityRevisionPointId;
		
		/// <summary>
		/// Key of the activity this snapshot belongs to. Every owner-side query below passes
		/// _activityId as the value that related revisions must refer back to, so a wrong value
		/// here silently empties all child and dependent lists.
		/// </summary>
		public virtual long ActivityId
		{
		    get { return _activityId; }
		}
		private long _activityId;
		
		/// <summary>
		/// Returned exactly as stored. This class applies no range check or rounding, so any long
		/// value the backing field holds reaches the caller unchanged.
		/// </summary>
		public virtual long PercentageDone
		{
		    get { return _percentageDone; }
		}
		private long _percentageDone;
		
		/// <summary>
		/// Kind of scheduling restriction. The date it applies to, if there is one, is the separate
		/// nullable RestrictionDate, and RestrictionNotPossible is a separately stored flag. None
		/// of the three is derived from the others here.
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityRestrictionKind Restriction
		{
		    get { return _restriction; }
		}
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityRestrictionKind _restriction;
		
		/// <summary>
		/// Unit enum for Workload. The RelatedUnit attribute on Workload names this property by the
		/// string "WorkloadUnit", so renaming this property breaks that link without a compile
		/// error.
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit WorkloadUnit
		{
		    get { return _workloadUnit; }
		}
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit _workloadUnit;
		
		/// <summary>
		/// IsStarted and IsFinished are two independent stored flags. Nothing here ties them to
		/// PercentageDone or to each other, so a caller should not assume they agree.
		/// </summary>
		public virtual bool IsStarted
		{
		    get { return _isStarted; }
		}
		private bool _isStarted;
		
		public virtual bool IsFinished
		{
		    get { return _isFinished; }
		}
		private bool _isFinished;
		
		/// <summary>
		/// One of a family of stored double cost figures: internal personal, external personal and
		/// additional costs, each planned and actual, each with a Cumulated variant. All are read
		/// as stored. None is summed here from child activities or from ActivityCosts.
		/// </summary>
		public virtual double InternalPersonalPlannedCosts
		{
		    get { return _internalPersonalPlannedCosts; }
		}
		private double _internalPersonalPlannedCosts;
		
		/// <summary>
		/// Stored flag, returned as is. No query in this class reads it, so ChildActivities still
		/// lists children whatever its value.
		/// </summary>
		public virtual bool IgnoreChildren
		{
		    get { return _ignoreChildren; }
		}
		private bool _ignoreChildren;
		
		/// <summary>
		/// Stored separately from Restriction and RestrictionDate and returned without checking
		/// them.
		/// </summary>
		public virtual bool RestrictionNotPossible
		{
		    get { return _restrictionNotPossible; }
		}
		private bool _restrictionNotPossible;
		
		public virtual double InternalPersonalActualCosts
		{
		    get { return _internalPersonalActualCosts; }
		}
		private double _internalPersonalActualCosts;
		
		/// <summary>
		/// ActualWorkTime and RemainingWorkTime give the enum type TimeUnit in their attribute
		/// instead of naming a sibling property, as Duration does. Each snapshot therefore has no
		/// field that chooses their unit.
		/// </summary>
		[RelatedUnit(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit))]
		public virtual long ActualWorkTime
		{
		    get { return _actualWorkTime; }
		}
		private long _actualWorkTime;
		
		[RelatedUnit(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit))]
		public virtual long RemainingWorkTime
		{
		    get { return _remainingWorkTime; }
		}
		private long _remainingWorkTime;
		
		/// <summary>
		/// Stored ordering value. It is not recomputed from the positions of sibling activities
		/// here, so gaps or duplicates would pass through unchanged.
		/// </summary>
		public virtual long Position
		{
		    get { return _position; }
		}
		private long _position;
		
		/// <summary>
		/// Stored calculation mode enum, returned without interpretation. No getter in this class
		/// branches on it.
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityCalculationMode CalculationMode
		{
		    get { return _calculationMode; }
		}
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityCalculationMode _calculationMode;
		
		public virtual bool IsPublic
		{
		    get { return _isPublic; }
		}
		private bool _isPublic;
		
		/// <summary>
		/// StartDate, EndDate, DurationUnit and Duration are each stored independently. This class
		/// does not check that the end follows the start or that Duration matches the span between
		/// them.
		/// </summary>
		public virtual DateTime StartDate
		{
		    get { return _startDate; }
		}
		private DateTime _startDate;
		
		public virtual DateTime EndDate
		{
		    get { return _endDate; }
		}
		private DateTime _endDate;
		
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit DurationUnit
		{
		    get { return _durationUnit; }
		}
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit _durationUnit;
		
		/// <summary>
		/// The unit is found by naming the DurationUnit property in a string, so DurationUnit and
		/// this attribute must be renamed together.
		/// </summary>
		[RelatedUnit("DurationUnit")]
		public virtual long Duration
		{
		    get { return _duration; }
		}
		private long _duration;
		
		/// <summary>
		/// Nullable, unlike StartDate and EndDate, so a restriction can be recorded without a date.
		/// Callers must handle the missing value.
		/// </summary>
		public virtual System.Nullable<DateTime> RestrictionDate
		{
		    get { return _restrictionDate; }
		}
		private System.Nullable<DateTime> _restrictionDate;
		
		/// <summary>
		/// Unit comes from the WorkloadUnit property named in the attribute.
		/// WorkloadFromRequirements and FixedPlannedWorkload are separate stored values and are not
		/// combined into this one here.
		/// </summary>
		[RelatedUnit("WorkloadUnit")]
		public virtual long Workload
		{
		    get { return _workload; }
		}
		private long _workload;
		
		/// <summary>
		/// Activity revisions whose ReferencedActivity member holds this activity's id. This is the
		/// reverse direction of ReferencedActivity, queried at ContextRevisionPointId on every
		/// read.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityRevision> ReferringActivities
		{
            get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityRevision>(_session, "IElementRevision", "ActivityRevision", "ActivityId", "ReferencedActivity", "ActivityRevisionPointId", _activityId, ContextRevisionPointId); }
		}
		/// <summary>
		/// Same query with an explicit revision point. The object's own ContextRevisionPointId is
		/// neither used nor changed, so one snapshot can be asked for related data at several
		/// points.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityRevision> GetReferringActivities(long contextRevisionPointId)
		{
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityRevision>(_session, "IElementRevision", "ActivityRevision", "ActivityId", "ReferencedActivity", "ActivityRevisionPointId", _activityId, contextRevisionPointId);
		}
		
		/// <summary>
		/// Note is marked as RTF text, while ExchangeAppointmentIds below is marked "Undefined". In
		/// both cases the string is returned unparsed.
		/// </summary>
		[LargeTextFormat("RTF")]
		public virtual string Note
		{
		    get { return _note; }
		}
		private string _note;
		
		/// <summary>
		/// Stored text returned as is. Uniqueness among activities is not checked here.
		/// </summary>
		public virtual string Identifier
		{
		    get { return _identifier; }
		}
		private string _identifier;
		
		/// <summary>
		/// Carries a fixed enum type, WorkloadUnit, in its attribute, unlike Workload, which names
		/// the WorkloadUnit property.
		/// </summary>
		[RelatedUnit(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit))]
		public virtual long FixedPlannedWorkload
		{
		    get { return _fixedPlannedWorkload; }
		}
		private long _fixedPlannedWorkload;
		
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind SchedulingKind
		{
		    get { return _schedulingKind; }
		}
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind _schedulingKind;
		
		/// <summary>
		/// Control flows whose SourceActivity refers to this activity. Unlike InputControlFlows,
		/// which goes through the owner mapping and is filtered and stamped in this class, this
		/// list is returned exactly as the service builds it.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ControlFlowRevision> OutputControlFlows
		{
            get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ControlFlowRevision>(_session, "IElementRevision", "ControlFlowRevision", "ControlFlowId", "SourceActivity", "ControlFlowRevisionPointId", _activityId, ContextRevisionPointId); }
		}
		/// <summary>
		/// Explicit-point variant of OutputControlFlows. The result is passed through untouched, so
		/// its elements are not stamped with contextRevisionPointId here.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ControlFlowRevision> GetOutputControlFlows(long contextRevisionPointId)
		{
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ControlFlowRevision>(_session, "IElementRevision", "ControlFlowRevision", "ControlFlowId", "SourceActivity", "ControlFlowRevisionPointId", _activityId, contextRevisionPointId);
		}
		
		public virtual long WorkloadFromRequirements
		{
		    get { return _workloadFromRequirements; }
		}
		private long _workloadFromRequirements;
		
		/// <summary>
		/// Working-time revisions whose Activity member refers to this activity. The explicit-point
		/// overload for this relationship sits further down, next to FreeBuffer, rather than beside
		/// this getter.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityResourceWorkingTimeRevision> ActivityResourceWorkingTimes
		{
            get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityResourceWorkingTimeRevision>(_session, "IElementRevision", "ActivityResourceWorkingTimeRevision", "ActivityResourceWorkingTimeId", "Activity", "ActivityResourceWorkingTimeRevisionPointId", _activityId, ContextRevisionPointId); }
		}
		
		/// <summary>
		/// Resolves the single activity named by the nullable _referencedActivity id at
		/// ContextRevisionPointId. GetReferencedActivityId returns the raw id without running a
		/// query.
		/// </summary>
		public virtual ActivityRevision ReferencedActivity
		{
            get { return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(_session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", _referencedActivity, ContextRevisionPointId); }
		}
		
		/// <summary>
		/// Stored enum returned as is. EarnedValueProgressCalculationKind below is a different enum
		/// type and is stored separately.
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.EarnedValueActivityCalculationKind EarnedValueCalculationKind
		{
		    get { return _earnedValueCalculationKind; }
		}
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.EarnedValueActivityCalculationKind _earnedValueCalculationKind;
		
		/// <summary>
		/// Explicit-point variant of ReferencedActivity. It uses the same stored
		/// _referencedActivity id and only changes the revision point.
		/// </summary>
		public virtual ActivityRevision GetReferencedActivity(long contextRevisionPointId)
		{
            return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(_session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", _referencedActivity, contextRevisionPointId);
		}
		/// <summary>
		/// Only this getter is protected internal, while both Get overloads for the same
		/// relationship are public. Outside callers must therefore supply a revision point or a
		/// cache.
		/// </summary>
		protected internal virtual System.Collections.ObjectModel.ReadOnlyCollection<KeyPerformanceIndicatorRevision> KeyPerformanceIndicators
		{
            get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<KeyPerformanceIndicatorRevision>(_session, "KeyPerformanceIndicatorRevision", "KeyPerformanceIndicatorRevision", "KeyPerformanceIndicatorId", "Activity", "KeyPerformanceIndicatorRevisionPointId", _activityId, ContextRevisionPointId); }
		}
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<KeyPerformanceIndicatorRevision> GetKeyPerformanceIndicators(long contextRevisionPointId)
		{
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<KeyPerformanceIndicatorRevision>(_session, "KeyPerformanceIndicatorRevision", "KeyPerformanceIndicatorRevision", "KeyPerformanceIndicatorId", "Activity", "KeyPerformanceIndicatorRevisionPointId", _activityId, contextRevisionPointId);
		}
		
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.EarnedValueCalculationMode EarnedValueProgressCalculationKind
		{
		    get { return _earnedValueProgressCalculationKind; }
		}
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.EarnedValueCalculationMode _earnedValueProgressCalculationKind;
		
		/// <summary>
		/// _project is a non-nullable long, so this lookup always receives an id.
		/// ReferencedActivity and RemoteProject, by contrast, pass nullable ids.
		/// </summary>
		public virtual ProjectRevision Project
		{
            get { return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, ContextRevisionPointId); }
		}
		
		/// <summary>
		/// Reads mapping revisions whose Owner column equals _activityId at ContextRevisionPointId
		/// and drops those whose RevisionKind is Delete. It then sets each remaining revision's
		/// ContextRevisionPointId to the same point, so navigation from them uses that point, as
		/// the properties of this class do.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizePackageRshipRevision> ChildActivityRealizePackageRships
		{
            // The immediately invoked Func is what lets the select clause assign to q and still
            // return it, so q itself is changed, not a copy made here. ToList runs the query and
            // the assignments at once. Example: at point 42 the service yields A, B (Delete) and
            // C; the result holds A and C, both now stamped 42.
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizePackageRshipRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRealizePackageRshipRevision>(_session, "ActivityRealizePackageRshipRevision", "ActivityRealizePackageRshipId", "ActivityRealizePackageRshipRevisionPointId", "Owner", _activityId, ContextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityRealizePackageRshipRevision>(() => {q.ContextRevisionPointId = ContextRevisionPointId; return q;})()).ToList()); }
		}
		public virtual ProjectRevision GetProject(long contextRevisionPointId)
		{
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, contextRevisionPointId);
		}
		/// <summary>
		/// Same filtering as the property, but each returned revision is stamped with the caller's
		/// contextRevisionPointId instead of this object's. Reading it at point 7 then point 9
		/// leaves the last returned objects at 9.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizePackageRshipRevision> GetChildActivityRealizePackageRships(long contextRevisionPointId)
		{
            return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizePackageRshipRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRealizePackageRshipRevision>(_session, "ActivityRealizePackageRshipRevision", "ActivityRealizePackageRshipId", "ActivityRealizePackageRshipRevisionPointId", "Owner", _activityId, contextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityRealizePackageRshipRevision>(() => {q.ContextRevisionPointId = contextRevisionPointId; return q;})()).ToList());
		}
		
		/// <summary>
		/// Same owner-mapping pattern as the package relationships, applied to use-case realization
		/// revisions whose Owner is this activity.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizeUseCaseRshipRevision> ChildActivityRealizeUseCaseRships
		{
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizeUseCaseRshipRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRealizeUseCaseRshipRevision>(_session, "ActivityRealizeUseCaseRshipRevision", "ActivityRealizeUseCaseRshipId", "ActivityRealizeUseCaseRshipRevisionPointId", "Owner", _activityId, ContextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityRealizeUseCaseRshipRevision>(() => {q.ContextRevisionPointId = ContextRevisionPointId; return q;})()).ToList()); }
		}
		
		/// <summary>
		/// Cost revisions whose Activity member refers to this activity. Whether deleted revisions
		/// appear depends on the service, because no RevisionKind filter is applied here.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityCostRevision> ActivityCosts
		{
            get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityCostRevision>(_session, "ActivityCostRevision", "ActivityCostRevision", "ActivityCostId", "Activity", "ActivityCostRevisionPointId", _activityId, ContextRevisionPointId); }
		}
		/// <summary>
		/// Explicit-point form of ChildActivityRealizeUseCaseRships. It removes deleted entries and
		/// stamps the rest with contextRevisionPointId.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizeUseCaseRshipRevision> GetChildActivityRealizeUseCaseRships(long contextRevisionPointId)
		{
            return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizeUseCaseRshipRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRealizeUseCaseRshipRevision>(_session, "ActivityRealizeUseCaseRshipRevision", "ActivityRealizeUseCaseRshipId", "ActivityRealizeUseCaseRshipRevisionPointId", "Owner", _activityId, contextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityRealizeUseCaseRshipRevision>(() => {q.ContextRevisionPointId = contextRevisionPointId; return q;})()).ToList());
		}
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityCostRevision> GetActivityCosts(long contextRevisionPointId)
		{
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityCostRevision>(_session, "ActivityCostRevision", "ActivityCostRevision", "ActivityCostId", "Activity", "ActivityCostRevisionPointId", _activityId, contextRevisionPointId);
		}
		
		/// <summary>
		/// Same revision type as ChildActivityRealizePackageRships, but matched on ClientElement
		/// instead of Owner and marked as a subset of Servers rather than OwnedElements. The two
		/// lists come from separate queries and can differ.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Servers")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizePackageRshipRevision> ActivityRealizePackageRships
		{
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizePackageRshipRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRealizePackageRshipRevision>(_session, "ActivityRealizePackageRshipRevision", "ActivityRealizePackageRshipId", "ActivityRealizePackageRshipRevisionPointId", "ClientElement", _activityId, ContextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityRealizePackageRshipRevision>(() => {q.ContextRevisionPointId = ContextRevisionPointId; return q;})()).ToList()); }
		}
		
		/// <summary>
		/// Ports whose Owner is this activity, filtered for deletions and stamped as in the other
		/// mapping collections. TargetActivityPorts holds ports whose ClientElement is this
		/// activity.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityPortRevision> ActivityPorts
		{
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityPortRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityPortRevision>(_session, "ActivityPortRevision", "ActivityPortId", "ActivityPortRevisionPointId", "Owner", _activityId, ContextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityPortRevision>(() => {q.ContextRevisionPointId = ContextRevisionPointId; return q;})()).ToList()); }
		}
		/// <summary>
		/// ClientElement-side package relationships at an explicit point. The filtering and
		/// stamping match the property above.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizePackageRshipRevision> GetActivityRealizePackageRships(long contextRevisionPointId)
		{
            return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizePackageRshipRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRealizePackageRshipRevision>(_session, "ActivityRealizePackageRshipRevision", "ActivityRealizePackageRshipId", "ActivityRealizePackageRshipRevisionPointId", "ClientElement", _activityId, contextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityRealizePackageRshipRevision>(() => {q.ContextRevisionPointId = contextRevisionPointId; return q;})()).ToList());
		}
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityPortRevision> GetActivityPorts(long contextRevisionPointId)
		{
            return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityPortRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityPortRevision>(_session, "ActivityPortRevision", "ActivityPortId", "ActivityPortRevisionPointId", "Owner", _activityId, contextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityPortRevision>(() => {q.ContextRevisionPointId = contextRevisionPointId; return q;})()).ToList());
		}
		
		/// <summary>
		/// Resources mapped with this activity as Owner. Deleted revisions are removed and the rest
		/// are stamped with ContextRevisionPointId.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityResourceRevision> ActivityResources
		{
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityResourceRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityResourceRevision>(_session, "ActivityResourceRevision", "ActivityResourceId", "ActivityResourceRevisionPointId", "Owner", _activityId, ContextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityResourceRevision>(() => {q.ContextRevisionPointId = ContextRevisionPointId; return q;})()).ToList()); }
		}
		
		/// <summary>
		/// Use-case relationships where this activity is the ClientElement. It pairs with
		/// ChildActivityRealizeUseCaseRships, which matches on Owner.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Servers")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizeUseCaseRshipRevision> ActivityRealizeUseCaseRships
		{
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizeUseCaseRshipRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRealizeUseCaseRshipRevision>(_session, "ActivityRealizeUseCaseRshipRevision", "ActivityRealizeUseCaseRshipId", "ActivityRealizeUseCaseRshipRevisionPointId", "ClientElement", _activityId, ContextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityRealizeUseCaseRshipRevision>(() => {q.ContextRevisionPointId = ContextRevisionPointId; return q;})()).ToList()); }
		}
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityResourceRevision> GetActivityResources(long contextRevisionPointId)
		{
            return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityResourceRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityResourceRevision>(_session, "ActivityResourceRevision", "ActivityResourceId", "ActivityResourceRevisionPointId", "Owner", _activityId, contextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityResourceRevision>(() => {q.ContextRevisionPointId = contextRevisionPointId; return q;})()).ToList());
		}
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizeUseCaseRshipRevision> GetActivityRealizeUseCaseRships(long contextRevisionPointId)
		{
            return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizeUseCaseRshipRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRealizeUseCaseRshipRevision>(_session, "ActivityRealizeUseCaseRshipRevision", "ActivityRealizeUseCaseRshipId", "ActivityRealizeUseCaseRshipRevisionPointId", "ClientElement", _activityId, contextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityRealizeUseCaseRshipRevision>(() => {q.ContextRevisionPointId = contextRevisionPointId; return q;})()).ToList());
		}
		
		/// <summary>
		/// Nullable Guid, returned as stored. It is independent of _remoteProject and the
		/// RemoteProject lookup.
		/// </summary>
		public virtual System.Nullable<Guid> RemoteActivityUuid
		{
		    get { return _remoteActivityUuid; }
		}
		private System.Nullable<Guid> _remoteActivityUuid;
		
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityKind ActivityKind
		{
		    get { return _activityKind; }
		}
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityKind _activityKind;
		
		/// <summary>
		/// Working-time revisions whose Activity member refers to this activity, at
		/// ContextRevisionPointId, returned without extra filtering.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityWorkingTimeRevision> ActivityWorkingTimes
		{
            get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityWorkingTimeRevision>(_session, "ActivityWorkingTimeRevision", "ActivityWorkingTimeRevision", "ActivityWorkingTimeId", "Activity", "ActivityWorkingTimeRevisionPointId", _activityId, ContextRevisionPointId); }
		}
		
		/// <summary>
		/// Resolves the nullable _remoteProject id at ContextRevisionPointId. GetRemoteProjectId
		/// exposes the raw id.
		/// </summary>
		public virtual RemoteProjectRevision RemoteProject
		{
            get { return RevisionQueryService.GetInverseRelationshipRevision<RemoteProjectRevision>(_session, "RemoteProjectRevision", "RemoteProjectRevision", "RemoteProjectId", "RemoteProjectRevisionPointId", _remoteProject, ContextRevisionPointId); }
		}
		public virtual RemoteProjectRevision GetRemoteProject(long contextRevisionPointId)
		{
            return RevisionQueryService.GetInverseRelationshipRevision<RemoteProjectRevision>(_session, "RemoteProjectRevision", "RemoteProjectRevision", "RemoteProjectId", "RemoteProjectRevisionPointId", _remoteProject, contextRevisionPointId);
		}
		
		/// <summary>
		/// Nullable, so an absent color and any stored number are distinct states. The value is
		/// returned without conversion.
		/// </summary>
		public virtual System.Nullable<long> CustomColor
		{
		    get { return _customColor; }
		}
		private System.Nullable<long> _customColor;
		
		/// <summary>
		/// Control flows whose Owner column is this activity, read through the mapping query.
		/// Deleted ones are dropped and the rest are stamped. OutputControlFlows instead matches
		/// SourceActivity.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ControlFlowRevision> InputControlFlows
		{
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<ControlFlowRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ControlFlowRevision>(_session, "ControlFlowRevision", "ControlFlowId", "ControlFlowRevisionPointId", "Owner", _activityId, ContextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ControlFlowRevision>(() => {q.ContextRevisionPointId = ContextRevisionPointId; return q;})()).ToList()); }
		}
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ControlFlowRevision> GetInputControlFlows(long contextRevisionPointId)
		{
            return new System.Collections.ObjectModel.ReadOnlyCollection<ControlFlowRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ControlFlowRevision>(_session, "ControlFlowRevision", "ControlFlowId", "ControlFlowRevisionPointId", "Owner", _activityId, contextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ControlFlowRevision>(() => {q.ContextRevisionPointId = contextRevisionPointId; return q;})()).ToList());
		}
		
		/// <summary>
		/// Stored flag. It is not derived here from FreeBuffer or from the control flows.
		/// </summary>
		public virtual bool IsCriticalPath
		{
		    get { return _isCriticalPath; }
		}
		private bool _isCriticalPath;
		/// <summary>
		/// Explicit-point overload for ActivityResourceWorkingTimes, whose property getter appears
		/// earlier in the class.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityResourceWorkingTimeRevision> GetActivityResourceWorkingTimes(long contextRevisionPointId)
		{
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityResourceWorkingTimeRevision>(_session, "IElementRevision", "ActivityResourceWorkingTimeRevision", "ActivityResourceWorkingTimeId", "Activity", "ActivityResourceWorkingTimeRevisionPointId", _activityId, contextRevisionPointId);
		}
		
		/// <summary>
		/// Stored long returned as is, with no unit attribute attached.
		/// </summary>
		public virtual long FreeBuffer
		{
		    get { return _freeBuffer; }
		}
		private long _freeBuffer;
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityWorkingTimeRevision> GetActivityWorkingTimes(long contextRevisionPointId)
		{
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityWorkingTimeRevision>(_session, "ActivityWorkingTimeRevision", "ActivityWorkingTimeRevision", "ActivityWorkingTimeId", "Activity", "ActivityWorkingTimeRevisionPointId", _activityId, contextRevisionPointId);
		}
		
		/// <summary>
		/// Parent, ParentAsProject and ParentAsPattern all look up the same _owner id. They differ
		/// only in the revision type and id column they search.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual ProjectRevision ParentAsProject
		{
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(_session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _owner, ContextRevisionPointId); }
		}
		protected System.Nullable<long> _parentAsProject;
		
		public virtual double InternalPersonalPlannedCumulatedCosts
		{
		    get { return _internalPersonalPlannedCumulatedCosts; }
		}
		private double _internalPersonalPlannedCumulatedCosts;
		/// <summary>
		/// Explicit-point form of ParentAsProject, using the same _owner id.
		/// </summary>
		public virtual ProjectRevision GetParentAsProject(long contextRevisionPointId)
		{
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(_session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _owner, contextRevisionPointId);
		}
		
		/// <summary>
		/// Activities whose Owner column equals this _activityId, filtered for deletions and
		/// stamped with ContextRevisionPointId. Parent reads the opposite direction through _owner.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityRevision> ChildActivities
		{
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRevision>(_session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", "Owner", _activityId, ContextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityRevision>(() => {q.ContextRevisionPointId = ContextRevisionPointId; return q;})()).ToList()); }
		}
		
		public virtual double ExternalPersonalPlannedCumulatedCosts
		{
		    get { return _externalPersonalPlannedCumulatedCosts; }
		}
		private double _externalPersonalPlannedCumulatedCosts;
		
		public virtual double ExternalPersonalActualCosts
		{
		    get { return _externalPersonalActualCosts; }
		}
		private double _externalPersonalActualCosts;
		/// <summary>
		/// Child activities at an explicit point. Each returned child gets contextRevisionPointId,
		/// so its own ChildActivities property then continues at that point.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityRevision> GetChildActivities(long contextRevisionPointId)
		{
            return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRevision>(_session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", "Owner", _activityId, contextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityRevision>(() => {q.ContextRevisionPointId = contextRevisionPointId; return q;})()).ToList());
		}
		
		public virtual double ExternalPersonalPlannedCosts
		{
		    get { return _externalPersonalPlannedCosts; }
		}
		private double _externalPersonalPlannedCosts;
		
		/// <summary>
		/// Looks up the owner id in the activity revisions. Nothing here checks that the owner is
		/// actually an activity.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual ActivityRevision Parent
		{
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityRevision>(_session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", _owner, ContextRevisionPointId); }
		}
		/// <summary>
		/// Explicit-point form of Parent.
		/// </summary>
		public virtual ActivityRevision GetParent(long contextRevisionPointId)
		{
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityRevision>(_session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", _owner, contextRevisionPointId);
		}
		
		public virtual double AdditionalPlannedCosts
		{
		    get { return _additionalPlannedCosts; }
		}
		private double _additionalPlannedCosts;
		
		public virtual double AdditionalPlannedCumulatedCosts
		{
		    get { return _additionalPlannedCumulatedCosts; }
		}
		private double _additionalPlannedCumulatedCosts;
		
		public virtual double AdditionalActualCosts
		{
		    get { return _additionalActualCosts; }
		}
		private double _additionalActualCosts;
		
		public virtual double AdditionalActualCumulatedCosts
		{
		    get { return _additionalActualCumulatedCosts; }
		}
		private double _additionalActualCumulatedCosts;
		
		/// <summary>
		/// Same _owner lookup, searched among pattern revisions.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual PatternRevision ParentAsPattern
		{
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, ContextRevisionPointId); }
		}
		
		public virtual double InternalPersonalActualCumulatedCosts
		{
		    get { return _internalPersonalActualCumulatedCosts; }
		}
		private double _internalPersonalActualCumulatedCosts;
		public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId)
		{
            return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, contextRevisionPointId);
		}
		
		/// <summary>
		/// Ports whose ClientElement is this activity. ActivityPorts holds those it owns; the two
		/// queries are independent.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Servers")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityPortRevision> TargetActivityPorts
		{
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityPortRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityPortRevision>(_session, "ActivityPortRevision", "ActivityPortId", "ActivityPortRevisionPointId", "ClientElement", _activityId, ContextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityPortRevision>(() => {q.ContextRevisionPointId = ContextRevisionPointId; return q;})()).ToList()); }
		}
		
		public virtual double ExternalPersonalActualCumulatedCosts
		{
		    get { return _externalPersonalActualCumulatedCosts; }
		}
		private double _externalPersonalActualCumulatedCosts;
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityPortRevision> GetTargetActivityPorts(long contextRevisionPointId)
		{
            return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityPortRevision>((from q in RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityPortRevision>(_session, "ActivityPortRevision", "ActivityPortId", "ActivityPortRevisionPointId", "ClientElement", _activityId, contextRevisionPointId) where q.RevisionKind!=global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete select new Func<ActivityPortRevision>(() => {q.ContextRevisionPointId = contextRevisionPointId; return q;})()).ToList());
		}
		
		/// <summary>
		/// Budget revisions whose Activity member refers to this activity. CumulatedBudget below is
		/// stored separately and not summed from this list here.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityBudgetRevision> Budgets
		{
            get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityBudgetRevision>(_session, "ActivityBudgetRevision", "ActivityBudgetRevision", "ActivityBudgetId", "Activity", "ActivityBudgetRevisionPointId", _activityId, ContextRevisionPointId); }
		}
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityBudgetRevision> GetBudgets(long contextRevisionPointId)
		{
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityBudgetRevision>(_session, "ActivityBudgetRevision", "ActivityBudgetRevision", "ActivityBudgetId", "Activity", "ActivityBudgetRevisionPointId", _activityId, contextRevisionPointId);
		}
		
		public virtual double CumulatedBudget
		{
		    get { return _cumulatedBudget; }
		}
		private double _cumulatedBudget;
		
		/// <summary>
		/// Returned as one unparsed string. Any splitting into separate ids is left to callers.
		/// </summary>
		[LargeTextFormat("Undefined")]
		public virtual string ExchangeAppointmentIds
		{
		    get { return _exchangeAppointmentIds; }
		}
		private string _exchangeAppointmentIds;

		/// <summary>
		/// Returns the stored foreign id without a query, so it is cheaper than ReferencedActivity.
		/// The result may be null.
		/// </summary>
		public virtual System.Nullable<long> GetReferencedActivityId()
		{
			return _referencedActivity;
		}
		protected System.Nullable<long> _referencedActivity;

		/// <summary>
		/// _project is a non-nullable long converted implicitly, so this Nullable result always has
		/// a value.
		/// </summary>
		public virtual System.Nullable<long> GetProjectId()
		{
			return _project;
		}
		protected long _project;

		/// <summary>
		/// Raw _remoteProject id, possibly null, returned without a lookup.
		/// </summary>
		public virtual System.Nullable<long> GetRemoteProjectId()
		{
			return _remoteProject;
		}
		protected System.Nullable<long> _remoteProject;

		/// <summary>
		/// This overload and the other cache-taking ones pass the object's own
		/// ContextRevisionPointId together with the supplied cache. No overload accepts both a
		/// cache and an explicit point, and the mapping collections and owner lookups have no cache
		/// form.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityRevision> GetReferringActivities(IEntityRevisionCache entityRevisionCache)
		{
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityRevision>(_session, "IElementRevision", "ActivityRevision", "ActivityId", "ReferencedActivity", "ActivityRevisionPointId", _activityId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ControlFlowRevision> GetOutputControlFlows(IEntityRevisionCache entityRevisionCache)
		{
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ControlFlowRevision>(_session, "IElementRevision", "ControlFlowRevision", "ControlFlowId", "SourceActivity", "ControlFlowRevisionPointId", _activityId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityResourceWorkingTimeRevision> GetActivityResourceWorkingTimes(IEntityRevisionCache entityRevisionCache)
		{
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityResourceWorkingTimeRevision>(_session, "IElementRevision", "ActivityResourceWorkingTimeRevision", "ActivityResourceWorkingTimeId", "Activity", "ActivityResourceWorkingTimeRevisionPointId", _activityId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual System.Collections.ObjectModel.ReadOnlyCollection<KeyPerformanceIndicatorRevision> GetKeyPerformanceIndicators(IEntityRevisionCache entityRevisionCache)
		{
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<KeyPerformanceIndicatorRevision>(_session, "KeyPerformanceIndicatorRevision", "KeyPerformanceIndicatorRevision", "KeyPerformanceIndicatorId", "Activity", "KeyPerformanceIndicatorRevisionPointId", _activityId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Cache-backed form of ReferencedActivity, using the stored _referencedActivity id and
		/// ContextRevisionPointId.
		/// </summary>
		public virtual ActivityRevision GetReferencedActivity(IEntityRevisionCache entityRevisionCache)
		{
            return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(_session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", _referencedActivity, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Cache-backed Project lookup. The id passed is always present because _project is not
		/// nullable.
		/// </summary>
		public virtual ProjectRevision GetProject(IEntityRevisionCache entityRevisionCache)
		{
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Cache-backed RemoteProject lookup with the nullable _remoteProject id.
		/// </summary>
		public virtual RemoteProjectRevision GetRemoteProject(IEntityRevisionCache entityRevisionCache)
		{
            return RevisionQueryService.GetInverseRelationshipRevision<RemoteProjectRevision>(_session, "RemoteProjectRevision", "RemoteProjectRevision", "RemoteProjectId", "RemoteProjectRevisionPointId", _remoteProject, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityCostRevision> GetActivityCosts(IEntityRevisionCache entityRevisionCache)
		{
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityCostRevision>(_session, "ActivityCostRevision", "ActivityCostRevision", "ActivityCostId", "Activity", "ActivityCostRevisionPointId", _activityId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityWorkingTimeRevision> GetActivityWorkingTimes(IEntityRevisionCache entityRevisionCache)
		{
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityWorkingTimeRevision>(_session, "ActivityWorkingTimeRevision", "ActivityWorkingTimeRevision", "ActivityWorkingTimeId", "Activity", "ActivityWorkingTimeRevisionPointId", _activityId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Cache-backed Budgets query at ContextRevisionPointId. Like the other cache overloads, it
		/// returns the service result without filtering or stamping.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityBudgetRevision> GetBudgets(IEntityRevisionCache entityRevisionCache)
		{
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityBudgetRevision>(_session, "ActivityBudgetRevision", "ActivityBudgetRevision", "ActivityBudgetId", "Activity", "ActivityBudgetRevisionPointId", _activityId, ContextRevisionPointId, entityRevisionCache);
		}
    }
}
