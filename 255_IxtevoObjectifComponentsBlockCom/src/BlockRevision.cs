/*
 * Exposes one element revision as a read-only view with typed properties, holding only the session
 * and the wrapped revision, which the constructor sets once. Scalar properties either read
 * straight from the wrapped revision or look up a named entry in its DomainElementProperties,
 * falling back to a default when the entry is missing. Collection properties pick one source
 * collection on the revision (DomainElements, DiagramElements, ChildDiagramElements, Dependencies,
 * Clients or Servers), keep entries whose SubtypeName equals a fixed full type string, and wrap
 * each match in a new wrapper that shares this object's session. Owner properties return Parent
 * directly when it already has the wanted type, and otherwise look it up through
 * EntityService.QueryEntity. Nothing is cached, so every getter call rebuilds its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// The attributes name the wrapped revision interface and the Block wrapper type this class is
    /// tied to. The class itself never reads these attributes.
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block))]
    
    public class BlockRevision : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// The session is set once in the constructor and has a private setter. It is handed to
        /// every child wrapper, to QueryEntity in the owner lookups and to GetReferencingElements,
        /// so all objects reached from this one work in the same session.
        /// </summary>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }
        
        /// <summary>
        /// This is the wrapped revision that every property reads from. The constructor throws on
        /// null and the setter is private, so within this class it keeps the value given at
        /// construction.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision Instance { get; private set; }
        
        
        /// <summary>
        /// Returns 0 instead of throwing when Instance is null; otherwise it passes the revision's
        /// Id through.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Id
        {
			get 
            {
                if (Instance == null) return 0;
                return Instance.Id;
            }
        }
        
        /// <summary>
        /// Uses the same rule as Id: 0 when Instance is null, otherwise the revision's own Version.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Version
        {
			get 
            {
                if (Instance == null) return 0;
                return Instance.Version;
            }
        }
        
        
        /// <summary>
        /// Hands the raw wrapped revision to base-class callers, typed as object, so code working
        /// with the abstract wrapper can reach the underlying revision.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }
        /// <summary>
        /// Passes Name through with no null guard, unlike Id and Version. It relies on the
        /// constructor having rejected a null instance.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public string Name
        {
            get
            {
               return Instance.Name;
            }
        }
        /// <summary>
        /// Returns the wrapped revision's stereotype unchanged. The Subsets attribute links this
        /// property to the StereoType member of IElementRevision.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
        {
            get
            {
               return Instance.StereoType;
            }
        }
        /// <summary>
        /// Returns the revision's own ReadOnlyCollection without building a new list, unlike the
        /// wrapper collections further down.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties
        {
            get
            {
               return Instance.AllProperties;
            }
        }

        
        
        
        /// <summary>
        /// Both arguments are required, and each null check throws ArgumentNullException carrying
        /// the parameter name. The session check runs first, so if both are null the error names
        /// "session".
        /// </summary>
        public BlockRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision instance)
            : base()
        {
            if (session == null)
                throw new System.ArgumentNullException("session");
            if (instance == null)
                throw new System.ArgumentNullException("instance");
            RiaSession = session;
            Instance = instance;
        }
        
        /// <summary>
        /// Reads a boolean stored as a named domain property rather than as a member of the
        /// revision.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
        public bool IsEncapsulated
        {
            get
            {
                bool returnValue = false;
                
                // FirstOrDefault makes the first entry named "IsEncapsulated" win if the name
                // appears more than once. The name comparison is exact and case-sensitive.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision  domainElementPersistentProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsEncapsulated");
                
                // A missing entry and an entry whose ValueAsBool is null both leave the result
                // false. For example, no entry gives false, an entry holding null gives false, and
                // an entry holding true gives true.
                if (domainElementPersistentProperty != null)
                {
                    if (domainElementPersistentProperty.ValueAsBool.HasValue) returnValue = domainElementPersistentProperty.ValueAsBool.Value;
                }
                
                return returnValue;
            }
        }
        /// <summary>
        /// The text is stored as RTF in a named domain property. LargeTextFormat marks it as RTF
        /// for whatever reads that attribute.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
        [Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                string returnValue = "";
                
                // Takes the first entry named "Description"; later entries with the same name are
                // ignored.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision  domainElementPersistentProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                
                if (domainElementPersistentProperty != null)
                {
                    // A missing entry or a null ValueAsRtf both produce an empty string, so
                    // callers never get null from this getter.
                    if (domainElementPersistentProperty.ValueAsRtf != null) returnValue = domainElementPersistentProperty.ValueAsRtf;
                }
                
                return returnValue;
            }
        }
        /// <summary>
        /// Diagram nodes of the block-node subtype among this element's DiagramElements, each
        /// wrapped as a BlockNodeRevision.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockNodeRevision")]
		public virtual IList<BlockNodeRevision> BlockNodes
		{
			get
			{
                // Each call builds a new list of new wrappers. Two calls therefore return
                // different list and wrapper objects for the same data, and changes to a returned
                // list do not touch the revision.
                IList<BlockNodeRevision> returnValue = new List<BlockNodeRevision>();
                if(this.Instance == null)
                    return returnValue;
				// OfType first drops entries that are not diagram node revisions, and then the
				// SubtypeName test keeps only the exact block-node type string. For example, three
				// diagram elements where two are BlockNode nodes give a list of two.
				foreach (var instance in this.Instance.DiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode"))
				{
					returnValue.Add(new BlockNodeRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// Owned domain elements of the StandardPort subtype, filtered by SubtypeName alone with no
        /// OfType step.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRevision")]
		public virtual IList<StandardPortRevision> StandardPorts
		{
			get
			{
                IList<StandardPortRevision> returnValue = new List<StandardPortRevision>();
                if(this.Instance == null)
                    return returnValue;
				// String equality is ordinal and case-sensitive, so only SubtypeName values
				// spelled exactly like this string are included.
				foreach (var instance in this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort"))
				{
					returnValue.Add(new StandardPortRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// Reads ChildDiagramElements, not DiagramElements, and keeps diagram revisions of the
        /// internal-block-diagram subtype.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
		public virtual IList<InternalBlockDiagramRevision> InternalBlockDiagrams
		{
			get
			{
                IList<InternalBlockDiagramRevision> returnValue = new List<InternalBlockDiagramRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram"))
				{
					returnValue.Add(new InternalBlockDiagramRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// BlockAggregation dependencies taken from Dependencies. Containers reads Clients and
        /// Parts reads Servers for the same subtype, so one relationship kind yields three
        /// different lists depending on the source collection.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationRevision")]
		public virtual IList<BlockAggregationRevision> BlockAggregations
		{
			get
			{
                IList<BlockAggregationRevision> returnValue = new List<BlockAggregationRevision>();
                if(this.Instance == null)
                    return returnValue;
				// OfType keeps dependency revisions only; then the exact subtype string picks the
				// aggregation kind.
				foreach (var instance in this.Instance.Dependencies.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation"))
				{
					returnValue.Add(new BlockAggregationRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// Owned domain elements whose SubtypeName is exactly the FlowPort string.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortRevision")]
		public virtual IList<FlowPortRevision> FlowPorts
		{
			get
			{
                IList<FlowPortRevision> returnValue = new List<FlowPortRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort"))
				{
					returnValue.Add(new FlowPortRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// Owned domain elements whose SubtypeName is exactly the ValueProperty string.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ValuePropertyRevision")]
		public virtual IList<ValuePropertyRevision> ValueProperties
		{
			get
			{
                IList<ValuePropertyRevision> returnValue = new List<ValuePropertyRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty"))
				{
					returnValue.Add(new ValuePropertyRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// GeneralisationRelationship dependencies from Dependencies. SuperBlocks and SubBlocks
        /// read Servers and Clients for the same subtype.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
		public virtual IList<GeneralisationRelationshipRevision> ChildGeneralisationRelationships
		{
			get
			{
                IList<GeneralisationRelationshipRevision> returnValue = new List<GeneralisationRelationshipRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.Dependencies.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
				{
					returnValue.Add(new GeneralisationRelationshipRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// Owned domain elements whose SubtypeName is exactly the GeneralisationSet string.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationSetRevision")]
		public virtual IList<GeneralisationSetRevision> GeneralisationSets
		{
			get
			{
                IList<GeneralisationSetRevision> returnValue = new List<GeneralisationSetRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet"))
				{
					returnValue.Add(new GeneralisationSetRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// Resolves the owning package from the revision's Parent.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision Package
		{
			get
			{
				// The null-conditional operator returns null both when Instance is null and when
				// the revision has no Parent.
				var owner = this.Instance?.Parent;
				if (owner == null)
					return null;
				// If Parent is already a package revision it is returned as it is, with no query.
				if (owner is Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision returnValue)
					return returnValue;
				// Otherwise the owner is looked up by its Id and ContextRevisionPointId in this
				// session, and the query result is returned unchanged.
				return Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
			}
		}
        /// <summary>
        /// BlockAggregation dependencies taken from Clients rather than Dependencies.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationRevision")]
		public virtual IList<BlockAggregationRevision> Containers
		{
			get
			{
                IList<BlockAggregationRevision> returnValue = new List<BlockAggregationRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation"))
				{
					returnValue.Add(new BlockAggregationRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// GeneralisationRelationship dependencies taken from Servers.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
		public virtual IList<GeneralisationRelationshipRevision> SuperBlocks
		{
			get
			{
                IList<GeneralisationRelationshipRevision> returnValue = new List<GeneralisationRelationshipRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.Servers.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
				{
					returnValue.Add(new GeneralisationRelationshipRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// BlockAggregation dependencies taken from Servers.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationRevision")]
		public virtual IList<BlockAggregationRevision> Parts
		{
			get
			{
                IList<BlockAggregationRevision> returnValue = new List<BlockAggregationRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.Servers.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation"))
				{
					returnValue.Add(new BlockAggregationRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// GeneralisationRelationship dependencies taken from Clients.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
		public virtual IList<GeneralisationRelationshipRevision> SubBlocks
		{
			get
			{
                IList<GeneralisationRelationshipRevision> returnValue = new List<GeneralisationRelationshipRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
				{
					returnValue.Add(new GeneralisationRelationshipRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
		/// <summary>
		/// Unlike the other collections, this one has no Subsets attribute and does not read a
		/// collection stored on the revision. It asks for elements that reference this one, using
		/// the session.
		/// </summary>
		public virtual IList<ReferencePropertyRevision> ReferenceProperties
		{
			get
			{
                IList<ReferencePropertyRevision> returnValue = new List<ReferencePropertyRevision>();
                if(this.Instance == null)
                    return returnValue;
				// GetReferencingElements receives the session, so the result depends on what that
				// session can reach. OfType and the exact ReferenceProperty subtype string then
				// narrow the result. ChildReferenceProperties uses the same subtype but reads
				// owned DomainElements instead.
				foreach (var instance in this.Instance.GetReferencingElements(this.RiaSession).OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty"))
				{
					returnValue.Add(new ReferencePropertyRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// Owned domain elements whose SubtypeName is exactly the FlowProperty string.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPropertyRevision")]
		public virtual IList<FlowPropertyRevision> FlowProperties
		{
			get
			{
                IList<FlowPropertyRevision> returnValue = new List<FlowPropertyRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty"))
				{
					returnValue.Add(new FlowPropertyRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// BlockAssociation dependencies from Dependencies. SecondBlocks reads Servers and
        /// FirstBlocks reads Clients for the same subtype.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAssociationRevision")]
		public virtual IList<BlockAssociationRevision> BlockAssociations
		{
			get
			{
                IList<BlockAssociationRevision> returnValue = new List<BlockAssociationRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.Dependencies.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation"))
				{
					returnValue.Add(new BlockAssociationRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// Owned ReferenceProperty elements, in contrast to ReferenceProperties, which finds
        /// elements that point at this one.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferencePropertyRevision")]
		public virtual IList<ReferencePropertyRevision> ChildReferenceProperties
		{
			get
			{
                IList<ReferencePropertyRevision> returnValue = new List<ReferencePropertyRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty"))
				{
					returnValue.Add(new ReferencePropertyRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// BlockAssociation dependencies taken from Servers.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAssociationRevision")]
		public virtual IList<BlockAssociationRevision> SecondBlocks
		{
			get
			{
                IList<BlockAssociationRevision> returnValue = new List<BlockAssociationRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.Servers.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation"))
				{
					returnValue.Add(new BlockAssociationRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// BlockAssociation dependencies taken from Clients.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAssociationRevision")]
		public virtual IList<BlockAssociationRevision> FirstBlocks
		{
			get
			{
                IList<BlockAssociationRevision> returnValue = new List<BlockAssociationRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation"))
				{
					returnValue.Add(new BlockAssociationRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// Follows the same steps as Package, but the wanted type is the concrete PatternRevision
        /// class.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision ParentAsPattern
		{
			get
			{
				// Gives null when there is no Instance or no Parent.
				var owner = this.Instance?.Parent;
				if (owner == null)
					return null;
				// A Parent that is already a PatternRevision is returned directly; any other
				// Parent falls through to the query.
				if (owner is Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision returnValue)
					return returnValue;
				// Looks the owner up as a PatternRevision by its Id and ContextRevisionPointId in
				// this session.
				return Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
			}
		}
        /// <summary>
        /// Reads a string stored as a named domain property.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
        public string Identifier
        {
            get
            {
                string returnValue = "";
                
                // Takes the first entry named "Identifier"; the name match is exact.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision  domainElementPersistentProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                
                if (domainElementPersistentProperty != null)
                {
                    // A missing entry or a null ValueAsString produces an empty string, not null.
                    if (domainElementPersistentProperty.ValueAsString != null) returnValue = domainElementPersistentProperty.ValueAsString;
                }
                
                return returnValue;
            }
        }
        /// <summary>
        /// Owned domain elements of the plain Port subtype.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortRevision")]
		public virtual IList<PortRevision> Ports
		{
			get
			{
                IList<PortRevision> returnValue = new List<PortRevision>();
                if(this.Instance == null)
                    return returnValue;
				// The test is equality, not a prefix or suffix match, so elements whose
				// SubtypeName is the StandardPort or FlowPort string are not included here.
				foreach (var instance in this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port"))
				{
					returnValue.Add(new PortRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// ItemFlowRelationship dependencies taken from Dependencies.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ItemFlowRelationshipRevision")]
		public virtual IList<ItemFlowRelationshipRevision> ChildItemFlowRelationships
		{
			get
			{
                IList<ItemFlowRelationshipRevision> returnValue = new List<ItemFlowRelationshipRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.Dependencies.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship"))
				{
					returnValue.Add(new ItemFlowRelationshipRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// ItemFlowRelationship dependencies taken from Servers.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ItemFlowRelationshipRevision")]
		public virtual IList<ItemFlowRelationshipRevision> OutgoingItemFlowRelationships
		{
			get
			{
                IList<ItemFlowRelationshipRevision> returnValue = new List<ItemFlowRelationshipRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.Servers.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship"))
				{
					returnValue.Add(new ItemFlowRelationshipRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// ItemFlowRelationship dependencies taken from Clients.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ItemFlowRelationshipRevision")]
		public virtual IList<ItemFlowRelationshipRevision> IncomingItemFlowRelationships
		{
			get
			{
                IList<ItemFlowRelationshipRevision> returnValue = new List<ItemFlowRelationshipRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship"))
				{
					returnValue.Add(new ItemFlowRelationshipRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// Owned domain elements whose SubtypeName is exactly the BlockOperation string.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockOperationRevision")]
		public virtual IList<BlockOperationRevision> BlockOperations
		{
			get
			{
                IList<BlockOperationRevision> returnValue = new List<BlockOperationRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation"))
				{
					returnValue.Add(new BlockOperationRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// Resolves a single referenced element stored in a named domain property rather than in a
        /// collection.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision))]
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DirectoryProductRevision SourceCodeDirectory
		{
			get
			{
                // With no wrapped revision, null is returned before any property lookup.
                if (this.Instance == null)
                    return null;

                // The null-conditional operator gives null when no "SourceCodeDirectory" property
                // exists. The as cast gives null when the reference is not a
                // DirectoryProductRevision. Either case makes the getter return null rather than
                // throw.
                var instance = this.Instance.GetDomainProperty("SourceCodeDirectory")?.ValueAsReference as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DirectoryProductRevision;
                if (instance == null)
                    return null;

                return instance;
            }
		}
        /// <summary>
        /// ActivityActionDerivedBlockRshp dependencies taken from Dependencies.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ActivityActionDerivedBlockRshpRevision")]
		public virtual IList<ActivityActionDerivedBlockRshpRevision> ChildActivityActionDerivedBlockRshps
		{
			get
			{
                IList<ActivityActionDerivedBlockRshpRevision> returnValue = new List<ActivityActionDerivedBlockRshpRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.Dependencies.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ActivityActionDerivedBlockRshp"))
				{
					returnValue.Add(new ActivityActionDerivedBlockRshpRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// ActivityActionDerivedBlockRshp dependencies taken from Servers.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ActivityActionDerivedBlockRshpRevision")]
		public virtual IList<ActivityActionDerivedBlockRshpRevision> ActivityActionDerivedBlockRshps
		{
			get
			{
                IList<ActivityActionDerivedBlockRshpRevision> returnValue = new List<ActivityActionDerivedBlockRshpRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.Servers.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ActivityActionDerivedBlockRshp"))
				{
					returnValue.Add(new ActivityActionDerivedBlockRshpRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}
        /// <summary>
        /// Owned domain elements whose SubtypeName is exactly the CustomElement string, each
        /// wrapped with the shared session.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.CustomElementRevision")]
		public virtual IList<CustomElementRevision> CustomElements
		{
			get
			{
                IList<CustomElementRevision> returnValue = new List<CustomElementRevision>();
                if(this.Instance == null)
                    return returnValue;
				foreach (var instance in this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement"))
				{
					returnValue.Add(new CustomElementRevision(this.RiaSession, instance));
				}
				return returnValue;
			}
		}

    }
}
