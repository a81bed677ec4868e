/*
 * Read-only view of one revision of a BlockOperation domain element. The constructor binds a
 * session and an IDomainElementRevision. The simple properties read straight from that revision,
 * and the text properties look up named domain properties. The navigation properties reach related
 * revisions, namely the owning block or pattern, the port dependencies and the referenced files,
 * and wrap them in their own revision types with the same session. Owners that are not already
 * loaded as element revisions are fetched through EntityService by the owner's id and context
 * revision point, so navigation may run a query on each access.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel.DataAnnotations;

    using System.Collections.ObjectModel;

    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;


    using System.ComponentModel;

    using System.Runtime.CompilerServices;

    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;


    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation))]
    public class BlockOperationRevision : AbstractDomainEntityWrapperRevision
    {
		#region Properties

        /// <summary>
        /// Kept so that every wrapper created during navigation shares the session this one was
        /// built with.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
		
        public IDomainElementRevision Instance { get; private set; }

		
        [DomainElementInstanceProperty]
        public long Id => Instance == null ? 0 : Instance.Id;
		
        /// <summary>
        /// Id and Version fall back to zero when no instance is bound.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version => Instance == null ? 0 : Instance.Version;
		
		
        /// <summary>
        /// Gets the instance bound to this wrapper.
        /// </summary>
        /// <returns>The bound instance.</returns>
        public override object GetInstance()
        {
            // Returns the raw revision object, not this wrapper.
            return this.Instance;
        }
		    /// <summary>
		    /// Name, StereoType and AllProperties pass straight through to the wrapped revision
		    /// with no null handling.
		    /// </summary>
		    [DomainElementInstanceProperty]
    public string Name => this.Instance.Name;
    
    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType => this.Instance.StereoType;
    
    [Subsets(typeof(IElementRevision), "AllProperties")]
    public ReadOnlyCollection<IPropertyRevision> AllProperties => this.Instance.AllProperties;
		/// <summary>
        /// Creates a new instance of the BlockOperation wrapper using the specified instance.
        /// </summary>
        /// <param name="session">Current RiaService session.</param>
        /// <param name="instance">The entityRevision that this instance will wrap.</param>
        public BlockOperationRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are required, and the setters are private, so Instance and RiaSession
            // stay non-null for the object's lifetime.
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

		#region Domain Element Properties
		    /// <summary>
    /// Gets the Description of this BlockOperation
    /// </summary>
	[DomainElementProperty]
	[LargeTextFormat("RTF")]
    public string Description
	{
	    get
		{
			var sXHTMLValue = "";
            // Only the first property named Description is used; any later duplicates are ignored.
            var element = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
            // A missing property and a null RTF value both produce an empty string, so this getter
            // never returns null.
            if (element != null && element.ValueAsRtf != null)
            {
                sXHTMLValue = element.ValueAsRtf;
            }
            return sXHTMLValue;
        }
	}
    
		    /// <summary>
    /// Gets the Declaration of this BlockOperation
    /// </summary>
	[DomainElementProperty]
    public string Declaration
	{
	    get
		{
			var sValue = "";
            // Same lookup as Description but reading ValueAsString; an absent property or a null
            // value gives an empty string.
            var element = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Declaration");
            if (element != null && element.ValueAsString != null)
            {
                sValue = element.ValueAsString;
            }
            return sValue;
        }
	}
		
		#endregion
		    /// <summary>
    /// Gets the Block of this BlockOperation
    /// </summary>
	[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
    public virtual BlockRevision Block
	{
	    get
		{
		    var owner = this.Instance?.Parent;
            if (owner == null)
            {
                return null;
            }
    
            // If the parent is already an element revision it is used as is; otherwise it is
            // loaded by its id and the parent's ContextRevisionPointId.
            var element = owner as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
            // The owner is wrapped only when its SubtypeName is exactly the Block type name; an
            // owner of any other subtype yields null.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
            {
                return new BlockRevision(this.RiaSession, element);
            }

            return null;
        }
	}
    
		    /// <summary>
    /// Gets the PortBlockOperationRships of this BlockOperation
    /// </summary>
	[Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortBlockOperationRshipRevision")]
    public virtual IList<PortBlockOperationRshipRevision> PortBlockOperationRships
	{
	    get
		{
		    // A new list is built on every read, so each access repeats the filtering and the
		    // wrapper allocations.
		    IList<PortBlockOperationRshipRevision> value = new List<PortBlockOperationRshipRevision>();
            if (this.Instance == null)
            {
                return value;
            }

	        // Clients that are not dependency revisions, or whose SubtypeName differs from the
	        // PortBlockOperationRship type name, are skipped.
	        foreach (var element in this.Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortBlockOperationRship"))
	        {
	            value.Add(new PortBlockOperationRshipRevision(this.RiaSession, element));
	        }
	        return value;
        }
	}
    
		    /// <summary>
    /// Gets the ParentAsPattern of this BlockOperation
    /// </summary>
	[Subsets(typeof(IElementRevision), "Owner")]
    public virtual PatternRevision ParentAsPattern
	{
	    get
		{
		    var owner = this.Instance?.Parent;
            if (owner == null)
            {
                return null;
            }

            // Unlike Block, no SubtypeName check is made here. The owner is returned if it already
            // is a PatternRevision; otherwise the result is whatever QueryEntity returns for the
            // owner's id and context revision point.
            return owner as PatternRevision ?? EntityService.QueryEntity<PatternRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
        }
	}
    
		    /// <summary>
    /// Gets the Request of this BlockOperation
    /// </summary>
	[DomainElementProperty(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision))]
    public virtual FileProductRevision Request
	{
	    get
		{
            if (this.Instance == null)
            {
                return null;
            }

            // The reference in the Request property is returned only when it is a
            // FileProductRevision; a missing property or a reference of another type yields null.
            return this.Instance.GetDomainProperty("Request")?.ValueAsReference as FileProductRevision;
        }
	}
    
		    /// <summary>
    /// Gets the Response of this BlockOperation
    /// </summary>
	[DomainElementProperty(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision))]
    public virtual FileProductRevision Response
	{
	    get
		{
            if (this.Instance == null)
            {
                return null;
            }

            // Same lookup as Request, using the Response property name.
            return this.Instance.GetDomainProperty("Response")?.ValueAsReference as FileProductRevision;
        }
	}
    
		    /// <summary>
    /// Gets the SourceCode of this BlockOperation
    /// </summary>
	[DomainElementProperty(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision))]
    public virtual FileProductRevision SourceCode
	{
	    get
		{
            if (this.Instance == null)
            {
                return null;
            }
    
            // Same lookup as Request, using the SourceCode property name.
            return this.Instance.GetDomainProperty("SourceCode")?.ValueAsReference as FileProductRevision;
        }
	}
	}
}
