/*
 * Wraps one diagram entity of a requirements view and presents it to the surrounding framework as
 * typed properties and filtered child lists. The constructors store the session and the entity,
 * and nearly every member then reads or writes straight through Instance, so the wrapper keeps no
 * copy of entity data beyond the session reference. Child lists are rebuilt on each read by
 * filtering ChildDiagramElements, DiagramElements, Clients or Servers on element kind and an exact
 * SubtypeName string, then wrapping each match. Owner and semantic-element setters write back only
 * when the value differs. The lifecycle overrides (validate, updated, deleted, saved, lifecycle
 * updated) forward to static multicast delegates that all instances share and that change only
 * through the static Add and Remove methods.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    
    /// <summary>
    /// This Wrapper can be instantiated for the Main diagram of a requirements view. 
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagram))]
    [Ixtevo.RiaFramework.RiaEntityAttributes.AllowedCopyMoveAction(Ixtevo.RiaFramework.RiaEntityAttributes.CopyMoveAction.Move, false)]
    public class RequirementsDiagram : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Session handed to every wrapper this class creates and to every registered hook. It is
        /// set once in a constructor, and both constructors reject null.
        /// </summary>
        protected RiaSession RiaSession { get; private set;}
        
        /// <summary>
        /// Static, so one combined delegate serves every RequirementsDiagram instance in the
        /// process. Null means no validator is registered. It changes only through the
        /// ValidationMethod setter, which is reached only by AddValidationMethod and
        /// RemoveValidationMethod.
        /// </summary>
        private static Func<RiaSession, RequirementsDiagram, string> _validationMethod = null;
        /// <summary>
        /// Handler chain run by EntityUpdated and InvokeUpdatedMethods, which both pass the changed
        /// property name. It is stored as null when no handler is registered.
        /// </summary>
        private static Action<RiaSession, RequirementsDiagram, string> _updatedMethod = null;
        /// <summary>
        /// Handler chain run by EntityDeleted. It is null while empty and is shared across all
        /// instances.
        /// </summary>
        private static Action<RiaSession, RequirementsDiagram> _deletedMethod = null;
        /// <summary>
        /// Handler chain run by EntitySaved. It is null while empty and is shared across all
        /// instances.
        /// </summary>
        private static Action<RiaSession, RequirementsDiagram> _savedMethod = null;
        /// <summary>
        /// Handler chain run by EntityLifecycleUpdated. It is null while empty and is shared across
        /// all instances.
        /// </summary>
        private static Action<RiaSession, RequirementsDiagram> _entityLifecycleUpdatedMethod = null;

        /// <summary>
        /// The wrapped entity. The two-argument constructor stores whatever
        /// EntityService.UnproxyEntity returns for the given object, not the argument itself. The
        /// session-only constructor creates a fresh one. The private setter keeps it fixed after
        /// construction.
        /// </summary>
        public IAbstractDiagram Instance { get; private set; }

        /// <summary>
        /// Exposes Instance through the base-class contract, typed as object.
        /// </summary>
        public override object GetInstance()
        {
            // Returns the same reference held in Instance, so changes made through it show up in
            // this wrapper.
            return Instance;
        }


        /// <summary>
        /// Gets a value indicating whether this instance is transient.
        /// </summary>
        /// <value><c>true</c> if this instance is transient; otherwise, <c>false</c>.</value>
        public override bool IsEntityTransient
        {
            // Passes the entity's own flag through. Nothing is cached in the wrapper, so the value
            // follows the entity as its state changes.
            get { return Instance.IsEntityTransient; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is persistent.
        /// </summary>
        /// <value><c>true</c> if this instance is persistent; otherwise, <c>false</c>.</value>
        public override bool IsEntityPersistent
        {
            // Same pass-through as IsEntityTransient, read fresh on each access.
            get { return Instance.IsEntityPersistent; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is deleted.
        /// </summary>
        /// <value><c>true</c> if this instance is deleted; otherwise, <c>false</c>.</value>
        public override bool IsEntityDeleted
        {
            // Same pass-through as IsEntityTransient, read fresh on each access.
            get { return Instance.IsEntityDeleted; }
        }

        /// <summary>
        /// Gets the id property of the underlying domain element.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
		{
			// Gives 0 instead of throwing when Instance is null. A caller therefore cannot tell a
			// missing entity from one whose Id is 0.
			get { return (Instance != null) ? Instance.Id : 0; }
		}

	   /// <summary>
	   /// Gets the version property of the underlying domain element.
	   /// </summary>
	   [DomainElementInstanceProperty]
	   public long Version
	   {
		  // Same null fallback as Id. A null Instance reads as version 0.
		  get { return (Instance != null) ? Instance.Version : 0; }
	   }
	   
        /// <summary>
        /// Initializes a new instance of the <see cref="RequirementsDiagram"/> class.
        /// </summary>
        /// <param name="session">The session instance.</param>
        /// <param name="instance">The instance of the underlaying IAbstractDiagram element.</param>
        /// <exception cref="System.ArgumentNullException">Is thrown if an argument was passed as <c>null</c>.</exception>
        public RequirementsDiagram(RiaSession session, IAbstractDiagram instance)
        {
            // Both arguments are checked before any property is assigned, so an
            // ArgumentNullException leaves no partly initialised wrapper behind.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            RiaSession = session;
            // Stores the entity returned by EntityService.UnproxyEntity for this session rather
            // than the passed reference. The caller's object and Instance may therefore be
            // different objects, and later comparisons should go through Instance.
            Instance = EntityService.UnproxyEntity<IAbstractDiagram>(session, instance);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequirementsDiagram"/> class.
        /// </summary>
        /// <param name="session">The session instance.</param>
        /// <exception cref="System.ArgumentNullException">Is thrown if an argument was passed as <c>null</c>.</exception>
        public RequirementsDiagram(RiaSession session)
        {
            // Only the session is required here. The entity is created below, so this constructor
            // cannot fail because of a missing entity.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // The session is kept even though the entity is new and unattached, because the
            // collection getters pass RiaSession to every wrapper they build.
            RiaSession = session;
            //Workaround to allow type inference in DnD action. 
            Instance = new IAbstractDiagram();
            // Marks the new entity with this wrapper's full type name. The collection getters in
            // this class select children by exact SubtypeName strings of the same form, so this
            // value is what ties a plain entity to its wrapper type.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram";
        }


        /// <summary>
        /// The attribute arguments repeat the source collection and the subtype string that the
        /// getter filters on. If either side is changed, the other must be changed to match.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink")]
        public virtual IList<RequirementDerivedLink> RequirementDerivedLinks
        {
            get 
            {     
                // A new list is built on every read. Callers get a snapshot, adding to or removing
                // from it does not change the diagram, and each call creates fresh wrapper
                // objects.
                IList<RequirementDerivedLink> result = new List<RequirementDerivedLink>();
                
                // A missing entity yields an empty list rather than null, so callers can enumerate
                // without a check.
                if (Instance == null) { return result; }
                
                // Keeps only edges whose SubtypeName equals the full type name; string == is
                // ordinal and case-sensitive. For example, a child edge with SubtypeName ending in
                // RequirementRefinesLink is skipped here and appears in RequirementRefinesLinks
                // instead.
                foreach (var subtype in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink"))
                {
                     // The wrapper is constructed directly, with the shared session and the
                     // matching edge.
                     result.Add(new RequirementDerivedLink(RiaSession, subtype));
                }
                return result;
            }
        }
        /// <summary>
        /// Same filter-and-wrap steps as RequirementDerivedLinks, but over nodes instead of edges.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")]
        public virtual IList<RequirementNode> RequirementNodes
        {
            get 
            {     
                IList<RequirementNode> result = new List<RequirementNode>();
                
                if (Instance == null) { return result; }
                
                // OfType drops every child that is not an IAbstractDiagramNode before the name
                // test, so only nodes with this exact SubtypeName are wrapped.
                foreach (var subtype in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode"))
                {
                     result.Add(new RequirementNode(RiaSession, subtype));
                }
                return result;
            }
        }
        
        /// <summary>
        /// Gets or sets the Package associated with this instance.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage Package
        {
            // Reads the owner through GetParentAs<IPackage>. A null Instance yields null.
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                else
                {
                    return Instance.GetParentAs<IPackage>();
                }
            }
            // Does nothing without an entity, so a value assigned to a wrapper that has no
            // Instance is silently dropped.
            set
            {
                if (Instance == null)
                {
                    return;
                }

                // Null clears the owner outright, whatever kind of parent was set before.
                if (value == null)
                {
                    Instance.Parent=null;
                    return;
                }

                // Assigns only when the current parent is null or not Equal to the new value, so
                // setting the same package again leaves the entity untouched.
                if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    // Package and ParentAsPattern both write this same Parent, so setting one
                    // replaces an owner that was set through the other.
                    Instance.Parent=value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Name property of the underlying domain element.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            // Reads and writes the entity directly, with no change check, unlike the owner
            // properties.
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }


        /// <summary>
        /// Get or sets the StereoType of this instance.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            // Pass-through in both directions to the entity's StereoType.
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        /// <summary>
        /// AllProperties of this instance.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        {
            // Returns the entity's read-only collection. Changes go through AddItemToAllProperties
            // and RemoveItemFromAllProperties, which forward to the entity.
            get { return Instance.AllProperties; }
        }
         
        /// <summary>
        /// Adds the item to all properties.
        /// </summary>
        /// <param name="item">The item.</param>
        public void AddItemToAllProperties(IProperty item)
        {
            // Forwards to the entity. The collection returned by AllProperties reflects the change
            // on its next read.
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes the item from all properties.
        /// </summary>
        /// <param name="item">The item.</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            // Forwards to the entity, the counterpart of AddItemToAllProperties.
            Instance.RemoveItemFromAllProperties(item);
        }


        /// <summary>
        /// Typed edge list with the same filter-and-wrap steps as RequirementDerivedLinks, for the
        /// refines link subtype.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink")]
        public virtual IList<RequirementRefinesLink> RequirementRefinesLinks
        {
            get 
            {     
                IList<RequirementRefinesLink> result = new List<RequirementRefinesLink>();
                
                if (Instance == null) { return result; }
                
                // Matches edges only. A node carrying this SubtypeName would not be listed here.
                foreach (var subtype in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink"))
                {
                     result.Add(new RequirementRefinesLink(RiaSession, subtype));
                }
                return result;
            }
        }
        /// <summary>
        /// Typed edge list for the contains link subtype, built the same way as
        /// RequirementDerivedLinks.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink")]
        public virtual IList<RequirementContainsLink> RequirementContainsLinks
        {
            get 
            {     
                IList<RequirementContainsLink> result = new List<RequirementContainsLink>();
                
                if (Instance == null) { return result; }
                
                foreach (var subtype in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink"))
                {
                     result.Add(new RequirementContainsLink(RiaSession, subtype));
                }
                return result;
            }
        }
        /// <summary>
        /// Draws from Clients rather than ChildDiagramElements, and the element kind is
        /// IDomainDependency instead of a diagram node or edge.
        /// </summary>
        [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramReference")]
        public virtual IList<RequirementsDiagramReference> RequirementsDiagramReferences
        {
            get 
            {     
                IList<RequirementsDiagramReference> result = new List<RequirementsDiagramReference>();
                
                if (Instance == null) { return result; }
                
                // Only dependencies in Clients with this exact SubtypeName are wrapped. Other
                // client dependencies are ignored here but may appear in ViewGroupReferenceItems.
                foreach (var subtype in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramReference"))
                {
                     result.Add(new RequirementsDiagramReference(RiaSession, subtype));
                }
                return result;
            }
        }
        /// <summary>
        /// The wrapper type belongs to another component, so the getter has
        /// EntityService.GetWrapperInstance build it from a type-name string and returns the base
        /// IDomainEntityWrapper type.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ReqPackageDiagramNodes
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                // The ?. operator makes list null when Instance is null. The check below also
                // covers a null ChildDiagramElements, and either case gives an empty list.
                var list = this.Instance?.ChildDiagramElements;
                
                if (list == null) { return result; }
                
                // Same exact SubtypeName match as the typed lists, applied to nodes.
                foreach (var subtype in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
                {
                     // The same string is passed to the filter and to GetWrapperInstance, so the
                     // element chosen and the wrapper requested always name one type. Change both
                     // together.
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode", subtype));
                }
                return result;
            }
        }
        /// <summary>
        /// Node list built through GetWrapperInstance, like ReqPackageDiagramNodes, for another
        /// component's subtype.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ReqClassDiagramNodes
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;
                
                if (list == null) { return result; }
                
                foreach (var subtype in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode", subtype));
                }
                return result;
            }
        }
        /// <summary>
        /// Node list built through GetWrapperInstance, like ReqPackageDiagramNodes.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ReqUseCaseDiagramNodes
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;
                
                if (list == null) { return result; }
                
                foreach (var subtype in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode", subtype));
                }
                return result;
            }
        }
        /// <summary>
        /// Node list built through GetWrapperInstance, like ReqPackageDiagramNodes.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode")]
        public virtual IList<IDomainEntityWrapper> PersonaNodes
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;
                
                if (list == null) { return result; }
                
                foreach (var subtype in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode", subtype));
                }
                return result;
            }
        }
        /// <summary>
        /// Uses the same GetWrapperInstance route as the node lists above, but selects edges.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink")]
        public virtual IList<IDomainEntityWrapper> NeedsLinks
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;
                
                if (list == null) { return result; }
                
                // OfType<IAbstractDiagramEdge> restricts the match to edges before the SubtypeName
                // test.
                foreach (var subtype in list.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink", subtype));
                }
                return result;
            }
        }
        /// <summary>
        /// Edge list built through GetWrapperInstance, like NeedsLinks.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestLink")]
        public virtual IList<IDomainEntityWrapper> StakeholderReqInterestLinks
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;
                
                if (list == null) { return result; }
                
                foreach (var subtype in list.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestLink"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestLink", subtype));
                }
                return result;
            }
        }
        /// <summary>
        /// Node list built through GetWrapperInstance, like ReqPackageDiagramNodes.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode")]
        public virtual IList<IDomainEntityWrapper> StakeholderNodes
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;
                
                if (list == null) { return result; }
                
                foreach (var subtype in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode", subtype));
                }
                return result;
            }
        }
        /// <summary>
        /// Node list built through GetWrapperInstance, like ReqPackageDiagramNodes.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ReqBlockDiagramNodes
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;
                
                if (list == null) { return result; }
                
                foreach (var subtype in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode", subtype));
                }
                return result;
            }
        }
        /// <summary>
        /// Node list built through GetWrapperInstance, like ReqPackageDiagramNodes.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode")]
        public virtual IList<IDomainEntityWrapper> TestCaseNodes
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;
                
                if (list == null) { return result; }
                
                foreach (var subtype in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode", subtype));
                }
                return result;
            }
        }
        /// <summary>
        /// Edge list built through GetWrapperInstance, like NeedsLinks.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink")]
        public virtual IList<IDomainEntityWrapper> TestCaseVerifyReqLinks
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;
                
                if (list == null) { return result; }
                
                foreach (var subtype in list.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink", subtype));
                }
                return result;
            }
        }
        /// <summary>
        /// Typed edge list built directly with the constructor, like RequirementDerivedLinks.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink")]
        public virtual IList<RequirementDependsLink> RequirementDependsLinks
        {
            get 
            {     
                IList<RequirementDependsLink> result = new List<RequirementDependsLink>();
                
                if (Instance == null) { return result; }
                
                foreach (var subtype in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink"))
                {
                     result.Add(new RequirementDependsLink(RiaSession, subtype));
                }
                return result;
            }
        }
        /// <summary>
        /// Second list drawn from Clients. It matches IDomainDependency entries and builds them
        /// through GetWrapperInstance.
        /// </summary>
        [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                // Null-conditional read of Clients. A null Instance or a null Clients collection
                // both give an empty list.
                var list = this.Instance?.Clients;
                
                if (list == null) { return result; }
                
                foreach (var subtype in list.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", subtype));
                }
                return result;
            }
        }


        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns>All validation strings combined.</returns>
        public override string Validate()
        {
            // With no validator registered, the result is string.Empty.
            if (ValidationMethod != null)
            {
                string result = string.Empty;

                // GetInvocationList is needed because calling a multicast Func directly returns
                // only the last function's string. Walking the list collects every validator's
                // message in the order the validators were added.
                foreach (var func in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, RequirementsDiagram, string>>())
                {
                    // A separator is added only once result is non-empty. Validators returning "A"
                    // and "B" give "A", Environment.NewLine, "B". If the first returns "" and the
                    // second "B", the result is just "B". A null return joins as an empty string.
                    // An exception from one validator stops the rest.
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + func(RiaSession, this);
                }

                return result;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets or sets the validation method.
        /// </summary>
        /// <value>The validation method.</value>
        public static Func<RiaSession, RequirementsDiagram, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The private setter means only the Add and Remove methods change the chain.
            // Interlocked.Exchange swaps the reference atomically, and delegates are immutable, so
            // a reader sees either the whole old chain or the whole new one.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Performs the necessary operations for a entity after its has been changed.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            // The null test is needed because an empty chain is stored as null. When handlers are
            // set, they all run in the order they were added.
            if (UpdatedMethod != null)
            {
                // Passes this wrapper and the changed property name. An exception in one handler
                // skips the handlers after it.
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Gets or sets the entity updated method.
        /// </summary>
        /// <value>
        /// The entity updated method.
        /// </value>
        public static Action<RiaSession, RequirementsDiagram, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            // Atomic swap of the chain reference, the same as ValidationMethod.
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Performs the necessary operations for a entity after its has been deleted.
        /// </summary>
        public override void EntityDeleted()
        {
            // Does nothing when no delete handler is registered.
            if (DeletedMethod != null)
            {
                // Handlers get this wrapper with its session. They run in the order they were
                // added.
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>Gets or sets the entity deleted method.</summary>
        /// <value>
        /// The entity deleted method.
        /// </value>
        public static Action<RiaSession, RequirementsDiagram> DeletedMethod
        {
            get { return _deletedMethod; }
            // Atomic swap of the chain reference, the same as ValidationMethod.
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Adds a custom validation method.
        /// </summary>
        /// <param name="validationMethod">The validation method.</param>
        public static void AddValidationMethod(Func<RiaSession, RequirementsDiagram, string> validationMethod)
        {
            // Delegate.Combine on a null chain returns just the new function, so the first
            // registration needs no special case. Adding the same function twice makes it run
            // twice, and it then contributes two messages.
            ValidationMethod = (Func<RiaSession, RequirementsDiagram, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes a custom validation method.
        /// </summary>
        /// <param name="validationMethod">The validation method.</param>
        public static void RemoveValidationMethod(Func<RiaSession, RequirementsDiagram, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence. Removing a function that is not
            // registered leaves the chain unchanged, and removing the only one sets the chain back
            // to null.
            ValidationMethod = (Func<RiaSession, RequirementsDiagram, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Adds the entity updated method.
        /// </summary>
        /// <param name="updatedMethod">The updated method.</param>
        public static void AddUpdatedMethod(Action<RiaSession, RequirementsDiagram, string> updatedMethod)
        {
            // Same Combine behaviour as AddValidationMethod. A null argument leaves the chain as
            // it was.
            UpdatedMethod = (Action<RiaSession, RequirementsDiagram, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes the entity updated method.
        /// </summary>
        /// <param name="updatedMethod">The updated method.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, RequirementsDiagram, string> updatedMethod)
        {
            // Same Remove behaviour as RemoveValidationMethod.
            UpdatedMethod = (Action<RiaSession, RequirementsDiagram, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Performs the nessesary operations for an entity after its has been saved.
        /// </summary>
        public override void EntitySaved()
        {
            // Does nothing when no save handler is registered.
            if (SavedMethod != null)
            {
                // Every registered save handler receives the session and this wrapper.
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets or sets the entity saved method.
        /// </summary>
        /// <value>
        /// The entity saved method.
        /// </value>
        public static Action<RiaSession, RequirementsDiagram> SavedMethod
        {
            get { return _savedMethod; }
            // Atomic swap of the chain reference, the same as ValidationMethod.
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds the entity saved method.
        /// </summary>
        /// <param name="savedMethod">The saved method.</param>
        public static void AddSavedMethod(Action<RiaSession, RequirementsDiagram> savedMethod)
        {
            // Same Combine behaviour as AddValidationMethod.
            SavedMethod = (Action<RiaSession, RequirementsDiagram>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes the entity saved method.
        /// </summary>
        /// <param name="savedMethod">The saved method.</param>
        public static void RemoveSavedMethod(Action<RiaSession, RequirementsDiagram> savedMethod)
        {
            // Same Remove behaviour as RemoveValidationMethod.
            SavedMethod = (Action<RiaSession, RequirementsDiagram>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>Adds the entity deleted method.</summary>
        /// <param name="deletedMethod">The deleted method.</param>
        public static void AddDeletedMethod(Action<RiaSession, RequirementsDiagram> deletedMethod)
        {
            // Same Combine behaviour as AddValidationMethod.
            DeletedMethod = (Action<RiaSession, RequirementsDiagram>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes the entity deleted method.
        /// </summary>
        /// <param name="deletedMethod">The deleted method.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, RequirementsDiagram> deletedMethod)
        {
            // Same Remove behaviour as RemoveValidationMethod.
            DeletedMethod = (Action<RiaSession, RequirementsDiagram>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Edge list built through GetWrapperInstance, like NeedsLinks.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink")]
        public virtual IList<IDomainEntityWrapper> ExplainsLinks
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;

                if (list == null) { return result; }
                
                foreach (var subtype in list.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink", subtype));
                }
                return result;
            }
        }

        /// <summary>
        /// Node list built through GetWrapperInstance, like ReqPackageDiagramNodes.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode")]
        public virtual IList<IDomainEntityWrapper> NoteNodes
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;

                if (list == null) { return result; }

                foreach (var subtype in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode", subtype));
                }
                return result;
            }
        }

        /// <summary>
        /// Gets or sets the entity lifeycle updated method.
        /// </summary>
        /// <value>
        /// The entity lifecycle updated method.
        /// </value>
        public static Action<RiaSession, RequirementsDiagram> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            // Atomic swap of the chain reference, the same as ValidationMethod.
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Adds the entity lifeycle updated method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementsDiagram> entityLifecycleUpdatedMethod)
        {
            // Same Combine behaviour as AddValidationMethod.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementsDiagram>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes the entity lifeycle updated method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementsDiagram> entityLifecycleUpdatedMethod)
        {
            // Same Remove behaviour as RemoveValidationMethod.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementsDiagram>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Performs the nessesary operations on an entity after its lifecycle has been changed.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // Does nothing when no lifecycle handler is registered.
            if (EntityLifecycleUpdatedMethod != null)
            {
                // Handlers receive the session and this wrapper but no property name, unlike the
                // updated chain.
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Edge list built through GetWrapperInstance, like NeedsLinks.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationLink")]
        public virtual IList<IDomainEntityWrapper> StakeholderCorrelationLinks
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;
                
                if (list == null) { return result; }
                
                foreach (var subtype in list.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationLink"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationLink", subtype));
                }
                return result;
            }
        }

        /// <summary>
        /// Used for invocation of custom updated methods.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Invoke custom updated methods
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        /// <summary>
        /// The only list that selects regions, IAbstractDiagramRegion. It is otherwise typed and
        /// built directly, like RequirementDerivedLinks.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramRegion")]
        public virtual IList<RequirementsDiagramRegion> RequirementsDiagramRegions
        {
            get 
            {     
                IList<RequirementsDiagramRegion> result = new List<RequirementsDiagramRegion>();
                
                if (Instance == null) { return result; }
                
                // Regions are matched by the same exact SubtypeName rule. Nodes and edges with
                // this name are excluded by OfType.
                foreach (var subtype in Instance.ChildDiagramElements.OfType<IAbstractDiagramRegion>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramRegion"))
                {
                     result.Add(new RequirementsDiagramRegion(RiaSession, subtype));
                }
                return result;
            }
        }

        /// <summary>
        /// Gets or sets the Pattern associated with this instance.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual Objectif.Components.EntityComponent.Entities.Pattern ParentAsPattern
        {
            // Reads the owner through GetParentAs for the Pattern type. A null Instance yields
            // null.
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                else
                {
                    return Instance.GetParentAs<Objectif.Components.EntityComponent.Entities.Pattern>();
                }
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                // Null clears Parent, which also removes any Package owner.
                if (value == null)
                {
                    Instance.Parent=null;
                    return;
                }

                // Assigns only when the parent actually changes, the same rule as the Package
                // setter.
                if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    // Writes the Parent that Package also uses, so the diagram has at most one
                    // owner of either kind.
                    Instance.Parent=value;
                }
            }
        }

        /// <summary>
        /// Edge list built through GetWrapperInstance, like NeedsLinks.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink")]
        public virtual IList<IDomainEntityWrapper> TestCaseControlLinks
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;
                
                if (list == null) { return result; }
                
                foreach (var subtype in list.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink", subtype));
                }
                return result;
            }
        }


        /// <summary>
        /// Gets or sets the SemanticElement associated with this instance.
        /// </summary>
        [Subsets(typeof(IDiagramElement), "SemanticElement")]
        public virtual IElement DiagramContext
        {
            // Reads SemanticElement through GetSemanticElementAs<IElement>, not Parent, so this
            // property is independent of the owner properties.
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                else
                {
                    return Instance.GetSemanticElementAs<IElement>();
                }
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                // Null clears the semantic element.
                if (value == null)
                {
                    Instance.SemanticElement=null;
                    return;
                }

                // Assigns only when the value differs by Equals, so setting the same element again
                // does not touch the entity.
                if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
                {
                  Instance.SemanticElement = value;
                }
            }
        }
        
        /// <summary>
        /// Reads DiagramElements, whereas ChildRequirementDiagramNodes filters ChildDiagramElements
        /// for the same subtype. The two come from different entity collections and can hold
        /// different items.
        /// </summary>
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode")]
        public virtual IList<RequirementDiagramNode> RequirementDiagramNodes
        {
            get 
            {     
                IList<RequirementDiagramNode> result = new List<RequirementDiagramNode>();
                
                if (Instance == null) { return result; }
                
                foreach (var subtype in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
                {
                     result.Add(new RequirementDiagramNode(RiaSession, subtype));
                }
                return result;
            }
        }
        
        /// <summary>
        /// Same subtype and node kind as RequirementDiagramNodes, but taken from
        /// ChildDiagramElements.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode")]
        public virtual IList<RequirementDiagramNode> ChildRequirementDiagramNodes
        {
            get 
            {     
                IList<RequirementDiagramNode> result = new List<RequirementDiagramNode>();
                
                if (Instance == null) { return result; }
                
                foreach (var subtype in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
                {
                     result.Add(new RequirementDiagramNode(RiaSession, subtype));
                }
                return result;
            }
        }
        
        /// <summary>
        /// The only list drawn from Servers. The property has the same name as its element type.
        /// </summary>
        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship")]
        public virtual IList<RefinesReqRship> RefinesReqRship
        {
            get 
            {     
                IList<RefinesReqRship> result = new List<RefinesReqRship>();
                
                if (Instance == null) { return result; }
                
                // Matches IDomainDependency entries in Servers with this exact SubtypeName and
                // wraps each one directly.
                foreach (var subtype in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship"))
                {
                     result.Add(new RefinesReqRship(RiaSession, subtype));
                }
                return result;
            }
        }
        
        /// <summary>
        /// Node list built through GetWrapperInstance, like ReqPackageDiagramNodes.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildGoalDiagramNodes
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;
                
                if (list == null) { return result; }
                
                foreach (var subtype in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode", subtype));
                }
                return result;
            }
        }
        
        /// <summary>
        /// Node list built through GetWrapperInstance, like ReqPackageDiagramNodes.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildActivityDiagramNodes
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;
                
                if (list == null) { return result; }
                
                foreach (var subtype in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode", subtype));
                }
                return result;
            }
        }
        
        /// <summary>
        /// Node list built through GetWrapperInstance, like ReqPackageDiagramNodes.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildSystemContextDiagramNodes
        {
            get 
            {     
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var list = this.Instance?.ChildDiagramElements;
                
                if (list == null) { return result; }
                
                foreach (var subtype in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))
                {
                     result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode", subtype));
                }
                return result;
            }
        }
        
    }
}
