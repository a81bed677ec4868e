/*
 * Presents generic diagram-node revisions as typed, read-only views for three kinds of
 * activity-diagram node: initial, final and flow-final. Each wrapper is built from a RiaSession
 * and an IAbstractDiagramNodeRevision, both required, and keeps them for its whole lifetime.
 * Scalar members pass straight through to the wrapped instance. Navigation members either reuse an
 * object that already has the expected type or fetch it through EntityService by id and context
 * revision point. Related diagram items are kept only when their SubtypeName equals the full name
 * of the expected activity wrapper type, and lists and diagram wrappers are rebuilt on every get.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
	/// <summary>
	/// Revision view of an activity initial node; the attributes tie it to the
	/// IAbstractDiagramNodeRevision it wraps and to the ActivityInitialNode wrapper it is a
	/// revision of, and it differs from the final-node views only in exposing outgoing rather than
	/// incoming control links.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityInitialNode))]
	public class ActivityInitialNodeRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Kept only for lookups: it is passed to EntityService when a related revision is not
		/// already of the needed type, and handed on to each child wrapper this class creates.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		public IAbstractDiagramNodeRevision Instance { get; private set; }
	
        [DomainElementInstanceProperty]
	    public long Id
	    {
	        // Falls back to 0 when there is no instance instead of throwing; Version below follows
	        // the same rule.
	        get { return Instance == null ? 0 : Instance.Id; }
	    }
	
	    [DomainElementInstanceProperty]
	    public long Version
	    {
	        get { return Instance == null ? 0 : Instance.Version; }
	    }
	
		public override object GetInstance()
		{
			// Hands back the raw node revision itself, not a copy or a wrapper.
			return this.Instance;
		}
	
        [DomainElementInstanceProperty]
	    public string Name
	    {
	        // Unlike Id and Version, this and the two members below read Instance with no null
	        // check.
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
		/// Both arguments are checked before anything is stored, so a constructed wrapper always
		/// holds a session and an instance.
		/// </summary>
		public ActivityInitialNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
		{
			if( session == null) throw new ArgumentNullException("session");
			if(instance == null) throw new ArgumentNullException("instance");
			this.RiaSession = session;
			this.Instance = instance;
		}

	    [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
	    public virtual ModelActivityElementRevision ActivityElement
	    {
	        get
	        {
	            // The null-conditional yields null both when there is no instance and when the
	            // node has no semantic element, and both cases return null.
	            IElementRevision rev = Instance?.SemanticElement;
	            if(rev == null) return null;
	            ModelActivityElementRevision wrapped = rev as ModelActivityElementRevision;
	            // A semantic element that is already typed is returned as is; otherwise it is
	            // fetched by Id plus ContextRevisionPointId, so the result belongs to the same
	            // revision context as the element it came from.
	            return wrapped ?? EntityService.QueryEntity<ModelActivityElementRevision>(RiaSession, rev.Id, rev.ContextRevisionPointId);
            }
        }

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
		public virtual ActivityDiagramRevision ActivityDiagram
		{
			get
			{
				// The owner is read from Parent, which has no typed form yet and is resolved in
				// two steps below.
				IElementRevision p = Instance?.Parent;
				if(p == null) return null;
				var diag = p as IAbstractDiagramRevision;
				if(diag == null)
					diag = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, p.Id, p.ContextRevisionPointId);
				// Only a parent whose SubtypeName is exactly the ActivityDiagram wrapper's full
				// type name is wrapped; any other diagram, or a failed lookup, gives null. Every
				// call builds a new ActivityDiagramRevision.
				if(diag != null && diag.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
					return new ActivityDiagramRevision(RiaSession, diag);
 				return null;            
			} 
		} 


        public virtual IList<ActivityLaneNodeReferenceRevision> ActivityLaneReferences
        {
            get
            {
                // A new list is built on every get, so changing the returned list never touches
                // the node's lane references.
                IList<ActivityLaneNodeReferenceRevision> result = new List<ActivityLaneNodeReferenceRevision>();
                if (Instance == null) return result;
                // Two filters apply: OfType drops entries that are not lane node reference
                // revisions, and the SubtypeName test keeps only activity lane references. For
                // example, three entries with one plain reference and one of another subtype give
                // a single wrapper.
                foreach(var curr in Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReferenceRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference"))
                {
                    result.Add(new ActivityLaneNodeReferenceRevision(RiaSession, curr));
                }
				return result;
            }
        }

        public virtual IList<ActivityControlLinkRevision> OutgoingControlLinks
        {
            get
            {
                // Built afresh on each get, and an empty list, never null, when there is nothing
                // to report.
                IList<ActivityControlLinkRevision> result = new List<ActivityControlLinkRevision>();
                if (Instance == null) return result;
                // Outgoing edges are filtered only by SubtypeName, with no type test, and each
                // match is wrapped with the same session.
                foreach(var curr in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityControlLink"))
                {
                    result.Add(new ActivityControlLinkRevision(RiaSession, curr));
                }
				return result;
            }
        }
	}
	/// <summary>
	/// Revision view of an activity final node; its members mirror the initial-node view except
	/// that it exposes incoming control links.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFinalNode))]
	public class ActivityFinalNodeRevision : AbstractDomainEntityWrapperRevision
	{
		protected RiaSession RiaSession { get; private set; }
		public IAbstractDiagramNodeRevision Instance { get; private set; }
	
        [DomainElementInstanceProperty]
	    public long Id
	    {
	        get { return Instance == null ? 0 : Instance.Id; }
	    }
	
	    [DomainElementInstanceProperty]
	    public long Version
	    {
	        get { return Instance == null ? 0 : Instance.Version; }
	    }
	
		public override object GetInstance()
		{
			return this.Instance;
		}
	
        [DomainElementInstanceProperty]
	    public string Name
	    {
	        // No null check here, unlike Id and Version.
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

		public ActivityFinalNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
		{
			// Both arguments are required; null for either throws before any field is set.
			if( session == null) throw new ArgumentNullException("session");
			if(instance == null) throw new ArgumentNullException("instance");
			this.RiaSession = session;
			this.Instance = instance;
		}

	    [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
	    public virtual ModelActivityElementRevision ActivityElement
	    {
	        get
	        {
	            IElementRevision rev = Instance?.SemanticElement;
	            if(rev == null) return null;
	            ModelActivityElementRevision wrapped = rev as ModelActivityElementRevision;
	            // Falls back to a lookup by id and context revision point when the semantic
	            // element is not already typed.
	            return wrapped ?? EntityService.QueryEntity<ModelActivityElementRevision>(RiaSession, rev.Id, rev.ContextRevisionPointId);
            }
        }

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
		public virtual ActivityDiagramRevision ActivityDiagram
		{
			get
			{
				IElementRevision p = Instance?.Parent;
				if(p == null) return null;
				var diag = p as IAbstractDiagramRevision;
				if(diag == null)
					diag = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, p.Id, p.ContextRevisionPointId);
				// Null is returned when the parent is not a diagram of the ActivityDiagram
				// subtype.
				if(diag != null && diag.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
					return new ActivityDiagramRevision(RiaSession, diag);
 				return null;            
			} 
		} 


        public virtual IList<ActivityLaneNodeReferenceRevision> ActivityLaneReferences
        {
            get
            {
                IList<ActivityLaneNodeReferenceRevision> result = new List<ActivityLaneNodeReferenceRevision>();
                if (Instance == null) return result;
                // Keeps only references that pass both the type test and the
                // ActivityLaneNodeReference subtype name test.
                foreach(var curr in Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReferenceRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference"))
                {
                    result.Add(new ActivityLaneNodeReferenceRevision(RiaSession, curr));
                }
				return result;
            }
        }

        /// <summary>
        /// Incoming counterpart of OutgoingControlLinks on the initial-node view; a final node
        /// exposes only the edges that end at it.
        /// </summary>
        public virtual IList<ActivityControlLinkRevision> IncomingControlLinks
        {
            get
            {
                IList<ActivityControlLinkRevision> result = new List<ActivityControlLinkRevision>();
                if (Instance == null) return result;
                // Edges of any other subtype, such as non-control links, are skipped, and each
                // match becomes a new wrapper on every get.
                foreach(var curr in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityControlLink"))
                {
                    result.Add(new ActivityControlLinkRevision(RiaSession, curr));
                }
				return result;
            }
        }
	}
	/// <summary>
	/// Revision view of an activity flow-final node; it is built the same way as the final-node
	/// view, with lane references and incoming control links.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFlowFinalNode))]
	public class ActivityFlowFinalNodeRevision : AbstractDomainEntityWrapperRevision
	{
		protected RiaSession RiaSession { get; private set; }
		public IAbstractDiagramNodeRevision Instance { get; private set; }
	
        [DomainElementInstanceProperty]
	    public long Id
	    {
	        get { return Instance == null ? 0 : Instance.Id; }
	    }
	
	    [DomainElementInstanceProperty]
	    public long Version
	    {
	        get { return Instance == null ? 0 : Instance.Version; }
	    }
	
		public override object GetInstance()
		{
			return this.Instance;
		}
	
        [DomainElementInstanceProperty]
	    public string Name
	    {
	        // Reads Instance directly, without the zero fallback used by Id and Version.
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

		public ActivityFlowFinalNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
		{
			// Null for either argument throws, so every stored instance is non-null.
			if( session == null) throw new ArgumentNullException("session");
			if(instance == null) throw new ArgumentNullException("instance");
			this.RiaSession = session;
			this.Instance = instance;
		}

	    [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
	    public virtual ModelActivityElementRevision ActivityElement
	    {
	        get
	        {
	            IElementRevision rev = Instance?.SemanticElement;
	            if(rev == null) return null;
	            ModelActivityElementRevision wrapped = rev as ModelActivityElementRevision;
	            // Reuses the element when it is already typed; otherwise issues one EntityService
	            // query per get.
	            return wrapped ?? EntityService.QueryEntity<ModelActivityElementRevision>(RiaSession, rev.Id, rev.ContextRevisionPointId);
            }
        }

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
		public virtual ActivityDiagramRevision ActivityDiagram
		{
			get
			{
				IElementRevision p = Instance?.Parent;
				if(p == null) return null;
				var diag = p as IAbstractDiagramRevision;
				if(diag == null)
					diag = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, p.Id, p.ContextRevisionPointId);
				// Exact string comparison on SubtypeName decides whether the owning diagram is
				// returned as an activity diagram or as null.
				if(diag != null && diag.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
					return new ActivityDiagramRevision(RiaSession, diag);
 				return null;            
			} 
		} 


        public virtual IList<ActivityLaneNodeReferenceRevision> ActivityLaneReferences
        {
            get
            {
                IList<ActivityLaneNodeReferenceRevision> result = new List<ActivityLaneNodeReferenceRevision>();
                if (Instance == null) return result;
                // A new list on every call, holding only activity lane node references.
                foreach(var curr in Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReferenceRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference"))
                {
                    result.Add(new ActivityLaneNodeReferenceRevision(RiaSession, curr));
                }
				return result;
            }
        }

        public virtual IList<ActivityControlLinkRevision> IncomingControlLinks
        {
            get
            {
                IList<ActivityControlLinkRevision> result = new List<ActivityControlLinkRevision>();
                if (Instance == null) return result;
                // Only edges with the ActivityControlLink subtype name are wrapped; an empty list
                // is returned when none match.
                foreach(var curr in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityControlLink"))
                {
                    result.Add(new ActivityControlLinkRevision(RiaSession, curr));
                }
				return result;
            }
        }
	}
}
