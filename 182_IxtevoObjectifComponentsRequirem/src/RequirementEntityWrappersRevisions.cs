/* TEMPLATES VERSION: 2.20.2.0 */ 
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
	// Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance
	[DomainEntityWrapperRevisionAttribute(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(OrganizationPerformanceChartInstance))]
	public class OrganizationPerformanceChartInstanceRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Riaservice session for accessing MB database
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>DomainEntityWrapper instance as revision</summary>
		public IDomainElementRevision Instance { get; private set; }
		/// <summary>
		/// Gets the identity.
		/// </summary>
		/// <value>
		/// The identity.
		/// </value>
		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				return Instance != null ? Instance.Id : 0;
			}
		}
		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <value>
		/// The version.
		/// </value>
		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				return Instance != null ? Instance.Version : 0;
			}
		}
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <returns>dependency instance revision</returns>
		public override object GetInstance()
		{
			return Instance;
		}
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
		}
		/// <summary>
		/// Gets the stereo type.
		/// </summary>
		/// <value>
		/// The stereo type.
		/// </value>
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get { return Instance.StereoType; }
		}
		/// <summary>
		/// Gets the properties.
		/// </summary>
		/// <value>
		/// The properties.
		/// </value>
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get { return Instance.AllProperties; }
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="OrganizationPerformanceChartInstanceRevision" /> class.
		/// </summary>
		/// <param name="session">The riaservice.</param>
		/// <param name="instance">DomainEntityWrapper instance as revision.</param>
		/// <exception cref="System.ArgumentNullException">
		/// session
		/// or
		/// instance
		/// </exception>
		public OrganizationPerformanceChartInstanceRevision(RiaSession session, IDomainElementRevision instance) : base()
		{
			// Both arguments are required, so Instance is never null once constructed; the null
			// checks in Id, Version and Package guard against nothing the constructor allows.
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			Instance = instance;
		}
		/// <summary>
		/// Gets the value of DataPointInterval.
		/// </summary>
		/// <value>
		/// The DataPointInterval.
		/// </value>
		[DomainElementProperty]
		public long DataPointInterval
		{
			get
			{
				long returnValue = 0;
				// Properties are matched by exact, case-sensitive name, and only the first match
				// is used if duplicates exist. A missing property or a missing value both read as
				// 0, so 0 cannot be told apart from "not stored".
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DataPointInterval");
				if (property != null)
				{
					if (property.ValueAsLong.HasValue)
						returnValue = property.ValueAsLong.Value;
				}
				return returnValue;
			}
		}
		/// <summary>
		/// Gets the value of ReportMinDate.
		/// </summary>
		/// <value>
		/// The ReportMinDate.
		/// </value>
		[DomainElementProperty]
		public DateTime? ReportMinDate
		{
			get
			{
				DateTime? returnValue = null;
				// A missing property or a property without a date value both give null.
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDate");
				if (property != null)
				{
					if (property.ValueAsDateTime.HasValue)
						returnValue = property.ValueAsDateTime;
				}
				return returnValue;
			}
		}
		/// <summary>
		/// Gets the value of ReportMaxDate.
		/// </summary>
		/// <value>
		/// The ReportMaxDate.
		/// </value>
		[DomainElementProperty]
		public DateTime? ReportMaxDate
		{
			get
			{
				DateTime? returnValue = null;
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDate");
				if (property != null)
				{
					if (property.ValueAsDateTime.HasValue)
						returnValue = property.ValueAsDateTime;
				}
				return returnValue;
			}
		}
		/// <summary>
		/// Gets the value of StatesForCreatedRequirements.
		/// </summary>
		/// <value>
		/// The StatesForCreatedRequirements.
		/// </value>
		[DomainElementProperty]
		public string StatesForCreatedRequirements
		{
			get
			{
				string returnValue = "";
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StatesForCreatedRequirements");
				// A missing property or a null string both read as an empty string, so callers
				// never receive null.
				if (property != null && property.ValueAsString != null)
				{
					returnValue = property.ValueAsString;
				}
				return returnValue;
			}
		}
		/// <summary>
		/// Gets the value of StatesForCompletedRequirements.
		/// </summary>
		/// <value>
		/// The StatesForCompletedRequirements.
		/// </value>
		[DomainElementProperty]
		public string StatesForCompletedRequirements
		{
			get
			{
				string returnValue = "";
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StatesForCompletedRequirements");
				if (property != null && property.ValueAsString != null)
				{
					returnValue = property.ValueAsString;
				}
				return returnValue;
			}
		}
		/// <summary>
		/// Gets the package which the element belongs to.
		/// </summary>
		/// <value>The package.</value>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision Package
		{
			get
			{
				IElementRevision owner = Instance != null ? Instance.Parent : null;
				if (owner == null)
					return null;
				var ownerAsPackage = owner as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision;
				if (ownerAsPackage != null)
					return ownerAsPackage;
				// When the owner is not itself a package revision, it is re-queried as one by Id
				// at the owner's own revision point; this can still return null if no package
				// exists there.
				return EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
			}
		}
		/// <summary>
		/// Gets the value of ReportMinDateRelativeIntervalCount.
		/// </summary>
		/// <value>
		/// The ReportMinDateRelativeIntervalCount.
		/// </value>
		[DomainElementProperty]
		public long ReportMinDateRelativeIntervalCount
		{
			get
			{
				long returnValue = 0;
				// A missing property or a missing value reads as 0, which is indistinguishable
				// from a stored 0.
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDateRelativeIntervalCount");
				if (property != null)
				{
					if (property.ValueAsLong.HasValue)
						returnValue = property.ValueAsLong.Value;
				}
				return returnValue;
			}
		}
		/// <summary>
		/// Gets the value of ReportMinDateRelativeIntervalTimeUnit.
		/// </summary>
		/// <value>
		/// The ReportMinDateRelativeIntervalTimeUnit.
		/// </value>
		[DomainElementProperty]
		public long ReportMinDateRelativeIntervalTimeUnit
		{
			get
			{
				long returnValue = 0;
				// A missing property or a missing value reads as 0, which is indistinguishable
				// from a stored 0.
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDateRelativeIntervalTimeUnit");
				if (property != null)
				{
					if (property.ValueAsLong.HasValue)
						returnValue = property.ValueAsLong.Value;
				}
				return returnValue;
			}
		}

