using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
    /// <summary>
    /// Read-only view of one saved revision of a project roadmap chart; every value is read from
    /// the wrapped element revision.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ProjectRoadMapChartInstance))]
    public class ProjectRoadMapChartInstanceRevision : AbstractDomainEntityWrapperRevision
    {
        protected RiaSession RiaSession { get; private set; }
        public IDomainElementRevision Instance { get; private set; }

	[DomainElementInstanceProperty]
	public long Id { get { return Instance != null ? Instance.Id : 0L; } }

	[DomainElementInstanceProperty]
	public long Version { get { return Instance != null ? Instance.Version : 0L; } }
		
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

	public ProjectRoadMapChartInstanceRevision(RiaSession session, IDomainElementRevision instance)
	{
		if (session == null)
		{
			throw new ArgumentNullException("session");
		}
		if (instance == null)
		{
			throw new ArgumentNullException("instance");
		}
		this.RiaSession = session;
		// Both are non-null from here on, so getters that dereference Instance without a check
		// rely on this constructor.
		this.Instance = instance;
	}

        ///<summary>
        /// Report minimum date, filtering is done based on this date
        ///</summary>
	[DomainElementProperty]
	public DateTime? ReportMinDate
	{
		get
		{
			DateTime? result = null;
			// Properties are matched by exact, case-sensitive name; if several share the name, the
			// first one wins. A missing property or empty value reads as null.
			IDomainElementPropertyRevision property = Instance.DomainElementProperties
				.FirstOrDefault(p => p.PropertyName == "ReportMinDate");
			if (property != null)
			{
				if (property.ValueAsDateTime.HasValue)
				{
					result = property.ValueAsDateTime;
				}
			}
			return result;
		}
	}

        ///<summary>
        /// Report maximum date, filtering is done based on this date
        ///</summary>
	[DomainElementProperty]
	public DateTime? ReportMaxDate
	{
		// The stored value is returned as it is; it is not recalculated here from the relative
		// interval count and unit.
		get
		{
			DateTime? result = null;
			IDomainElementPropertyRevision property = Instance.DomainElementProperties
				.FirstOrDefault(p => p.PropertyName == "ReportMaxDate");
			if (property != null)
			{
				if (property.ValueAsDateTime.HasValue)
				{
					result = property.ValueAsDateTime;
				}
			}
			return result;
		}
	}

        ///<summary>
        /// Report relative interval unit. When report is created or updated the max date property ReportMaxDate is calculated based on the report relative interval count and this time unit.
        ///</summary>
	[DomainElementProperty]
	public long ReportMaxDateRelativeIntervalTimeUnit
	{
		get
		{
			// A missing property reads as 0, the same as a stored zero unit.
			long result = 0;
			IDomainElementPropertyRevision property = Instance.DomainElementProperties
				.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalTimeUnit");
			if (property != null)
			{
				if (property.ValueAsLong.HasValue)
				{
					result = property.ValueAsLong.Value;
				}
			}
			return result;
		}
	}

        ///<summary>
        /// Report relative interval count. When report is created or updated the max date property ReportMaxDate is calculated based on this interval count and unit.
        ///</summary>
	[DomainElementProperty]
	public long ReportMaxDateRelativeIntervalCount
	{
		get
		{
			// A missing property reads as 0. For example, a count of 3 with some unit is how the
			// maximum date was derived when it was saved, but this getter never recomputes that
			// date.
			long result = 0;
			IDomainElementPropertyRevision property = Instance.DomainElementProperties
				.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalCount");
			if (property != null)
			{
				if (property.ValueAsLong.HasValue)
				{
					result = property.ValueAsLong.Value;
				}
			}
			return result;
		}
	}

        ///<summary>
        /// Stereotypes that are selected in a filter
        ///</summary>
	[DomainElementProperty]
	public string SelectedStereotypeNames
	{
		get
		{
			// The names come back as one raw string that is not split here; missing or null gives
			// an empty string.
			string result = "";
			IDomainElementPropertyRevision property = Instance.DomainElementProperties
				.FirstOrDefault(p => p.PropertyName == "SelectedStereotypeNames");
			if (property != null)
			{
				if (property.ValueAsString != null)
				{
					result = property.ValueAsString;
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Gets the owner of the ProjectRoadMapChartInstance.
	/// </summary>
	/// <returns>The package where current ProjectRoadMapChartInstance belongs to</returns>
	[Subsets(typeof(IElementRevision), "Owner")]
	public virtual IPackageRevision Package
	{
		get
		{
			// The parent may already be a package revision; otherwise it is loaded by id at the
			// parent's own revision point.
			var con = Instance?.Parent;

			if (con == null)
			{
				return null;
			}

			var obj = con as IPackageRevision;
			if (obj != null)
			{
				return obj;
			}

			return EntityService.QueryEntity<IPackageRevision>(RiaSession, con.Id, con.ContextRevisionPointId);
		}
	}

	/// <summary>
	/// Gets the ViewGroupReferenceItem depending on the ProjectRoadMapChartInstance.
	/// </summary>
	/// <returns>Enumerator of ViewGroupReferenceItem that depends on the current ProjectRoadMapChartInstance</returns>
	[Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
	public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
	{
		get
		{
			IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
			// Instance is never null after construction, but a null Clients collection still gives
			// an empty list.
			ReadOnlyCollection<IDependsRelationshipRevision> clients = Instance?.Clients;

			if (clients == null)
			{
				return result;
			}

			// Only dependency relationships of the view group reference item subtype are kept;
			// other client relationships are skipped.
			foreach (IDomainDependencyRevision el in clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
			{
				// The wrapper type is resolved by its full type name string, so renaming or moving
				// that revision class breaks this lookup without a compile error.
				result.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", el));
			}

			return result;
		}
	}

        ///<summary>
        /// Checkbox to determine, whether Value Streams have to be considered, when data is rendered
        ///</summary>
	[DomainElementProperty]
	public bool IsConsiderValueStreamsSelected
	{
		get
		{
			// A missing property or a null value reads as false, the same as an unchecked box.
			bool result = false;
			IDomainElementPropertyRevision property = Instance.DomainElementProperties
				.FirstOrDefault(p => p.PropertyName == "IsConsiderValueStreamsSelected");
			if (property != null)
			{
				if (property.ValueAsBool != null)
				{
					result = property.ValueAsBool.Value;
				}
			}
			return result;
		}
	}
    }
}
