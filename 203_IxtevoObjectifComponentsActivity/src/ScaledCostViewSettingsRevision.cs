/*
 * Exposes a read-only view of one stored revision of a scaled cost view settings element, wrapping
 * an IDomainElementRevision and a RiaSession given to the constructor. Each settings property
 * finds a named entry in the instance's DomainElementProperties and falls back to a default (null,
 * 0 or an empty string) when the entry is missing or holds no value. The owner property returns
 * the parent directly when it already has the right type, and otherwise queries the entity service
 * at the parent's context revision point.
 */
using System;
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
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ScaledCostViewSettings))]
    public class ScaledCostViewSettingsRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Session used only for the owner lookup query; it is set once in the constructor and is
        /// non-null after it.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        public IDomainElementRevision Instance { get; private set; }

	/// <summary>
	/// Returns 0 instead of throwing when Instance is null; Name, StereoType and AllProperties
	/// below have no such guard and read Instance directly.
	/// </summary>
	[DomainElementInstanceProperty]
	public long Id { get { return Instance != null ? Instance.Id : 0L; } }

	[DomainElementInstanceProperty]
	public long Version { get { return Instance != null ? Instance.Version : 0L; } }
		
        /// <summary>
        /// Hands back the wrapped revision element itself, typed as object.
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

	/// <summary>
	/// A null session or instance throws ArgumentNullException before any state is assigned, so a
	/// constructed object always holds both.
	/// </summary>
	public ScaledCostViewSettingsRevision(RiaSession session, IDomainElementRevision instance)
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
		this.Instance = instance;
	}

        ///<summary>
        /// Start time of created report
        ///</summary>
	[DomainElementProperty]
	public DateTime? IntervalStartDate
	{
		get
		{
			DateTime? result = null;
			// FirstOrDefault takes the first entry named "IntervalStartDate"; later entries with
			// the same name are ignored, and no match or an unset date yields null.
			IDomainElementPropertyRevision property = Instance.DomainElementProperties
				.FirstOrDefault(p => p.PropertyName == "IntervalStartDate");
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
        /// End time of created report
        ///</summary>
	[DomainElementProperty]
	public DateTime? IntervalEndDate
	{
		get
		{
			DateTime? result = null;
			IDomainElementPropertyRevision property = Instance.DomainElementProperties
				.FirstOrDefault(p => p.PropertyName == "IntervalEndDate");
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
        /// Unit for displaying units
        ///</summary>
	[DomainElementProperty]
	public long TimeScaleUnit
	{
		get
		{
			// A missing entry, an entry without a long value and a stored 0 all read as 0, so
			// callers cannot tell these cases apart.
			long result = 0;
			IDomainElementPropertyRevision property = Instance.DomainElementProperties
				.FirstOrDefault(p => p.PropertyName == "TimeScaleUnit");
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
        /// Id of the view the report is created from
        ///</summary>
	[DomainElementProperty]
	public string ViewUuid
	{
		get
		{
			// Starts from an empty string, so the result is never null even when the entry is
			// missing or its string value is null.
			string result = "";
			IDomainElementPropertyRevision property = Instance.DomainElementProperties
				.FirstOrDefault(p => p.PropertyName == "ViewUuid");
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
	/// Gets the owner of the ScaledCostChartViewSetting.
	/// </summary>
	/// <returns>The Projectuser where current ScaledCostChartViewSetting belongs to</returns>
	[Subsets(typeof(IElementRevision), "Owner")]
	public virtual ProjectUserRevision ProjectUser
	{
		get
		{
			// The null-conditional returns null for a missing parent instead of throwing.
			var con = Instance?.Parent;

			if (con == null)
			{
				return null;
			}

			// If the parent is already a ProjectUserRevision it is returned as is; otherwise it is
			// loaded by the parent's Id at the parent's ContextRevisionPointId, so the owner comes
			// from the same revision context.
			var obj = con as ProjectUserRevision;
			if (obj != null)
			{
				return obj;
			}

			return EntityService.QueryEntity<ProjectUserRevision>(RiaSession, con.Id, con.ContextRevisionPointId);
		}
	}
    }
}