/// <summary>
/// Gets the ViewGroupReferenceItems which the element belongs to.
/// </summary>
/// <value>The ViewGroupReferenceItems.</value>
		[Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
		public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
		{
			get
			{
				var returnValue = new List<IDomainEntityWrapper>();
				// A missing Instance or null Clients gives an empty list, never null.
				var clients = Instance?.Clients;
				if (clients == null)
					return returnValue;

				// Only dependency revisions of the ViewGroupReferenceItem subtype count; other
				// clients are ignored. Each match is wrapped by name through EntityService, so the
				// result list holds wrappers rather than typed revisions.
				foreach (var el in clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
				{
					returnValue.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", el));
				}

				return returnValue;
			}
		}
	}
	/// <summary>
	/// Extension methods that turn a current OrganizationPerformanceChartInstance into its stored
	/// revisions, returning only revisions whose SubtypeName matches this wrapper type.
	/// </summary>
	public static class OrganizationPerformanceChartInstanceRevisionExtension
	{
		/// <summary>
		/// Gets the revision of domain entity wrapper by revision point.
		/// </summary>
		/// <param name="wrapper">The wrapper.</param>
		/// <param name="session">The session.</param>
		/// <param name="revisionPointId">The revision point identifier.</param>
		/// <returns>
		/// OrganizationPerformanceChartInstanceRevision
		/// </returns>
		public static OrganizationPerformanceChartInstanceRevision GetRevisionByRevisionPointId(this OrganizationPerformanceChartInstance wrapper, RiaSession session, long revisionPointId)
		{
			// These checks throw ArgumentException, not ArgumentNullException, so callers catching
			// the more specific type will not see them.
			if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
			// Zero is treated as "not set"; any other value, including a negative one, is passed
			// on to the lookup.
			if (revisionPointId == 0)
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
			// The wrapper's Instance is dereferenced without a null check here, unlike
			// GetRevisionsByRevisionTime, which returns an empty list when Instance is null.
			var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// A revision of another subtype at this revision point gives null, the same as no
			// revision at all.
			if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance")
				return new OrganizationPerformanceChartInstanceRevision(session, revision);

			return null;
		}
		/// <summary>
		/// Gets the revisions of domain entity wrapper by revision time.
		/// </summary>
		/// <param name="wrapper">The wrapper.</param>
		/// <param name="session">The session.</param>
		/// <param name="startRevisionTime">Start revision time.</param>
		/// <param name="endRevisionTime">End revision time.</param>
		/// <returns>
		/// List of OrganizationPerformanceChartInstanceRevision
		/// </returns>
		public static IList<OrganizationPerformanceChartInstanceRevision> GetRevisionsByRevisionTime(this OrganizationPerformanceChartInstance wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
			// Equal start and end times are allowed, so a single instant can be queried; only a
			// start after the end is rejected.
			if (startRevisionTime > endRevisionTime)
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			var returnValue = new List<OrganizationPerformanceChartInstanceRevision>();
			if (wrapper.Instance == null)
				return returnValue;

			var revisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
			// Revisions of other subtypes in the time range are dropped, so the returned list can
			// be shorter than the one the lookup gave, or empty.
			foreach (var el in revisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance"))
			{
				returnValue.Add(new OrganizationPerformanceChartInstanceRevision(session, el));
			}

			return returnValue;
		}
	}
	// Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship
	[DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ActivityRealizeReqRship))]
	public class ActivityRealizeReqRshipRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Riaservice session for accessing MB database
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>DomainEntityWrapper instance as revision</summary>
		public IDomainDependencyRevision Instance { get; private set; }
		/// <summary>
		/// Gets the identity.
		/// </summary>
		/// <value>
		/// The identity.
		/// </value>
		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				return Instance != null ? Instance.Id : 0;
			}
		}
		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <value>
		/// The version.
		/// </value>
		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				return Instance != null ? Instance.Version : 0;
			}
		}
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <returns>dependency instance revision</returns>
		public override object GetInstance()
		{
			return Instance;
		}
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
		}
		/// <summary>
		/// Gets the stereo type.
		/// </summary>
		/// <value>
		/// The stereo type.
		/// </value>
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get { return Instance.StereoType; }
		}
		/// <summary>
		/// Gets the properties.
		/// </summary>
		/// <value>
		/// The properties.
		/// </value>
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get { return Instance.AllProperties; }
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ActivityRealizeReqRshipRevision" /> class.
		/// </summary>
		/// <param name="session">The riaservice.</param>
		/// <param name="instance">DomainEntityWrapper instance as revision.</param>
		/// <exception cref="System.ArgumentNullException">
		/// session
		/// or
		/// instance
		/// </exception>
		public ActivityRealizeReqRshipRevision(RiaSession session, IDomainDependencyRevision instance) : base()
		{
			// Both arguments are required, so Instance is never null after construction.
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			Instance = instance;
		}

