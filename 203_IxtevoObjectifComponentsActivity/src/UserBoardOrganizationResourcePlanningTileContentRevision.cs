/*
 * Wraps one stored revision of an organization resource planning tile content element for
 * read-only access, holding the RiaSession and IDomainElementRevision passed to the constructor.
 * Its report settings are looked up by name among the element's DomainElementProperties on every
 * read, and 0 or null is returned when a setting is absent. The owning tile is resolved through
 * EntityService and wrapped only when it carries the tile subtype.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System.ComponentModel.DataAnnotations;

    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevision(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardOrganizationResourcePlanningTileContent))]
	public class UserBoardOrganizationResourcePlanningTileContentRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Used only by UserBoardTile to query and wrap the parent element.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// Assigned only by the constructor, which refuses null.
		/// </summary>
		public IDomainElementRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				// Yields 0 rather than throwing when no revision is wrapped.
				if (this.Instance == null)
					return 0;
				return this.Instance.Id;
			}
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				if (this.Instance == null)
					return 0;
				return this.Instance.Version;
			}
		}

		/// <summary>
		/// Hands back the wrapped revision itself as the object behind this wrapper.
		/// </summary>
		public override object GetInstance()
		{
			return this.Instance;
		}


		/// <summary>
		/// Name, StereoType and AllProperties pass through to the wrapped revision on each call.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
		}

		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get { return Instance.StereoType; }
		}

		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		
		

		/// <summary>
		/// A null session or instance throws ArgumentNullException before anything is stored.
		/// </summary>
		public UserBoardOrganizationResourcePlanningTileContentRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
				throw new ArgumentNullException("session");
				
			if (instance == null)
				throw new ArgumentNullException("instance");

            this.RiaSession = session;
            this.Instance = instance;
			
		}




		/// <summary>
		/// Takes the first property named DataPointInterval. A missing property or a null
		/// ValueAsLong gives 0, and a stored 7 returns 7.
		/// </summary>
		[DomainElementProperty]
		public long DataPointInterval
		{
			get
			{
				var ret = (long)0;
				var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DataPointInterval");

				if (prop != null)
				{
					if (prop.ValueAsLong != null) { ret = prop.ValueAsLong.Value; }
				}
		
				return ret;
			}
		}

			

		/// <summary>
		/// Unlike the long settings, this is nullable. A missing property and a null
		/// ValueAsDateTime both yield null, so callers must handle the no-date case.
		/// </summary>
		[DomainElementProperty]
		public DateTime? ReportMinDate
		{
			get
			{
				var ret = default(DateTime?);
				var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDate");

				if (prop != null)
				{
					if (prop.ValueAsDateTime != null) { ret = prop.ValueAsDateTime; }
				}
		
				return ret;
			}
		}

			

		/// <summary>
		/// Same nullable lookup as ReportMinDate, keyed on ReportMaxDate.
		/// </summary>
		[DomainElementProperty]
		public DateTime? ReportMaxDate
		{
			get
			{
				var ret = default(DateTime?);
				var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDate");

				if (prop != null)
				{
					if (prop.ValueAsDateTime != null) { ret = prop.ValueAsDateTime; }
				}
		
				return ret;
			}
		}

			

		/// <summary>
		/// The raw long is returned without conversion, and it is 0 when absent or null.
		/// </summary>
		[DomainElementProperty]
		public long ReportMaxDateRelativeIntervalTimeUnit
		{
			get
			{
				var ret = (long)0;
				var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalTimeUnit");

				if (prop != null)
				{
					if (prop.ValueAsLong != null) { ret = prop.ValueAsLong.Value; }
				}
		
				return ret;
			}
		}

			

		/// <summary>
		/// Same lookup keyed on ReportMaxDateRelativeIntervalCount. A stored 3 reads as 3, and an
		/// absent value reads as 0.
		/// </summary>
		[DomainElementProperty]
		public long ReportMaxDateRelativeIntervalCount
		{
			get
			{
				var ret = (long)0;
				var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalCount");

				if (prop != null)
				{
					if (prop.ValueAsLong != null) { ret = prop.ValueAsLong.Value; }
				}
		
				return ret;
			}
		}

			

		/// <summary>
		/// The parent is taken as a revision directly or queried by its Id and
		/// ContextRevisionPointId. It is wrapped as a UserBoardTileRevision only when its
		/// SubtypeName is the tile type, and otherwise null is returned. Callers must cast the
		/// IDomainEntityWrapper result.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileRevision")]
		public virtual IDomainEntityWrapper UserBoardTile
		{
            get
            {
				var ownerMod = this.Instance?.Parent;

				if (ownerMod == null)
					return null;

				IDomainElementRevision ownerModSubtype = null;

				var ownerModSubtypeRevision = ownerMod as IDomainElementRevision;
				if (ownerModSubtypeRevision!= null)
                    ownerModSubtype = ownerModSubtypeRevision;
				else
					ownerModSubtype = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, ownerMod.Id, ownerMod.ContextRevisionPointId);

				// The null-conditional turns a query that finds nothing into a null return instead
				// of an exception.
				if (ownerModSubtype?.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile")
					return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileRevision", ownerModSubtype);
                         
				return null;
			}
		}
        
	}
}
