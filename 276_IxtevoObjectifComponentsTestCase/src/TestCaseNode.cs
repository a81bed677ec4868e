/*
 * Wraps an IAbstractDiagramNode for the RIA services layer. Lifecycle flags and domain properties
 * are forwarded to the wrapped node, and associations are exposed by filtering related elements on
 * their SubtypeName string and wrapping each match. Static delegate chains for validation, update,
 * save, delete and lifecycle events are shared by every TestCaseNode. The Add/Remove methods build
 * those chains, and the override hooks run them with the wrapper's session and the wrapper itself.
 * A node is either wrapped from an existing instance, which is passed through
 * EntityService.UnproxyEntity first, or created fresh and tagged with this class's full name as
 * its SubtypeName.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
    ///<summary>
    ///This class represents a Node in a diagram for RIA service. It should be used in the server project as well as in the client project.
    ///</summary>
    [DomainEntityWrapper(typeof(IAbstractDiagramNode))]
    public class TestCaseNode : AbstractDomainEntityWrapper
    {
        /// <summary>
		/// The riaSession references a context that is valid for the traget Ria-Project. The context is
		/// either settable at the server RIA-Only project or at the client project. In
        /// the latter case the context will be set automatically after connection establishment
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

		///<summary>
		/// This Object references the element that is wrapped by this instance.
		/// </summary>
		public IAbstractDiagramNode Instance { get; private set; }

        /// <summary>
        /// This Method returns the actual Instance
        /// </summary>
        /// <returns></returns>
        public override Object GetInstance()
        {
            // Hands the wrapped node to callers that only see the base wrapper type. It is
            // returned as a plain object, so callers must cast it.
            return this.Instance;
        }

		/// <summary>
        /// This boolean indicator gives information on the life-cycle of the instance is it is new, and thus not yet persistent.
        /// </summary>
        public override bool IsEntityTransient
        {
            // Unlike Id and Version, the three lifecycle flags read Instance without a null check.
            get { return Instance.IsEntityTransient; }
        }

		/// <summary>
        /// This boolean indicator gives information on the life-cycle of the instance is it is in persisted state, otherwise it may be new, or already deleted.
        /// </summary>
        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

		/// <summary>
        /// This boolean indicator gives information on the life-cycle of the instance after deletion.
        /// </summary>
        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }


        [DomainElementInstancePropertyAttribute]
        public Int64 Id
        { 
			// Yields 0 instead of throwing when no node is wrapped. Version below follows the same
			// rule.
			get { return ((Instance != null)? Instance.Id : 0); }
		}
		
		[DomainElementInstancePropertyAttribute]
        public Int64 Version
        { 
			get { return ((Instance != null)? Instance.Version : 0); }
		}
		

		//Domain Attributes
		
		[DomainElementInstancePropertyAttribute]
        public String Name
        { 
			// Both accessors go straight to the wrapped node with no null guard, so a null
			// Instance throws here.
			get	{ return Instance.Name; }
            set { Instance.Name = value; }
		}
		
		//Subsets
        
        [Subsets(typeof(IElement), "StereoType")]
        public  IStereoType StereoType
        { 
			get	{ return Instance.StereoType; }
            set { Instance.StereoType = value; }
		}
		
		//AllProperties
        [Subsets(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        { 
			get	{ return Instance.AllProperties; }
		}
		/// <summary>
		/// AllProperties is exposed read-only, so membership changes go through these two
		/// forwarding methods on the wrapped node.
		/// </summary>
		public void AddItemToAllProperties(IProperty item){ Instance.AddItemToAllProperties(item);}
		public void RemoveItemFromAllProperties(IProperty item){ Instance.RemoveItemFromAllProperties(item);}


        /// <summary>
        /// Both arguments are required. The stored Instance is whatever UnproxyEntity returns for
        /// this session, not necessarily the object passed in.
        /// </summary>
        public TestCaseNode(RiaSession session,  IAbstractDiagramNode instance)
        {
			if (session == null)
                throw new ArgumentNullException("session");

			if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
        }

        public TestCaseNode(RiaSession session)
        {
			if (session == null)
                throw new ArgumentNullException("session");

            RiaSession = session;
            // Creates a new, unsaved node owned by this wrapper.
            Instance = new IAbstractDiagramNode();
            
            // SubtypeName holds the exact full name of this class. The association getters in this
            // class use the same kind of exact string match to tell wrapper types apart.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode";
        }

        /// <summary>
        /// This read-write property permits the access for the domain association TestCase 
        /// </summary>
        [Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
        public virtual TestCase TestCase
        {
            get
            {
                if (Instance == null)
                    return null;

                // The semantic element is fetched as IDomainElement. Only an element whose
                // SubtypeName exactly equals the TestCase name is wrapped; any other element, or
                // none, gives null. A new TestCase wrapper is built on every read, so two reads
                // return different wrapper objects around the same element.
                IDomainElement internalInstance = Instance.GetSemanticElementAs<IDomainElement>();
                if ((internalInstance != null) && (internalInstance.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase"))
                    return new TestCase(RiaSession, internalInstance);

                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                // Null clears the semantic link. For a non-null value, the assignment is skipped
                // when the current element already Equals the new one.
                if (value == null)
                    Instance.SemanticElement = null;
                else
                {
                    if ((Instance.SemanticElement == null) ||  (!Instance.SemanticElement.Equals(value.Instance)))
                       Instance.SemanticElement = value.Instance;
                }
            }
        }

        /// <summary>
        /// This read-only property permits the access for the link association TestCaseVerifyReqLink
        /// </summary>
        public virtual IList<TestCaseVerifyReqLink> TestCaseVerifyReqLinks
        {
            get
            {
                // Builds a fresh list on each read. When no node is wrapped, it stays empty.
                // Adding to or removing from the returned list has no effect on the node's edges.
                IList<TestCaseVerifyReqLink> res = new List<TestCaseVerifyReqLink>();
                if (Instance == null)
                    return res;

                // Only outgoing edges tagged as TestCaseVerifyReqLink are kept, and each one is
                // wrapped with the same session.
                foreach (IAbstractDiagramEdge p in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink"))
                    res.Add(new TestCaseVerifyReqLink(RiaSession, p)); 

                return res;
            }
        }


        /// <summary>
        /// This read-write property permits the access for the domain association RequirementsDiagram 
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
        public virtual IDomainEntityWrapper RequirementsDiagram
        {
            get
            {
                if (Instance == null)
                    return null;

                // The parent is read as IDiagramElement. A missing parent makes the
                // null-conditional comparison false, so the getter returns null instead of
                // throwing.
                IDiagramElement findInstance = Instance.GetParentAs<IDiagramElement>();
                // The wrapper is obtained by type name from EntityService and returned through the
                // IDomainEntityWrapper interface.
                if (findInstance?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram", findInstance);

                return null;
            }
            set
            {
                if (Instance == null)
                   return;

                if (value == null)
                     Instance.Parent = null;
                else
                {
                    // RequirementsDiagram and UseCaseDiagram both write the same Parent, so
                    // setting one replaces the other. If value's instance is not an
                    // IDiagramElement, the cast yields null: with an existing parent, the
                    // inequality check passes and Parent ends up null.
                    if ((Instance.Parent == null) ||  (!Instance.Parent.Equals(value.GetInstance() as IDiagramElement)))
                        Instance.Parent = value.GetInstance() as IDiagramElement;
                }
            }
        }

/// <summary>
        /// This method performs a wrapper and instance sensible validation.
        /// </summary>
        public override string Validate()
        {
            // With no handlers registered, the result is an empty string.
            if (ValidationMethod != null)
            {
                string res = string.Empty;

                // Each handler in the chain is called on its own, because invoking a multicast
                // Func directly would keep only the last return value. The results are joined with
                // newlines. For example, handlers returning "A" then "B" give "A" + NewLine + "B".
                // A first handler returning "" leaves res empty, so the next result gets no
                // leading newline. A later "" after "A" still adds a trailing newline.
                foreach (Func<RiaSession, TestCaseNode, string> iterator in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, TestCaseNode, string>>())
                    res += (string.IsNullOrEmpty(res) ? "" : Environment.NewLine) + iterator(RiaSession, this);

                return res;
            }
            return string.Empty;
        }
        
        /// <summary>
        /// This static chain is shared by all instances and sessions. Its setter is private, so it
        /// only changes through AddValidationMethod and RemoveValidationMethod. The other handler
        /// fields follow the same pattern.
        /// </summary>
        private static Func<RiaSession, TestCaseNode, string> _validationMethod;
        public static Func<RiaSession, TestCaseNode, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange makes the store of the new chain reference atomic.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        
        public override void EntityUpdated(string propertyName)
        {
            // Handlers get the name of the changed property along with the session and this
            // wrapper.
            if (UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        }

        private static Action<RiaSession, TestCaseNode, string> _updatedMethod;
        public static Action<RiaSession, TestCaseNode, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public override void EntityDeleted()
        {
            // With no handlers registered, deletion notifications do nothing.
            if (DeletedMethod != null)      
                DeletedMethod(RiaSession, this);
        }
        
        private static Action<RiaSession, TestCaseNode> _deletedMethod;
        public static Action<RiaSession, TestCaseNode> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddValidationMethod(Func<RiaSession, TestCaseNode, string> validationMethod)
        {
            // Delegate.Combine on a null chain returns just the new handler, so the first
            // registration needs no special case. Adding the same handler twice makes it run
            // twice.
            ValidationMethod = (Func<RiaSession, TestCaseNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, TestCaseNode, string> validationMethod)
        {
            // Delegate.Remove takes out the last matching occurrence. Removing the final handler
            // leaves null, which Validate treats as having no handlers.
            ValidationMethod = (Func<RiaSession, TestCaseNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static void AddUpdatedMethod(Action<RiaSession, TestCaseNode, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, TestCaseNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, TestCaseNode, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, TestCaseNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public override void EntitySaved()
        {
            // Runs every registered save handler, in order of registration.
            if (SavedMethod != null)    
                SavedMethod(RiaSession, this);
        }
        
        private static Action<RiaSession, TestCaseNode> _savedMethod;
        public static Action<RiaSession, TestCaseNode> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, TestCaseNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, TestCaseNode>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, TestCaseNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, TestCaseNode>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, TestCaseNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, TestCaseNode>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, TestCaseNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, TestCaseNode>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// This read-write property permits the access for the domain association UseCaseDiagram 
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
        public virtual IDomainEntityWrapper UseCaseDiagram
        {
            get
            {
                if (Instance == null)
                    return null;

                IDiagramElement findInstance = Instance.GetParentAs<IDiagramElement>();
                if (findInstance?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram", findInstance);

                return null;
            }
            set
            {
                if (Instance == null)
                   return;

                if (value == null)
                     Instance.Parent = null;
                else
                {
                    if ((Instance.Parent == null) ||  (!Instance.Parent.Equals(value.GetInstance() as IDiagramElement)))
                        Instance.Parent = value.GetInstance() as IDiagramElement;
                }
            }
        }

        /// <summary>
        /// This read-only property permits the access for the link association TestCaseVerifyUseCaseLink
        /// </summary>
        public virtual IList<TestCaseVerifyUseCaseLink> TestCaseVerifyUseCaseLinks
        {
            get
            {
                IList<TestCaseVerifyUseCaseLink> res = new List<TestCaseVerifyUseCaseLink>();
                if (Instance == null)
                    return res;

                // Works like TestCaseVerifyReqLinks but keeps only outgoing edges tagged
                // TestCaseVerifyUseCaseLink.
                foreach (IAbstractDiagramEdge p in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink"))
                    res.Add(new TestCaseVerifyUseCaseLink(RiaSession, p)); 

                return res;
            }
        }

        /// <summary>
        /// Holds the chain that EntityLifecycleUpdated runs. It is shared across all instances like
        /// the other handler fields.
        /// </summary>
        private static Action<RiaSession, TestCaseNode> _entityLifecycleUpdatedMethod;

        public static Action<RiaSession, TestCaseNode> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, TestCaseNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, TestCaseNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Handlers receive only the session and this wrapper, with no property name.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(RiaSession, this);
        }

        /// <summary>
        /// Runs the same UpdatedMethod chain as EntityUpdated, using a null-conditional call in
        /// place of the explicit check.
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        /// <summary>
        /// This read-only property permits the access for the link association TestCaseSuccessorLinks
        /// </summary>
        public virtual IList<TestCaseControlLink> TestCaseSuccessorLinks
        {
            get
            {
                IList<TestCaseControlLink> res = new List<TestCaseControlLink>();
                if (Instance == null)
                    return res;

                // Successors are the outgoing TestCaseControlLink edges. The same edge type read
                // from the incoming side gives the predecessors below.
                foreach (IAbstractDiagramEdge p in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink"))
                    res.Add(new TestCaseControlLink(RiaSession, p));

                return res;
            }
        }

        /// <summary>
        /// This read-only property permits the access for the link association TestCasePredecessorLinks
        /// </summary>
        public virtual IList<TestCaseControlLink> TestCasePredecessorLinks
        {
            get
            {
                IList<TestCaseControlLink> res = new List<TestCaseControlLink>();
                if (Instance == null)
                    return res;

                // Reads IncomingSimpleEdges rather than outgoing ones. A control link between two
                // nodes therefore shows up as a successor on its source node and as a predecessor
                // on its target node.
                foreach (IAbstractDiagramEdge p in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink"))
                    res.Add(new TestCaseControlLink(RiaSession, p)); 
 
                return res;
            }
        }
    } 
}
