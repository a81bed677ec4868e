/*
 * Wraps one revision of a dependency element as a read-only view of the requirement-attachment
 * relationship at a past revision point. The constructor stores a session and the underlying
 * IDomainDependencyRevision. Simple properties read straight from that instance. The association
 * properties follow the instance's parent, client or server link. When the linked element is not
 * already of the needed type, they look it up through EntityService using its Id and
 * ContextRevisionPointId. The session is kept so that these later lookups, and any
 * RequirementRevision wrappers they create, run in the same session.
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
    /// The attributes tie this wrapper to IDomainDependencyRevision and mark it as the revision
    /// counterpart of RequirementAttachRship.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(RequirementAttachRship))]
    public class RequirementAttachRshipRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept only for lookups and for building related wrappers in the association getters
        /// below; it is never exposed publicly.
        /// </summary>
        protected  RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set once in the constructor, which rejects null, so every member may read it after
        /// construction.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }
        #region element instanceproperties

        [DomainElementInstanceProperty]
        public long Id 
        { 
            get 
            { 
                // Yields 0 instead of throwing when there is no instance.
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
        /// Both arguments are required; either one being null throws ArgumentNullException before
        /// any state is set.
        /// </summary>
        public RequirementAttachRshipRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null) { throw new ArgumentNullException("session"); }
            if (instance == null) { throw new ArgumentNullException("instance"); }

            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>
        /// Hands the raw revision object to the base wrapper machinery, not a copy.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }
        #endregion

        #region InstanceProperties
        /// <summary>
        /// Reads without a null check, relying on the constructor having rejected a null instance.
        /// </summary>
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

        #region   note
        /// <summary>
        /// The note is marked as RTF large text; the getter returns null rather than throwing when
        /// there is no instance.
        /// </summary>
        [LargeTextFormat("RTF")]
        [DomainElementInstanceProperty]
        public string Note 
        { 
            get 
            {
                return Instance == null ? null : Instance.Note;
            } 
        }
        
        #endregion

        #region   assocation to wrapper: ParentRequirement

                /// <summary>
                /// The third attribute argument names the wrapper type this owner association
                /// resolves to.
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
                
                // Uses the parent directly if it already is an IDomainElementRevision; otherwise
                // it re-queries the parent by Id within the parent's own revision point.
                var dom = parent as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);

                // Only a parent whose SubtypeName is the Requirement subtype becomes a
                // RequirementRevision; any other owner, or a failed lookup, gives null.
                if (dom != null && dom.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                {
                    return new RequirementRevision(this.RiaSession, dom);
                }
                
                return null;
            }
        }
        #endregion

        #region   assocation to wrapper: FileProduct

                /// <summary>
                /// Maps the dependency's server end to a file product.
                /// </summary>
                [Subsets(typeof (IDependsRelationshipRevision), "ServerElement")]
        public virtual FileProductRevision FileProduct
        {
            get
            {
                var server = this.Instance?.ServerElement;

                if (server == null)
                {
                    return null;
                }
                
                // Unlike the requirement associations, this has no subtype check: the server is
                // either cast directly or fetched as a FileProductRevision, so a failed lookup is
                // what yields null.
                return server as FileProductRevision ?? EntityService.QueryEntity<FileProductRevision>(this.RiaSession, server.Id, server.ContextRevisionPointId);
            }
        }
        #endregion

        #region   assocation to wrapper: Requirement

                /// <summary>
                /// Maps the dependency's client end to a requirement.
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
                
                // Resolution works as for ParentRequirement, but starts from the client element; a
                // non-Requirement client gives null.
                var dom = client as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, client.Id, client.ContextRevisionPointId);

                if (dom != null && dom.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                {
                    return new RequirementRevision(this.RiaSession, dom);
                }
                
                return null;
            }
        }
        #endregion
    }
}
