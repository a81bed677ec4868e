/*
 * Wraps a revision of an abstract diagram node as an activity action node. Id, Version, Name,
 * StereoType and AllProperties are read directly from the wrapped revision. Related elements are
 * resolved into typed wrappers: the semantic element, the parent diagram, lane references and
 * control links. Related entities are narrowed by comparing their SubtypeName against a fixed full
 * type name. When the semantic element or parent is not already of the needed type, the stored
 * session is used to load it by id and revision point.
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
	
	/// <summary>Action node in Activity diagram</summary>
	[DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramNodeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ActivityActionNode))]
	public class ActivityActionNodeRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Set once in the constructor and passed to every wrapper this class creates, so related
		/// elements are queried through the same session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		
		/// <summary>
		/// The instance of wrapped domain entity.
		/// </summary>
		public IAbstractDiagramNodeRevision @Instance { get; private set; }
		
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
				// Name, StereoType and AllProperties are read straight from the wrapped revision;
				// they use no session query.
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
		public ActivityActionNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
		{
			// Both checks run before any state is assigned, so a failed construction leaves no
			// half-set wrapper.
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
		public virtual ModelActivityElementRevision ActivityElement {  get {
			
			// The as-cast with ?. makes an instance that is not an IDiagramElementRevision give
			// null here instead of throwing.
			IElementRevision root = (this.Instance as IDiagramElementRevision)?.SemanticElement;
			if (root == null)
			{
				return null;
			}
			
			// A semantic element that is already the typed revision is returned as is. Any other
			// element is reloaded through the session by its Id and ContextRevisionPointId, so the
			// result stays at the same revision point.
			if (root is ModelActivityElementRevision)
			{
				return (ModelActivityElementRevision)root;
			}
			
			return EntityService.QueryEntity<ModelActivityElementRevision>(
				RiaSession, 
				root.Id, 
				root.ContextRevisionPointId
			);
		}
		}
		
		/// <summary>
		/// Returns ActivityDiagram
		/// </summary>
		[RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
		public virtual ActivityDiagramRevision ActivityDiagram {  get {
			
			IElementRevision root = (this.Instance as IDiagramElementRevision)?.Parent;
			if (root == null)
			{
				return null;
			}
			
			IAbstractDiagramRevision instance = root as IAbstractDiagramRevision;
			
			// The parent is queried as a diagram without first checking its entity type id. The
			// lane's parent lookups do check it first.
			if (instance == null)
			{
				instance = EntityService.QueryEntity<IAbstractDiagramRevision>(
					RiaSession, 
					root.Id, 
					root.ContextRevisionPointId
				);
			}		
			
			// A parent found as a diagram is still rejected unless its SubtypeName names the
			// activity diagram. For example, a node on a diagram of another subtype gives null
			// here.
			if (instance != null
			    && instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
			{
				return new ActivityDiagramRevision(RiaSession, instance);
			}
			
			return null;
		}
		}
		
		/// <summary>
		/// Returns ActivityLaneReferences.
		/// </summary>
		public virtual IList<ActivityLaneNodeReferenceRevision> ActivityLaneReferences
		{
			get
			{
				IList<ActivityLaneNodeReferenceRevision> list = new List<ActivityLaneNodeReferenceRevision>();
				
				if (this.@Instance == null)
				{
					return list;
				}
				
				// OfType drops references that are not lane node references, and the subtype test
				// then keeps only activity ones, in source order. Each read builds a new list of
				// new wrappers, so edits to it do not reach the entity.
				foreach (var item in from p in this.@Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReferenceRevision>() where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference" select p)
				{
					list.Add(new ActivityLaneNodeReferenceRevision(RiaSession,item));
				}
				return list;
			}
		}
		
		/// <summary>
		/// Returns OutgoingControlLinks.
		/// </summary>
		public virtual IList<ActivityObjectLinkRevision> OutgoingControlLinks
		{
			get
			{
				IList<ActivityObjectLinkRevision> list = new List<ActivityObjectLinkRevision>();
				
				if (this.@Instance == null)
				{
					return list;
				}
				
				// Edges whose SubtypeName is not the activity object link type are skipped and not
				// wrapped.
				foreach (var item in from p in this.@Instance.OutgoingSimpleEdges where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectLink" select p)
				{
					list.Add(new ActivityObjectLinkRevision(RiaSession,item));
				}
				return list;
			}
		}
		
		/// <summary>
		/// Returns IncomingControlLinks.
		/// </summary>
		public virtual IList<ActivityObjectLinkRevision> IncomingControlLinks
		{
			get
			{
				IList<ActivityObjectLinkRevision> list = new List<ActivityObjectLinkRevision>();
				
				if (this.@Instance == null)
				{
					return list;
				}
				
				// Works the same way as OutgoingControlLinks, but over IncomingSimpleEdges.
				foreach (var item in from p in this.@Instance.IncomingSimpleEdges where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectLink" select p)
				{
					list.Add(new ActivityObjectLinkRevision(RiaSession,item));
				}
				return list;
			}
		}
	}
}
#pragma warning restore 1591
