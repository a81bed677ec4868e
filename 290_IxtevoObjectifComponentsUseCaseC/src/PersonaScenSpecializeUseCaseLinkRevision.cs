/*
 * Wraps a diagram edge revision as a typed, read-only view of a
 * persona-scenario-specializes-use-case link, so callers can move from the edge to its
 * relationship, its owning diagram and its two end nodes. The constructor stores a session and the
 * edge. Each navigation property reads a related element off that edge and resolves it to the
 * expected revision interface, either by a cast or by a session query on its Id and
 * ContextRevisionPointId. It wraps the result only when its SubtypeName equals the expected
 * wrapper's full type name. Every call builds a fresh wrapper, and the getter returns null when
 * the element is absent or of another subtype.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    using System;
    using System.Collections.ObjectModel;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    
    [DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramEdgeRevision))]
    [RevisionOfDomainEntityWrapperAttribute(typeof(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink))]
    public class PersonaScenSpecializeUseCaseLinkRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Session passed to every query and to each wrapper this class creates, so that navigation
        /// from this link stays in the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Underlying edge revision; it is assigned only in the constructor, which rejects null, so
        /// it is always set once construction succeeds.
        /// </summary>
        public IAbstractDiagramEdgeRevision Instance { get; private set; }

        [DomainElementInstancePropertyAttribute]
        public long Id
        {
            get
            {
                return this.Instance == null ? 0 : this.Instance.Id;
            }
        }

        [DomainElementInstancePropertyAttribute]
        public long Version
        {
            get
            {
                return this.Instance == null ? 0 : this.Instance.Version;
            }
        }

        public override object GetInstance()
        {
            return this.Instance;
        }

        [DomainElementInstancePropertyAttribute]
        public String Name
        {
            get
            {
                // Reads the instance without a null test and relies on the constructor having
                // refused a null instance.
                return this.Instance.Name;
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }

        /// <summary>
        /// Both arguments are required; a null for either throws ArgumentNullException naming that
        /// parameter, before any property is assigned.
        /// </summary>
        public PersonaScenSpecializeUseCaseLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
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

        [SubsetsAttribute(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenSpecializeUseCaseRshpRevision")]
        public virtual PersonaScenSpecializeUseCaseRshpRevision PersonaScenSpecializeUseCaseRshp
        {
            get
            {
                // Starts from the edge's semantic element; an edge without one yields null rather
                // than an exception.
                IElementRevision element = this.Instance?.SemanticElement;
                if (element == null)
                {
                    return null;
                }
                // A direct cast avoids a query when the element already implements the dependency
                // interface; otherwise the session is asked for the same Id at the same revision
                // point.
                IDomainDependencyRevision domainElement = element as IDomainDependencyRevision;
                if (domainElement == null)
                {
                    domainElement = EntityService.QueryEntity<IDomainDependencyRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                }
                // The subtype test narrows a general dependency to this one relationship type, so
                // a dependency whose SubtypeName names UseCaseDiagramReference gives null here.
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp")
                {
                    return new PersonaScenSpecializeUseCaseRshpRevision(this.RiaSession, domainElement);
                }
                return null;
            }

        }

        [SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
        public virtual UseCaseDiagramRevision UseCaseDiagram
        {
            get
            {
                // The owner is the edge's Parent, resolved like the relationship above but against
                // the diagram interface and the UseCaseDiagram subtype.
                IElementRevision element = this.Instance?.Parent;
                if (element == null)
                {
                    return null;
                }
                IAbstractDiagramRevision domainElement = element as IAbstractDiagramRevision;
                if (domainElement == null)
                {
                    domainElement = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                }
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                {
                    return new UseCaseDiagramRevision(this.RiaSession, domainElement);
                }
                return null;
            }

        }

        public virtual PersonaScenarioNodeRevision PersonaScenarioNode
        {
            get
            {
                // Source end of the edge; only a node whose SubtypeName names PersonaScenarioNode
                // is wrapped.
                IDiagramElementRevision element = this.Instance?.Source;
                if (element == null)
                {
                    return null;
                }
                IAbstractDiagramNodeRevision domainElement = element as IAbstractDiagramNodeRevision;
                if (domainElement == null)
                {
                    domainElement = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                }
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioNode")
                {
                    return new PersonaScenarioNodeRevision(this.RiaSession, domainElement);
                }
                return null;
            }

        }

        public virtual UseCaseNodeRevision UseCaseNode
        {
            get
            {
                // Target end; if the target node's SubtypeName names PersonaScenarioNode instead
                // of UseCaseNode, the getter returns null rather than a mismatched wrapper.
                IDiagramElementRevision element = this.Instance?.Target;
                if (element == null)
                {
                    return null;
                }
                IAbstractDiagramNodeRevision domainElement = element as IAbstractDiagramNodeRevision;
                if (domainElement == null)
                {
                    domainElement = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                }
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode")
                {
                    return new UseCaseNodeRevision(this.RiaSession, domainElement);
                }
                return null;
            }

        }
    }
}
