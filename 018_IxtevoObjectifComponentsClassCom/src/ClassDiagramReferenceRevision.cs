/*
 * Wraps a domain dependency revision as a read-only view of a reference between a package and a
 * class diagram. Identity, name, stereotype and properties come straight from the wrapped
 * dependency. The owner and the client element resolve to package revisions, and the server
 * element resolves to a class diagram wrapper. Each getter uses the referenced element directly
 * when it already has the target interface, and otherwise queries the stored session by the
 * element's Id and ContextRevisionPointId. Results are not cached.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{

    /// <summary>
    /// Generated Entity Wrapper.
    ///
    /// DON'T MODIFY!
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapperAttribute(typeof(ClassDiagramReference))]
    [SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "Generated entity wrapper.")]
    public class ClassDiagramReferenceRevision : AbstractDomainEntityWrapperRevision
    {

        /// <summary>
        /// Session kept from construction; every fallback query and the class diagram wrapper use
        /// it.
        /// </summary>
        protected RiaSession RiaSession
        {
            get;
            private set;
        }

        /// <summary>
        /// The wrapped dependency, guaranteed non-null by the constructor and the private setter.
        /// </summary>
        public IDomainDependencyRevision Instance
        {
            get;
            private set;
        }

        [DomainElementInstancePropertyAttribute]
        public long Id
        {
            // Zero appears only for a null Instance, which construction prevents.
            get { return Instance != null ? Instance.Id : 0; }
        }

        [DomainElementInstancePropertyAttribute]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }

        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstancePropertyAttribute]
        public string Name
        {
            // Delegates with no null guard, relying on the constructor check.
            get { return Instance.Name; }
        }

        [SubsetsAttribute(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        [SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        public ClassDiagramReferenceRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            // Session is validated before instance, so when both are null the exception names
            // session.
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

        [SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision ParentPackage
        {
            get
            {
                // The owner is returned as a bare package interface, with no wrapping or subtype
                // filter.
                IElementRevision nativeThis = Instance?.Parent;
                if (nativeThis == null)
                {
                    return null;
                }

                var result = nativeThis as IPackageRevision;
                if (result != null)
                {
                    return result;
                }
                // Falls back to a query at the same revision point and returns its result
                // unchanged, including null.
                return RiaFramework.RiaServices.EntityService.QueryEntity<IPackageRevision>(RiaSession, nativeThis.Id, nativeThis.ContextRevisionPointId);
            }
        }

        [SubsetsAttribute(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual IPackageRevision ClientPackage
        {
            get
            {
                // Same cast-then-query resolution as the owner, applied to the dependency's client
                // element.
                IElementRevision nativeThis = Instance?.ClientElement;
                if (nativeThis == null)
                {
                    return null;
                }

                var result = nativeThis as IPackageRevision;
                if (result != null)
                {
                    return result;
                }
                return RiaFramework.RiaServices.EntityService.QueryEntity<IPackageRevision>(RiaSession, nativeThis.Id, nativeThis.ContextRevisionPointId);
            }
        }

        [SubsetsAttribute(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
        public virtual ClassDiagramRevision ClassDiagram
        {
            get
            {
                // The server element is the only reference here that is narrowed to a class
                // diagram and wrapped.
                IElementRevision nativeThis = Instance?.ServerElement;
                if (nativeThis == null)
                {
                    return null;
                }

                var result = nativeThis as IAbstractDiagramRevision;

                if (result == null)
                {
                    result = RiaFramework.RiaServices.EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, nativeThis.Id, nativeThis.ContextRevisionPointId);
                }
                // Requires an exact, case-sensitive SubtypeName match. A server element that is
                // some other kind of diagram yields null.
                if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
                {
                    // Each read constructs a new wrapper over the same revision.
                    return new ClassDiagramRevision(RiaSession, result);
                }
                return null;
            }
        }
    }
}
