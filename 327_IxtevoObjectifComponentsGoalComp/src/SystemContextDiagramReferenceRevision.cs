/*
 * Presents one revision of a dependency as a system context diagram reference, reading everything
 * from the wrapped revision. Id, Version, Name, StereoType and AllProperties are forwarded from
 * that revision. ParentPackage and ClientPackage return the owning package and the client package.
 * SystemContextDiagram returns the server end, wrapped only when it is a system context diagram. A
 * related element that does not already have the needed type is fetched from the session by Id and
 * ContextRevisionPointId, so every result stays at the revision point of that element. The
 * constructor needs both the session and the revision, and rejects either when null.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// Wraps one revision of a dependency entity as the revision view of a system context diagram
    /// reference; the attributes register that mapping.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision)),
    RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramReference))]
    public class SystemContextDiagramReferenceRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Used by the navigation properties to re-read related elements under the interface each
        /// property needs.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Assigned once in the constructor after a null check, so it is never null afterwards.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public Int64 Id { get { return Instance != null ? Instance.Id : 0; } }
        [DomainElementInstanceProperty]
        public Int64 Version { get { return Instance != null ? Instance.Version : 0; } }

        /// <summary>
        /// Exposes the raw dependency revision behind this wrapper.
        /// </summary>
        public override Object GetInstance()
        {
            return this.Instance;
        }
        /// <summary>
        /// Name, StereoType and AllProperties read Instance without a null check, which the
        /// constructor's guard permits.
        /// </summary>
        [DomainElementInstanceProperty]
        public String Name { get { return this.Instance.Name; } }
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType { get { return this.Instance.StereoType; } }
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties { get { return this.Instance.AllProperties; } }

        /// <summary>
        /// The session is checked first, then the revision, and both are stored only after both
        /// checks pass.
        /// </summary>
        public SystemContextDiagramReferenceRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new System.ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision ParentPackage
        {
            get
            {
                // A dependency with no parent yields null here rather than an exception.
                var element = this.Instance?.Parent;
                if (element == null)
                {
                    return null;
                }
                // An owner already typed as a package revision is returned without a session call.
                if (element is Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision result)
                {
                    return result;
                }
                // For example, an owner with Id 42 at revision point 7 is fetched as (42, 7), and
                // the session's answer is returned as it is.
                return this.RiaSession.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision>(element.Id, element.ContextRevisionPointId);
            }
        }
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision ClientPackage
        {
            get
            {
                // The client end follows the same steps as ParentPackage.
                var element = this.Instance?.ClientElement;
                if (element == null)
                {
                    return null;
                }
                if (element is Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision result)
                {
                    return result;
                }
                // The client element is re-read as a package at its own revision point.
                return this.RiaSession.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision>(element.Id, element.ContextRevisionPointId);
            }
        }
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
        public virtual Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision SystemContextDiagram
        {
            get
            {
                // The server end is the diagram being referenced.
                var element = this.Instance?.ServerElement;
                if (element == null)
                {
                    return null;
                }
                // The SubtypeName check below needs a diagram revision, so any other kind of
                // element is first queried as one.
                var diagram = element as IAbstractDiagramRevision;
                if (diagram == null)
                {
                    // The query uses the element's own id and revision point, keeping the diagram
                    // at the same revision as the reference.
                    diagram = this.RiaSession.QueryEntity<IAbstractDiagramRevision>(element.Id, element.ContextRevisionPointId);
                }
                // Only diagrams whose subtype is the system context diagram are wrapped; any other
                // diagram kind, or a failed lookup, gives null.
                if (diagram != null && diagram.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
                {
                    // A new wrapper is built on each read over the same diagram revision.
                    return new Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision(RiaSession, diagram);
                }
                return null;
            }
        }
    }
}
