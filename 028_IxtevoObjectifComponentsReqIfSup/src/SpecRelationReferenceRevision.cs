/*
 * Wraps one revision of a domain dependency whose subtype is SpecRelationReference and exposes its
 * identity plus the three elements it links: the owning relation group, the client-side relation
 * group and the server-side target dependency. The constructor stores the session and the
 * dependency revision. Each navigation getter reads the dependency through
 * IDependsRelationshipRevision on every access. It first uses the related revision object directly
 * and otherwise queries the session by that object's Id and ContextRevisionPointId. Relation-group
 * results are wrapped only when the subtype name is RelationGroup, while the target dependency is
 * returned without a subtype check. RelationGroupRevision builds these wrappers from its
 * Dependencies and Servers lists.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions {
    using System;
    using System.Collections.ObjectModel;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    
    
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision))]
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecRelationReference))]
    public class SpecRelationReferenceRevision : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision {
        
        /// <summary>
        /// RiaSession get-method.
        /// </summary>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession {
            get;
            private set;
        }
        
        /// <summary>
        /// DomainDependency instance.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision Instance {
            // Assigned only in the constructor, which rejects null, so Name, StereoType and
            // AllProperties read it without a guard.
            get;
            private set;
        }
        
        /// <summary>
        /// instance's Id.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Id {
            get {
                // Yields 0, the default for long, when there is no instance.
                if ((this.Instance != null)) {
                    return this.Instance.Id;
                }
                return default(long);
            }
        }
        
        /// <summary>
        /// instance's Version.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Version {
            get {
                if ((this.Instance != null)) {
                    return this.Instance.Version;
                }
                return default(long);
            }
        }
        
        /// <summary>
        /// Get Instance.
        /// </summary>
        public override object GetInstance() {
            // Returns the wrapped dependency revision itself, typed as object.
            return this.Instance;
        }
        
        /// <summary>
        /// instance's Name.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public string Name {
            get {
                return this.Instance.Name;
            }
        }
        
        /// <summary>
        /// instance's StereoType.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType {
            get {
                return this.Instance.StereoType;
            }
        }
        
        /// <summary>
        /// instance's AllProperties.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties {
            get {
                return this.Instance.AllProperties;
            }
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="instance">IDomainDependency</param>
        public SpecRelationReferenceRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision instance) : 
                base() {
            // Both checks run before any assignment, so a rejected call stores neither value.
            if ((session == null)) {
                throw new System.ArgumentNullException("session");
            }
            if ((instance == null)) {
                throw new System.ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }
		
		/// <summary>
		/// Owning RelationGroup.
		/// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.RelationGroupRevision")]
        public virtual RelationGroupRevision RelationGroup {
            get {
                // The instance is cast to IDependsRelationshipRevision to reach Parent. The cast
                // throws if the dependency revision does not implement that interface, and ?. only
                // covers a null instance.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision owner = ((Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision)(this.Instance))?.Parent; 
                if ((owner == null)) {
                    return null;
                }
                // A parent that is already a domain element revision is used directly. Otherwise
                // the session query fetches it by the owner's Id and ContextRevisionPointId, and
                // the result is null-checked below.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision ownerRelationGroup = owner as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision;
                if ((ownerRelationGroup == null)) {
                    ownerRelationGroup = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
                }
				// Only the RelationGroup subtype is wrapped, and an owner of any other subtype
				// makes the getter return null instead of throwing. Example: a dependency owned by
				// a Specification element yields null.
				if ((ownerRelationGroup != null) && (ownerRelationGroup.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup"))
				{
					// A new wrapper sharing this session is built on each access, so two reads
					// never return the same object.
					return new RelationGroupRevision(this.RiaSession, ownerRelationGroup);
				}
                return null;
            }
        }

		/// <summary>
		/// Source RelationGroup.
		/// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.RelationGroupRevision")]
        public virtual RelationGroupRevision SourceRelationGroup {
            get {
                // Same path as RelationGroup but starting from ClientElement instead of Parent,
                // with the same cast requirement on the instance.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision client = ((Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision)(this.Instance))?.ClientElement; 
                if ((client == null)) {
                    return null;
                }
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision clientRelationGroup = client as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision;
                if ((clientRelationGroup == null)) {
                    clientRelationGroup = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(this.RiaSession, client.Id, client.ContextRevisionPointId);
                }
				// A client that is missing, that the query cannot resolve, or that has any subtype
				// other than RelationGroup all give null.
				if ((clientRelationGroup != null) && (clientRelationGroup.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup"))
				{
					return new RelationGroupRevision(this.RiaSession, clientRelationGroup);
				}
                return null;
            }
        }

		/// <summary>
		/// Target domain dependency.
		/// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision), "ServerElement")]
        public virtual IDomainDependencyRevision TargetDomainDependency {
            get {
                // Reads ServerElement, the opposite end from SourceRelationGroup.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision server = ((Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision)(this.Instance))?.ServerElement; 
                if ((server == null)) {
                    return null;
                }
                // Unlike the two relation-group getters, this one returns a raw
                // IDomainDependencyRevision and does not check its subtype name.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision domainDependency = server as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision;
                if ((domainDependency != null)) {
                    return domainDependency;
                }
                // When the server object is not itself a dependency revision, it is fetched
                // through the session by its Id and ContextRevisionPointId.
                return EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>(this.RiaSession, server.Id, server.ContextRevisionPointId);
            }
        }
    }
}

#pragma warning restore 1591
