/*
 * Wraps one diagram revision object (IAbstractDiagramRevision) together with a RiaSession and
 * exposes its data as typed properties for the revision layer. Scalar members read straight from
 * the wrapped instance, and Description looks up a named diagram element property. Each list
 * property scans one of the instance's collections (DiagramElements, ChildDiagramElements, Clients
 * or Servers), keeps elements of one interface whose SubtypeName equals a fixed type-name string,
 * and wraps each match in a revision wrapper. Wrappers from this namespace are built with new,
 * others through EntityService.GetWrapperInstance by type name. The three owner-style properties
 * return the related object directly or query EntityService for it, and the session given to the
 * constructor is handed to every child wrapper and query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;



namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// The two class attributes tie this wrapper to the IAbstractDiagramRevision interface it wraps
    /// and to the BlockDiagram wrapper type whose revision it represents.
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramRevision))]
    [RevisionOfDomainEntityWrapperAttribute(typeof(BlockDiagram))]
    public class BlockDiagramRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Session stored by the constructor and passed unchanged to every child revision wrapper,
        /// to EntityService.GetWrapperInstance and to EntityService.QueryEntity, so all objects
        /// reached from this diagram share one session. Only the constructor sets it, because the
        /// setter is private.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Wrapped diagram revision that every property reads from. The constructor rejects null
        /// and the setter is private, so once construction succeeds the wrapper keeps the object it
        /// was given.
        /// </summary>
        public IAbstractDiagramRevision Instance {get; private set;}
        
        /// <summary>
        /// Id and Version check for a null Instance and return 0 in that case; a wrapper with no
        /// instance would report Id 0 and Version 0 rather than throw. Otherwise both values come
        /// straight from the wrapped revision.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
	    {
		    get
            {
                return Instance != null ? Instance.Id : 0;
	        }
	    }
        /// <summary>
        /// Same null check as Id: yields the wrapped revision's Version, or 0 when Instance is
        /// null.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
	    {
		    get
            {
                return Instance != null ? Instance.Version : 0;
	        }
	    }
        /// <summary>
        /// Returns the wrapped revision itself, typed as object, so code that only knows
        /// AbstractDomainEntityWrapperRevision can still reach the underlying
        /// IAbstractDiagramRevision.
        /// </summary>
        public override object GetInstance ()
        {
            return this.Instance;
        }
        /// <summary>
        /// Name, StereoType and AllProperties read Instance directly with no null check, unlike Id
        /// and Version; they depend on the constructor having stored a non-null instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public  string Name
	    {
		    get
            {
                return Instance.Name;
	        }
	    }
         /// <summary>
         /// Passes through the wrapped revision's stereotype; the Subsets attribute names it as the
         /// StereoType member of IElementRevision.
         /// </summary>
         [Subsets(typeof(IElementRevision), "StereoType")]
        public  IStereoTypeRevision StereoType
	    {
		    get
            {
                return Instance.StereoType;
	        }
	    }
         /// <summary>
         /// Returns the wrapped revision's property collection as it is; being a
         /// ReadOnlyCollection, callers cannot add or remove entries through it.
         /// </summary>
         [Subsets(typeof(IElementRevision), "AllProperties")]
        public  ReadOnlyCollection<IPropertyRevision> AllProperties
	    {
		    get
            {
                return Instance.AllProperties;
	        }
	    }

        /// <summary>
        /// Both arguments are required: a null session or instance throws ArgumentNullException
        /// naming that parameter before anything is assigned, so no wrapper is ever returned with
        /// only one of them set.
        /// </summary>
        public BlockDiagramRevision (RiaSession session, IAbstractDiagramRevision instance)
        {
            if (session == null)
	        {
		        throw new System.ArgumentNullException ("session");
            }
            if (instance == null)
	        {
		        throw new System.ArgumentNullException ("instance");
	        }

            this.RiaSession = session;
            this.Instance = instance;
            
        }
         /// <summary>
         /// Description is not a direct member of the revision; it is kept as a named entry among
         /// DiagramElementProperties, and LargeTextFormat marks its text as RTF.
         /// </summary>
         [DomainElementProperty]
         [LargeTextFormat("RTF")]
        public  string Description
	    {
		    get
		    {
                // Empty string is the fallback, so callers get "" rather than null when the
                // property is absent or holds no value.
                var retVal = "";
                // Takes the first entry whose PropertyName is exactly "Description" (string == is
                // an ordinal, case-sensitive comparison); if several entries share that name, the
                // later ones are ignored.
                var prop = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                // Both checks are needed: prop is null when no entry matched, and a matching entry
                // may still hold a null ValueAsString; either case leaves retVal empty.
                if (prop != null && prop.ValueAsString != null)
                {
                    retVal = prop.ValueAsString;
                }
                return retVal;
	        }
	    }
         /// <summary>
         /// ReqBlockDiagramNodes reads Instance.DiagramElements, whereas ChildReqBlockDiagramNodes
         /// further down applies the same subtype filter to ChildDiagramElements, so the two lists
         /// reflect different collections.
         /// </summary>
         [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision> ReqBlockDiagramNodes
        {
            get
            {
                // A new List is built on every access, so adding to or removing from the returned
                // list does not change the wrapped revision, and two reads give two distinct lists
                // holding distinct wrapper objects.
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision>();
            
                // With no wrapped revision the getter returns the empty list without touching any
                // collection.
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 // An element is kept only if it implements IAbstractDiagramNodeRevision and its
                 // SubtypeName equals the full RequirementBlockDiagramNode type-name string
                 // exactly; the comparison is ordinal and case-sensitive, so changing either side
                 // of the string drops every element from the list.
                 foreach(var elem in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
                {   
                    // Each match is wrapped in a new revision wrapper of the type the property
                    // returns, sharing this wrapper's session; the list keeps the collection's
                    // enumeration order.
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// BlockNodes and the typed lists after it follow the same pattern but read
         /// ChildDiagramElements; for example, if that collection held two nodes with the BlockNode
         /// subtype string and one with the UnitNode string, BlockNodes would return two wrappers
         /// and UnitNodes one.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockNodeRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockNodeRevision> BlockNodes
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockNodeRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockNodeRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 // Nodes are selected through IAbstractDiagramNodeRevision; the link lists select
                 // through IAbstractDiagramEdgeRevision instead, so the interface filter has to
                 // fit the kind of element the subtype string describes.
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockNodeRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Link lists filter on IAbstractDiagramEdgeRevision before the subtype test, so an
         /// element with a matching SubtypeName that does not implement the edge interface is left
         /// out.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationLinkRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationLinkRevision> BlockAggregationLinks
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationLinkRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationLinkRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 // Aggregation links are taken from ChildDiagramElements as edges and wrapped
                 // directly as BlockAggregationLinkRevision with this diagram's session.
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationLinkRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Because a SubtypeName can equal only one string, lists filtering the same collection by
         /// different strings never share an element; the exception is ChildReqBlockDiagramNodes,
         /// which repeats the RequirementBlockDiagramNode string of ReqBlockDiagramNodes.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockInterfaceNodeRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockInterfaceNodeRevision> BlockInterfaceNodes
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockInterfaceNodeRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockInterfaceNodeRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockInterfaceNodeRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Port realization links and the uses links below both come from ChildDiagramElements as
         /// edges; they differ only in the StandardPortRealizesLink versus StandardPortUsesLink
         /// subtype string.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRealizesLinkRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRealizesLinkRevision> StandardPortRealizesLinks
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRealizesLinkRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRealizesLinkRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRealizesLinkRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Returns StandardPortUsesLinkRevision wrappers built with this diagram's session; an
         /// empty list means Instance is null or no child edge carries that subtype.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortUsesLinkRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortUsesLinkRevision> StandardPortUsesLinks
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortUsesLinkRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortUsesLinkRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortUsesLinkRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// The typed lists name their wrapper after the subtype string with a Revision suffix and
         /// the BlockEntityWrappersRevisions namespace; UnitNodes maps UnitNode to UnitNodeRevision
         /// that way.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.UnitNodeRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.UnitNodeRevision> UnitNodes
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.UnitNodeRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.UnitNodeRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 // Each UnitNodeRevision gets the node revision element and this diagram's
                 // session.
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitNode"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.UnitNodeRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// QuantityKindNodes uses the same node filter; as with all these getters, a wrapper is
         /// created per matching element on every read, so reading the property inside a loop
         /// rebuilds the list each time.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.QuantityKindNodeRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.QuantityKindNodeRevision> QuantityKindNodes
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.QuantityKindNodeRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.QuantityKindNodeRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindNode"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.QuantityKindNodeRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// The property name ValueTypeNodes differs from its subtype string and wrapper, which
         /// both use BlockValueTypeNode; the Subsets attribute refers to the wrapper type
         /// BlockValueTypeNodeRevision.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeNodeRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeNodeRevision> ValueTypeNodes
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeNodeRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeNodeRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeNodeRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Flow specification nodes use the same node filter and wrapping; the Subsets attribute's
         /// third argument names the same wrapper type the getter constructs.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowSpecificationNodeRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowSpecificationNodeRevision> FlowSpecificationNodes
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowSpecificationNodeRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowSpecificationNodeRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowSpecificationNodeRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Signal nodes are filtered from ChildDiagramElements as nodes and wrapped as
         /// SignalNodeRevision with this diagram's session.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.SignalNodeRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.SignalNodeRevision> SignalNodes
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.SignalNodeRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.SignalNodeRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.SignalNodeRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Generalisation links are edges; the subtype string uses the spelling Generalisation and
         /// must equal the element's SubtypeName character for character.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipLinkRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipLinkRevision> GeneralisationRelationshipLinks
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipLinkRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipLinkRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipLinkRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Resolves the owning package from Instance.Parent in two steps: the parent is returned
         /// as is when it already is an IPackageRevision, otherwise EntityService is asked for an
         /// IPackageRevision with the parent's Id at the parent's ContextRevisionPointId.
         /// </summary>
         [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Package
        {
            get
            {
                
                // This revision is a Parent object? => try to follow relationship Owner[IElementRevision.Parent] 
                var parent = Instance?.Parent;
                // No parent means no owner, so null is returned without any query.
                if (parent == null)
                {
        	        return null;
                }
    
                // The cast lets an already typed parent be returned without calling EntityService.
                var directParent = parent as IPackageRevision;
                if (directParent != null)
                {
                    return directParent;
                }
                
                // Both the parent's Id and its ContextRevisionPointId are passed, so the query is
                // keyed on the pair rather than on Id alone; the result is whatever QueryEntity
                // returns.
                return EntityService.QueryEntity<IPackageRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
                
            }
        }
         /// <summary>
         /// References come from Instance.Clients, not from diagram elements, and are filtered as
         /// IDomainDependencyRevision before the BlockDiagramReference subtype test.
         /// </summary>
         [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramReferenceRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramReferenceRevision> BlockDiagramReferences
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramReferenceRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramReferenceRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 // Each matching dependency becomes a BlockDiagramReferenceRevision sharing this
                 // diagram's session.
                 foreach(var elem in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramReference"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramReferenceRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// RequirementNodes starts the second pattern, used for wrapper types outside this
         /// namespace: the list is typed as IDomainEntityWrapper and each wrapper is created by
         /// EntityService.GetWrapperInstance from the revision type's full name, so the requirement
         /// wrapper classes are never named as types here.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementNodeRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> RequirementNodes
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                // Instance is cast to IElementRevision before ChildDiagramElements is read; if
                // Instance is null or does not implement that interface, the ?. yields null and
                // the empty list is returned.
                var collection = (Instance as IElementRevision)?.ChildDiagramElements;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 // The filter compares against the requirement component's non-revision type name,
                 // while the name passed to GetWrapperInstance is the revision type name; the two
                 // strings differ in namespace and suffix.
                 foreach(var element in collection.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode"))
                {   
                    // GetWrapperInstance receives the session, the revision wrapper's full type
                    // name and the element, and its result is added to the list as returned.
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementNodeRevision", element)); 
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Satisfies links are edges from ChildDiagramElements, wrapped by type name as
         /// BlockDiagramSatisfiesReqLinkRevision through EntityService.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.BlockDiagramSatisfiesReqLinkRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> SatisfiesReqLinks
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                var collection = (Instance as IElementRevision)?.ChildDiagramElements;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 foreach(var element in collection.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink"))
                {   
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.BlockDiagramSatisfiesReqLinkRevision", element)); 
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Association links are built directly like the other block-namespace links; unlike
         /// SatisfiesReqLinks, no IElementRevision cast is involved and the collection is read from
         /// Instance itself.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAssociationLinkRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAssociationLinkRevision> BlockAssociationLinks
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAssociationLinkRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAssociationLinkRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAssociationLinkRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// RefinesReqRship is the only list here that reads Servers; BlockDiagramReferences and
         /// ViewGroupReferenceItems read Clients.
         /// </summary>
         [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RefinesReqRshipRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> RefinesReqRship
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                // Same IElementRevision cast as the requirement lists, applied to Servers; a null
                // instance or a failed cast gives an empty list.
                var collection = (Instance as IElementRevision)?.Servers;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 foreach(var element in collection.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship"))
                {   
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RefinesReqRshipRevision", element)); 
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// View group reference items come from Clients as IDomainDependencyRevision and are
         /// wrapped by the workspace component's revision type name.
         /// </summary>
         [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                var collection = (Instance as IElementRevision)?.Clients;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 foreach(var element in collection.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                {   
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", element)); 
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Explains links are edges whose SubtypeName is the diagram component's ExplainsLink type
         /// name; the name passed to GetWrapperInstance is its DiagramEntityWrappersRevisions
         /// counterpart.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> ExplainsLinks
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                var collection = (Instance as IElementRevision)?.ChildDiagramElements;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 foreach(var element in collection.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
                {   
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision", element)); 
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Note nodes use the node filter with the diagram component's NoteNode type name and are
         /// wrapped through EntityService like the other lists that return IDomainEntityWrapper.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> NoteNodes
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                var collection = (Instance as IElementRevision)?.ChildDiagramElements;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 foreach(var element in collection.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
                {   
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision", element)); 
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Item flow links are edges from ChildDiagramElements, wrapped directly as
         /// ItemFlowRelationshipLinkRevision.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ItemFlowRelationshipLinkRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ItemFlowRelationshipLinkRevision> ItemFlowRelationshipLinks
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ItemFlowRelationshipLinkRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ItemFlowRelationshipLinkRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 // The match is by exact SubtypeName, so edges of other subtypes in the same
                 // collection are skipped.
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ItemFlowRelationshipLinkRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Regions use a third element interface, IAbstractDiagramRegionRevision, so an element
         /// has to implement it, rather than the node or edge interface, to be picked up here.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRegionRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRegionRevision> BlockDiagramRegions
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRegionRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRegionRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramRegionRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramRegion"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRegionRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Same two-step owner resolution as Package, but for PatternRevision: the direct cast is
         /// tried first, then EntityService.QueryEntity&lt;PatternRevision&gt; with the parent's Id
         /// and ContextRevisionPointId.
         /// </summary>
         [Subsets(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern
        {
            get
            {
                
                // This revision is a Parent object? => try to follow relationship Owner[IElementRevision.Parent] 
                var parent = Instance?.Parent;
                if (parent == null)
                {
        	        return null;
                }
    
                var directParent = parent as PatternRevision;
                if (directParent != null)
                {
                    return directParent;
                }
                
                // Reached only when Parent exists but is not itself a PatternRevision.
                return EntityService.QueryEntity<PatternRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
                
            }
        }
         /// <summary>
         /// DiagramContext follows SemanticElement instead of Parent and resolves to
         /// IElementRevision, using an is test before falling back to a query.
         /// </summary>
         [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
        public virtual IElementRevision DiagramContext
        {
            get
            {
                
                // This revision is a DiagramElement? => try to follow relationship SemanticElement[IDiagramElementRevision.SemanticElement]
                var semanticElement = Instance?.SemanticElement;
                
                // A diagram with no semantic element has no context, and null is returned.
                if (semanticElement == null)
                {
        	        return null;
                }
                
                if (semanticElement is IElementRevision)
                {
                    return semanticElement;
                }
                
                // Fallback lookup keyed on the semantic element's Id and ContextRevisionPointId,
                // reached only when SemanticElement is not an IElementRevision.
                return EntityService.QueryEntity<IElementRevision>(this.RiaSession, semanticElement.Id, semanticElement.ContextRevisionPointId);
                
            }
        }
         /// <summary>
         /// Requirement contains, depends and derived links are three edge lists filtered from
         /// ChildDiagramElements by separate requirement subtype strings and wrapped through
         /// EntityService.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementContainsLinkRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> RequirementContainsLinks
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                var collection = (Instance as IElementRevision)?.ChildDiagramElements;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 foreach(var element in collection.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink"))
                {   
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementContainsLinkRevision", element)); 
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Depends links: an edge is included only when its SubtypeName equals the
         /// RequirementDependsLink string exactly.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDependsLinkRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> RequirementDependsLinks
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                var collection = (Instance as IElementRevision)?.ChildDiagramElements;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 foreach(var element in collection.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink"))
                {   
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDependsLinkRevision", element)); 
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Derived links: the list is empty when Instance is null, is not an IElementRevision, or
         /// has no edges of this subtype.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDerivedLinkRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> RequirementDerivedLinks
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                var collection = (Instance as IElementRevision)?.ChildDiagramElements;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 foreach(var element in collection.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink"))
                {   
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDerivedLinkRevision", element)); 
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// ChildRequirementDiagramNodes and the Child lists after it gather nodes whose subtypes
         /// belong to several components; each reads ChildDiagramElements through the
         /// IElementRevision cast, except ChildReqBlockDiagramNodes and
         /// ChildReqInternalBlockDiagramNodes, which use the block namespace and construct their
         /// wrappers directly.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> ChildRequirementDiagramNodes
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                var collection = (Instance as IElementRevision)?.ChildDiagramElements;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 foreach(var element in collection.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
                {   
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision", element)); 
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Uses the same subtype string as ReqBlockDiagramNodes but over ChildDiagramElements; a
         /// node present in both collections is wrapped in both lists as separate wrapper objects.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision> ChildReqBlockDiagramNodes
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Package-component nodes: the filter and wrapper names come from PackageEntityWrappers
         /// and PackageEntityWrappersRevisions.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> ChildReqPackageDiagramNodes
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                var collection = (Instance as IElementRevision)?.ChildDiagramElements;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 foreach(var element in collection.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
                {   
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision", element)); 
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Class-component nodes, matched by the RequirementClassDiagramNode subtype and wrapped
         /// by type name as RequirementClassDiagramNodeRevision.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> ChildReqClassDiagramNodes
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                var collection = (Instance as IElementRevision)?.ChildDiagramElements;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 foreach(var element in collection.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
                {   
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision", element)); 
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Use-case-component nodes, matched by the RequirementUseCaseDiagramNode subtype and
         /// wrapped by type name as RequirementUseCaseDiagramNodeRevision.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> ChildReqUseCaseDiagramNodes
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                var collection = (Instance as IElementRevision)?.ChildDiagramElements;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 foreach(var element in collection.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
                {   
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision", element)); 
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Internal block diagram nodes are block-namespace types, so like BlockNodes they are
         /// built with new behind a null check on Instance rather than through the IElementRevision
         /// cast.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision> ChildReqInternalBlockDiagramNodes
        {
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision> retVal = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision>();
            
                if (Instance == null)
                {
        	        return retVal;
                }
                
                 foreach(var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
                {   
                    retVal.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision(this.RiaSession, elem));
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Goal nodes: the subtype string uses the GoalEntityWrapper namespace and the wrapper
         /// name uses GoalEntityWrapperRevisions; both strings are compared or passed exactly as
         /// written.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> ChildGoalDiagramNodes
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                var collection = (Instance as IElementRevision)?.ChildDiagramElements;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 foreach(var element in collection.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))
                {   
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision", element)); 
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// Activity nodes come from the model activity component and are wrapped by name as
         /// ActivityDiagramNodeRevision.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> ChildActivityDiagramNodes
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                var collection = (Instance as IElementRevision)?.ChildDiagramElements;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 foreach(var element in collection.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
                {   
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision", element)); 
                }
                
                return retVal;
            }
        }
         /// <summary>
         /// System context nodes use the same goal-component namespaces as ChildGoalDiagramNodes
         /// and differ only in the SystemContextDiagramNode subtype and wrapper names.
         /// </summary>
         [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision")]
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> ChildSystemContextDiagramNodes
        {
            get
            {
                            
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                
                var collection = (Instance as IElementRevision)?.ChildDiagramElements;
                if (collection == null)
                {
        	        return retVal;
                }
    
                 foreach(var element in collection.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))
                {   
                    retVal.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision", element)); 
                }
                
                return retVal;
            }
        }
    }
}
