/*
 * Presents one stored revision of an earned-value tile content element as a read-only wrapper over
 * the IDomainElementRevision and RiaSession given to the constructor. Each scalar setting is found
 * by name among the element's DomainElementProperties every time it is read. The linked activity
 * and owning tile are loaded through EntityService with the session when the linked element is not
 * already a revision object.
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
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardEarnedValueTileContent))]
	public class UserBoardEarnedValueTileContentRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Used only by ContextActivity and UserBoardTile for their EntityService lookups.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// Set once by the constructor, which rejects null.
		/// </summary>
		public IDomainElementRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				// Gives 0 instead of throwing when no revision is wrapped.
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

		public override object GetInstance()
		{
			return this.Instance;
		}


		/// <summary>
		/// Name, StereoType and AllProperties read straight from the wrapped revision on each call.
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
		/// Either argument being null throws ArgumentNullException before any state is assigned.
		/// </summary>
		public UserBoardEarnedValueTileContentRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
				throw new ArgumentNullException("session");
				
				
			if (instance == null)
				throw new ArgumentNullException("instance");

            this.RiaSession = session;
            this.Instance = instance;

			
		}




		/// <summary>
		/// Takes the first property named PlanningRevisionPoint. A missing property and a null
		/// ValueAsLong both give 0, so unset can't be told from zero. A stored 42 returns 42.
		/// </summary>
		[DomainElementProperty]
		public long PlanningRevisionPoint
		{
			get
			{
				var ret = (long)0;
				var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PlanningRevisionPoint");

				if (prop != null)
				{
					if (prop.ValueAsLong != null) { ret = prop.ValueAsLong.Value; }
				}
		
				return ret;
			}
		}

			

		/// <summary>
		/// Same lookup, keyed on EarnedValueCalculationMode, returning the raw long.
		/// </summary>
		[DomainElementProperty]
		public long EarnedValueCalculationMode
		{
			get
			{
				var ret = (long)0;
				var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EarnedValueCalculationMode");

				if (prop != null)
				{
					if (prop.ValueAsLong != null) { ret = prop.ValueAsLong.Value; }
				}
		
				return ret;
			}
		}

			

	
		/// <summary>
		/// A ReferencedElement that is already an ActivityRevision is returned as is. Otherwise the
		/// activity is queried by the element's Id and ContextRevisionPointId. The result is null
		/// when there is no referenced element.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ReferencedElement")]
		public virtual ActivityRevision ContextActivity
		{
			get
			{

				var referencedElementMod = this.Instance?.ReferencedElement;

				if (referencedElementMod == null)
					return null;
				else
				{
					var ret = referencedElementMod as ActivityRevision;
				if (ret != null)
					return ret;
				else
					return EntityService.QueryEntity<ActivityRevision>(this.RiaSession, referencedElementMod.Id, referencedElementMod.ContextRevisionPointId);
				}
			
			}
		}

		/// <summary>
		/// Uses the parent directly when it is already a revision and otherwise queries it by Id
		/// and ContextRevisionPointId. It is wrapped as a UserBoardTileRevision only when its
		/// SubtypeName names the tile type, and any other parent yields null. The return type is
		/// IDomainEntityWrapper, so callers cast it.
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

				// The null-conditional makes a query that finds nothing fall through to null
				// instead of throwing.
				if (ownerModSubtype?.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile")
					return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileRevision", ownerModSubtype);
                         
				return null;
			}
		}
        

		
		/// <summary>
		/// Read like the other long settings: 0 when absent or null.
		/// </summary>
		[DomainElementProperty]
		public long EarnedValueKind
		{
			get
			{
				var ret = (long)0;
				var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EarnedValueKind");

				if (prop != null)
				{
					if (prop.ValueAsLong != null) { ret = prop.ValueAsLong.Value; }
				}
		
				return ret;
			}
		}

			

	}
}
