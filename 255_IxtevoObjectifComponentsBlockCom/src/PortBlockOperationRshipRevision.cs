/*
 * Read-only view of one revision of a PortBlockOperationRship dependency, which links a port at
 * its client end to a block operation at its server end. The constructor binds a session and an
 * IDomainDependencyRevision. Name, StereoType and AllProperties pass straight through. ParentPort,
 * Port and BlockOperation follow the dependency's Parent, ClientElement and ServerElement in turn.
 * Each of these uses the referenced revision directly when it is already an element revision and
 * otherwise loads it through EntityService by id and context revision point. The result is wrapped
 * only if its SubtypeName matches the expected wrapper type.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    using System;
    using System.ComponentModel.DataAnnotations;

    using System.Collections.ObjectModel;

    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;



    using System.Runtime.CompilerServices;

    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;


    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortBlockOperationRship))]
    public class PortBlockOperationRshipRevision : AbstractDomainEntityWrapperRevision
    {
		#region Properties

        /// <summary>
        /// Passed on to every wrapper this object creates, so that navigation stays within one
        /// session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
		
        public IDomainDependencyRevision Instance { get; private set; }

		
        /// <summary>
        /// Id and Version report zero when no instance is bound.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => Instance == null ? 0 : Instance.Id;
		
        [DomainElementInstanceProperty]
        public long Version => Instance == null ? 0 : Instance.Version;
		
		
        /// <summary>
        /// Gets the instance bound to this wrapper.
        /// </summary>
        /// <returns>The bound instance.</returns>
        public override object GetInstance()
        {
            return this.Instance;
        }
		    /// <summary>
		    /// Name, StereoType and AllProperties read the wrapped dependency directly, without
		    /// null handling.
		    /// </summary>
		    [DomainElementInstanceProperty]
    public string Name => this.Instance.Name;
    
    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType => this.Instance.StereoType;
    
    [Subsets(typeof(IElementRevision), "AllProperties")]
    public ReadOnlyCollection<IPropertyRevision> AllProperties => this.Instance.AllProperties;
		/// <summary>
        /// Creates a new instance of the PortBlockOperationRship wrapper using the specified instance.
        /// </summary>
        /// <param name="session">Current RiaService session.</param>
        /// <param name="instance">The entityRevision that this instance will wrap.</param>
        public PortBlockOperationRshipRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            // Both arguments are required, and the setters are private, so Instance and RiaSession
            // stay non-null after construction.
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

        #endregion
		    /// <summary>
    /// Gets the ParentPort of this PortBlockOperationRship
    /// </summary>
	[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortRevision")]
    public virtual PortRevision ParentPort
	{
	    get
		{
		    var owner = this.Instance?.Parent;
            if (owner == null)
            {
                return null;
            }
    
            // The parent is used as is when it is already an element revision; otherwise it is
            // loaded by its id and the parent's ContextRevisionPointId.
            var element = owner as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
            // Only an owner whose SubtypeName is exactly the Port type name is wrapped; any other
            // owner gives null.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")
            {
                return new PortRevision(this.RiaSession, element);
            }

            return null;
        }
	}
    
		    /// <summary>
    /// Gets the Port of this PortBlockOperationRship
    /// </summary>
	[Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortRevision")]
    public virtual PortRevision Port
	{
	    get
		{
		    // Reads the client end of the dependency rather than its Parent, which is what
		    // ParentPort uses.
		    var owner = this.Instance?.ClientElement;
            if (owner == null)
            {
                return null;
            }
    
            // Same resolve-then-check steps as ParentPort: the element is used directly or queried
            // by its id and context revision point.
            var element = owner as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")
            {
                return new PortRevision(this.RiaSession, element);
            }

            return null;
        }
	}
    
		    /// <summary>
    /// Gets the BlockOperation of this PortBlockOperationRship
    /// </summary>
	[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockOperationRevision")]
    public virtual BlockOperationRevision BlockOperation
	{
	    get
		{
		    // The server end leads to a block operation revision.
		    // BlockOperationRevision.PortBlockOperationRships reaches these dependencies from the
		    // other side, through its Clients collection.
		    var owner = this.Instance?.ServerElement;
            if (owner == null)
            {
                return null;
            }
    
            var element = owner as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
            // A server element of any subtype other than BlockOperation yields null.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation")
            {
                return new BlockOperationRevision(this.RiaSession, element);
            }

            return null;
        }
	}
	}
}
