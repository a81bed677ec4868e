using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// A revision entity wrapper for domain entity wrapper <see cref="ContextElementLink"/>.
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramEdgeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ContextElementLink))]
    public class ContextElementLinkRevision : AbstractDomainEntityWrapperRevision
    {
        #region FIELDS
    
        /// <summary>
        /// The <see cref="RiaSession"/> which resolves the environment in which this <see cref="IRevisionClass"/> was formed. 
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The instance of <see cref="IAbstractDiagramEdgeRevision"/> that this <see cref="ContextElementLinkRevision"/> represents.
        /// </summary>
        public IAbstractDiagramEdgeRevision Instance { get; private set; }

        #endregion
    
        #region PROPERTIES

        /// <summary>
        /// Gets the id of the represented instance, or 0 if there is none.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public long Id
        {
            // The constructor rejects a null instance, so the 0 result only appears if Instance is
            // later cleared.
            get { return this.Instance != null ? Instance.Id : 0L; }
        }

        /// <summary>
        /// Gets the version of the represented instance, or 0 if there is none.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public long Version
        {
            get { return this.Instance != null ? Instance.Version : 0L; }
        }

        /// <summary>
        /// Returns the represented instance.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// Gets the name of the represented instance.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public string Name
        {
            // There is no null guard here; a null Instance throws instead of returning a default.
            get { return Instance.Name; }
        }

        /// <summary>
        /// Gets the stereotype of the represented instance.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        /// <summary>
        /// Gets all properties of the represented instance.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }
    
        /// <summary>
        /// Gets the semantic element in a diagram and return it as domain entity wrapper <see cref="ContextElementRelationship"/> or null.
        /// </summary>
        [SubsetsAttribute(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextElementRelationshipRevision")]
        public virtual ContextElementRelationshipRevision ContextRelationship
        {
            get
            {
                // A link with no semantic element yields null.
                IElementRevision semanticElement = ((IDiagramElementRevision)this.Instance)?.SemanticElement;
                if (semanticElement == null)
                    return null;

                // The semantic element is used as a dependency revision if it already is one;
                // otherwise it is loaded by id at its own revision point, keeping the same past
                // state.
                IDomainDependencyRevision element = semanticElement as IDomainDependencyRevision;
                if (element == null)
                    element = EntityService.QueryEntity<IDomainDependencyRevision>(this.RiaSession, semanticElement.Id, semanticElement.ContextRevisionPointId);

                // Only the context element relationship subtype is wrapped; a missing or
                // differently typed element gives null.
                return element != null && element.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRelationship"
                    ? new ContextElementRelationshipRevision(this.RiaSession, element)
                    : null;
            }
        }
    
        /// <summary>
        /// Gets the owner element in a diagram and return it as domain entity wrapper <see cref="SystemContextDiagram"/> or null.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
        public virtual SystemContextDiagramRevision SystemContextDiagram
        {
            get
            {
                // A link with no parent gives null rather than throwing.
                IElementRevision parent = ((IDiagramElementRevision)this.Instance)?.Parent;
                if (parent == null)
                    return null;

                // The parent is reloaded as a diagram revision at its own revision point only when
                // it is not one already.
                IAbstractDiagramRevision diagram = parent as IAbstractDiagramRevision;
                if (diagram == null)
                    diagram = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);

                // A link owned by any diagram other than a system context diagram gives null.
                return diagram != null && diagram.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"
                    ? new SystemContextDiagramRevision(this.RiaSession, diagram)
                    : null;
            }
        }
        #endregion

        /// <summary>
        /// The source end of the edge is expected to be a system context element node; any other
        /// node subtype gives null.
        /// </summary>
        public virtual SystemContextElementNodeRevision SystemContextElementNode
        {
            get
            {
                // Source is typed as a general diagram element, so it may need reloading as a node
                // revision before its subtype can be checked.
                IDiagramElementRevision source = (this.Instance)?.Source;
                if (source == null)
                    return null;

                // The query uses the source's own revision point, so the node is read in the same
                // past state as the link.
                IAbstractDiagramNodeRevision element = source as IAbstractDiagramNodeRevision;
                if (element == null)
                    element = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, source.Id, source.ContextRevisionPointId);

                return element != null && element.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElementNode"
                    ? new SystemContextElementNodeRevision(this.RiaSession, element)
                    : null;
            }
        }

        /// <summary>
        /// The target end of the edge is expected to be a planned system node; a target of any
        /// other subtype gives null.
        /// </summary>
        public virtual PlannedSystemNodeRevision PlannedSystemNode
        {
            get
            {
                IDiagramElementRevision target = (this.Instance)?.Target;
                if (target == null)
                    return null;

                // A target that is not already a node revision is reloaded by id at its revision
                // point before the subtype check.
                IAbstractDiagramNodeRevision element = target as IAbstractDiagramNodeRevision;
                if (element == null)
                    element = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, target.Id, target.ContextRevisionPointId);

                // Both ends are checked independently, so one end can resolve while the other is
                // null.
                return element != null && element.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode"
                    ? new PlannedSystemNodeRevision(this.RiaSession, element)
                    : null;
            }
        }

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new instance of the <see cref="ContextElementLinkRevision"/> class.
        /// </summary>
        /// <param name="session">
        /// the session that governs of this <see cref="ContextElementLinkRevision"/>.
        /// </param>
        /// <param name="instance">
        /// The <see cref="IAbstractDiagramEdgeRevision"/> that corresponds with this <see cref="ContextElementLinkRevision"/>. 
        /// </param>
        public ContextElementLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
            // Both arguments are required; the session is needed for every lazy lookup of related
            // elements.
            if (session == null)
                throw new System.ArgumentNullException(nameof(session));
            if (instance == null)
                throw new System.ArgumentNullException(nameof(instance));

            this.RiaSession = session;
            this.Instance = instance;
        }

        #endregion
    }
}
