/*
 * Presents a dependency revision as a persona-scenario-specializes-use-case relationship and
 * exposes its name, note, the diagram links that draw it, its owning scenario and its two ends. It
 * holds the session and the dependency given to the constructor. Navigation getters resolve
 * related elements through a cast or a session query by Id and ContextRevisionPointId. Getters
 * that return typed wrappers also require a matching SubtypeName, while TargetUseCase returns the
 * use case interface directly with no subtype test. Results are rebuilt on every access, so
 * callers get new wrapper objects and new lists each time.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapperAttribute(typeof(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp))]
    public class PersonaScenSpecializeUseCaseRshpRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Session handed to every query and to each wrapper created from this relationship.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Assigned only by the constructor, which rejects null.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }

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
                // No null test, unlike Id and Version; the constructor guarantees a non-null
                // instance.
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
        /// Both arguments are mandatory; a null for either throws ArgumentNullException before
        /// anything is stored.
        /// </summary>
        public PersonaScenSpecializeUseCaseRshpRevision(RiaSession session, IDomainDependencyRevision instance)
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

        [SubsetsAttribute(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenSpecializeUseCaseLinkRevision")]
        public virtual IList<PersonaScenSpecializeUseCaseLinkRevision> PersonaScenSpecializeUseCaseLinks
        {
            get
            {
                // A new list is built on each call, so a caller that adds to or removes from it
                // leaves the dependency unchanged.
                IList<PersonaScenSpecializeUseCaseLinkRevision> result = new List<PersonaScenSpecializeUseCaseLinkRevision>();
                if (this.Instance == null)
                {
                    return result;
                }
                // Keeps only those diagram elements that are edges and whose SubtypeName names the
                // link wrapper; three diagram elements, two of them edges and one of those a
                // matching link, give a list of one.
                foreach (IAbstractDiagramEdgeRevision value in this.Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink"))
                {
                    result.Add(new PersonaScenSpecializeUseCaseLinkRevision(this.RiaSession, value));
                }
                return result;
            }

        }

        [SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioRevision")]
        public virtual PersonaScenarioRevision ParentPersonaScenario
        {
            get
            {
                // The owner is the dependency's Parent, taken by cast if possible, else queried,
                // and accepted only when its SubtypeName names PersonaScenario.
                IElementRevision element = this.Instance?.Parent;
                if (element == null)
                {
                    return null;
                }
                IDomainElementRevision domainElement = element as IDomainElementRevision;
                if (domainElement == null)
                {
                    domainElement = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                }
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")
                {
                    return new PersonaScenarioRevision(this.RiaSession, domainElement);
                }
                return null;
            }

        }

        [SubsetsAttribute(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioRevision")]
        public virtual PersonaScenarioRevision SourcePersonaScenario
        {
            get
            {
                // Client end of the dependency, resolved and subtype-checked the same way as
                // ParentPersonaScenario.
                IElementRevision element = this.Instance?.ClientElement;
                if (element == null)
                {
                    return null;
                }
                IDomainElementRevision domainElement = element as IDomainElementRevision;
                if (domainElement == null)
                {
                    domainElement = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                }
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")
                {
                    return new PersonaScenarioRevision(this.RiaSession, domainElement);
                }
                return null;
            }

        }

        [SubsetsAttribute(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual IUseCaseRevision TargetUseCase
        {
            get
            {
                IElementRevision element = this.Instance?.ServerElement;
                if (element == null)
                {
                    return null;
                }
                // Any use case revision is accepted; a successful cast is returned as is, and
                // otherwise the session query's result is returned directly with no subtype test.
                IUseCaseRevision domainElement = element as IUseCaseRevision;
                if (domainElement != null)
                {
                    return domainElement;
                }
                return EntityService.QueryEntity<IUseCaseRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
            }

        }

        [DomainElementInstancePropertyAttribute]
        [LargeTextFormatAttribute("RTF")]
        public String Note
        {
            get
            {
                // The attribute marks this text as RTF; it is passed through as stored, and null
                // comes back only when there is no instance.
                return this.Instance == null ? null : this.Instance.Note;
            }
        }
    }
}
