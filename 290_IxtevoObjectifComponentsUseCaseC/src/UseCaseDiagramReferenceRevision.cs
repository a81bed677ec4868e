/*
 * Presents a dependency revision as a reference from a package to a use case diagram. The
 * constructor stores the session and the dependency. ParentPackage and ClientPackage resolve the
 * dependency's Parent and ClientElement to package revisions, either by a cast or by a session
 * query on Id and ContextRevisionPointId, with no subtype test. UseCaseDiagram resolves the
 * ServerElement the same way against the diagram interface, but it wraps the result only when its
 * SubtypeName names UseCaseDiagram. Each navigation getter returns null when the related element
 * is missing.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    using System;
    using System.Collections.ObjectModel;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapperAttribute(typeof(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagramReference))]
    public class UseCaseDiagramReferenceRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Session used for fallback queries and passed on to the UseCaseDiagram wrapper.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Assigned only in the constructor, which refuses null, so the getters below can read it
        /// directly.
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
        /// A null session or instance throws ArgumentNullException naming that argument, and
        /// nothing is stored.
        /// </summary>
        public UseCaseDiagramReferenceRevision(RiaSession session, IDomainDependencyRevision instance)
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

        [SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision ParentPackage
        {
            get
            {
                // The owning package is the dependency's Parent; a cast is tried first so no query
                // is issued when the element already is a package revision.
                IElementRevision element = this.Instance?.Parent;
                if (element == null)
                {
                    return null;
                }
                IPackageRevision domainElement = element as IPackageRevision;
                if (domainElement != null)
                {
                    return domainElement;
                }
                // Fallback lookup at the element's own revision point; its result is returned as
                // is.
                return EntityService.QueryEntity<IPackageRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
            }

        }

        [SubsetsAttribute(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual IPackageRevision ClientPackage
        {
            get
            {
                // Client end of the reference, resolved exactly like ParentPackage but from
                // ClientElement.
                IElementRevision element = this.Instance?.ClientElement;
                if (element == null)
                {
                    return null;
                }
                IPackageRevision domainElement = element as IPackageRevision;
                if (domainElement != null)
                {
                    return domainElement;
                }
                return EntityService.QueryEntity<IPackageRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
            }

        }

        [SubsetsAttribute(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
        public virtual UseCaseDiagramRevision UseCaseDiagram
        {
            get
            {
                IElementRevision element = this.Instance?.ServerElement;
                if (element == null)
                {
                    return null;
                }
                // The server end is first tried as a diagram revision; only when that cast fails
                // is the session queried.
                IAbstractDiagramRevision domainElement = element as IAbstractDiagramRevision;
                if (domainElement == null)
                {
                    domainElement = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                }
                // Any diagram kind other than UseCaseDiagram yields null, so another diagram type
                // on the server end never produces a UseCaseDiagramRevision.
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                {
                    return new UseCaseDiagramRevision(this.RiaSession, domainElement);
                }
                return null;
            }

        }
    }
}
