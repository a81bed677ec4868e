/*
 * Wraps a diagram node revision for a state in a process state machine and exposes its state, its
 * owning diagram and its transition links in both directions as typed revision wrappers. The
 * constructor takes a session and a node instance and rejects null for either. Each property reads
 * from that instance and uses the session to resolve related elements that are not already of the
 * wanted type. Link and diagram properties build new wrappers on every read, and each link list is
 * built fresh, so callers can change it freely.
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
	[RevisionOfDomainEntityWrapper(typeof(ProcessStateMachineEntityWrappers.ProcessStateMachineStateNode))]
public class ProcessStateMachineStateNodeRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Shared with every wrapper this node creates, so related revisions are resolved through
		/// the same session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramNodeRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Falls back to 0 when Instance is null instead of throwing; Version does the same.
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

        public ProcessStateMachineStateNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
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
		public virtual IStateRevision State
		{
			get
			{
				// Returns null when the node has no semantic element. An element that already
				// implements IStateRevision is returned directly; otherwise the session is queried
				// by Id and ContextRevisionPointId.
				IElementRevision instance = Instance?.SemanticElement;
				if (instance == null)
				{
					return null;
				}
				if (instance is IStateRevision concreteInstance)
				{
					return concreteInstance;
				}
				return RiaSession.QueryEntity<IStateRevision>(instance.Id, instance.ContextRevisionPointId);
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
				// The parent is cast to a diagram first and queried from the session only if that
				// cast fails.
				var diagram = instance as IAbstractDiagramRevision;
				if (diagram == null)
				{
					diagram = RiaSession.QueryEntity<IAbstractDiagramRevision>(instance.Id, instance.ContextRevisionPointId);
				}
				// Only a diagram whose SubtypeName is exactly the process state machine diagram
				// subtype is wrapped; a parent of any other kind yields null.
				if (diagram != null && diagram.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")
				{
					return new ProcessStateMachineDiagramRevision(RiaSession, diagram);
				}
				return null;
			}
		}

		public virtual IList<ProcessStateMachineTransitionLinkRevision> OutgoingStateMachineTransitionLinks
		{
			get
			{
			    var returnValue = new List<ProcessStateMachineTransitionLinkRevision>();
			    if (Instance == null)
				{
					return returnValue;
				}
				// Edges of other subtypes are skipped. For example, outgoing edges made of one
				// transition link and two other edges give a list with one wrapper.
				foreach (var edge in Instance.OutgoingSimpleEdges
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink"))
				{
					returnValue.Add(new ProcessStateMachineTransitionLinkRevision(RiaSession, edge));
				}
				return returnValue;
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
				// Mirrors the outgoing list but walks IncomingSimpleEdges, with the same subtype
				// filter and a new list on every read.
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
