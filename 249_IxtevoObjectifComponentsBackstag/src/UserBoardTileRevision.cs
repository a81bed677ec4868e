/*
 * Wraps one read-only IDomainElementRevision of a user board tile together with the RiaSession it
 * was read in. The wrapper exposes the revision's base data, typed values looked up by property
 * name, and related revisions: the referenced element, the owning tile group and child content
 * entries. Every getter reads from Instance on each access and keeps no results. The stored
 * session is reused whenever a related revision must be fetched through EntityService or wrapped.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions
{
 	[RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile))]
	[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
	public class UserBoardTileRevision: AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Kept so reference getters can query EntityService and build child wrappers in the same
		/// session this revision was read from.
		/// </summary>
		protected RiaSession RiaSession
		{
			get;
			private set;
		}

		public IDomainElementRevision Instance
		{
			get;
			private set;
		}

		#region Base element's properties

		/// <summary>
		/// The 0 fallback is only reachable for a null Instance, which the constructor rejects.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				if(Instance != null)
					return Instance.Id;
				return 0;
			}
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				if(Instance != null)
					return Instance.Version;
				return 0;
			}
		}
		public override object GetInstance()
		{
			return this.Instance;
		}
		/// <summary>
		/// Name, StereoType and AllProperties dereference Instance without a check, relying on the
		/// constructor's non-null guarantee.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				return this.Instance.Name;
			}
		}
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get
			{
				return this.Instance.StereoType;
			}
		}
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return this.Instance.AllProperties;
			}
		}

		#endregion

		/// <summary>
		/// Both arguments are required, so every constructed wrapper has a non-null Instance and
		/// RiaSession.
		/// </summary>
		public UserBoardTileRevision(RiaSession session, IDomainElementRevision instance)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			if (instance == null)
				throw new ArgumentNullException("instance");


			this.RiaSession = session;
			this.Instance = instance;
		}

		#region Properties

		[DomainElementProperty]
		public Int64 TileIndex
		{
			get
			{
				Int64 result = default(Int64);
				// Only the first property named "TileIndex" counts. If none exists or its
				// ValueAsLong is null, the result stays 0; for example, a tile saved without a
				// TileIndex reads as 0.
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TileIndex");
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

		[DomainElementProperty]
		public Boolean IsFlowBreak
		{
			get
			{
				Boolean result = default(Boolean);
				// A missing "IsFlowBreak" entry, or one with no boolean value, yields false.
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsFlowBreak");
				if (property != null)
				{
					if (property.ValueAsBool.HasValue)
					{
						result = property.ValueAsBool.Value;
					}
				}
				return result;
			}
		}

		[DomainElementProperty]
		public Int64 Size
		{
			get
			{
				Int64 result = default(Int64);
				// Same lookup as TileIndex: the first "Size" entry's long value, else 0.
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Size");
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

		[DomainElementProperty]
		public Boolean IsMaximized
		{
			get
			{
				Boolean result = default(Boolean);
				// A missing "IsMaximized" entry, or one with no boolean value, reads as false.
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsMaximized");
				if (property != null)
				{
					if (property.ValueAsBool.HasValue)
					{
						result = property.ValueAsBool.Value;
					}
				}
				return result;
			}
		}

		#endregion

		#region References

		[Subsets(typeof(IElementRevision), "ReferencedElement")]
		public virtual IElementRevision Element
		{
			get
			{
				// Returns null when there is no reference. A reference that already is an
				// IElementRevision is returned as is. Otherwise it is queried by Id at its
				// ContextRevisionPointId, giving the element as seen from that revision point.
				var referencedElement = this.Instance?.ReferencedElement;
				if (referencedElement == null)
				{
					return null;
				}

				var ielement = referencedElement as IElementRevision;
				if (ielement != null)
					return ielement;

				// Get referenced element revision from the given referenced revision and context
				return EntityService.QueryEntity<IElementRevision>(this.RiaSession, referencedElement.Id, referencedElement.ContextRevisionPointId);
			}
		}
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileGroupRevision")]
		public virtual UserBoardTileGroupRevision UserBoardTileGroup
		{
			get
			{
				var owner = this.Instance?.Parent;
				if (owner == null)
				{
					return null;
				}

				// A parent that is not already a revision object is loaded at its own context
				// revision point before its subtype is checked.
				var ownerRevision = owner as IDomainElementRevision;
				if (ownerRevision == null)
				{
					ownerRevision = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
				}

				// Only a parent whose SubtypeName is the tile group type is wrapped; any other
				// parent yields null rather than a wrapper of the wrong kind.
				if (ownerRevision != null && ownerRevision.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileGroup")
				{
					return new UserBoardTileGroupRevision(this.RiaSession, ownerRevision);
				}

				return null;
			}
		}

		[Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileContentCacheRevision")]
		public virtual IList<Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileContentCacheRevision> UserBoardTileContentCaches
		{
			get
			{
				var result = new List<Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileContentCacheRevision>();

				if (this.Instance == null)
				{
					return result;
				}

				// Child domain elements are filtered by subtype name, and each match gets a new
				// wrapper on every access. The returned list is a fresh copy, so adding to it does
				// not change the revision.
				var referenceRevisions = this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileContentCache");

				foreach (var revision in referenceRevisions)
				{
					result.Add(new Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileContentCacheRevision(this.RiaSession, revision));
				}

				return result;
			}
		}

		[Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.UserBoardOrganizationResourcePlanningTileContentRevision")]
		public virtual IList<IDomainEntityWrapper> UserBoardOrganizationResourcePlanningTileContents
		{
			get
			{
				var result = new List<IDomainEntityWrapper>();

				// Unlike UserBoardTileContentCaches, this also tolerates a null DomainElements
				// collection and returns an empty list.
				var domainElements = this.Instance?.DomainElements;
				if (domainElements == null)
				{
					return result;
				}

				var referenceRevisions = domainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardOrganizationResourcePlanningTileContent");

				foreach (var revision in referenceRevisions)
				{
					// The wrapper is created from its revision type name through EntityService
					// instead of a constructor, so items are typed only as IDomainEntityWrapper
					// and callers must cast them.
					result.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.UserBoardOrganizationResourcePlanningTileContentRevision", revision));
				}

				return result;
			}
		}

		[Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.UserBoardEarnedValueTileContentRevision")]
		public virtual IList<IDomainEntityWrapper> UserBoardEarnedValueTileContents
		{
			get
			{
				var result = new List<IDomainEntityWrapper>();

				var domainElements = this.Instance?.DomainElements;
				if (domainElements == null)
				{
					return result;
				}

				var referenceRevisions = domainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardEarnedValueTileContent");

				foreach (var revision in referenceRevisions)
				{
					// Same name-based creation as the planning tile contents, here for earned
					// value content revisions.
					result.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.UserBoardEarnedValueTileContentRevision", revision));
				}

				return result;
			}
		}

		#endregion

		[DomainElementProperty]
		public Int64 CustomColor
		{
			get
			{
				Int64 result = default(Int64);
				// Reads the first "CustomColor" entry's long value; with no entry or no value the
				// result is 0.
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CustomColor");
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
	}
}
