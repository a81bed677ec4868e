/*
 * Presents one stored revision of an internal block diagram as a read-only, typed view. The
 * constructor takes a session and the diagram revision, and neither can be null. Scalar properties
 * read straight from that revision. Each collection getter walks one of its element lists
 * (DiagramElements, ChildDiagramElements, Clients or Servers), keeps the entries whose runtime
 * interface and SubtypeName both match, and wraps each one with the shared RiaSession. Some
 * wrappers are constructed directly; others are built by EntityService from a wrapper type name.
 * Every getter call builds a fresh list, so nothing is cached and editing a returned list leaves
 * the revision unchanged.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// The two attributes register this class as the revision wrapper for InternalBlockDiagram and
    /// tie it to the IAbstractDiagramRevision interface it wraps.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramRevision))]
    [RevisionOfDomainEntityWrapper(typeof(InternalBlockDiagram))]
    public class InternalBlockDiagramRevision: AbstractDomainEntityWrapperRevision
	{

        /// <summary>
        /// This session is passed to every wrapper built below and to EntityService lookups, so all
        /// child wrappers share the session this object was created with.
        /// </summary>
        protected RiaSession RiaSession { get; private set;}
        /// <summary>
        /// The only assignment is in the constructor, which rejects null, and the setter is
        /// private, so subclasses cannot replace the instance afterwards.
        /// </summary>
        public IAbstractDiagramRevision Instance { get; private set; }
		
		/// <summary>
		/// Returns the wrapped revision's Id, or zero when there is no instance.
		/// </summary>
		[DomainElementInstanceProperty]
	    public  long Id {
			get {
                if (this.Instance != null) {
					return this.Instance.Id;
				}
				return 0;
			}
		}
							
		/// <summary>
		/// Returns the wrapped revision's Version, or zero when there is no instance, in the same
		/// way as Id.
		/// </summary>
		[DomainElementInstanceProperty]
		public  long Version {
			get {
                if (this.Instance != null) {
					return this.Instance.Version;
				}
				return 0;
			}
		}
						   
										
		/// <summary>
		/// Hands back the wrapped IAbstractDiagramRevision itself, not a copy made by this wrapper.
		/// </summary>
		public override object GetInstance() {
            return Instance;
        }

		/// <summary>
		/// Reads Instance without a null check and relies on the constructor's guarantee that
		/// Instance is set.
		/// </summary>
		[DomainElementInstanceProperty]
	    public  string Name {
			get {
				return this.Instance.Name;
			}
		}
        		   
		/// <summary>
		/// Forwards the stereotype of the wrapped revision unchanged; the Subsets attribute maps it
		/// to IElementRevision's StereoType.
		/// </summary>
		[Subsets(typeof(IElementRevision), "StereoType")]
		public  IStereoTypeRevision StereoType {
			get
			{
				return this.Instance.StereoType;
			}
		}
        		   
		/// <summary>
		/// Returns the revision's own read-only collection rather than a new list, unlike the
		/// collection getters further down.
		/// </summary>
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public  ReadOnlyCollection<IPropertyRevision> AllProperties {
			get
			{
				return this.Instance.AllProperties;
			}
		}
					                                
        
        /// <summary>
        /// Both arguments must be non-null, and the session check runs first. If both are null, the
        /// exception names "session".
        /// </summary>
        public InternalBlockDiagramRevision(RiaSession session, IAbstractDiagramRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            // Storing the session before the instance has no effect on behaviour; both are set
            // only after both checks have passed.
            RiaSession = session;
            Instance = instance;
        }
			
		/// <summary>
		/// The text comes from the diagram's generic property list rather than from a dedicated
		/// field, and it is returned exactly as stored, with no format conversion.
		/// </summary>
		[DomainElementProperty]
		[LargeTextFormat("RTF")]
	    public  string Description {
			get {
                string value = "";
			    // Only the first property named exactly "Description" is used, with an ordinal,
			    // case-sensitive match; any later duplicates are ignored.
			    var diagramElementPropertyRevision = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				// A missing property and a property whose value is null both give an empty string,
				// so callers never receive null from this getter.
				if (diagramElementPropertyRevision != null && diagramElementPropertyRevision.ValueAsString != null)
				{
                    value = diagramElementPropertyRevision.ValueAsString;
				}

                return value;
			}
		}
				
		/// <summary>
		/// Unlike the Child* getters, this one reads DiagramElements rather than
		/// ChildDiagramElements, so it can return different nodes than
		/// ChildReqInternalBlockDiagramNodes, which uses the same subtype name.
		/// </summary>
		[Subsets(typeof(IElementRevision), "DiagramElements",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision")]
		public virtual IList<RequirementInternalBlockDiagramNodeRevision> ReqInternalBlockDiagramNodes {
		    get {
		        var res = new List<RequirementInternalBlockDiagramNodeRevision>();
                if (Instance == null) {
		            return res;
		        }

		        // OfType keeps only node revisions. An element with a matching SubtypeName that is
		        // not an IAbstractDiagramNodeRevision is skipped, and results keep the source
		        // order.
		        foreach (var element in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
		        {
		            res.Add(new RequirementInternalBlockDiagramNodeRevision(RiaSession, element));
		        }
		        return res;
		    }
		}
				
		/// <summary>
		/// Builds a PartNodeRevision for each child node whose SubtypeName is the PartNode name.
		/// With no matches the list is empty but never null.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PartNodeRevision")]
		public virtual IList<PartNodeRevision> PartNodes {
		    get {
		        var res = new List<PartNodeRevision>();
                if (Instance == null) {
		            return res;
		        }

		        // SubtypeName must equal the full type-name string exactly; a different namespace
		        // or different letter case does not match.
		        foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode"))
		        {
		            res.Add(new PartNodeRevision(RiaSession, element));
		        }
		        return res;
		    }
		}                                                 
                        
				
		/// <summary>
		/// Gathers child nodes of the StandardPortNode subtype in the same way as PartNodes, each
		/// wrapped with the shared session.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortNodeRevision")]
		public virtual IList<StandardPortNodeRevision> StandardPortNodes {
		    get {
		        var res = new List<StandardPortNodeRevision>();
                if (Instance == null) {
		            return res;
		        }

		        foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode"))
		        {
		            res.Add(new StandardPortNodeRevision(RiaSession, element));
		        }
		        return res;
		    }
		}
				
		/// <summary>
		/// Gathers child nodes of the FlowPortNode subtype. Each call makes new wrapper objects, so
		/// two calls do not return the same instances.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortNodeRevision")]
		public virtual IList<FlowPortNodeRevision> FlowPortNodes {
		    get {
		        var res = new List<FlowPortNodeRevision>();
                if (Instance == null) {
		            return res;
		        }

		        foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode"))
		        {
		            res.Add(new FlowPortNodeRevision(RiaSession, element));
		        }
		        return res;
		    }
		}
				
		/// <summary>
		/// Edge-type getters like this one filter with IAbstractDiagramEdgeRevision instead of the
		/// node interface, so links and nodes that share a subtype name stay separate.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipLinkRevision")]
		public virtual IList<ConnectorRelationshipLinkRevision> ConnectorRelationshipLinks {
		    get {
		        var res = new List<ConnectorRelationshipLinkRevision>();
                if (Instance == null) {
		            return res;
		        }

		        // Keeps only child edges whose SubtypeName is the ConnectorRelationshipLink name
		        // and wraps each as a ConnectorRelationshipLinkRevision.
		        foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
		        {
		            res.Add(new ConnectorRelationshipLinkRevision(RiaSession, element));
		        }
		        return res;
		    }
		}
				
		/// <summary>
		/// Collects child nodes of the BlockInterfaceNode subtype and wraps each as a
		/// BlockInterfaceNodeRevision.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockInterfaceNodeRevision")]
		public virtual IList<BlockInterfaceNodeRevision> BlockInterfaceNodes {
		    get {
		        var res = new List<BlockInterfaceNodeRevision>();
                if (Instance == null) {
		            return res;
		        }

		        foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode"))
		        {
		            res.Add(new BlockInterfaceNodeRevision(RiaSession, element));
		        }
		        return res;
		    }
		}
				
		/// <summary>
		/// Collects child edges of the StandardPortRealizesLink subtype; nodes with that subtype
		/// name are dropped by the edge-interface filter.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRealizesLinkRevision")]
		public virtual IList<StandardPortRealizesLinkRevision> StandardPortRealizesLinks {
		    get {
		        var res = new List<StandardPortRealizesLinkRevision>();
                if (Instance == null) {
		            return res;
		        }

		        foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink"))
		        {
		            res.Add(new StandardPortRealizesLinkRevision(RiaSession, element));
		        }
		        return res;
		    }
		}
				
		/// <summary>
		/// Collects child edges of the StandardPortUsesLink subtype, wrapped with the same session
		/// as this diagram.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortUsesLinkRevision")]
		public virtual IList<StandardPortUsesLinkRevision> StandardPortUsesLinks {
		    get {
		        var res = new List<StandardPortUsesLinkRevision>();
                if (Instance == null) {
		            return res;
		        }

		        foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink"))
		        {
		            res.Add(new StandardPortUsesLinkRevision(RiaSession, element));
		        }
		        return res;
		    }
		}
        
		/// <summary>
		/// Collects child edges of the GeneralisationRelationshipLink subtype, in the order
		/// ChildDiagramElements yields them.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipLinkRevision")]
		public virtual IList<GeneralisationRelationshipLinkRevision> GeneralisationRelationshipLinks {
		    get {
		        var res = new List<GeneralisationRelationshipLinkRevision>();
                if (Instance == null) {
		            return res;
		        }

		        foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"))
		        {
		            res.Add(new GeneralisationRelationshipLinkRevision(RiaSession, element));
		        }
		        return res;
		    }
		}
                    
		/// <summary>
		/// Resolves the owning block from the diagram's Parent and returns null whenever that owner
		/// cannot be shown to be a Block.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
		public virtual BlockRevision Block {
		    get {
		        // The null-conditional operator makes a missing instance and a missing parent give
		        // the same result: no block.
		        var owner = Instance?.Parent;
                if (owner == null)
				return null;
		        // If the parent revision already implements IDomainElementRevision, it is used as
		        // is and no query is made.
		        IDomainElementRevision domainElement = owner as IDomainElementRevision;
                // Otherwise the element is loaded by the parent's Id at the parent's
                // ContextRevisionPointId, so the lookup stays at the same revision point as the
                // parent.
                if (domainElement == null)
				domainElement = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
				// The literal is on the left, so a null SubtypeName compares as false instead of
				// throwing. For example, a parent whose subtype is the Package type name returns
				// null here.
				if (domainElement != null && "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block" == domainElement.SubtypeName)
				{
				   return new BlockRevision(RiaSession, domainElement);
				}
				return null;
			 }
		}
				                        
				
		/// <summary>
		/// Reads Clients rather than diagram elements, and keeps only dependency revisions of the
		/// InternalBlockDiagramReference subtype.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Clients",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramReferenceRevision")]
		public virtual IList<InternalBlockDiagramReferenceRevision> InternalBlockDiagramReferences {
		    get {
		        var res = new List<InternalBlockDiagramReferenceRevision>();
                if (Instance == null) {
		            return res;
		        }

		        // OfType<IDomainDependencyRevision> drops any client that is not a dependency,
		        // whatever its SubtypeName.
		        foreach (var element in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagramReference"))
		        {
		            res.Add(new InternalBlockDiagramReferenceRevision(RiaSession, element));
		        }
		        return res;
		    }
		}
                    
		/// <summary>
		/// The target wrapper belongs to the requirement component, so the list is typed as
		/// IDomainEntityWrapper and each wrapper is built by name at runtime rather than
		/// constructed here.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.InternalBlockDiagramSatisfiesReqLinkRevision")]
		public virtual IList<IDomainEntityWrapper> SatisfiesReqLinks {
		    get {
		        var res = new List<IDomainEntityWrapper>();
                // This getter also returns an empty list when ChildDiagramElements itself is null,
                // not only when Instance is null.
                if (Instance?.ChildDiagramElements == null) return res;
		        foreach (var diagramElement in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink"))
		        {
		            // The wrapper type is named by a string, so EntityService decides what object
		            // is created. Whatever it returns is added as is, without a null check.
		            res.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.InternalBlockDiagramSatisfiesReqLinkRevision", diagramElement));
		        }
		        return res;
		    }
		}        
        
				
		/// <summary>
		/// Collects child nodes of the requirement component's RequirementNode subtype, each
		/// wrapped through EntityService by type name.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementNodeRevision")]
		public virtual IList<IDomainEntityWrapper> RequirementNodes {
		    get {
		        var res = new List<IDomainEntityWrapper>();
                if (Instance?.ChildDiagramElements == null) return res;
		        foreach (var diagramElement in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode"))
		        {
		            res.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementNodeRevision", diagramElement));
		        }
		        return res;
		    }
		} 
		                        
				
		/// <summary>
		/// Collects child nodes of the ReferenceNode subtype and builds a ReferenceNodeRevision for
		/// each one directly.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferenceNodeRevision")]
		public virtual IList<ReferenceNodeRevision> ReferenceNodes {
		    get {
		        var res = new List<ReferenceNodeRevision>();
                if (Instance == null) {
		            return res;
		        }

		        foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode"))
		        {
		            res.Add(new ReferenceNodeRevision(RiaSession, element));
		        }
		        return res;
		    }
		}                                                   
        
		/// <summary>
		/// Reads Servers rather than Clients, so it lists dependencies on the other side of the
		/// relationship from InternalBlockDiagramReferences and ViewGroupReferenceItems.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Servers",
		"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RefinesReqRshipRevision")]
		public virtual  IList<IDomainEntityWrapper> RefinesReqRship {
		    get {
		        var res = new List<IDomainEntityWrapper>();
		        // A null Servers collection gives an empty list, the same as a missing instance.
		        if (Instance?.Servers == null) return res;
		        foreach (var diagramElement in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship"))
		        {
		            res.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RefinesReqRshipRevision", diagramElement));
		        }
		        return res;
		    }
		}
				
		/// <summary>
		/// Collects child edges of the diagram component's ExplainsLink subtype and wraps them by
		/// type name through EntityService.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision")]
		public virtual IList<IDomainEntityWrapper> ExplainsLinks {
		    get {
		        var res = new List<IDomainEntityWrapper>();
                if (Instance?.ChildDiagramElements == null) return res;
		        foreach (var diagramElement in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
		        {
		            res.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision", diagramElement));
		        }
		        return res;
		    }
		} 
				
		/// <summary>
		/// Collects child nodes of the NoteNode subtype; edges that carry that subtype name are
		/// excluded by the node-interface filter.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision")]
		public virtual IList<IDomainEntityWrapper> NoteNodes {
		    get {
		        var res = new List<IDomainEntityWrapper>();
                if (Instance?.ChildDiagramElements == null) return res;
		        foreach (var diagramElement in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
		        {
		            res.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision", diagramElement));
		        }
		        return res;
		    }
		} 
                    
		/// <summary>
		/// Reads Clients and keeps dependency revisions of the workspace component's
		/// ViewGroupReferenceItem subtype, wrapped by type name.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Clients",
		"Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
		public virtual  IList<IDomainEntityWrapper> ViewGroupReferenceItems {
		    get {
		        var res = new List<IDomainEntityWrapper>();
		        if (Instance?.Clients == null) return res;
		        foreach (var diagramElement in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
		        {
		            res.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", diagramElement));
		        }
		        return res;
		    }
		}        
        
		/// <summary>
		/// Collects child edges of the ItemFlowRelationshipLink subtype and wraps each one directly
		/// as an ItemFlowRelationshipLinkRevision.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ItemFlowRelationshipLinkRevision")]
		public virtual IList<ItemFlowRelationshipLinkRevision> ItemFlowRelationshipLinks {
		    get {
		        var res = new List<ItemFlowRelationshipLinkRevision>();
                if (Instance == null) {
		            return res;
		        }

		        foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
		        {
		            res.Add(new ItemFlowRelationshipLinkRevision(RiaSession, element));
		        }
		        return res;
		    }
		}
				
		/// <summary>
		/// Collects child nodes whose subtype is exactly PortNode. StandardPortNode and
		/// FlowPortNode elements are not included, because the match is on the whole string.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortNodeRevision")]
		public virtual IList<PortNodeRevision> PortNodes {
		    get {
		        var res = new List<PortNodeRevision>();
                if (Instance == null) {
		            return res;
		        }

		        foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode"))
		        {
		            res.Add(new PortNodeRevision(RiaSession, element));
		        }
		        return res;
		    }
		}
				
		/// <summary>
		/// Collects child nodes of the requirement component's RequirementDiagramNode subtype
		/// through EntityService, and returns empty when the child list is null.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision")]
		public virtual  IList<IDomainEntityWrapper> ChildRequirementDiagramNodes {
		    get {
		        var res = new List<IDomainEntityWrapper>();
		        if (Instance?.ChildDiagramElements == null) return res;
		        foreach (var diagramElement in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
		        {
		            res.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision", diagramElement));
		        }
		        return res;
		    }
		}
				
		/// <summary>
		/// Collects child nodes of the RequirementBlockDiagramNode subtype and constructs a
		/// RequirementBlockDiagramNodeRevision for each one directly.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision")]
		public virtual IList<RequirementBlockDiagramNodeRevision> ChildReqBlockDiagramNodes {
		    get {
		        var res = new List<RequirementBlockDiagramNodeRevision>();
                if (Instance == null) {
		            return res;
		        }

		        foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
		        {
		            res.Add(new RequirementBlockDiagramNodeRevision(RiaSession, element));
		        }
		        return res;
		    }
		}
		        
		/// <summary>
		/// Collects child nodes of the package component's RequirementPackageDiagramNode subtype,
		/// wrapped by type name.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision")]
		public virtual  IList<IDomainEntityWrapper> ChildReqPackageDiagramNodes {
		    get {
		        var res = new List<IDomainEntityWrapper>();
		        if (Instance?.ChildDiagramElements == null) return res;
		        foreach (var diagramElement in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
		        {
		            res.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision", diagramElement));
		        }
		        return res;
		    }
		}
		        
		/// <summary>
		/// Collects child nodes of the class component's RequirementClassDiagramNode subtype,
		/// wrapped by type name.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision")]
		public virtual  IList<IDomainEntityWrapper> ChildReqClassDiagramNodes {
		    get {
		        var res = new List<IDomainEntityWrapper>();
		        if (Instance?.ChildDiagramElements == null) return res;
		        foreach (var diagramElement in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
		        {
		            res.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision", diagramElement));
		        }
		        return res;
		    }
		}
		        
		/// <summary>
		/// Collects child nodes of the use-case component's RequirementUseCaseDiagramNode subtype,
		/// wrapped by type name.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision")]
		public virtual  IList<IDomainEntityWrapper> ChildReqUseCaseDiagramNodes {
		    get {
		        var res = new List<IDomainEntityWrapper>();
		        if (Instance?.ChildDiagramElements == null) return res;
		        foreach (var diagramElement in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
		        {
		            res.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision", diagramElement));
		        }
		        return res;
		    }
		}
				
		/// <summary>
		/// Uses the same subtype name as ReqInternalBlockDiagramNodes but reads
		/// ChildDiagramElements. A node in both lists is wrapped twice, once by each getter.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision")]
		public virtual IList<RequirementInternalBlockDiagramNodeRevision> ChildReqInternalBlockDiagramNodes {
		    get {
		        var res = new List<RequirementInternalBlockDiagramNodeRevision>();
                if (Instance == null) {
		            return res;
		        }

		        foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
		        {
		            res.Add(new RequirementInternalBlockDiagramNodeRevision(RiaSession, element));
		        }
		        return res;
		    }
		}
		        
		/// <summary>
		/// The filter string and the wrapper type name use different namespaces: elements are
		/// matched by the GoalEntityWrapper name, while wrappers are created from the
		/// GoalEntityWrapperRevisions name.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision")]
		public virtual  IList<IDomainEntityWrapper> ChildGoalDiagramNodes {
		    get {
		        var res = new List<IDomainEntityWrapper>();
		        if (Instance?.ChildDiagramElements == null) return res;
		        foreach (var diagramElement in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))
		        {
		            res.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision", diagramElement));
		        }
		        return res;
		    }
		}
		        
		/// <summary>
		/// Collects child nodes of the ActivityDiagramNode subtype from the model activity
		/// component and wraps them by type name.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision")]
		public virtual  IList<IDomainEntityWrapper> ChildActivityDiagramNodes {
		    get {
		        var res = new List<IDomainEntityWrapper>();
		        if (Instance?.ChildDiagramElements == null) return res;
		        foreach (var diagramElement in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
		        {
		            res.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision", diagramElement));
		        }
		        return res;
		    }
		}
		        
		/// <summary>
		/// Matches the SystemContextDiagramNode subtype with the same GoalEntityWrapper-style name
		/// as ChildGoalDiagramNodes, and returns an empty list when the child list is null.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements",
		"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision")]
		public virtual  IList<IDomainEntityWrapper> ChildSystemContextDiagramNodes {
		    get {
		        var res = new List<IDomainEntityWrapper>();
		        if (Instance?.ChildDiagramElements == null) return res;
		        foreach (var diagramElement in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))
		        {
		            res.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision", diagramElement));
		        }
		        return res;
		    }
		}
	}
}
