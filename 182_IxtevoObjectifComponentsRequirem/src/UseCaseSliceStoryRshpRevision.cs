/*
 * Wraps one revision of a dependency element as a read-only view linking a requirement to a
 * use-case story at a past revision point. It holds a session and the underlying
 * IDomainDependencyRevision. Plain properties read from that instance, while the owner and client
 * ends are resolved to RequirementRevision wrappers only when their subtype is Requirement. The
 * server end is resolved to a UseCaseStoryRevision by cast or by lookup through EntityService,
 * using the element's Id and ContextRevisionPointId in the same session.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    /// <summary>
    /// Binds this wrapper to IDomainDependencyRevision and marks it as the revision of
    /// UseCaseSliceStoryRshp.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(UseCaseSliceStoryRshp))]
    public class UseCaseSliceStoryRshpRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Used by the association getters for lookups and for building RequirementRevision
        /// wrappers.
        /// </summary>
        protected  RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Assigned only in the constructor, which rejects null.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }
        #region element instanceproperties

        [DomainElementInstanceProperty]
        public long Id 
        { 
            get 
            { 
                // Falls back to 0 when there is no instance.
                return Instance == null ? 0 : Instance.Id; 
            }
        }

        [DomainElementInstanceProperty]
        public long Version 
        { 
            get 
            { 
                return Instance == null ? 0 : Instance.Version; 
            }
        }
        
        #endregion
        
        #region methods of the wrapper

        /// <summary>
        /// Throws ArgumentNullException for a null session or instance, so a constructed wrapper
        /// always has both.
        /// </summary>
        public UseCaseSliceStoryRshpRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null) { throw new ArgumentNullException("session"); }
            if (instance == null) { throw new ArgumentNullException("instance"); }

            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>
        /// Returns the stored revision object itself for the base wrapper infrastructure.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }
        #endregion

        #region InstanceProperties
        [DomainElementInstanceProperty]
        public string Name => this.Instance.Name;
        #endregion

        #region StereoType
        [Subsets(typeof (IElementRevision),"StereoType")]
        public IStereoTypeRevision StereoType => this.Instance.StereoType;
        #endregion


        #region AllProperties
        [Subsets(typeof (IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties => this.Instance.AllProperties;
        #endregion

        #region   assocation to wrapper: ParentRequirement

                /// <summary>
                /// The owner is exposed only when it resolves to a Requirement-subtype element.
                /// </summary>
                [Subsets(typeof (IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
        public virtual RequirementRevision ParentRequirement
        {
            get
            {
                var parent = this.Instance?.Parent;

                if (parent == null)
                {
                    return null;
                }
                
                // Avoids a query when the parent already is an IDomainElementRevision; otherwise
                // it fetches it by Id at the parent's own revision point.
                var dom = parent as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);

                // A lookup that returns nothing, or an owner of another subtype, makes the
                // property null.
                if (dom != null && dom.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                {
                    return new RequirementRevision(this.RiaSession, dom);
                }
                
                return null;
            }
        }
        #endregion

        #region   assocation to wrapper: Requirement

                /// <summary>
                /// The client end of the dependency is expected to be a requirement.
                /// </summary>
                [Subsets(typeof (IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
        public virtual RequirementRevision Requirement
        {
            get
            {
                var client = this.Instance?.ClientElement;

                if (client == null)
                {
                    return null;
                }
                
                // Same resolution as the parent: direct cast first, then a query scoped to the
                // client's revision point.
                var dom = client as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, client.Id, client.ContextRevisionPointId);

                // A client of any other subtype gives null instead of a mistyped wrapper.
                if (dom != null && dom.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                {
                    return new RequirementRevision(this.RiaSession, dom);
                }
                
                return null;
            }
        }
        #endregion

        #region   assocation to wrapper: UseCaseStory

                /// <summary>
                /// The server end is mapped to a use-case story.
                /// </summary>
                [Subsets(typeof (IDependsRelationshipRevision), "ServerElement")]
        public virtual UseCaseStoryRevision UseCaseStory
        {
            get
            {
                var server = this.Instance?.ServerElement;

                if (server == null)
                {
                    return null;
                }
                
                // No subtype string is checked here; the result is whatever the cast or the typed
                // query yields, possibly null.
                return server as UseCaseStoryRevision ?? EntityService.QueryEntity<UseCaseStoryRevision>(this.RiaSession, server.Id, server.ContextRevisionPointId);
            }
        }
        #endregion
    }
}
