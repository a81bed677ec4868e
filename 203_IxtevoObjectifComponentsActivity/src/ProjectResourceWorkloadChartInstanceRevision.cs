/*
 * Presents one stored revision of a project resource workload chart instance as a read-only
 * wrapper over an IDomainElementRevision. Plain values are read straight from the wrapped
 * revision. Named domain properties are looked up by name in its property list and fall back to 0
 * or null when absent. Related elements are used as-is when they already have the requested
 * revision type. Otherwise they are fetched through EntityService with the session, using the
 * element's Id and its ContextRevisionPointId so the result comes from the same revision point.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
	[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ProjectResourceWorkloadChartInstance))]
	public class ProjectResourceWorkloadChartInstanceRevision : AbstractDomainEntityWrapperRevision
	{
		#region Constructor
		/// <summary>
		/// Both arguments are required, and Instance has a private setter, so within this class
		/// Instance is non-null for the object's whole life.
		/// </summary>
		public ProjectResourceWorkloadChartInstanceRevision(RiaSession session, IDomainElementRevision instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			RiaSession = session;
			Instance = instance;
		}
		#endregion

		#region Private/Protected properties
		/// <summary>
		/// Kept only so that related elements can be resolved through EntityService in the same
		/// session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		#endregion

		#region Public properties
		public IDomainElementRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			get { return Instance != null ? Instance.Id : 0; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance != null ? Instance.Version : 0; }
		}

		/// <summary>
		/// Hands out the underlying revision object rather than this wrapper.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				return Instance.Name;
			}
		}

		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get
			{
				return Instance.StereoType;
			}
		}

		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}

		[DomainElementProperty]
		public long DataPointInterval
		{
			get
			{
				long value = 0;
				// The first property named "DataPointInterval" wins if several exist. A missing
				// property and a property with a null long value both yield 0, so a stored 0
				// cannot be told apart from an unset value.
				var porperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DataPointInterval");

				if (porperty != null)
				{
					if (porperty.ValueAsLong != null)
					{
						value = porperty.ValueAsLong.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public DateTime? ReportMinDate
		{
			get
			{
				// Stays null when the property is missing or holds no date, so callers must handle
				// an open lower bound.
				DateTime? value = null;
				var porperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDate");

				if (porperty != null)
				{
					if (porperty.ValueAsDateTime != null)
					{
						value = porperty.ValueAsDateTime;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public DateTime? ReportMaxDate
		{
			get
			{
				// Same lookup as ReportMinDate, but for the upper bound; null when the property is
				// missing or holds no date.
				DateTime? value = null;
				var porperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDate");

				if (porperty != null)
				{
					if (porperty.ValueAsDateTime != null)
					{
						value = porperty.ValueAsDateTime;
					}
				}
				return value;
			}
		}

		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision Package
		{
			get
			{
				// The owning package is the Parent. A Parent that is already an IPackageRevision
				// is returned directly. Otherwise it is queried by Id at the Parent's own revision
				// point, so the package comes from the same point in history as this chart.
				var element = Instance?.Parent;
				if (element == null)
				{
					return null;
				}
				if (element is IPackageRevision result)
				{
					return result;
				}
				return EntityService.QueryEntity<IPackageRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}

		[DomainElementProperty]
		public long ReportMaxDateRelativeIntervalTimeUnit
		{
			get
			{
				long value = 0;
				var porperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalTimeUnit");

				if (porperty != null)
				{
					if (porperty.ValueAsLong != null)
					{
						value = porperty.ValueAsLong.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public long ReportMaxDateRelativeIntervalCount
		{
			get
			{
				long value = 0;
				var porperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalCount");

				if (porperty != null)
				{
					if (porperty.ValueAsLong != null)
					{
						value = porperty.ValueAsLong.Value;
					}
				}
				return value;
			}
		}

		/// <summary>
		/// Kind and time-unit values are returned as raw longs with no mapping here. The 0 fallback
		/// applies as for DataPointInterval.
		/// </summary>
		[DomainElementProperty]
		public long ReportMinDateKind
		{
			get
			{
				long value = 0;
				var porperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDateKind");

				if (porperty != null)
				{
					if (porperty.ValueAsLong != null)
					{
						value = porperty.ValueAsLong.Value;
					}
				}
				return value;
			}
		}

		[DomainElementProperty]
		public long ReportMaxDateKind
		{
			get
			{
				long value = 0;
				var porperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateKind");

				if (porperty != null)
				{
					if (porperty.ValueAsLong != null)
					{
						value = porperty.ValueAsLong.Value;
					}
				}
				return value;
			}
		}

		[Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
		public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
		{
			get
			{
				var result = new List<IDomainEntityWrapper>();
				// Clients are filtered by the live ViewGroupReferenceItem subtype name, but each
				// match is wrapped as the revision wrapper type named in the call below. With no
				// clients the result is an empty list, not null.
				const string subtypeName = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem";
				var entities = Instance?.Clients;
				if (entities == null)
				{
					return result;
				}

				foreach (var el in entities.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == subtypeName))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", el));
				}
				return result;
			}
		}

		[Subsets(typeof(IElementRevision), "ReferencedElement")]
		public virtual ActivityRevision ContextActivity
		{
			get
			{
				// ContextActivity and ProjectGroup both read the same ReferencedElement. Each
				// first tries a direct cast to its own type, then falls back to querying that type
				// at the element's revision point.
				var element = Instance?.ReferencedElement;
				if (element == null)
				{
					return null;
				}
				if (element is ActivityRevision result)
				{
					return result;
				}
				return EntityService.QueryEntity<ActivityRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}

		[Subsets(typeof(IElementRevision), "ReferencedElement")]
		public virtual ProjectGroupRevision ProjectGroup
		{
			get
			{
				var element = Instance?.ReferencedElement;
				if (element == null)
				{
					return null;
				}
				if (element is ProjectGroupRevision result)
				{
					return result;
				}
				return EntityService.QueryEntity<ProjectGroupRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}
		#endregion
	}
}
