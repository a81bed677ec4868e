/*
 * Wraps a revision of an abstract diagram lane as an activity lane. Id, Version, Name, StereoType
 * and AllProperties are read directly from the wrapped revision. Related elements are resolved
 * into typed wrappers: the semantic partition, child lanes, the parent lane, the enclosing region
 * and node references. The parent is examined twice, once as a lane and once as a region, so for a
 * given parent at most one of ParentActivityLane and ActivityRegion returns a wrapper. Every
 * wrapper created here gets the same session that was passed to the constructor.
 */
#pragma warning disable 1591
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
	using RiaEntityAttributes = Ixtevo.RiaFramework.RiaEntityAttributes;
	
	/// <summary>Model Activity LaneNode</summary>
	[DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramLaneRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ActivityLane))]
	public class ActivityLaneRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Kept for loading related entities by id and revision point. It is handed unchanged to
		/// each ActivityLaneRevision and ActivityRegionRevision created here.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		
		/// <summary>
		/// The instance of wrapped domain entity.
		/// </summary>
		public IAbstractDiagramLaneRevision @Instance { get; private set; }
		
		/// <summary>Entity instance property Id</summary>
		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				if (this.@Instance != null)
				{
					return this.@Instance.Id;
				}
				else
				{
					return 0;
				}
			}
		}
		
		/// <summary>Entity instance property Version</summary>
		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				if (this.@Instance != null)
				{
					return this.@Instance.Version;
				}
				else
				{
					return 0;
				}
			}
		}
		
		/// <summary>
		/// The instance of wrapped domain entity. Needed for Binding to work with subsets.
		/// </summary>
		public  override object GetInstance()
		{
			return this.@Instance;
		}
		
		/// <summary>Returns Name.</summary>
		[DomainElementInstanceProperty]
		public  string Name
		{
			get
			{
				// Dereferences Instance directly, unlike Id and Version, which test it for null
				// first.
				return (this.Instance).Name;
			}
		}
		
		/// <summary>Returns StereoType.</summary>
		[RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "StereoType")]
		public  IStereoTypeRevision StereoType
		{
			get
			{
				return (this.Instance).StereoType;
			}
		}
		
		/// <summary>Returns AllProperties.</summary>
		[RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
		public  System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return (this.Instance).AllProperties;
			}
		}
		
		/// <summary>Create wrapper for domain entity.</summary>
		/// <param name="session">RiaSession that is used to query property values that are not immediately available from given instance.</param>
		/// <param name="instance"> Entity instance which members are wrapped by this class.</param>
		public ActivityLaneRevision(RiaSession session, IAbstractDiagramLaneRevision instance)
		{
			// The session and the instance are both required, and each is checked before either
			// one is stored.
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			
			this.RiaSession = session;
			this.@Instance = instance;
		}
		
		/// <summary>
		/// Returns SemanticElement
		/// </summary>
		[RiaEntityAttributes.SubsetsAttribute(typeof(IDiagramElementRevision), "SemanticElement")]
		public virtual ModelActivityPartitionRevision ActivityPartition {  get {
			
			// The SemanticElement of this lane becomes the partition. A lane that is not a diagram
			// element, or that has no semantic element, gives null.
			IElementRevision root = (this.Instance as IDiagramElementRevision)?.SemanticElement;
			if (root == null)
			{
				return null;
			}
			
			// A partition revision is returned directly. Any other element is reloaded by Id and
			// ContextRevisionPointId, so the partition comes from the same revision point as the
			// lane.
			if (root is ModelActivityPartitionRevision)
			{
				return (ModelActivityPartitionRevision)root;
			}
			
			return EntityService.QueryEntity<ModelActivityPartitionRevision>(
				RiaSession, 
				root.Id, 
				root.ContextRevisionPointId
			);
		}
		}
		
		/// <summary>
		/// Returns ChildDiagramElements
		/// </summary>
		[RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityLaneRevision")]
		public virtual IList<ActivityLaneRevision> ChildActivityLanes {  get {
			
			// A new list is built on each read and is empty when nothing matches.
			IList<ActivityLaneRevision> list = new List<ActivityLaneRevision>();

			if (this.Instance == null)
			{
				return list;
			}

			// Only child elements that are lane revisions with the ActivityLane subtype are
			// wrapped. Other children, such as nodes, are ignored.
			foreach (var item in from p in this.Instance.ChildDiagramElements.OfType<IAbstractDiagramLaneRevision>() where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane" select p)
			{                                             
				list.Add(new ActivityLaneRevision(RiaSession,item));
			}                  
			return list;
		}
		}
		
		/// <summary>
		/// Returns ParentActivityLane
		/// </summary>
		[RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityLaneRevision")]
		public virtual ActivityLaneRevision ParentActivityLane {  get {
			
			// Returns null when the parent is missing or when it is not an activity lane.
			IElementRevision root = (this.Instance as IDiagramElementRevision)?.Parent;
			if (root == null)
			{
				return null;
			}
			
			IAbstractDiagramLaneRevision instance = root as IAbstractDiagramLaneRevision;
			// The query runs only when the parent's entity type id names the abstract diagram lane
			// type. Trace for a lane nested in a region: the parent does not cast to a lane, and
			// its type id is not the lane type, so no query runs and the result is null.
			if (instance == null 
					&& EntityService.GetEntityId(root).EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramLane")
			{
				instance = EntityService.QueryEntity<IAbstractDiagramLaneRevision>(
					RiaSession, 
					root.Id, 
					root.ContextRevisionPointId
				);
			}
			
			// A parent lane of another subtype is not wrapped, even though it was loaded as a
			// lane.
			if (instance != null
			    && instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane")
			{
				return new ActivityLaneRevision(RiaSession, instance);
			}
			
			return null;
		}
		}
		
		/// <summary>
		/// Returns ActivityRegion
		/// </summary>
		[RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityRegionRevision")]
		public virtual ActivityRegionRevision ActivityRegion {  get {
			
			// Mirrors ParentActivityLane, but for a region parent, so a lane placed directly under
			// a region resolves here instead.
			IElementRevision root = (this.Instance as IDiagramElementRevision)?.Parent;
			if (root == null)
			{
				return null;
			}
			
			IAbstractDiagramRegionRevision instance = root as IAbstractDiagramRegionRevision;
			// The region query is guarded by the region entity type id. A lane parent therefore
			// never triggers a region query.
			if (instance == null 
					&& EntityService.GetEntityId(root).EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegion")
			{
				instance = EntityService.QueryEntity<IAbstractDiagramRegionRevision>(
					RiaSession, 
					root.Id, 
					root.ContextRevisionPointId
				);
			}
			
			// The region is wrapped only if its SubtypeName names the activity region. Any other
			// region subtype gives null.
			if (instance != null
			    && instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityRegion")
			{
				return new ActivityRegionRevision(RiaSession, instance);
			}
			
			return null;
		}
		}
		
		/// <summary>
		/// Returns ActivityNodeReferences.
		/// </summary>
		public virtual IList<ActivityLaneNodeReferenceRevision> ActivityNodeReferences
		{
			get
			{
				IList<ActivityLaneNodeReferenceRevision> list = new List<ActivityLaneNodeReferenceRevision>();
				
				if (this.@Instance == null)
				{
					return list;
				}
				
				// The inverse of the action node's lane references: references that are not lane
				// node references or activity ones are skipped, and each kept reference gets a new
				// wrapper on every read.
				foreach (var item in from p in this.@Instance.NodeReferences.OfType<IAbstractDiagramLaneNodeReferenceRevision>() where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference" select p)
				{
					list.Add(new ActivityLaneNodeReferenceRevision(RiaSession,item));
				}
				return list;
			}
		}
	}
}
#pragma warning restore 1591
