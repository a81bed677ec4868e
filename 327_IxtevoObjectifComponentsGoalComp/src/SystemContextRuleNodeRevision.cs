using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// A revision entity wrapper for domain entity wrapper <see cref="SystemContextRuleNode"/>.
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(SystemContextRuleNode))]
    public class SystemContextRuleNodeRevision : AbstractDomainEntityWrapperRevision
    {
        #region FIELDS
    
        /// <summary>
        /// The <see cref="RiaSession"/> which resolves the environment in which this <see cref="IRevisionClass"/> was formed. 
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The instance of <see cref="IAbstractDiagramNodeRevision"/> that this <see cref="SystemContextRuleNodeRevision"/> represents.
        /// </summary>
        public IAbstractDiagramNodeRevision Instance { get; private set; }

        #endregion
    
        #region PROPERTIES

        /// <summary>
        /// Gets the id of the represented instance, or 0 if there is none.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public long Id
        {
            // The constructor rejects a null instance, so the 0 fallback is reached only if a
            // subclass or reflection clears Instance.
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
            // Unlike Id and Version, this has no null guard and throws if Instance is null.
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
        /// Gets the semantic element in a diagram and return it as domain entity wrapper <see cref="SystemContextRuleNode"/> or null.
        /// </summary>
        [SubsetsAttribute(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextRuleRevision")]
        public virtual SystemContextRuleRevision SystemContextRule
        {
            get
            {
                // A node with no semantic element yields null rather than an empty wrapper.
                IElementRevision semanticElement = ((IDiagramElementRevision)this.Instance)?.SemanticElement;
                if (semanticElement == null)
                    return null;

                // The semantic element may already be a domain revision; only otherwise is it
                // reloaded by id at its own revision point, so the result comes from the same past
                // state.
                IDomainElementRevision element = semanticElement as IDomainElementRevision;
                if (element == null)
                    element = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, semanticElement.Id, semanticElement.ContextRevisionPointId);

                // Any element whose subtype name differs, including one the query could not find,
                // gives null, so callers must handle null as well as a wrapper.
                return element != null && element.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule"
                    ? new SystemContextRuleRevision(this.RiaSession, element)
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
                // Parent is read through the diagram-element view; a node with no parent gives
                // null.
                IElementRevision parent = ((IDiagramElementRevision)this.Instance)?.Parent;
                if (parent == null)
                    return null;

                // The parent is reloaded as a diagram revision at the parent's revision point only
                // when it does not already implement that interface.
                IAbstractDiagramRevision diagram = parent as IAbstractDiagramRevision;
                if (diagram == null)
                    diagram = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);

                // Only a parent whose subtype is exactly the system context diagram is wrapped; a
                // node in any other diagram kind gives null.
                return diagram != null && diagram.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"
                    ? new SystemContextDiagramRevision(this.RiaSession, diagram)
                    : null;
            }
        }

        /// <summary>
        /// Returns a new list on every read, so changes to it do not affect the stored revision and
        /// repeated reads rebuild the wrappers.
        /// </summary>
        public virtual System.Collections.Generic.IList<ContextRuleApplicationLinkRevision> ContextRuleApplicationLinks
        {
            get
            {
                var list = new System.Collections.Generic.List<ContextRuleApplicationLinkRevision>();

                // An empty list, never null, is returned when there is no instance.
                if (Instance == null)
                    return list;

                // Only outgoing simple edges are considered, and the subtype name must match
                // exactly; edges of other subtypes are skipped.
                foreach (IAbstractDiagramEdgeRevision outgoingEdge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink"))
                    list.Add(new ContextRuleApplicationLinkRevision(this.RiaSession, outgoingEdge));

                return list;
            }
        }

        /// <summary>
        /// Same pattern as the rule-application links, filtered on a different edge subtype; each
        /// read builds a fresh list.
        /// </summary>
        public virtual System.Collections.Generic.IList<ContextElementRuleApplicationLinkRevision> ContextElementRuleApplicationLinks
        {
            get
            {
                var list = new System.Collections.Generic.List<ContextElementRuleApplicationLinkRevision>();

                if (Instance == null)
                    return list;

                foreach (IAbstractDiagramEdgeRevision outgoingEdge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplicationLink"))
                    list.Add(new ContextElementRuleApplicationLinkRevision(this.RiaSession, outgoingEdge));

                return list;
            }
        }
        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemContextRuleNodeRevision"/> class.
        /// </summary>
        /// <param name="session">
        /// the session that governs of this <see cref="SystemContextRuleNodeRevision"/>.
        /// </param>
        /// <param name="instance">
        /// The <see cref="IAbstractDiagramNodeRevision"/> that corresponds with this <see cref="SystemContextRuleNodeRevision"/>. 
        /// </param>
        public SystemContextRuleNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            // Both arguments are required, so every wrapper can resolve related elements through a
            // session.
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
