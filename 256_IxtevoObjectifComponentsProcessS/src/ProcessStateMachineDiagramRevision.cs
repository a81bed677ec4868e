/*
 * Wraps a process state machine diagram revision so the framework can read it. The wrapped
 * IAbstractDiagramRevision and the RiaSession are both fixed in the constructor and never change.
 * Identity, name, stereotype and properties are read straight through from the wrapped revision.
 * Each collection property filters the diagram's child elements, or its clients, by an exact
 * SubtypeName string and wraps every match in a fresh revision wrapper bound to the same session.
 * The owning state machine is resolved from the diagram's parent, with an EntityService query as a
 * fallback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions
{
    /// <summary>
    /// The first attribute binds this wrapper to IAbstractDiagramRevision instances, and the second
    /// marks it as the revision counterpart of the ProcessStateMachineDiagram wrapper.
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevision (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRevision))]
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper (typeof(Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram))]
    public class ProcessStateMachineDiagramRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Session handed to every child wrapper and every EntityService call, so all related
        /// revisions are resolved within the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The wrapped revision; every other member reads from it.
        /// </summary>
        public IAbstractDiagramRevision Instance { get; private set; }

        /// <summary>
        /// Read through from the wrapped revision; the conditional yields 0 instead of throwing
        /// when no instance is present.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty ()]
        public long Id => (Instance == null) ? 0 : Instance.Id;

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty ()]
        public long Version => (Instance == null) ? 0 : Instance.Version;

        /// <summary>
        /// Hands back the wrapped revision object itself, not this wrapper.
        /// </summary>
        public override object GetInstance ()
        {
            return Instance;
        }

        /// <summary>
        /// Unlike Id and Version, this reads Instance without a null check and relies on the
        /// constructor having rejected null.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty ()]
        public string Name => Instance.Name;

        /// <summary>
        /// The Subsets attribute links this property to StereoType on IElementRevision; the value
        /// is returned as is, without wrapping.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType => Instance.StereoType;

        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties => Instance.AllProperties;

        /// <summary>
        /// Both arguments are required, and each null one throws ArgumentNullException naming it;
        /// they are stored only after both checks pass.
        /// </summary>
        public ProcessStateMachineDiagramRevision (RiaSession session, IAbstractDiagramRevision instance)
        {
            if (session == null) throw new ArgumentNullException ("session");
            if (instance == null) throw new ArgumentNullException ("instance");
            RiaSession = session;
            Instance   = instance;
        }

        /// <summary>
        /// Builds a new list on every read, so callers get a snapshot and changes to it do not
        /// reach the diagram. Only child elements that are IAbstractDiagramNodeRevision and whose
        /// SubtypeName equals the initial-node name exactly are kept. For example, children made up
        /// of one initial node, two state nodes and one edge yield a single wrapper.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineInitialNodeRevision")]
        public virtual IList<Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineInitialNodeRevision> StateMachineInitialNodes {
            get {
                IList<ProcessStateMachineInitialNodeRevision> result = new List<ProcessStateMachineInitialNodeRevision> ();
                if (Instance == null) return result;
                foreach (IAbstractDiagramNodeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision> ().Where ((IAbstractDiagramNodeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineInitialNode"))
                    result.Add (new ProcessStateMachineInitialNodeRevision (RiaSession, item));
                return result;
            }
        }

        /// <summary>
        /// Same filtering as StateMachineInitialNodes but matches the final-node subtype name; the
        /// result list is empty when no child matches.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineFinalNodeRevision")]
        public virtual IList<Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineFinalNodeRevision> StateMachineFinalNodes {
            get {
                IList<ProcessStateMachineFinalNodeRevision> result = new List<ProcessStateMachineFinalNodeRevision> ();
                if (Instance == null) return result;
                foreach (IAbstractDiagramNodeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision> ().Where ((IAbstractDiagramNodeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineFinalNode"))
                    result.Add (new ProcessStateMachineFinalNodeRevision (RiaSession, item));
                return result;
            }
        }

        /// <summary>
        /// Same filtering pattern, keeping child nodes whose SubtypeName is the state-node name;
        /// each match gets its own new ProcessStateMachineStateNodeRevision.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineStateNodeRevision")]
        public virtual IList<Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineStateNodeRevision> StateMachineStateNodes {
            get {
                IList<ProcessStateMachineStateNodeRevision> result = new List<ProcessStateMachineStateNodeRevision> ();
                if (Instance == null) return result;
                foreach (IAbstractDiagramNodeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision> ().Where ((IAbstractDiagramNodeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineStateNode"))
                    result.Add (new ProcessStateMachineStateNodeRevision (RiaSession, item));
                return result;
            }
        }

        /// <summary>
        /// Transitions are edges, so this filters on IAbstractDiagramEdgeRevision instead of the
        /// node type before comparing the transition-link subtype name.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineTransitionLinkRevision")]
        public virtual IList<Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineTransitionLinkRevision> StateMachineTransitionLinks {
            get {
                IList<ProcessStateMachineTransitionLinkRevision> result = new List<ProcessStateMachineTransitionLinkRevision> ();
                if (Instance == null) return result;
                foreach (IAbstractDiagramEdgeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision> ().Where ((IAbstractDiagramEdgeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink"))
                    result.Add (new ProcessStateMachineTransitionLinkRevision (RiaSession, item));
                return result;
            }
        }

        /// <summary>
        /// Returns null when the wrapped diagram has no parent. If the parent already implements
        /// IStateMachineRevision it is returned directly; otherwise the state machine is queried by
        /// the parent's Id and ContextRevisionPointId, so the result stays at the same revision
        /// point as the parent.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateMachineRevision StateMachine {
            get {
                IElementRevision parent = Instance?.Parent;
                if (parent == null) return null;
                IStateMachineRevision result = parent as IStateMachineRevision;
                if (result != null) return result;
                return EntityService.QueryEntity<IStateMachineRevision> (RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Draws from Instance.Clients rather than the child elements, keeping
        /// IDomainDependencyRevision items whose subtype is the diagram-reference name and wrapping
        /// each one.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Clients", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineDiagramReferenceRevision")]
        public virtual IList<Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineDiagramReferenceRevision> ProcessStateMachineDiagramReferences {
            get {
                IList<ProcessStateMachineDiagramReferenceRevision> result = new List<ProcessStateMachineDiagramReferenceRevision> ();
                if (Instance == null) return result;
                foreach (IDomainDependencyRevision item in Instance.Clients.OfType<IDomainDependencyRevision> ().Where ((IDomainDependencyRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagramReference"))
                    result.Add (new ProcessStateMachineDiagramReferenceRevision (RiaSession, item));
                return result;
            }
        }

        /// <summary>
        /// These links belong to the diagram component, so the wrapper is created through
        /// EntityService.GetWrapperInstance from its revision type name instead of a constructor,
        /// and the list is typed as IDomainEntityWrapper. The child collection is read once into a
        /// local and checked for null before filtering.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision")]
        public virtual IList<IDomainEntityWrapper> ExplainsLinks {
            get {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper> ();
                ReadOnlyCollection<IDiagramElementRevision> elements = Instance?.ChildDiagramElements;
                if (elements == null) return result;
                foreach (IAbstractDiagramEdgeRevision item in elements.OfType<IAbstractDiagramEdgeRevision> ().Where ((IAbstractDiagramEdgeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
                    result.Add (EntityService.GetWrapperInstance (RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision", item));
                return result;
            }
        }

        /// <summary>
        /// Works the same way as ExplainsLinks, but keeps nodes with the NoteNode subtype and asks
        /// EntityService for NoteNodeRevision wrappers.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision")]
        public virtual IList<IDomainEntityWrapper> NoteNodes {
            get {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper> ();
                ReadOnlyCollection<IDiagramElementRevision> elements = Instance?.ChildDiagramElements;
                if (elements == null) return result;
                foreach (IAbstractDiagramNodeRevision item in elements.OfType<IAbstractDiagramNodeRevision> ().Where ((IAbstractDiagramNodeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
                    result.Add (EntityService.GetWrapperInstance (RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision", item));
                return result;
            }
        }

        /// <summary>
        /// Keeps child nodes whose SubtypeName is the any-state-node name; like the other typed
        /// collections it returns a fresh list of new wrappers on each read.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineAnyStateNodeRevision")]
        public virtual IList<Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineAnyStateNodeRevision> ProcessStateMachineAnyStateNodes {
            get {
                IList<ProcessStateMachineAnyStateNodeRevision> result = new List<ProcessStateMachineAnyStateNodeRevision> ();
                if (Instance == null) return result;
                foreach (IAbstractDiagramNodeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision> ().Where ((IAbstractDiagramNodeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineAnyStateNode"))
                    result.Add (new ProcessStateMachineAnyStateNodeRevision (RiaSession, item));
                return result;
            }
        }
    }
}
