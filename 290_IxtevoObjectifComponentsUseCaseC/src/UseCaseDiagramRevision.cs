using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes; 
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions 
{
	/// <summary>
	/// A UseCaseDiagram is a Diagram containing Actors, UseCases, and their Relationships.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramRevision))]
	[RevisionOfDomainEntityWrapper(typeof(UseCaseEntityWrappers.UseCaseDiagram))]
	public class UseCaseDiagramRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Gets the associated DomainElement revision
		/// </summary>
        public IAbstractDiagramRevision Instance { get; private set; }

		/// <summary>
		/// Both arguments are required. Every relationship getter passes the session on to the
		/// wrappers it creates, and every property reads through the instance, so neither can be
		/// missing.
		/// </summary>
		public UseCaseDiagramRevision(RiaSession session, IAbstractDiagramRevision instance ){
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");

            // The session is stored only so that child revision wrappers and entity queries run in
            // the same session as this diagram.
            RiaSession = session;
            Instance = instance;
        }

        #region Properties

        #region Instance Properties

    

        

        /// <summary>
        /// Returns 0 when there is no instance, so a caller sees 0 rather than an exception.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                if (Instance != null)
                    return Instance.Id;
                else
                    return 0L;
            }
        }

        /// <summary>
        /// Like Id, this falls back to 0 when there is no instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (Instance != null)
                    return Instance.Version;
                else
                    return 0L;
            }
        }
        /// <summary>
        /// Returns the wrapped diagram revision itself. The property getters below do not copy it;
        /// they read straight through it.
        /// </summary>
        public override object GetInstance() { return this.Instance; }
        #endregion

        #region IDESTORComposition Properties
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get;  private set; }
        #endregion

        #region Metadata
            /// <summary>
            /// Read straight from the instance with no fallback value, unlike Id and Version.
            /// </summary>
            [DomainElementInstanceProperty] public string Name {get{ return Instance.Name; }}
        #endregion
            /// <summary>
            /// This passes the stereotype revision through unchanged and does not wrap it.
            /// </summary>
            [Subsets(typeof(IElementRevision), "StereoType")] public IStereoTypeRevision StereoType {get{ return Instance.StereoType; }}
    /// <summary>
    /// Returns the instance's read-only collection as it is. Callers cannot add or remove
    /// properties through it.
    /// </summary>
    [Subsets(typeof(IElementRevision), "AllProperties")] public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties {get{ return Instance.AllProperties; }}
        #region Relationship
        /// <summary>
        /// This reads DiagramElements, while ChildReqUseCaseDiagramNodes reads ChildDiagramElements
        /// with the same subtype filter. The two lists can differ.
        /// </summary>
        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision")] public virtual IList<RequirementUseCaseDiagramNodeRevision> ReqUseCaseDiagramNodes {
		    get {
				// Each call builds a new list and new wrapper objects. Changing the returned list
				// never changes the stored revision, and two calls never return the same wrapper
				// instances.
				IList<RequirementUseCaseDiagramNodeRevision> ret = new List<RequirementUseCaseDiagramNodeRevision>(); // Create collection to return
			if(Instance == null) return ret; // If not initialized, return the empty collection as is
				// Elements are matched by the exact SubtypeName string of the non-revision wrapper
				// type. Each one is then wrapped in the matching revision type. If that type is
				// renamed or moved without changing this string, the list comes back empty and
				// nothing reports an error.
				foreach (IAbstractDiagramNodeRevision item in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode")) {
						ret.Add(new RequirementUseCaseDiagramNodeRevision(this.RiaSession, item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// This filters ChildDiagramElements for UseCaseNode. The list keeps the order of the
		/// source collection, and an element that is not a node is dropped by OfType before the
		/// name test runs.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseNodeRevision")] public virtual IList<UseCaseNodeRevision> UseCaseNodes {
		    get {
				IList<UseCaseNodeRevision> ret = new List<UseCaseNodeRevision>(); // Create collection to return
			if(Instance == null) return ret; // If not initialized, return the empty collection as is
				// The subtype string names UseCaseEntityWrappers, not
				// UseCaseEntityWrappersRevisions. The stored subtype records the live wrapper
				// type, not its revision wrapper.
				foreach (IAbstractDiagramNodeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode")) {
						ret.Add(new UseCaseNodeRevision(this.RiaSession, item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Actor nodes come from the same child collection as use-case nodes. Only the SubtypeName
		/// string tells them apart.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.ActorNodeRevision")] public virtual IList<ActorNodeRevision> ActorNodes {
		    get {
				IList<ActorNodeRevision> ret = new List<ActorNodeRevision>(); // Create collection to return
			if(Instance == null) return ret; // If not initialized, return the empty collection as is
				foreach (IAbstractDiagramNodeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode")) {
						ret.Add(new ActorNodeRevision(this.RiaSession, item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Links are edges, so this getter filters on IAbstractDiagramEdgeRevision. An element with
		/// a matching name that is not an edge is skipped.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseCommunicatesLinkRevision")] public virtual IList<UseCaseCommunicatesLinkRevision> UseCaseCommunicatesLinks {
		    get {
				IList<UseCaseCommunicatesLinkRevision> ret = new List<UseCaseCommunicatesLinkRevision>(); // Create collection to return
			if(Instance == null) return ret; // If not initialized, return the empty collection as is
				foreach (IAbstractDiagramEdgeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseCommunicatesLink")) {
						ret.Add(new UseCaseCommunicatesLinkRevision(this.RiaSession, item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// This follows the same pattern as the other link getters, selecting the extends-link
		/// subtype.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseExtendsLinkRevision")] public virtual IList<UseCaseExtendsLinkRevision> UseCaseExtendsLinks {
		    get {
				IList<UseCaseExtendsLinkRevision> ret = new List<UseCaseExtendsLinkRevision>(); // Create collection to return
			if(Instance == null) return ret; // If not initialized, return the empty collection as is
				foreach (IAbstractDiagramEdgeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtendsLink")) {
						ret.Add(new UseCaseExtendsLinkRevision(this.RiaSession, item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// This follows the same pattern, selecting the includes-link subtype.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseIncludesLinkRevision")] public virtual IList<UseCaseIncludesLinkRevision> UseCaseIncludesLinks {
		    get {
				IList<UseCaseIncludesLinkRevision> ret = new List<UseCaseIncludesLinkRevision>(); // Create collection to return
			if(Instance == null) return ret; // If not initialized, return the empty collection as is
				foreach (IAbstractDiagramEdgeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseIncludesLink")) {
						ret.Add(new UseCaseIncludesLinkRevision(this.RiaSession, item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Use-case generalization and actor generalization are separate subtypes. An edge appears
		/// in only one of these two lists.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseGeneralizationLinkRevision")] public virtual IList<UseCaseGeneralizationLinkRevision> UseCaseGeneralizationLinks {
		    get {
				IList<UseCaseGeneralizationLinkRevision> ret = new List<UseCaseGeneralizationLinkRevision>(); // Create collection to return
			if(Instance == null) return ret; // If not initialized, return the empty collection as is
				foreach (IAbstractDiagramEdgeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseGeneralizationLink")) {
						ret.Add(new UseCaseGeneralizationLinkRevision(this.RiaSession, item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Same edge filter, selecting the actor-generalization subtype.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.ActorGeneralizationLinkRevision")] public virtual IList<ActorGeneralizationLinkRevision> ActorGeneralizationLinks {
		    get {
				IList<ActorGeneralizationLinkRevision> ret = new List<ActorGeneralizationLinkRevision>(); // Create collection to return
			if(Instance == null) return ret; // If not initialized, return the empty collection as is
				foreach (IAbstractDiagramEdgeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorGeneralizationLink")) {
						ret.Add(new ActorGeneralizationLinkRevision(this.RiaSession, item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Persona nodes are selected by subtype name from the child elements.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaNodeRevision")] public virtual IList<PersonaNodeRevision> PersonaNodes {
		    get {
				IList<PersonaNodeRevision> ret = new List<PersonaNodeRevision>(); // Create collection to return
			if(Instance == null) return ret; // If not initialized, return the empty collection as is
				foreach (IAbstractDiagramNodeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode")) {
						ret.Add(new PersonaNodeRevision(this.RiaSession, item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Represents links are selected by subtype name from the child edges.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RepresentsLinkRevision")] public virtual IList<RepresentsLinkRevision> RepresentsLinks {
		    get {
				IList<RepresentsLinkRevision> ret = new List<RepresentsLinkRevision>(); // Create collection to return
			if(Instance == null) return ret; // If not initialized, return the empty collection as is
				foreach (IAbstractDiagramEdgeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsLink")) {
						ret.Add(new RepresentsLinkRevision(this.RiaSession, item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// This wrapper type belongs to another component, so it is built by type name through
		/// EntityService.GetWrapperInstance. The cast throws if the returned object is not an
		/// IDomainEntityWrapper.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision")] public virtual IList<IDomainEntityWrapper> ExplainsLinks {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			// The null-conditional read gives an empty list both when there is no instance and
			// when it has no child collection.
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramEdgeRevision item in relationships.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink")) {
						// The type-name string passed here must name the revision type. The filter
						// string names the live type. Both have to change together.
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Note nodes also come from the diagram component and are built by name like
		/// ExplainsLinks.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision")] public virtual IList<IDomainEntityWrapper> NoteNodes {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramNodeRevision item in relationships.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Persona scenario nodes are selected by subtype name from the child elements.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioNodeRevision")] public virtual IList<PersonaScenarioNodeRevision> PersonaScenarioNodes {
		    get {
				IList<PersonaScenarioNodeRevision> ret = new List<PersonaScenarioNodeRevision>(); // Create collection to return
			if(Instance == null) return ret; // If not initialized, return the empty collection as is
				foreach (IAbstractDiagramNodeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioNode")) {
						ret.Add(new PersonaScenarioNodeRevision(this.RiaSession, item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Persona scenario links are selected by subtype name from the child edges.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioLinkRevision")] public virtual IList<PersonaScenarioLinkRevision> PersonaScenarioLinks {
		    get {
				IList<PersonaScenarioLinkRevision> ret = new List<PersonaScenarioLinkRevision>(); // Create collection to return
			if(Instance == null) return ret; // If not initialized, return the empty collection as is
				foreach (IAbstractDiagramEdgeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioLink")) {
						ret.Add(new PersonaScenarioLinkRevision(this.RiaSession, item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// This selects the edge subtype linking a persona scenario to a use case it specializes.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenSpecializeUseCaseLinkRevision")] public virtual IList<PersonaScenSpecializeUseCaseLinkRevision> PersonaScenSpecializeUseCaseLinks {
		    get {
				IList<PersonaScenSpecializeUseCaseLinkRevision> ret = new List<PersonaScenSpecializeUseCaseLinkRevision>(); // Create collection to return
			if(Instance == null) return ret; // If not initialized, return the empty collection as is
				foreach (IAbstractDiagramEdgeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink")) {
						ret.Add(new PersonaScenSpecializeUseCaseLinkRevision(this.RiaSession, item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// The owner may already be a package revision and is then returned as it is. Otherwise it
		/// is looked up again by its Id at its own ContextRevisionPointId, so the result belongs to
		/// the same revision point as the owner.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")] public virtual IPackageRevision Package {
		    get {
                // A diagram without a parent has no package. The getter returns null and does not
                // query.
                IElementRevision element = Instance?.Parent; if (element == null) { return null; }
                if (element is IPackageRevision targetTyped) return targetTyped;
                return EntityService.QueryEntity<IPackageRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
		    } 
		} 
		/// <summary>
		/// This reads Clients, not child diagram elements, and keeps only dependencies of the
		/// diagram-reference subtype.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramReferenceRevision")] public virtual IList<UseCaseDiagramReferenceRevision> UseCaseDiagramReferences {
		    get {
				IList<UseCaseDiagramReferenceRevision> ret = new List<UseCaseDiagramReferenceRevision>(); // Create collection to return
			if(Instance == null) return ret; // If not initialized, return the empty collection as is
				foreach (IDomainDependencyRevision item in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagramReference")) {
						ret.Add(new UseCaseDiagramReferenceRevision(this.RiaSession, item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Requirement nodes live in another component and are built by name through EntityService.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementNodeRevision")] public virtual IList<IDomainEntityWrapper> RequirementNodes {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramNodeRevision item in relationships.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementNodeRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// The filter and wrapper strings both use RequirementEntityWrapper, singular, plus a
		/// Revisions suffix. They must match the stored subtype exactly.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.UseCaseSatisfiesReqLinkRevision")] public virtual IList<IDomainEntityWrapper> UseCaseSatisfiesReqLinks {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramEdgeRevision item in relationships.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.UseCaseSatisfiesReqLinkRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Derived-requirement links are built by name like the satisfies links.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.UseCaseDerivedReqLinkRevision")] public virtual IList<IDomainEntityWrapper> UseCaseDerivedReqLinks {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramEdgeRevision item in relationships.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.UseCaseDerivedReqLinkRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// This is the only getter that reads Servers. The refine dependencies returned are those
		/// where this diagram is on the server side.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RefinesReqRshipRevision")] public virtual IList<IDomainEntityWrapper> RefinesReqRship {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.Servers; if(relationships==null) return ret;
				foreach (IDomainDependencyRevision item in relationships.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RefinesReqRshipRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// View group reference items come from Clients and are built through EntityService.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")] public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.Clients; if(relationships==null) return ret;
				foreach (IDomainDependencyRevision item in relationships.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// The stored subtype namespace here is TestCaseEntityWrapper, with no trailing s, unlike
		/// the use-case types.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseNodeRevision")] public virtual IList<IDomainEntityWrapper> TestCaseNodes {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramNodeRevision item in relationships.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseNodeRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Test case verify links are selected by subtype name and built by name.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyUseCaseLinkRevision")] public virtual IList<IDomainEntityWrapper> TestCaseVerifyUseCaseLinks {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramEdgeRevision item in relationships.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyUseCaseLinkRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Same pattern, selecting the test-case-verifies-requirement subtype.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyReqLinkRevision")] public virtual IList<IDomainEntityWrapper> TestCaseVerifyReqLinks {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramEdgeRevision item in relationships.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyReqLinkRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// This reads the same Parent as Package, but resolves it as a pattern revision. When the
		/// owner is a package, Package answers and this getter depends on what the query returns
		/// for that Id.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")] public virtual PatternRevision ParentAsPattern {
		    get {
                IElementRevision element = Instance?.Parent; if (element == null) { return null; }
                if (element is PatternRevision targetTyped) return targetTyped;
                return EntityService.QueryEntity<PatternRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
		    } 
		} 
		/// <summary>
		/// Test case control links are selected by subtype name and built by name.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseControlLinkRevision")] public virtual IList<IDomainEntityWrapper> TestCaseControlLinks {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramEdgeRevision item in relationships.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseControlLinkRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Returns the semantic element linked to this diagram, or null when there is none.
		/// </summary>
		[Subsets(typeof(IDiagramElementRevision), "SemanticElement")] public virtual IElementRevision DiagramContext {
		    get {
                IElementRevision element = Instance?.SemanticElement; if (element == null) { return null; }
                if (element is IElementRevision targetTyped) return targetTyped;
                return EntityService.QueryEntity<IElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
		    } 
		} 
		/// <summary>
		/// Requirement diagram nodes are selected by subtype name from the child elements.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision")] public virtual IList<IDomainEntityWrapper> ChildRequirementDiagramNodes {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramNodeRevision item in relationships.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Block-diagram requirement nodes come from the block component and are built by name.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision")] public virtual IList<IDomainEntityWrapper> ChildReqBlockDiagramNodes {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramNodeRevision item in relationships.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Package-diagram requirement nodes come from the package component and are built by name.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision")] public virtual IList<IDomainEntityWrapper> ChildReqPackageDiagramNodes {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramNodeRevision item in relationships.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Class-diagram requirement nodes come from the class component and are built by name.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision")] public virtual IList<IDomainEntityWrapper> ChildReqClassDiagramNodes {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramNodeRevision item in relationships.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// This is the child-collection version of ReqUseCaseDiagramNodes. It constructs the
		/// revision type directly because that type is in this component.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision")] public virtual IList<RequirementUseCaseDiagramNodeRevision> ChildReqUseCaseDiagramNodes {
		    get {
				IList<RequirementUseCaseDiagramNodeRevision> ret = new List<RequirementUseCaseDiagramNodeRevision>(); // Create collection to return
			if(Instance == null) return ret; // If not initialized, return the empty collection as is
				foreach (IAbstractDiagramNodeRevision item in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode")) {
						ret.Add(new RequirementUseCaseDiagramNodeRevision(this.RiaSession, item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Internal block diagram requirement nodes come from the block component and are built by
		/// name.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision")] public virtual IList<IDomainEntityWrapper> ChildReqInternalBlockDiagramNodes {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramNodeRevision item in relationships.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// The goal component's stored namespace is GoalEntityWrapper, singular, which the filter
		/// string must match.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision")] public virtual IList<IDomainEntityWrapper> ChildGoalDiagramNodes {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramNodeRevision item in relationships.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// Activity diagram nodes come from the model activity component and are built by name.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision")] public virtual IList<IDomainEntityWrapper> ChildActivityDiagramNodes {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramNodeRevision item in relationships.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 
		/// <summary>
		/// The system context node type lives in the goal component, so both of its strings use the
		/// goal namespaces.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision")] public virtual IList<IDomainEntityWrapper> ChildSystemContextDiagramNodes {
		    get {
				IList<IDomainEntityWrapper> ret = new List<IDomainEntityWrapper>(); // Create collection to return
			var relationships = Instance?.ChildDiagramElements; if(relationships==null) return ret;
				foreach (IAbstractDiagramNodeRevision item in relationships.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode")) {
						ret.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision", item));
					} // Add relationships to the collection
				return ret; // Return the collection to the caller
			}
		} 

        #endregion
        #endregion
	}
}
