/*
 * Wraps the diagram node revision of a process state machine's initial node. The
 * IAbstractDiagramNodeRevision and the RiaSession are fixed in the constructor, and identity,
 * name, stereotype and properties are read through from the node. Two navigation properties
 * resolve related revisions: the semantic pseudo-state behind the node, and the containing
 * diagram. Each falls back to an EntityService query by Id and ContextRevisionPointId when the
 * related element is not already of the wanted type.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions
{
    /// <summary>
    /// Binds this wrapper to IAbstractDiagramNodeRevision instances as the revision counterpart of
    /// ProcessStateMachineInitialNode; the diagram wrapper creates instances of it for children
    /// with the initial-node subtype.
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevision (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision))]
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper (typeof(Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineInitialNode))]
    public class ProcessStateMachineInitialNodeRevision : AbstractDomainEntityWrapperRevision
    {
        protected RiaSession RiaSession { get; private set; }
        public IAbstractDiagramNodeRevision Instance { get; private set; }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty ()]
        public long Id => (Instance == null) ? 0 : Instance.Id;

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty ()]
        public long Version => (Instance == null) ? 0 : Instance.Version;

        public override object GetInstance ()
        {
            return Instance;
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty ()]
        public string Name => Instance.Name;

        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType => Instance.StereoType;

        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties => Instance.AllProperties;

        /// <summary>
        /// Rejects a null session or node with ArgumentNullException before storing either, so
        /// later members can use both without checks.
        /// </summary>
        public ProcessStateMachineInitialNodeRevision (RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            if (session == null) throw new ArgumentNullException ("session");
            if (instance == null) throw new ArgumentNullException ("instance");
            RiaSession = session;
            Instance   = instance;
        }

        /// <summary>
        /// Follows the node's SemanticElement and returns null when there is none. A semantic
        /// element that already is a PseudoStateRevision is returned directly; otherwise it is
        /// looked up by Id and ContextRevisionPointId, which can also yield null.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision), "SemanticElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PseudoStateRevision PseudoState {
            get {
                IElementRevision element = Instance?.SemanticElement;
                if (element == null) return null;
                PseudoStateRevision result = element as PseudoStateRevision;
                if (result != null) return result;
                return EntityService.QueryEntity<PseudoStateRevision> (RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Resolves the parent as an IAbstractDiagramRevision, either by cast or by a query at the
        /// parent's revision point. A wrapper is returned only when that diagram's SubtypeName is
        /// the process state machine diagram name; any other parent, or a failed lookup, gives
        /// null. Each read builds a new ProcessStateMachineDiagramRevision.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets (typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineDiagramRevision")]
        public virtual Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineDiagramRevision StateMachineDiagram {
            get {
                IElementRevision parent = Instance?.Parent;
                if (parent == null) return null;
                IAbstractDiagramRevision diagram = parent as IAbstractDiagramRevision;
                if (diagram == null) diagram = EntityService.QueryEntity<IAbstractDiagramRevision> (RiaSession, parent.Id, parent.ContextRevisionPointId);
                if (diagram != null && diagram.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")
                    return new ProcessStateMachineDiagramRevision (RiaSession, diagram);
                return null;
            }
        }
    }
}