/// <summary>
/// Gets the value of Activity which the element belongs to.
/// </summary>
/// <value>The Activity.</value>
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
		public virtual ActivityRevision Activity
		{
			get
			{
				IElementRevision element = Instance != null ? Instance.ClientElement : null;
				if (element == null)
					return null;
				if (element is ActivityRevision)
					return (ActivityRevision)element;
				// The client element is re-queried as an ActivityRevision at its own revision
				// point when it is not already one; the result may be null.
				return EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}

/// <summary>
/// Gets the value of Requirement which the element belongs to.
/// </summary>
/// <value>The Requirement.</value>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
		public virtual RequirementRevision Requirement
		{
			get
			{
				IElementRevision element = Instance != null ? Instance.ServerElement : null;
				if (element == null)
					return null;
				var wrapperInterface = element as IDomainElementRevision;
				// When the server element is not already a domain element revision, it is looked
				// up again by its Id within its own ContextRevisionPointId, so the result comes
				// from the same revision point and not the current state.
				if (wrapperInterface == null)
					wrapperInterface = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				// The server element is wrapped only when its SubtypeName is exactly the
				// Requirement wrapper type, so a dependency pointing at any other kind of element
				// yields null rather than a mis-typed RequirementRevision.
				if (wrapperInterface != null && wrapperInterface.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
					return new RequirementRevision(RiaSession, wrapperInterface);
				return null;
			}
		}
		/// <summary>
		/// Gets the activity which the element belongs to.
		/// </summary>
		/// <value>The activity.</value>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual ActivityRevision Parent
		{
			get
			{
				IElementRevision owner = Instance != null ? Instance.Parent : null;
				if (owner == null)
					return null;
				var ownerAsPackage = owner as ActivityRevision;
				if (ownerAsPackage != null)
					return ownerAsPackage;
				// Same fallback as Activity: a non-activity owner is re-queried as an
				// ActivityRevision at the owner's revision point, and may come back null.
				return EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
			}
		}
		/// <summary>
		/// Gets the value of RelativeWorkload.
		/// </summary>
		/// <value>
		/// The RelativeWorkload.
		/// </value>
		[DomainElementProperty]
		public double RelativeWorkload
		{
			get
			{
				double returnValue = 0;
				// Dependency properties are used here, not element properties. A missing property
				// or missing value reads as 0.0, for example an unset link reports the same as a
				// link with no workload.
				var property = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "RelativeWorkload");
				if (property != null)
				{
					if (property.ValueAsDouble.HasValue)
						returnValue = (double)property.ValueAsDouble.Value;
				}
				return returnValue;
			}
		}
	}
	/// <summary>
	/// Extension methods that turn a current ActivityRealizeReqRship into its stored revisions,
	/// returning only revisions whose SubtypeName matches this wrapper type.
	/// </summary>
	public static class ActivityRealizeReqRshipRevisionExtension
	{
		/// <summary>
		/// Gets the revision of domain entity wrapper by revision point.
		/// </summary>
		/// <param name="wrapper">The wrapper.</param>
		/// <param name="session">The session.</param>
		/// <param name="revisionPointId">The revision point identifier.</param>
		/// <returns>
		/// ActivityRealizeReqRshipRevision
		/// </returns>
		public static ActivityRealizeReqRshipRevision GetRevisionByRevisionPointId(this ActivityRealizeReqRship wrapper, RiaSession session, long revisionPointId)
		{
			if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
			// Zero is treated as "not set"; any other value is passed straight to the lookup.
			if (revisionPointId == 0)
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
			// The wrapper's Instance is dereferenced without a null check, unlike
			// GetRevisionsByRevisionTime below.
			var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship")
				return new ActivityRealizeReqRshipRevision(session, revision);

			return null;
		}
		/// <summary>
		/// Gets the revisions of domain entity wrapper by revision time.
		/// </summary>
		/// <param name="wrapper">The wrapper.</param>
		/// <param name="session">The session.</param>
		/// <param name="startRevisionTime">Start revision time.</param>
		/// <param name="endRevisionTime">End revision time.</param>
		/// <returns>
		/// List of ActivityRealizeReqRshipRevision
		/// </returns>
		public static IList<ActivityRealizeReqRshipRevision> GetRevisionsByRevisionTime(this ActivityRealizeReqRship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
			// Equal start and end times are allowed; only a start later than the end throws.
			if (startRevisionTime > endRevisionTime)
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			var returnValue = new List<ActivityRealizeReqRshipRevision>();
			if (wrapper.Instance == null)
				return returnValue;

			var revisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
			// Only revisions of the ActivityRealizeReqRship subtype are kept; the rest of the time
			// range's revisions are skipped.
			foreach (var el in revisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship"))
			{
				returnValue.Add(new ActivityRealizeReqRshipRevision(session, el));
			}

			return returnValue;
		}
	}
}
