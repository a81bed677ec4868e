/*
 * Wraps a diagram node revision for a final node of a process state machine and exposes its
 * related revisions as typed wrappers. The constructor stores a session and a node instance, and
 * every property reads from that instance. When a related element is not already of the wanted
 * type, the session looks it up by its Id and ContextRevisionPointId. Diagram and link properties
 * build new wrappers and new lists on every read, so nothing is cached beyond the two constructor
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions
{
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ProcessStateMachineEntityWrappers.ProcessStateMachineFinalNode))]
public class ProcessStateMachineFinalNodeRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Used to look up related revisions by id and revision point, and passed on to every
		/// wrapper this node creates.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramNodeRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Returns 0 rather than throwing when there is no instance; Version follows the same
			// rule.
			get { return Instance != null ? Instance.Id : 0; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance != null ? Instance.Version : 0; }
		}

		public override object GetInstance()
		{
			return Instance;
		}

		[DomainElementInstanceProperty]
		public string Name { get { return Instance.Name; } }

	    [Subsets(typeof(IElementRevision), "StereoType")]
	    public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }

	    [Subsets(typeof(IElementRevision), "AllProperties")]
	    public ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }

        public ProcessStateMachineFinalNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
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

		[Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
		public virtual PseudoStateRevision PseudoState
		{
			get
			{
				// A semantic element that is already a PseudoStateRevision is returned as is; any
				// other element is looked up in the session by its Id and ContextRevisionPointId.
				IElementRevision instance = Instance?.SemanticElement;
				if (instance == null)
				{
					return null;
				}
				if (instance is PseudoStateRevision concreteInstance)
				{
					return concreteInstance;
				}
				return RiaSession.QueryEntity<PseudoStateRevision>(instance.Id, instance.ContextRevisionPointId);
			}
		}

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineDiagramRevision")]
		public virtual ProcessStateMachineDiagramRevision StateMachineDiagram
		{
			get
			{
				var instance = Instance?.Parent;
				if (instance == null)
				{
					return null;
				}
				var diagram = instance as IAbstractDiagramRevision;
				if (diagram == null)
				{
					diagram = RiaSession.QueryEntity<IAbstractDiagramRevision>(instance.Id, instance.ContextRevisionPointId);
				}
				// The parent counts as the owning diagram only when its SubtypeName exactly
				// matches the process state machine diagram subtype; any other diagram gives null.
				// A new wrapper is made on each read.
				if (diagram != null && diagram.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")
				{
					return new ProcessStateMachineDiagramRevision(RiaSession, diagram);
				}
				return null;
			}
		}

		public virtual IList<ProcessStateMachineTransitionLinkRevision> IncomingStateMachineTransitionLinks
		{
			get
			{
			    var returnValue = new List<ProcessStateMachineTransitionLinkRevision>();
				if (Instance == null)
				{
					return returnValue;
				}
				// Keeps only incoming edges whose SubtypeName is the transition link subtype, so
				// two transition links plus one other edge give a list of two. The list is new on
				// each read, and changing it does not change the node.
				foreach (var edge in Instance.IncomingSimpleEdges
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink"))
				{
					returnValue.Add(new ProcessStateMachineTransitionLinkRevision(RiaSession, edge));
				}
				return returnValue;
			}
		}
    }
}
