/*
 * Wraps one diagram edge revision so it can be read as a link in an activity diagram. Id, Version,
 * Name, StereoType and AllProperties read through to the edge. The navigation properties resolve
 * the edge's semantic element, its parent diagram, and its source and target nodes. Each related
 * element is taken directly when it already implements the wanted interface, and otherwise queried
 * through EntityService by Id and ContextRevisionPointId in the held session. Diagrams and nodes
 * are then wrapped only when their SubtypeName matches a specific wrapper's full name.
 */
using System;
using System.Collections.ObjectModel;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
	/// <summary>
	/// Revision of <see cref="ActivityObjectLink"/>
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ActivityObjectLink))]
	public class ActivityObjectLinkRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// This is the session used both for EntityService queries and for the node and diagram
		/// wrappers the properties create.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
        public IAbstractDiagramEdgeRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
        public Int64 Id
        {
			get
			{
                // Id and Version fall back to 0 when there is no instance.
                if (Instance != null)
			        return Instance.Id;

				return 0;
			}
		}

		[DomainElementInstanceProperty]
        public Int64 Version
        {
			get
			{
                if (Instance != null)
			        return Instance.Version;

				return 0;
			}
		}

		public override object GetInstance()
		{
			return this.Instance;
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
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

		public ActivityObjectLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
		{
			// Session and instance are both required, and they are checked in that order.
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

		[Subsets(typeof(IDiagramElementRevision), "SemanticElement")]	
		public virtual ModelActivityFlowRevision ActivityFlow
		{
			get
			{
				// The semantic element is returned directly when it is already a
				// ModelActivityFlowRevision. Otherwise the result of a typed query is returned,
				// which may be null. No SubtypeName filter is applied here.
				IElementRevision rep = Instance?.SemanticElement;
				
				if (rep == null)
					return null;

				var instance = rep as ModelActivityFlowRevision;

				if (instance != null)
					return instance;

				return EntityService.QueryEntity<ModelActivityFlowRevision>(this.RiaSession, rep.Id, rep.ContextRevisionPointId);
			}
		}

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
		public virtual ActivityDiagramRevision ActivityDiagram
		{
			get
			{
                // The parent is resolved the same way as for other owner navigations: a direct
                // cast to IAbstractDiagramRevision first, then a query if that fails.
                IElementRevision par = Instance?.Parent;
				
				if (par == null)
					return null;

				var rep = par as IAbstractDiagramRevision;
				
				if (rep == null)
					rep = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, par.Id, par.ContextRevisionPointId);
			
				// The parent is wrapped only when it is an activity diagram by SubtypeName; any
				// other diagram kind gives null.
				if ((rep != null) && (rep.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram"))
					return new ActivityDiagramRevision(this.RiaSession, rep);
			
				return null;
			}
		}

		public virtual ActivityActionNodeRevision SourceActionNode
		{
			get
			{			
				// The edge's Source is read as a diagram node, either directly or by query. It
				// becomes an ActivityActionNodeRevision only when its SubtypeName names
				// ActivityActionNode. A single node has one SubtypeName, so at most one of
				// SourceActionNode and SourceObjectNode is non-null for the same edge.
				IDiagramElementRevision rep = Instance?.Source;
								
				if (rep == null)
					return null;

				var instance = rep as IAbstractDiagramNodeRevision;
                
				if (instance == null)
					instance = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, rep.Id, rep.ContextRevisionPointId);
			
				// When the node's subtype does not match, null is returned even though a source
				// exists. Callers must try both node kinds to find the end of an edge.
				if ((instance != null) && (instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode"))
					return new ActivityActionNodeRevision(this.RiaSession, instance);

				return null;
			}
		}

		public virtual ActivityObjectNodeRevision SourceObjectNode
		{
			get
			{			
				// These are the same steps as SourceActionNode, but the filter is on the
				// ActivityObjectNode subtype and the node is wrapped as an
				// ActivityObjectNodeRevision.
				IDiagramElementRevision rep = Instance?.Source;
								
				if (rep == null)
					return null;

				var instance = rep as IAbstractDiagramNodeRevision;
                
				if (instance == null)
					instance = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, rep.Id, rep.ContextRevisionPointId);
			
				if ((instance != null) && (instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectNode"))
					return new ActivityObjectNodeRevision(this.RiaSession, instance);

				return null;
			}
		}

		public virtual ActivityActionNodeRevision TargetActionNode
		{
			get
			{			
				// The target end is resolved like the source end, starting from the edge's Target
				// and accepting only action nodes.
				IDiagramElementRevision rep = Instance?.Target;
								
				if (rep == null)
					return null;

				var instance = rep as IAbstractDiagramNodeRevision;
                
				if (instance == null)
					instance = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, rep.Id, rep.ContextRevisionPointId);
			
				if ((instance != null) && (instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode"))
					return new ActivityActionNodeRevision(this.RiaSession, instance);

				return null;
			}
		}

		public virtual ActivityObjectNodeRevision TargetObjectNode
		{
			get
			{			
				// The target end is resolved and accepted only when it is an object node. Each
				// successful call creates a fresh wrapper around the resolved node.
				IDiagramElementRevision rep = Instance?.Target;
								
				if (rep == null)
					return null;

				var instance = rep as IAbstractDiagramNodeRevision;
                
				if (instance == null)
					instance = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, rep.Id, rep.ContextRevisionPointId);
			
				if ((instance != null) && (instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectNode"))
					return new ActivityObjectNodeRevision(this.RiaSession, instance);

				return null;
			}
		}
	}
}
