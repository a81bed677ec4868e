/*
 * Wraps a dependency revision as a read-only use case reference at one point in its history, and
 * provides lookups that produce such wrappers from a live UseCaseReference. The wrapper passes
 * name, stereotype and properties straight through to Instance. It resolves the parent, client and
 * server ends of the dependency into package or use case revisions, querying the entity service
 * when the stored end has some other type. The extension class fetches one revision by revision
 * point, or all revisions in a time range. In both cases it keeps only revisions whose SubtypeName
 * is the UseCaseReference wrapper's full type name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(UseCaseReference))]
    public class UseCaseReferenceRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// This is the session used for the entity queries that resolve related elements; the
        /// constructor sets it and it never changes.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// This is the wrapped dependency revision that every property reads from; it is set once
        /// and cannot be null after construction.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            // Id and Version fall back to 0 for a null Instance, but the constructor already
            // rejects null, so they return the instance's own values.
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
        public string Name
        {
            // Name, StereoType and AllProperties dereference Instance without a check and rely on
            // the constructor's null guard.
            get { return Instance.Name; }
        }
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Both arguments are required: a null session or instance throws ArgumentNullException
        /// before any field is set.
        /// </summary>
        public UseCaseReferenceRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            RiaSession = session;
            Instance = instance;
        }
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision ParentPackage
        {
            get
            {
                // The explicit cast throws if Instance does not implement
                // IDependsRelationshipRevision, and the null-conditional only guards a null
                // result. A missing Parent yields null. A parent that already implements
                // IPackageRevision is returned as is.
                var parentPackageElement = ((IDependsRelationshipRevision)Instance)?.Parent;
                if (parentPackageElement == null)
                {
                    return null;
                }
                if (parentPackageElement is IPackageRevision)
                {
                    return (IPackageRevision)parentPackageElement;
                }
                // For any other parent type, the package is loaded through the session by the
                // parent's Id at its ContextRevisionPointId. For example, a parent with Id 42 at
                // revision point 7 is fetched as IPackageRevision(42, 7), so the result reflects
                // that historical point.
                return RiaFramework.RiaServices.EntityService.QueryEntity<IPackageRevision>(RiaSession, parentPackageElement.Id, parentPackageElement.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual IPackageRevision ClientPackage
        {
            get
            {
                // This resolves the client end in the same way as ParentPackage: null if absent, a
                // direct return if it is already a package revision, otherwise a session query.
                var clientPackageElement = ((IDependsRelationshipRevision)Instance)?.ClientElement;
                if (clientPackageElement == null)
                {
                    return null;
                }
                if (clientPackageElement is IPackageRevision)
                {
                    return (IPackageRevision)clientPackageElement;
                }
                return RiaFramework.RiaServices.EntityService.QueryEntity<IPackageRevision>(RiaSession, clientPackageElement.Id, clientPackageElement.ContextRevisionPointId);
            }
        }
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual IUseCaseRevision UseCase
        {
            get
            {
                // The server end of the dependency is treated as the referenced use case, and it
                // is re-queried as IUseCaseRevision when it is not one already.
                var useCaseElement = ((IDependsRelationshipRevision)Instance)?.ServerElement;
                if (useCaseElement == null)
                {
                    return null;
                }
                if (useCaseElement is IUseCaseRevision)
                {
                    return (IUseCaseRevision)useCaseElement;
                }
                return RiaFramework.RiaServices.EntityService.QueryEntity<IUseCaseRevision>(RiaSession, useCaseElement.Id, useCaseElement.ContextRevisionPointId);
            }
        }
    }

    public static class UseCaseReferenceRevisionExtension
    {
        /// <summary>
        /// This returns one wrapper or null; callers must check for null, unlike the list method
        /// below, which returns an empty list.
        /// </summary>
        public static UseCaseReferenceRevision GetRevisionByRevisionPointId(this UseCaseReference wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // Only zero is rejected as unset, so any other value, including a negative one, goes
            // on to the lookup.
            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            var elementRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A missing revision and a revision of another subtype both return null, so the caller
            // cannot tell these two cases apart.
            if (elementRevision != null && elementRevision.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference")
            {
                return new UseCaseReferenceRevision(session, elementRevision);
            }
            return null;
        }

        public static IList<UseCaseReferenceRevision> GetRevisionsByRevisionTime(this UseCaseReference wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<UseCaseReferenceRevision> ret = new List<UseCaseReferenceRevision>();

            // A wrapper with no Instance gives an empty list, and the time range is still
            // validated first.
            if (wrapper.Instance == null)
            {
                return ret;
            }

            // Each revision whose subtype matches goes through the wrapper constructor, which
            // would throw if a null entry ever reached it.
            foreach (var elementRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference"))
            {
                ret.Add(new UseCaseReferenceRevision(session, elementRevision));
            }

            return ret;
        }
    }
}
